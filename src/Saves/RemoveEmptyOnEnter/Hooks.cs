namespace Celeste.Mod.ZalvaRix.Saves.RemoveEmptyOnEnter {
    public static class Hooks {
        public static void Load() {
            On.Celeste.OuiFileSelect.Enter += Mod_Enter;
        }

        public static void Unload() {
            On.Celeste.OuiFileSelect.Enter -= Mod_Enter;
        }

        private static System.Collections.IEnumerator Mod_Enter(On.Celeste.OuiFileSelect.orig_Enter orig, OuiFileSelect self, Oui from) {
            // Remove empty save files between files
            // Like when there's this :
            // 0 : exists
            // 1 : empty
            // 2 : exists
            // it will be removed, and it will be :
            // 0 : exists
            // 1 : exists
            // 2 : empty

            bool have_files_been_deleted = false;

            if (ZalvaRixModule.Settings.RemoveEmptySavesOnEnter) {
                // Slots above the highest used slot are never visited, so the scan stops there
                // instead of at the menu's slot count.
                int maxslot = Utilities.SavesFunctions.GetHighestSlot();
                int empty_index = 0;
                int nonempty_index = 0;
                while (empty_index <= maxslot) { // We'll look through all the save files
                    if (!Utilities.SavesFunctions.FilesExist(empty_index)) { // We found an empty slot
                        // The scan for a filled slot never moves backwards: every slot below
                        // nonempty_index is already known empty or already moved, so each slot is
                        // checked at most once overall.
                        if (nonempty_index < empty_index)
                            nonempty_index = empty_index;

                        while (nonempty_index <= maxslot) {
                            if (Utilities.SavesFunctions.FilesExist(nonempty_index)) {
                                have_files_been_deleted = true;
                                // Moves the next filled save into the gap. With slots 0 empty, 1
                                // empty, 2 filled, slot 2 goes to 0, and the scan for slot 1
                                // resumes at slot 2.
                                Utilities.SavesFunctions.SwapFile(nonempty_index, empty_index);
                                break;
                            }
                            nonempty_index++;
                        }
                    }
                    empty_index++;
                }
            }

            // Only after a move: the slot widgets still show the old layout, so they are destroyed
            // and the menu is marked unloaded so that orig rebuilds them from the moved files.
            if (have_files_been_deleted) { // This code avoid some graphical glitchs, pls don't remove it
                // Destroy all savefile slots graphicals
                for(int i = 0; i < self.Slots.Length; i++) {
                    if (self.Slots[i] == null)
                        continue;
                    self.Slots[i].RemoveSelf();
                    self.Slots[i] = null;
                }

                // Reset OuiFileSelect internal variables
                OuiFileSelect.Loaded = false;

                self.SlotSelected = false;
                self.SlotIndex = 0;
                self.HasSlots = false;
                self.loadedSuccess = false;
            }

            // Call orig after variables are being reset
            System.Collections.IEnumerator origEnum = orig(self, from);
            while (origEnum.MoveNext()) yield return origEnum.Current;
        }
    }
}
