/*
 * Lets the player hide the furthest-area map name on chosen save slots of the file select screen.
 * Hidden slot indices are stored in a mod file, one integer per line, and Functions reads, toggles
 * and rewrites that file. When OuiFileSelect is entered, a HideMapnameScene menu is added to the
 * scene and toggles the selected slot on a button press. An IL hook on the slot's render skips the
 * map name for listed slots, but only after the enter hook has set Instance and OuiInstance.
 */
using System;
using System.Collections.Generic;
using MonoMod.Cil;
using MonoMod.RuntimeDetour;
using Monocle;
using Celeste.Mod.ZalvaRix.Utilities;

namespace Celeste.Mod.ZalvaRix.Saves.HideMapname {
    public static class Functions {
        public static int[] GetHiddenSaves(string relpath) {
            // Return contents of "SAVES_HIDEMAP" file from Everest dir
            string hiddenmaps_str = ModFilesFunctions.ReadFile(relpath);

            // An empty file means no hidden slots; for example, the content "0", newline, "2"
            // parses to [0, 2].
            if (hiddenmaps_str == "")
                return System.Array.Empty<int>();

            string[] hiddenmaps_strarr = hiddenmaps_str.Split(System.Environment.NewLine);

            int[] hiddenmaps_intarr = System.Array.ConvertAll<string, int> (hiddenmaps_strarr, line => int.Parse(line));
            return hiddenmaps_intarr;
        }

        private static bool IsHidden(string relpath, int index) {
            // Return if savefile needs it's mapname to be hidden
            int[] hiddens = GetHiddenSaves(relpath);
            // The file is read again on every call, so the check always follows the latest write;
            // the render hook reaches this once per slot drawn.
            foreach(int hidden in hiddens)
                if (hidden == index)
                    return true;

            return false;
        }

        private static void Write(string relpath, int[] newsaves) {
            string[] newsaves_arr = System.Array.ConvertAll<int, string> (newsaves, index => index.ToString());

            // Joining with the separator GetHiddenSaves splits on lets the file round-trip; an
            // empty array is written as "", which reads back as no hidden slots.
            string newsaves_str = string.Join(System.Environment.NewLine, newsaves_arr);

            ModFilesFunctions.WriteFile(relpath, newsaves_str);
        }

        private static int[] StoreToFile(string relpath, int index) {
            // Adds index to "SAVES_HIDEMAP" and returns it as int list

            int[] OldSaves = GetHiddenSaves(relpath);
            // ChangeState only calls this when the index is absent, so each index is stored at
            // most once; for example, [1, 3] with index 0 becomes [1, 3, 0].
            int[] NewSaves = new int[OldSaves.Length + 1];

            for(int i = 0; i < OldSaves.Length; i++) {
                NewSaves[i] = OldSaves[i];
            }

            NewSaves[NewSaves.Length - 1] = index;
            Write(relpath, NewSaves);

            return NewSaves;
        }

        private static int[] RemoveFromFile(string relpath, int index) {
            // Removes index to "SAVES_HIDEMAP" and returns it as int list

            int[] OldSaves = GetHiddenSaves(relpath);
            // Being one shorter needs the index to be present exactly once, which ChangeState
            // ensures by checking IsHidden first; for example, [1, 3, 0] with index 3 leaves [1,
            // 0].
            int[] NewSaves = new int[OldSaves.Length -1];

            int newsaves_index = 0;
            for(int oldsaves_index = 0; oldsaves_index < OldSaves.Length; oldsaves_index++) {
                if (OldSaves[oldsaves_index] == index)
                    continue;

                NewSaves[newsaves_index] = OldSaves[oldsaves_index];

                newsaves_index++;
            }
            Write(relpath, NewSaves);

            return NewSaves;
        }

        public static List<int> ChangeState(string relpath, int index) {
            // Changes the saves file state of HideMapname to the opposite. Returns updated List<int>.
            if (IsHidden(relpath, index))
                return new List<int>(RemoveFromFile(relpath, index));
            else
                return new List<int>(StoreToFile(relpath, index));
        }

        public static bool IsHiddenDefaultPath(int index) {
            // Returns false until the file select enter hook has set both statics, so slots drawn
            // before that keep their map names; by then the constructor has created the file.
            if (HideMapnameScene.Instance == null)
                return false;

            if (HideMapnameScene.OuiInstance == null)
                return false;

            string relpath = HideMapnameScene.FILENAME;

            return IsHidden(relpath, index);
        }
    }

    public class HideMapnameScene : Celeste.TextMenu {
        public const string FILENAME = @"SAVES_HIDEMAP";
        public static HideMapnameScene Instance {get;set;}
        public static OuiFileSelect OuiInstance {get;set;}
        public List<int> HiddenSaves {get;set;}
        private Utilities.UIElements.UIBindingLabel UI_hidemap;


