/*
 * Draws a hint for a rebindable button: the glyph that Input.GuiButton gives for the binding sits
 * at the position, and the text follows to its right on the same line.
 */
using Microsoft.Xna.Framework;
using Monocle;

namespace Celeste.Mod.ZalvaRix.Utilities.UIElements {
    // A button's glyph and, spacing further on, a text, both at one scale.
    public class UIBindingLabel {
        private Vector2 position;
        private string text;
        private VirtualButton button;
        private float scale;
        private float spacing;

        public UIBindingLabel(Vector2 position, string text, VirtualButton button, float scale, float spacing) {
            this.position = position;
            this.text = text;
            this.button = button;
            this.scale = scale;
            this.spacing = spacing;
        }

        public void Render() {
            // The glyph is looked up on every Render, so a rebound button shows its new glyph on
            // the next frame.
            MTexture glyph = Input.GuiButton(button);
            glyph.Draw(position, Vector2.Zero, Color.White, scale);
            // The text starts past the scaled glyph plus the gap: a glyph 32 wide at scale 0.5
            // with spacing 10 puts it 26 to the right.
            ActiveFont.Draw(text, position + new Vector2(glyph.Width * scale + spacing, 0), Vector2.Zero, Vector2.One * scale, Color.White);
        }
    }
}
