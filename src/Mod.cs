/*
 * Lets a Rain World player store a checkpoint and jump back to it during play. OnEnable hooks mod
 * initialization, and that hook registers a Player.Update hook and the options interface once. On
 * each player update, holding the save key overwrites one shared static checkpoint. Otherwise, if
 * a checkpoint exists, the load key or a fall below y -200 restores it. Restoring only works in
 * the same room, and it clears grabs, velocity, stun and game-over state.
 */
using System;

using BepInEx;

using UnityEngine;

namespace zallerio.Checkpointer;

[BepInPlugin(PLUGIN_GUID, PLUGIN_NAME, PLUGIN_VERSION)]
public class Mod : BaseUnityPlugin
{
    public const string PLUGIN_GUID = "zallerio.checkpointer";
    public const string PLUGIN_NAME = "Debug - Checkpointer";
    public const string PLUGIN_VERSION = "0.1.3.2";

    /// <summary>
    /// Stops Player.Update from being hooked twice if mod init runs again; it stays false when
    /// registration throws.
    /// </summary>
    private static bool initialized = false;
    /// <summary>
    /// All players share this one checkpoint, so the last player to press the save key overwrites
    /// it.
    /// </summary>
    public static SaveState currentSaveState = null;

    void OnEnable()
    {
        On.RainWorld.OnModsInit += RainWorldOnModsInitHook;
    }

    static private void Log(object obj) => Debug.Log($"[Checkpointer]  {obj}");
    static private void Log(Exception exc) => Log($"UNCAUGHT EXCEPTION: {exc}");

    private static void RainWorldOnModsInitHook(On.RainWorld.orig_OnModsInit orig, RainWorld self)
    {
        // The original runs first so the game finishes its own init before this mod registers.
        orig(self);

        if(!initialized)
        {
            try
            {
                On.Player.Update += Player_Update;
                MachineConnector.SetRegisteredOI(PLUGIN_GUID, OI.instance);

                initialized = true;
                Log("Initialized");
            }
            catch(Exception exc)
            {
                Log(exc);
            }
        }
    }
    private static void Player_Update(On.Player.orig_Update orig, Player self, bool eu)
    {
        orig(self, eu);

        try
        {
            // Saving takes priority: while the key is held, the snapshot is retaken every frame
            // and loading is skipped.
            if(Input.GetKey(OI.saveKey.Value))
            {
                currentSaveState = new SaveState(self);
            }
            else if(currentSaveState != null)
            {
                // For example, a player at y -250 who is not holding the fall key is restored
                // automatically, while holding that key lets the fall continue.
                if(Input.GetKey(OI.loadKey.Value) || (self.DangerPos.y < -200 && !Input.GetKey(OI.fallKey.Value)))
                {
                    currentSaveState.ApplyTo(self);
                }
            }
        }
        catch(Exception exc)
        {
            Log(exc);
        }
    }
}

/// <summary>
/// Holds the position and the room reference from one snapshot.
/// </summary>
public class SaveState
{
    public Vector2 pos;
    public Room room;

    public SaveState(Player player)
    {
        pos = player.DangerPos;
        room = player.room;
    }
    public void ApplyTo(Player player)
    {

        // The saved position is only meaningful inside the saved room, so a checkpoint from any
        // other room is ignored.
        if(room != player.room)
        {
            return;
        }

        foreach(Creature.Grasp grasp in player.grabbedBy)
        {
            grasp.Release();
        }

        player.SuperHardSetPosition(pos);

        player.stun = 0;

        // Zeroing every chunk's velocity keeps momentum from the fall from carrying past the
        // teleport.
        foreach(BodyChunk chunk in player.bodyChunks)
        {
            chunk.vel = Vector2.zero;
        }

        player.State.alive = true;
        player.dead = false;
        // For non-NPC players only, the game-over prompt is turned off on every camera. Any arena
        // overlay is shut down, removed and cleared, and the arena session's end flags are reset.
        if(!player.isNPC)
        {
            for(int i = 0; i < player.room?.game?.cameras?.Length; i++)
            {
                if(player.room.game.cameras[i]?.hud?.textPrompt != null)
                {
                    player.room.game.cameras[i].hud.textPrompt.gameOverMode = false;
                }
            }
            if(player.room?.game?.arenaOverlay != null)
            {
                player.room.game.arenaOverlay.ShutDownProcess();
                player.room.game.manager?.sideProcesses?.Remove(player.room.game.arenaOverlay);
                player.room.game.arenaOverlay = null;

                if(player.room.game.session is ArenaGameSession session)
                {
                    session.sessionEnded = false;
                    session.challengeCompleted = false;
                    session.endSessionCounter = -1;
                }
            }
        }

        player.exhausted = false;
        player.lungsExhausted = false;
        player.airInLungs = 1f;

        player.aerobicLevel = 0;

        if(player.playerState != null)
        {
            player.playerState.permaDead = false;
            player.playerState.permanentDamageTracking = 0;
        }

        player.animation = Player.AnimationIndex.None;
    }
}
