/*
 * xUnit tests drive the mod through the stub hooks. A static constructor sends console output into
 * a log, enables the mod and runs mod init twice, once per test run. Each test gets a fresh player
 * in a room of a game with one camera. Frame places the player, gives it a downward velocity,
 * holds the given keys for one update and returns where the player ended up. The checkpoint,
 * bindings and hooks are static, so a test that rebinds a key sets it back to its default.
 */
using System.Reflection;
using Menu.Remix.MixedUI;
using UnityEngine;
using Xunit;
using zallerio.Checkpointer;

// One class, as the hooks, keys and checkpoint are static.
public class Tests
{
    static readonly StringWriter log = new();

    static Tests()
    {
        // Redirected before the mod is enabled so that its init messages land in the log that
        // StartRegistersOnce reads.
        Console.SetOut(log);
        typeof(Mod).GetMethod("OnEnable", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(new Mod(), null);
        var rainWorld = new RainWorld();
        rainWorld.OnModsInit();
        rainWorld.OnModsInit();
    }

    readonly Player player = new() { room = new() { game = new() { cameras = [new()] } } };
    Game game => player.room.game;

    (float, float) Frame(float x, float y, params KeyCode[] keys)
    {
        player.SuperHardSetPosition(new(x, y));
        player.bodyChunks[0].vel = new(0, -5);
        Input.held = [.. keys];
        player.Update(false);
        return (player.DangerPos.x, player.DangerPos.y);
    }

    [Fact]
    public void StartRegistersOnce()
    {
        Assert.Single(log.ToString().Split('\n'), l => l.Contains("Initialized"));
    }

    [Fact]
    public void SettingsTabBindsRebindableKeys()
    {
        // Cleared so that the final NotNull shows the save came from the rebound K.
        Mod.currentSaveState = null;
        var oi = MachineConnector.OIs[Mod.PLUGIN_GUID];
        oi.Initialize();
        var tab = Assert.Single(oi.Tabs, t => t.name == "Settings");
        var binders = tab.items.OfType<OpKeyBinder>().ToList();
        Assert.Equal([KeyCode.T, KeyCode.Y, KeyCode.U], binders.Select(b => b.configurable.Value));
        // Each label sits 3 units above its binder, in the same order.
        Assert.Equal(binders.Select(b => b.pos.y + 3), tab.items.OfType<OpLabel>().Select(l => l.pos.y));

        binders[0].configurable.Value = KeyCode.K;
        Frame(5, 6, KeyCode.K);
        binders[0].configurable.Value = KeyCode.T;
        Assert.NotNull(Mod.currentSaveState);
    }

    [Fact]
    public void SaveEveryFrameWinsOverLoad()
    {
        Frame(10, 20, KeyCode.T);
        // Holding save and load together keeps the player at (30, 40) and saves y 40, so the save
        // wins.
        Assert.Equal((30, 40), Frame(30, 40, KeyCode.T, KeyCode.Y));
        Assert.Equal(40, Mod.currentSaveState.pos.y);
    }

    [Fact]
    public void LoadResetsPlayerOnlyInItsRoom()
    {
        Frame(10, 20, KeyCode.T);
        var grasp = new Creature.Grasp();
        player.grabbedBy.Add(grasp);
        var prompt = game.cameras[0].hud.textPrompt;
        player.dead = player.exhausted = prompt.gameOverMode = true;
        player.stun = 40;
        player.animation = Player.AnimationIndex.Other;
        Assert.Equal((10, 20), Frame(50, 60, KeyCode.Y));
        Assert.True(grasp.released && !player.dead && !player.exhausted && !prompt.gameOverMode);
        Assert.Equal((0, 0, Player.AnimationIndex.None), (player.bodyChunks[0].vel.y, player.stun, player.animation));

        player.room = new() { game = game };
        // In a different Room object, the load leaves the player where Frame put it.
        Assert.Equal((70, 70), Frame(70, 70, KeyCode.Y));
    }

    [Fact]
    public void LoadInArenaShutsOverlayAndReopensSession()
    {
        var session = new ArenaGameSession { sessionEnded = true };
        var overlay = game.arenaOverlay = new();
        game.session = session;
        game.manager.sideProcesses.Add(overlay);
        Frame(0, 0, KeyCode.T);
        Frame(0, 0, KeyCode.Y);
        Assert.True(overlay.shutDown && game.arenaOverlay == null && game.manager.sideProcesses.Count == 0);
        Assert.Equal((false, -1), (session.sessionEnded, session.endSessionCounter));
    }

    [Fact]
    public void BottomlessPitRestoresUnlessBypassed()
    {
        Frame(3, 4, KeyCode.T);
        // A y of -200 is kept, and -201 is kept only while U is held. Without U, the player
        // returns to the saved (3, 4).
        Assert.Equal((3, -200), Frame(3, -200));
        Assert.Equal((3, -201), Frame(3, -201, KeyCode.U));
        Assert.Equal((3, 4), Frame(3, -201));
    }
}
