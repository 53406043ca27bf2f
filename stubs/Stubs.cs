// Stand-in for UnityEngine, BepInEx, the generated On.* hooks and the game: only what the mod and the example use.
using System;
using System.Collections.Generic;
using Menu.Remix.MixedUI;
using UnityEngine;

namespace UnityEngine
{
    /// <summary>
    /// Unity's KeyCode has many more members and other numeric values (A is 97 there). Here there
    /// are only letters, numbered from 0.
    /// </summary>
    public enum KeyCode { A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }
    public record struct Vector2(float x, float y)
    {
        public static readonly Vector2 zero;
        /// <summary>
        /// Prints the raw floats, while Unity formats each component with a fixed number of
        /// decimals.
        /// </summary>
        public override string ToString() => $"({x}, {y})";
    }
    /// <summary>
    /// Writes to the console, unlike Unity, which sends the message to its own log.
    /// </summary>
    public static class Debug { public static void Log(object o) => Console.WriteLine(o); }
    /// <summary>
    /// GetKey reads a static set that the caller fills, not the keyboard as in Unity.
    /// </summary>
    public static class Input { public static HashSet<KeyCode> held = new(); public static bool GetKey(KeyCode key) => held.Contains(key); }
}

namespace BepInEx
{
    public class BepInPlugin(string guid, string name, string version) : Attribute { public string GUID = guid; }
    public class BaseUnityPlugin { }
}

// Run(n): hook n gets an orig that runs the older ones, so the newest runs first; n = 0 is the game's empty body.
namespace On
{
    public static class RainWorld
    {
        public delegate void orig_OnModsInit(global::RainWorld self);
        public static Action<orig_OnModsInit, global::RainWorld> OnModsInit;
        internal static void Run(global::RainWorld self, int n) { if(n > 0) OnModsInit.GetInvocationList()[n - 1].DynamicInvoke((orig_OnModsInit)(s => Run(s, n - 1)), self); }
    }
    public static class Player
    {
        public delegate void orig_Update(global::Player self, bool eu);
        public static Action<orig_Update, global::Player, bool> Update;
        internal static void Run(global::Player self, bool eu, int n) { if(n > 0) Update.GetInvocationList()[n - 1].DynamicInvoke((orig_Update)((s, e) => Run(s, e, n - 1)), self, eu); }
    }
}

namespace Menu.Remix.MixedUI
{
    public class OptionInterface
    {
        public OptionInterface config => this;
        public OpTab[] Tabs;
        public virtual void Initialize() { }
        public Configurable<T> Bind<T>(string key, T value) => new() { Value = value };
    }
    public class Configurable<T> { public T Value; }
    public class OpTab(OptionInterface owner, string name)
    {
        public string name = name;
        public List<UIelement> items = new();
        public void AddItems(params UIelement[] elements) => items.AddRange(elements);
    }
    public class UIelement(Vector2 pos) { public Vector2 pos = pos; }
    public class OpKeyBinder(Configurable<KeyCode> configurable, Vector2 pos, Vector2 size, bool collisionCheck, OpKeyBinder.BindController controller) : UIelement(pos)
    {
        public enum BindController { AnyController }
        public Configurable<KeyCode> configurable = configurable;
    }
    public class OpLabel(float x, float y, string text) : UIelement(new(x, y)) { public string text = text; }
}

public class RainWorld { public void OnModsInit() => On.RainWorld.Run(this, On.RainWorld.OnModsInit?.GetInvocationList().Length ?? 0); }
public static class MachineConnector
{
    public static Dictionary<string, OptionInterface> OIs = new();
    public static void SetRegisteredOI(string id, OptionInterface oi) => OIs[id] = oi;
}

public class BodyChunk { public Vector2 pos, vel; }
public class PlayerState { public bool alive = true, permaDead; public float permanentDamageTracking; }
public class Creature
{
    public class Grasp { public bool released; public void Release() => released = true; }
    public Room room;
    public BodyChunk[] bodyChunks = [new(), new()];
    public List<Grasp> grabbedBy = new();
    public PlayerState State = new();
    public bool dead;
    public int stun;
}
public class Player : Creature
{
    public enum AnimationIndex { None, Other }
    public AnimationIndex animation;
    public bool isNPC, exhausted, lungsExhausted;
    public float airInLungs = 1, aerobicLevel;
    public PlayerState playerState => State;
    public Vector2 DangerPos => bodyChunks[0].pos;
    public void Update(bool eu) => On.Player.Run(this, eu, On.Player.Update?.GetInvocationList().Length ?? 0);
    public void SuperHardSetPosition(Vector2 pos) { foreach(var chunk in bodyChunks) chunk.pos = pos; }
}

public class Room { public string name; public Game game; }
public class Game { public Camera[] cameras; public ArenaOverlay arenaOverlay; public Manager manager = new(); public object session; }
public class Camera { public Hud hud = new(); }
public class Hud { public TextPrompt textPrompt = new(); }
public class TextPrompt { public bool gameOverMode; }
public class ArenaOverlay { public bool shutDown; public void ShutDownProcess() => shutDown = true; }
public class Manager { public List<object> sideProcesses = new(); }
public class ArenaGameSession { public bool sessionEnded, challengeCompleted; public int endSessionCounter; }
