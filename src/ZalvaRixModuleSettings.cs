/*
 * The mod's settings: two button bindings the loader fills in, and a switch that starts off.
 */
namespace Celeste.Mod.ZalvaRix {
    public class ZalvaRixModuleSettings : EverestModuleSettings {
        public ButtonBinding HideMapname { get; set; }
        public ButtonBinding CollabUtils2_OpenJournalAnywhereInLobby { get; set; }
        public bool RemoveEmptySavesOnEnter { get; set; } = false;
    }
}
