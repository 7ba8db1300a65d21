/*
 * Shows a 16 by 4 palette of solid glyph cells at pixel (40, 40) with 20-pixel cells, and prints
 * the colour of the hovered cell to the terminal.
 */
using System;
using OpenTK.Graphics;

namespace LD45.Consoles {
    public class TestColorConsole : BaseConsole {
        
        public TestColorConsole() : base(40, 40, 16, 4, 20, 20) {
            Random r = new Random();

            for (int x = 0; x < sizeW; x++) {
                for (int y = 0; y < sizeH; y++) {
                    // Replaces the random cells made by the base constructor with fresh
                    // Characters.
                    characters[x,y] = new Character();
                    // Red steps once per block of four columns, blue per column within the block,
                    // and green per row, each taking the values 0, 1/3, 2/3 and 1. Example: x 6
                    // and y 2 give red 1/3, green 2/3 and blue 2/3.
                    float rr = x/4 * 0.33333334f;
                    float gg = (y%4) / 3f;
                    float bb = (x%4) / 3f;
                    characters[x,y].color = new Color4(rr, gg, bb, 1f);
                    characters[x,y].glyph = 219;
                }
            }
        }

        public override void update() {
            if (tilePos.X == -1 || tilePos.Y == -1) {
                return;
            }
            // Recomputes the cell from mousePos the same way updateMousePos does; the tilePos
            // check above has already ruled out the outside case.
            int x = ((int) (mousePos.X - posX)) / charSizeW;
            int y = ((int) (mousePos.Y - posY)) / charSizeH;

            Character chara = getChar(x, y);
            if (chara != null) {
                Console.Clear();
                Console.WriteLine(mousePos + " -> " + x + ":" + y + " -> " + chara.color);
            }
        }
    }
}
