/*
 * Adds or removes the journal hook only when CollabUtils2 is loaded, because that hook uses
 * CollabUtils2 types.
 */
namespace Celeste.Mod.ZalvaRix.ForCollabUtils2 {
	public class Hooks {
        public static void Load() {
            if (!ZalvaRixModule.CollabUtils2_Loaded)
                return;

            OpenJournalAnywhere.Hooks.Load();
        }

        public static void Unload() {
            if (!ZalvaRixModule.CollabUtils2_Loaded)
                return;
            
            OpenJournalAnywhere.Hooks.Unload();
        }
	}
}
