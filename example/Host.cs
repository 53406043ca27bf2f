/*
 * Loads the Checkpointer assembly, creates the type marked with BepInPlugin, calls its non-public
 * OnEnable and then runs the game's mod init twice. It prints every item on the plug-in's settings
 * tabs. Each input line then counts as one frame: its words change the player, rooms, game or key
 * bindings, one Player.Update runs, and the resulting state is printed. Input.held is shared with
 * the mod and rebuilt on every line.
 */
#:project ../src/Checkpointer.csproj
#:property PublishAot=false
// The game's part: loads the plug-in, shows its settings tab, runs a player frame per input line.
using System.Reflection;
using BepInEx;
using Menu.Remix.MixedUI;
using UnityEngine;

var type = Assembly.Load("Checkpointer").GetTypes().First(t => t.IsDefined(typeof(BepInPlugin)));
type.GetMethod("OnEnable", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(Activator.CreateInstance(type), null);
var rainWorld = new RainWorld();
rainWorld.OnModsInit();
// The repeat runs every registered init hook again, and the tests expect just one Initialized log
// line across both calls.
rainWorld.OnModsInit();

// The indexer throws KeyNotFoundException unless mod init registered an interface under the
// attribute's GUID.
var oi = MachineConnector.OIs[type.GetCustomAttribute<BepInPlugin>()!.GUID];
oi.Initialize();
foreach(var tab in oi.Tabs)
    foreach(var item in tab.items)
        Console.WriteLine($"{tab.name} {item.pos}: " + (item is OpKeyBinder b ? "key " + b.configurable.Value : ((OpLabel)item).text));

var game = new Game { cameras = [new()] };
var prompt = game.cameras[0].hud.textPrompt;
var rooms = new Dictionary<string, Room>();
Room RoomNamed(string name) => rooms.TryGetValue(name, out var room) ? room : rooms[name] = new() { name = name, game = game };
var player = new Player { room = RoomNamed("A") };

for(int frame = 1; Console.ReadLine() is string line; frame++)
{
    Input.held.Clear();
    var words = line.Split();
    for(int i = 0; i < words.Length; i++)
        switch(words[i])
        {
            case "at":
                player.SuperHardSetPosition(new(float.Parse(words[++i]), float.Parse(words[++i])));
                player.bodyChunks[0].vel = new(0, -10);
                break;
            case "room": player.room = RoomNamed(words[++i]); break;
            case "die":
                player.dead = prompt.gameOverMode = true;
                player.State.alive = false;
                player.stun = 40;
                break;
            case "grab": player.grabbedBy.Add(new()); break;
            case "arena":
                game.session = new ArenaGameSession { sessionEnded = true };
                game.manager.sideProcesses.Add(game.arenaOverlay = new());
                break;
            case "bind":
                // For example, bind load K gives index 1, so the second key binder of the first
                // tab gets K. An unknown name gives -1, and ElementAt throws.
                oi.Tabs[0].items.OfType<OpKeyBinder>().ElementAt(Array.IndexOf(["save", "load", "fall"], words[++i])).configurable.Value = Enum.Parse<KeyCode>(words[++i]);
                break;
            default:
                // A word such as TY holds both T and Y. Enum.Parse is case-sensitive, so lowercase
                // letters throw.
                foreach(char c in words[i]) Input.held.Add(Enum.Parse<KeyCode>(c.ToString()));
                break;
        }
    player.Update(false);
    Console.WriteLine($"{frame}: {player.room.name} {player.DangerPos} vel {player.bodyChunks[0].vel} stun {player.stun} dead {player.dead} over {prompt.gameOverMode} grasps {player.grabbedBy.Count(g => !g.released)}"
        + (game.session is ArenaGameSession s ? $" overlay {game.arenaOverlay != null} ended {s.sessionEnded}" : ""));
}
