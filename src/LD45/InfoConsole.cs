/*
 * Shows the last two game messages in a two-row console, with new text pushed in at the bottom.
 */
using OpenTK;
using OpenTK.Graphics;
using LD45.Tools;

namespace LD45.LD45 {
    public class InfoConsole : Consoles.BaseConsole {
        /// <summary>
        /// Set by the constructor so the static addMessage calls reach the latest console.
        /// </summary>
        static InfoConsole instance;

        private string line1 = "> You arrive at the cave of lurking evil.";
        private Color4 color1 = Color4.White;
        private string line2 = "> Maybe you should have brought some equipent...";
        private Color4 color2 = Color4.White;

        public InfoConsole(int px, int py) : base(px, py, 49, 2) {
            instance = this;
            clear();

        }

        public override void render() {
            base.render();
            write(0, 0, line1, color1);
            write(0, 1, line2, color2);
        }

        public static void addMessage(string message) {
            addMessage(message, Color4.White);
        }

        /// <summary>
        /// Moves the bottom line up, dropping the old top line, and puts the message at the bottom.
        /// Calls made before any InfoConsole exists are ignored.
        /// </summary>
        public static void addMessage(string message, Color4 color) {
            if (instance == null) {
                return;
            }
            instance.clear();
            instance.line1 = instance.line2;
            instance.color1 = instance.color2;
            instance.line2 = message;
            instance.color2 = color;
        }

    }
}
