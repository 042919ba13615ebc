// Stand-in of the mod loader, Everest: only the members that the mod and the example call.
using Monocle;

namespace Celeste.Mod {
    public class EverestModuleMetadata {
        public string Name;
        public Version Version;
    }

    public class EverestModuleSettings { }

    public class ButtonBinding {
        public VirtualButton Button = new();
        public bool Pressed => Button.Pressed;

        public void ConsumeBuffer() => Button.ConsumeBuffer();
    }

    public abstract class EverestModule {
        public EverestModuleMetadata Metadata = new();
        public virtual Type SettingsType => null;
        public EverestModuleSettings _Settings;

        // New settings; a ButtonBinding that is null gets a new binding.
        public virtual void LoadSettings() {
            if (SettingsType == null)
                return;
            // Always new settings here, unlike Everest, which loads the saved ones from disk.
            _Settings = (EverestModuleSettings)Activator.CreateInstance(SettingsType);
            foreach (var prop in SettingsType.GetProperties().Where(p => p.PropertyType == typeof(ButtonBinding)))
                if (prop.GetValue(_Settings) == null)
                    prop.SetValue(_Settings, new ButtonBinding { Button = { Name = prop.Name } });
        }

        public abstract void Load();
        public abstract void Unload();
    }

    public static class Everest {
        public static string PathEverest;
        public static List<EverestModule> Modules = new();

        public static void Register(EverestModule module) {
            Modules.Add(module);
            module.LoadSettings();
            module.Load();
        }

        public static class Loader {
            /// <summary>
            /// Matches the name only and ignores Version, unlike Everest, which also checks the
            /// version.
            /// </summary>
            public static bool DependencyLoaded(EverestModuleMetadata meta) => Modules.Any(module => module.Metadata.Name == meta.Name);
        }
    }
}
