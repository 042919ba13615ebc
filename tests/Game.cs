using Celeste.Mod;
using Celeste.Mod.ZalvaRix.Saves.HideMapname;
using Xunit;

// The hooks, the settings and standard output are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

// A new game folder, played through the example's host as a new run; the mod is unloaded afterwards.
public abstract class Game : IDisposable {
    protected readonly string Folder = Directory.CreateTempSubdirectory().FullName;
    readonly Host host;

    protected Game() {
        host = new Host(Folder);
        HideMapnameScene.Instance = null;
    }

    protected void Save(string file, string text = "Madeline\n1") => File.WriteAllText(Path.Combine(Folder, "Saves", file), text);
    protected string[] SaveFiles() => Directory.GetFiles(Path.Combine(Folder, "Saves")).Select(Path.GetFileName).Order().ToArray();

    // What the commands printed.
    protected string Run(params string[] commands) {
        var printed = new StringWriter();
        Console.SetOut(printed);
        foreach (string command in commands)
            host.Run(command);
        return printed.ToString();
    }

    public void Dispose() {
        Everest.Modules.ForEach(module => module.Unload());
        Everest.Modules.Clear();
    }
}
