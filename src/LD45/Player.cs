using OpenTK.Graphics;
using System.Collections.Generic;
using OpenTK.Input;
using LD45.Consoles;

namespace LD45.LD45 {
    /// <summary>
    /// A menu entry whose first letter is highlighted as its hotkey; it reacts to that key or to a
    /// click on its row.
    /// </summary>
    public class ClickableText {
        int posX;
        int posY;
        private string start;
        private string text;
        private int textLength;
        private bool clickable = false;
        private Key key;

        public ClickableText(int posX, int posY, string text, Key key) {
            this.posX = posX;
            this.posY = posY;

            start = text.Substring(0, 1);
            this.text = text.Substring(1);
            // Holds the full length, so the hit test below with <= also accepts the column just
            // after the last letter.
            textLength = text.Length;

            this.key = key;
        }

        public void render(bool clickable, OpenTK.Vector2 tilePos, BaseConsole console) {
            // This records whether the entry is enabled, and wasClicked relies on it, so render
            // must run before the click check in each frame.
            this.clickable = clickable;
            if (!clickable) {
                console.write(posX, posY, start + text, Color4.DimGray);
            }
            else if (tilePos.Y == posY && tilePos.X >= posX && tilePos.X <= posX + textLength) {
                console.write(posX, posY, start + text, Color4.LimeGreen);
            }
            else {
                console.write(posX, posY, start, Color4.LimeGreen);
                console.write(posX+1, posY, text, Color4.White);
            }
        }

        public bool wasClicked(OpenTK.Vector2 tilePos) {
            if (!clickable) {
                return false;
            }
            if (InputController.wasKeyJustPressed(key)) {
                return true;
            }
            if (InputController.wasMouseJustPressed()) {
                if (tilePos.Y == posY && tilePos.X >= posX && tilePos.X <= posX + textLength) {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Shows the victory or death message, and on Escape rebuilds the player, the map list and the
    /// starting map.
    /// </summary>
    public class EndConsole : BaseConsole {

        public static bool show = false;

        public EndConsole(int px, int py, int w, int h) : base(px, py, w, h) {
            clear();
        }

        public override void update() {
            base.update();
            if (InputController.wasKeyJustPressed(Key.Escape)) {
                show = false;

                Player.getInstance().reset();

                MapConsole.instance.reset();

                // The map list is replaced before setMap so that index 0 is the new outside map.
                GameMap.maps = new List<GameMap>();
                GameMap firstMap = new GameMap();
                firstMap.loadOutside();
                GameMap.maps.Add(firstMap);
                MapConsole.instance.setMap(GameMap.maps[0], true);
            }
        }

        public void showEnd(bool victory) {
            if (victory) {
                clear();
                write(11, 13, "The evil overlord is no more", Color4.White);
                write(11, 14, "    You were successful", Color4.White);
                write(11, 16, "press escape to start again", Color4.White);
            }
            else {
                clear();
                write(17, 13, "You have died...", Color4.White);
                write(11, 16, "press escape to start again", Color4.White);
            }
            show = true;
        }
    }
}
