// Stand-in of the game, Celeste: only the members that the mod and the example call.
using System.Collections;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Monocle;

namespace Celeste {
    public static class UserIO {
        public static string SavePath;
    }

    public static class ActiveFont {
        /// <summary>
        /// Prints a line to the console instead of drawing with the font as the game does.
        /// </summary>
        public static void Draw(string text, Vector2 position, Vector2 justify, Vector2 scale, Color color) =>
            Console.WriteLine($"text \"{text}\" at {position.X} {position.Y}, scale {scale.X}");
    }

    public static class Input {
        /// <summary>
        /// Returns a new texture named after the button, not the game's glyph for its current
        /// binding.
        /// </summary>
        public static MTexture GuiButton(VirtualButton button) => new MTexture { Name = button.Name };
    }

    public class Level : Scene { }
    public class Oui : Entity { }

    public class TextMenu : Entity {
        public bool AutoScroll = true;
    }

    public class Player : Entity {
        /// <summary>
        /// Only the hooks run; the body does nothing, unlike the game's player update.
        /// </summary>
        public override void Update() => On.Celeste.Player.CallUpdate(self => { }, this);
    }

    // Runs the routine that it wraps.
    public class SwapImmediately : IEnumerator {
        public IEnumerator Inner;

        public SwapImmediately(IEnumerator inner) {
            Inner = inner;
        }

        public object Current => Inner.Current;
        public bool MoveNext() => Inner.MoveNext();
        public void Reset() => Inner.Reset();
    }

    // A save file N.celeste holds the player's name on its first line and the furthest area's
    // number on its second.
    public class OuiFileSelect : Oui {
        public static bool Loaded;
        public OuiFileSelectSlot[] Slots = new OuiFileSelectSlot[0];
        public int SlotIndex;
        public bool SlotSelected;
        public bool HasSlots;
        public bool loadedSuccess;

        public OuiFileSelect() {
            Loaded = false;
        }

        public IEnumerator Enter(Oui from) => On.Celeste.OuiFileSelect.CallEnter((self, f) => self.orig_Enter(f), this, from);
        public IEnumerator Leave(Oui next) => On.Celeste.OuiFileSelect.CallLeave((self, n) => self.orig_Leave(n), this, next);

        private IEnumerator orig_Enter(Oui from) {
            if (!Loaded) {
                // One slot per number up to the highest save file's, and at least three.
                Slots = new OuiFileSelectSlot[Directory.GetFiles(UserIO.SavePath, "*.celeste")
                    .Select(path => int.TryParse(Path.GetFileNameWithoutExtension(path), out int n) ? n + 1 : 0).Append(3).Max()];
                for (int i = 0; i < Slots.Length; i++) {
                    string path = Path.Combine(UserIO.SavePath, i + ".celeste");
                    string[] lines = File.Exists(path) ? File.ReadAllLines(path) : new[] { "New Game", "-1" };
                    Slots[i] = new OuiFileSelectSlot { FileSlot = i, Name = lines[0], FurthestArea = int.Parse(lines[1]), Position = new Vector2(100, 100 + 200 * i) };
                    Scene.Add(Slots[i]);
                }
                Loaded = true;
            }
            yield return null;
        }

        private IEnumerator orig_Leave(Oui next) {
            yield return null;
        }
    }

    public class OuiFileSelectSlot : Entity {
        public static readonly string[] AreaNames = { "Prologue", "Forsaken City", "Old Site", "Celestial Resort", "Golden Ridge", "Mirror Temple", "Reflection", "The Summit" };
        public int FileSlot;
        public string Name;
        public int FurthestArea;

        public override void Render() => orig_Render();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void orig_Render() {
            ActiveFont.Draw(FileSlot + ": " + Name, Position, Vector2.Zero, Vector2.One, Color.White);
            if (FurthestArea < AreaNames.Length && FurthestArea >= 0)
                ActiveFont.Draw(AreaNames[FurthestArea], Position + new Vector2(0, 60), Vector2.Zero, Vector2.One * 0.8f, Color.White);
        }
    }
}
