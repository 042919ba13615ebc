// The host's part: loads the mod as Everest does, then plays the stand-in game from the commands
// typed on standard input. Usage: dotnet run --project example -- GAMEFOLDER
using System.Collections;
using System.Globalization;
using Celeste;
using Celeste.Mod;
using Celeste.Mod.CollabUtils2;
using Celeste.Mod.CollabUtils2.Triggers;
using Celeste.Mod.ZalvaRix;
using Microsoft.Xna.Framework;
using Monocle;

// args[0] is the game folder; each typed line then runs as one command until standard input ends
// and ReadLine gives null.
var host = new Host(args[0]);
for (string line; (line = Console.ReadLine()) != null;)
    host.Run(line);

public class Host {
    Scene scene;
    /// <summary>
    /// Kept across commands, so select, leave and a later menu reach the same file select until a
    /// level replaces the scene.
    /// </summary>
    OuiFileSelect menu;

    public Host(string game_folder) {
        Everest.PathEverest = game_folder;
        // Saves is created when missing, and its full path is where the file select looks for
        // N.celeste files.
        UserIO.SavePath = Directory.CreateDirectory(Path.Combine(game_folder, "Saves")).FullName;
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same under every locale.
    /// </summary>
    static Vector2 At(string x, string y) => new(float.Parse(x, CultureInfo.InvariantCulture), float.Parse(y, CultureInfo.InvariantCulture));
    /// <summary>
    /// Steps a coroutine to its end at once; the values it yields, nested routines included, are
    /// never run.
    /// </summary>
    static void Finish(IEnumerator routine) { while (routine.MoveNext()) ; }

    public void Run(string line) {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Looked up for every command but used only by option and press; a missing or unknown name
        // gives null.
        var setting = typeof(ZalvaRixModuleSettings).GetProperty(words.ElementAtOrDefault(1) ?? "");
        switch (words.FirstOrDefault()) {
            case "load":
                // CollabModule goes in first so that the mod's Load already finds it among the
                // registered modules.
                if (words.Contains("collab"))
                    Everest.Register(new CollabModule());
                Everest.Register(new ZalvaRixModule());
                break;
            case "option":
                // Convert.ChangeType turns the text into the property's type, e.g. "true" into
                // bool for RemoveEmptySavesOnEnter.
                setting.SetValue(ZalvaRixModule.Settings, Convert.ChangeType(words[2], setting.PropertyType));
                break;
            case "menu":
                // The game builds a new overworld, with a new file select, at the start and after a level.
                if (scene is null or Level) {
                    scene = new Scene();
                    scene.Add(menu = new OuiFileSelect());
                }
                // OuiFileSelect.Loaded is reset only by a new file select, so entering a kept menu
                // again does not reload its slots.
                Finish(menu.Enter(null));
                break;
            case "select":
                menu.SlotIndex = int.Parse(words[1]);
                break;
            case "leave":
                Finish(menu.Leave(null));
                break;
            case "level":
                scene = new Level();
                scene.Add(new Player { Position = At(words[1], words[2]) });
                break;
            case "trigger":
                scene.Add(new JournalTrigger { Position = At(words[1], words[2]), levelset = words[3] });
                break;
            case "press":
                // The button counts as pressed for exactly one scene update, so only hooks that
                // run during Update see it.
                var button = ((ButtonBinding)setting.GetValue(ZalvaRixModule.Settings)).Button;
                button.Pressed = true;
                scene.Update();
                button.Pressed = false;
                break;
            case "render":
                scene.Render();
                break;
            case "unload":
                // Unload leaves the module in Everest.Modules, so DependencyLoaded still counts it
                // as loaded.
                ZalvaRixModule.Instance.Unload();
                break;
            default:
                Console.WriteLine($"not a command: {line}");
                break;
        }
    }
}
