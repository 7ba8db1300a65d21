/*
 * Builds a 64 by 36 cell layout at the origin, with a box border and a vertical divider at column
 * 50. Each frame it shows the hovered cell in the side panel and draws a highlight glyph over that
 * cell.
 */
using System;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using LD45.Consoles;
using LD45.Tools;

namespace LD45.Consoles {
    public class TestConsole : BaseConsole {

        public TestConsole() : base(64, 36) {
            clear();
            Utils.line(0, 0, 63, 0, CP437.Char('─'), this, Color4.White);
            Utils.line(0, 35, 63, 35, CP437.Char('─'), this, Color4.White);
            Utils.line(0, 0, 0, 35, CP437.Char('│'), this, Color4.White);
            Utils.line(63, 0, 63, 35, CP437.Char('│'), this, Color4.White);

            // Corners and tee joints are set after the lines so they overwrite the straight
            // segments already drawn there.
            setChar(0, 0, CP437.Char('┌'));
            setChar(63, 0, CP437.Char('┐'));
            setChar(0, 35, CP437.Char('└'));
            setChar(63, 35, CP437.Char('┘'));
            setChar(50, 0, CP437.Char('┬'));
            setChar(50, 35, CP437.Char('┴'));

            // Runs from row 1 to row 34 so the tee glyphs on the border rows stay intact.
            Utils.line(50, 1, 50, 34, CP437.Char('│'), this, Color4.White);

            write(55, 2, "Test", Color4.White);
        }

        public override void render() {
            base.render();
            GL.Color4(Color4.Red);
            renderSingleChar((int) tilePos.X, (int) tilePos.Y, 219, Color4.White);
        }

        public override void update() {
            // Blanking eleven cells first removes leftover characters when the new text is shorter
            // than the previous one.
            write(51, 33, "           ", Color4.White);
            write(51, 33, " " + tilePos, Color4.White);
        }
    }
}