        public HideMapnameScene() {
            AutoScroll = false;
            Position = Microsoft.Xna.Framework.Vector2.Zero;
            
            // The label is placed at x = 20 and at four fifths of the screen height, in integer
            // math: with Engine.Height 1080 the height is 1080 / 5 * 4 = 864.
            UI_hidemap = new Utilities.UIElements.UIBindingLabel(new Microsoft.Xna.Framework.Vector2(20, Engine.Height / 5 * 4), "Hide / Show map name", ZalvaRixModule.Settings.HideMapname.Button, 0.5f, 5f);

            // Creating an empty file makes sure the first read finds a file, and that file lists
            // no hidden slots.
            if (!ModFilesFunctions.FileExists(FILENAME))
                ModFilesFunctions.WriteFile(FILENAME, "");

            int[] hidden_saves = Functions.GetHiddenSaves(FILENAME);
            HiddenSaves = new List<int>();
            if (hidden_saves != null)
                HiddenSaves = new List<int>(hidden_saves);
        }

        public override void Update() {
            Components.Update();

            ButtonBinding button = ZalvaRixModule.Settings.HideMapname;
            if (button.Pressed && OuiInstance != null) {
                // Toggles the slot currently selected on the file select screen, and HiddenSaves
                // is replaced with the list just written to the file.
                HiddenSaves = Functions.ChangeState(FILENAME, OuiInstance.SlotIndex);
            }
        }

        public override void Render() {
            base.Render();

            UI_hidemap.Render();
        }
    }

    public static class Hooks {
        /// <summary>
        /// Kept so Unload can dispose the IL hook on OuiFileSelectSlot.orig_Render.
        /// </summary>
        static ILHook Hook_OuiFileSelectSlot_origRender;

        public static void Load() {
            On.Celeste.OuiFileSelect.Enter += ModEnter;
            On.Celeste.OuiFileSelect.Leave += ModLeave;
            Hook_OuiFileSelectSlot_origRender = new ILHook(typeof(OuiFileSelectSlot).GetMethod("orig_Render"), Mod_SlotRender);
        }

        public static void Unload() {
            On.Celeste.OuiFileSelect.Enter -= ModEnter;
            On.Celeste.OuiFileSelect.Leave -= ModLeave;
            Hook_OuiFileSelectSlot_origRender?.Dispose();
        }

        // Change slots mapnames
        private static void Mod_SlotRender(MonoMod.Cil.ILContext il) {
            // Finds the first bge after the FurthestArea load and adds a second way to take its
            // jump: FileSlot is pushed, IsHiddenDefaultPath is called, and a true result jumps to
            // the bge's target, skipping the same code. If either pattern is missing, the method
            // is left as it is.
            ILCursor ilc = new(il);

            if (!ilc.TryGotoNext(MoveType.After,
                instr => instr.MatchLdfld<OuiFileSelectSlot>("FurthestArea") // Start at FurthestArea
            ))
                return;

            ILLabel after_mapname = null;
            if (!ilc.TryGotoNext(MoveType.After,
                instr => instr.MatchBge(out after_mapname) // Skip to the part when it wants to display FurthestArea
            ))
                return;
            
            ilc.Emit(Mono.Cecil.Cil.OpCodes.Ldarg_0); // OuiFileSelectSlot instance
            ilc.Emit(Mono.Cecil.Cil.OpCodes.Ldfld, typeof(OuiFileSelectSlot).GetField("FileSlot")); // FileSlot, for savefile index
            
            ilc.EmitDelegate<Func<int, bool>>(Functions.IsHiddenDefaultPath);
            // brtrue pops the delegate's bool, so the stack is left as it was right after the bge.
            ilc.Emit(Mono.Cecil.Cil.OpCodes.Brtrue, after_mapname.Target);
            
            return;
        }

        // Creates a scene that handle the button presses
        private static System.Collections.IEnumerator ModEnter(On.Celeste.OuiFileSelect.orig_Enter orig, Celeste.OuiFileSelect self, Celeste.Oui from) {
            // The original enter coroutine runs to the end before the menu is added to the scene.
            System.Collections.IEnumerator origEnum = orig(self, from);
            while (origEnum.MoveNext()) yield return origEnum.Current;
            
            // OuiInstance follows the OuiFileSelect being entered, as a new one is built after a level.
            if (HideMapnameScene.Instance == null)
                HideMapnameScene.Instance = new HideMapnameScene();
            HideMapnameScene.OuiInstance = self;
            // The same menu object is added to each entered file select's scene, and ModLeave
            // removes it again.
            self.Scene.Add(HideMapnameScene.Instance);
        }

        // Removes scene that handle the button presses
        private static System.Collections.IEnumerator ModLeave(On.Celeste.OuiFileSelect.orig_Leave orig, Celeste.OuiFileSelect self, Celeste.Oui next) {
            // The menu is removed before the original leave runs, so toggling stops as soon as
            // leaving begins; OuiInstance stays set, so hidden names are still skipped.
            if (HideMapnameScene.Instance != null)
                self.Scene.Remove(HideMapnameScene.Instance);

            return new SwapImmediately(orig(self, next));
        }
    }
}
