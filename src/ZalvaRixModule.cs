/*
 * Entry point that the loader registers: it stores the single instance so the static Settings can
 * reach the loaded settings, records whether CollabUtils2 is present, and then loads or unloads
 * the three hook groups in the same order.
 */
using System;

namespace Celeste.Mod.ZalvaRix {
    public class ZalvaRixModule : EverestModule {
        public static ZalvaRixModule Instance { get; private set; }
        public static bool CollabUtils2_Loaded { get; private set; }

        public override Type SettingsType => typeof(ZalvaRixModuleSettings);
        /// <summary>
        /// _Settings is filled by LoadSettings before Load runs, so hooks can read Settings from
        /// Load onward.
        /// </summary>
        public static ZalvaRixModuleSettings Settings => (ZalvaRixModuleSettings)Instance._Settings;

        public ZalvaRixModule() {
            // Set in the constructor, so the most recently built module is the one Settings reads
            // from.
            Instance = this;
        }

        public override void Load() {
            // Set before any hook loads, as ForCollabUtils2.Hooks reads it.
            CollabUtils2_Loaded = Everest.Loader.DependencyLoaded(new EverestModuleMetadata { Name = "CollabUtils2", Version = new Version(1, 0, 0) });

            Saves.HideMapname.Hooks.Load();
            Saves.RemoveEmptyOnEnter.Hooks.Load();
            ForCollabUtils2.Hooks.Load();
        }

        public override void Unload() {
            Saves.HideMapname.Hooks.Unload();
            Saves.RemoveEmptyOnEnter.Hooks.Unload();
            ForCollabUtils2.Hooks.Unload();
        }
    }
}
