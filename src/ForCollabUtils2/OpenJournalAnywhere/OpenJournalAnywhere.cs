/*
 * Lets the player open the CollabUtils2 journal from anywhere in a level. A detour on
 * Player.Update checks the configured binding after the player's normal update.
 * Functions.OpenJournal then picks the JournalTrigger whose center is nearest the player and opens
 * the journal for that trigger's levelset. Load and Unload must be paired so the detour is added
 * once and later removed.
 */
using System.Linq;
using System.Collections.Generic;

namespace Celeste.Mod.ZalvaRix.ForCollabUtils2.OpenJournalAnywhere {
    public class Hooks {
        public static void Load() {
            On.Celeste.Player.Update += Mod_PlayerUpdate;
        }

        public static void Unload() {
            On.Celeste.Player.Update -= Mod_PlayerUpdate;
        }

        private static void Mod_PlayerUpdate(On.Celeste.Player.orig_Update orig, Celeste.Player self) {
            orig(self);

            ButtonBinding button = ZalvaRixModule.Settings.CollabUtils2_OpenJournalAnywhereInLobby;
            if (button != null && button.Pressed) {
                // Consuming the buffer keeps one press from reopening the journal on the following
                // frames.
                button.ConsumeBuffer();
                Functions.OpenJournal(self.Scene, self);
            }
        }
    }

    public static class Functions {
        public static void OpenJournal(Monocle.Scene scene, Celeste.Player player) {
            if (scene is not Celeste.Level level)
                return;

            List<Mod.CollabUtils2.Triggers.JournalTrigger> journals = new List<Mod.CollabUtils2.Triggers.JournalTrigger>();
            journals.AddRange(level.Entities.OfType<Mod.CollabUtils2.Triggers.JournalTrigger>());

            // Find closest JournalTrigger in the level
            Mod.CollabUtils2.Triggers.JournalTrigger closest = null;
            // Starting at float.MaxValue lets the first trigger always be taken; the strict
            // comparison keeps the earlier of two equally near triggers.
            float closest_distance = float.MaxValue;
            journals.ForEach(current => {
                float dist = Microsoft.Xna.Framework.Vector2.Distance(player.Center, current.Center);
                if (dist < closest_distance) {
                    closest = current;
                    closest_distance = dist;
                }
            });

            // No JournalTrigger in the level found
            if (closest == null)
                return;

            Mod.CollabUtils2.UI.InGameOverworldHelper.OpenJournal(
                player,
                closest.levelset
            );
        }
    }
}
