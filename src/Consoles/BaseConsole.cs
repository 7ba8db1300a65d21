/*
 * Draws a fixed grid of glyph cells from a font texture with immediate-mode OpenGL, and tracks
 * which cell the mouse is over. Each cell holds a Character, which is a glyph index plus a tint.
 * setChar, write and clear change the grid, and render later turns every cell that is not
 * transparent into two textured triangles. updateMousePos must get pointer coordinates in the same
 * space as posX and posY, so that tilePos names the hovered cell or holds (-1,-1) outside it.
 * Subclasses override update and render and read the protected fields directly.
 */
using System;
using LD45.Tools;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;

namespace LD45.Consoles {
    /// <summary>
    /// A mutable cell record shared by reference. getChar returns the stored instance, so changes
    /// made through it show up on the next render.
    /// </summary>
    public class Character {
        public int glyph;
        /// <summary>
        /// Tint applied through GL.Color4 when the cell is drawn. A value equal to
        /// Color4.Transparent makes render skip the cell entirely.
        /// </summary>
        public Color4 color;

        public Character() : this(0, Color4.White) { }
        public Character(int glyph) : this(glyph, Color4.White) { }
        public Character(int glyph, Color4 color) {
            this.glyph = glyph;
            this.color = color;
        }
    }

    public class BaseConsole {

        protected int posX;
        protected int posY;
        /// <summary>
        /// Grid size in cells, not pixels. The pixel extent is sizeW * charSizeW by sizeH *
        /// charSizeH.
        /// </summary>
        protected int sizeW;
        protected int sizeH;
        /// <summary>
        /// Pixel size of one cell on screen. Passing -1 to the constructor means the size of glyph
        /// 0 is taken from the loaded texture.
        /// </summary>
        protected int charSizeW;
        protected int charSizeH;

        protected Character[,] characters;

        protected Vector2 mousePos;
        /// <summary>
        /// Index of the hovered cell, or (-1,-1) when the mouse is outside the grid. Only
        /// updateMousePos writes it.
        /// </summary>
        protected Vector2 tilePos = new Vector2(-1f, -1f);

        private Texture2D texture;
        private Random rand = new Random();

        public BaseConsole(int sizeW, int sizeH) : this(0, 0, sizeW, sizeH) { }
        public BaseConsole(int x, int y, int sizeW, int sizeH) : this(x, y, sizeW, sizeH, -1, -1) { }
        public BaseConsole(int x, int y, int sizeW, int sizeH, int charSizeW, int charSizeH) {
            this.posX = x;
            this.posY = y;
            this.sizeW = sizeW;
            this.sizeH = sizeH;
            this.charSizeW = charSizeW;
            this.charSizeH = charSizeH;
            characters = new Character[sizeW, sizeH];

            // LoadTexture leaves the new texture bound, which is why the TexParameter calls below
            // act on it without a separate bind.
            texture = ContentPipe.LoadTexture("cp437_10x10.png" );  
              
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMinFilter.Linear);
            // Nearest magnification keeps glyph edges sharp when cells are drawn larger than the
            // source glyphs. It replaces the Linear magnification that LoadTexture set.
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Nearest);
            
            // Clamping stops sampling from wrapping across the texture border for glyphs that sit
            // on the atlas edge.
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapS, (int)TextureWrapMode.ClampToEdge);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureWrapT, (int)TextureWrapMode.ClampToEdge);

            // The arguments are tested here, not the fields. An explicit size is kept, and only -1
            // falls back to the atlas glyph size.
            if (charSizeW == -1) {
                this.charSizeW = texture.charData[0].sizeX;
            }
            if (charSizeH == -1) {
                this.charSizeH = texture.charData[0].sizeY;
            }

            // Every cell gets a Character up front, so no slot is ever null. The random glyphs 0
            // to 255 in white stay visible until a subclass clears or overwrites them.
            for (int i = 0; i < sizeW; i++) {
                for (int j = 0; j < sizeH; j++) {
                    characters[i, j] = new Character(rand.Next(256));                    
                }
            }
        }

        /// <summary>
        /// Binds the font texture and draws all cells inside one Begin/End pair. renderChar only
        /// emits vertices, so it is valid only inside this loop.
        /// </summary>
        public virtual void render() {
            GL.Enable(EnableCap.Texture2D);
            GL.BindTexture(TextureTarget.Texture2D, texture.ID);
            GL.Color4(Color4.White);

            GL.Begin(PrimitiveType.Triangles);
            for (int x = 0; x < sizeW; x++) {
                for (int y = 0; y < sizeH; y++) {
                    // Color4 equality compares exact components, so only a cell set to exactly
                    // Transparent is skipped.
                    if (characters[x,y].color == Color4.Transparent) continue;
                    renderChar(x, y);
                }
            }
            GL.End();
        }

        /// <summary>
        /// Emits two triangles for one cell: (x1,y1),(x1,y2),(x2,y2) and (x1,y1),(x2,y2),(x2,y1).
        /// For posX 40, charSizeW 20 and x 3, the cell spans pixels 100 to 120.
        /// </summary>
        private void renderChar(int x, int y) {
            int glyph = characters[x, y].glyph;
            
            float pX = posX + x * charSizeW;
            float pY = posY + y * charSizeH;
            float pX2 = posX + (x + 1) * charSizeW;
            float pY2 = posY + (y + 1) * charSizeH;

            GL.Color4(characters[x, y].color);

            // Texture coordinates come from the glyph's atlas rectangle in charData, indexed
            // directly by the glyph value.
            GL.TexCoord2(texture.charData[glyph].cX1, texture.charData[glyph].cY1);
            GL.Vertex2(pX, pY);
            GL.TexCoord2(texture.charData[glyph].cX1, texture.charData[glyph].cY2);
            GL.Vertex2(pX, pY2);
            GL.TexCoord2(texture.charData[glyph].cX2, texture.charData[glyph].cY2);
            GL.Vertex2(pX2, pY2);

            GL.TexCoord2(texture.charData[glyph].cX1, texture.charData[glyph].cY1);
            GL.Vertex2(pX, pY);
            GL.TexCoord2(texture.charData[glyph].cX2, texture.charData[glyph].cY2);
            GL.Vertex2(pX2, pY2);
            GL.TexCoord2(texture.charData[glyph].cX2, texture.charData[glyph].cY1);
            GL.Vertex2(pX2, pY );
        }

        /// <summary>
        /// Draws one glyph at a cell with its own Begin/End, so it must be called outside render's
        /// loop. It does not bind a texture and uses whatever is bound; after base.render that is
        /// the font. Cell coordinates are not limited to the grid.
        /// </summary>
        public void renderSingleChar(int x, int y, int glyph, Color4 color) {
            GL.Color4(color);

            GL.Begin(PrimitiveType.Triangles);

            GL.TexCoord2(texture.charData[glyph].cX1, texture.charData[glyph].cY1);
            GL.Vertex2(posX + x * charSizeW, posY + y * charSizeH);
            GL.TexCoord2(texture.charData[glyph].cX1, texture.charData[glyph].cY2);
            GL.Vertex2(posX + x * charSizeW, posY + (y + 1) * charSizeH);
            GL.TexCoord2(texture.charData[glyph].cX2, texture.charData[glyph].cY2);
            GL.Vertex2(posX + (x + 1) * charSizeW, posY + (y + 1) * charSizeH);

            GL.TexCoord2(texture.charData[glyph].cX1, texture.charData[glyph].cY1);
            GL.Vertex2(posX + x * charSizeW, posY + y * charSizeH);
            GL.TexCoord2(texture.charData[glyph].cX2, texture.charData[glyph].cY2);
            GL.Vertex2(posX + (x + 1) * charSizeW, posY + (y + 1) * charSizeH);
            GL.TexCoord2(texture.charData[glyph].cX2, texture.charData[glyph].cY1);
            GL.Vertex2(posX + (x + 1) * charSizeW, posY + y * charSizeH);

            GL.End();
        }

        public virtual void update() { }

        /// <summary>
        /// Stores the pointer position and converts it to a cell by integer division. Example: posX
        /// 40, charSizeW 20 and mouse x 105 give (105-40)/20 = 3.
        /// </summary>
        public virtual void updateMousePos(int x, int y) {
            mousePos.X = x;
            mousePos.Y = y;
            // The bounds check comes first because the division alone truncates toward zero. Mouse
            // x 35 with posX 40 would give -5/20 = 0 and report cell 0 instead of outside.
            if (isMouseInside()) {
                tilePos.X = ((int) (mousePos.X - posX)) / charSizeW;
                tilePos.Y = ((int) (mousePos.Y - posY)) / charSizeH;
            }
            else {
                tilePos.X = -1f;
                tilePos.Y = -1f;
            }
        }

        public bool isMouseInside() {
            // The bounds are half-open: the left and top edges count as inside, but the pixel at
            // posX + sizeW*charSizeW does not.
            return mousePos.X >= posX && mousePos.Y >= posY && mousePos.X < posX + sizeW * charSizeW && mousePos.Y < posY + sizeH * charSizeH;
        }

        /// <summary>
        /// Coordinates outside the grid are ignored silently, so callers can draw shapes that run
        /// off the edge.
        /// </summary>
        public void setChar(int x, int y, int glyph, Color4 color) {
            if (x < 0 || x >= sizeW) { return; }
            if (y < 0 || y >= sizeH) { return; }
            characters[x, y].glyph = glyph;
            characters[x, y].color = color;
        }

        /// <summary>
        /// Changes only the glyph and keeps the cell's current tint. The Color4 overload below
        /// likewise keeps the glyph.
        /// </summary>
        public void setChar(int x, int y, int glyph) {
            if (x < 0 || x >= sizeW) { return; }
            if (y < 0 || y >= sizeH) { return; }
            characters[x, y].glyph = glyph;
        }

        public void setChar(int x, int y, Color4 color) {
            if (x < 0 || x >= sizeW) { return; }
            if (y < 0 || y >= sizeH) { return; }
            characters[x, y].color = color;
        }

        /// <summary>
        /// Returns the live Character, or null outside the grid, so callers must check for null.
        /// </summary>
        public Character getChar(int x, int y) {
            if (x < 0 || x >= sizeW) { return null; }
            if (y < 0 || y >= sizeH) { return null; }
            return characters[x, y];
        }

        /// <summary>
        /// Resets every cell to glyph 0 in white. To make render skip all cells instead, call
        /// clear(Color4.Transparent).
        /// </summary>
        public void clear() {
            for (int x = 0; x < sizeW; x++) {
                for (int y = 0; y < sizeH; y++) {
                    characters[x,y].glyph = 0;
                    characters[x,y].color = Color4.White;
                }
            }
        }

        public void clear(Color4 color) {
            for (int x = 0; x < sizeW; x++) {
                for (int y = 0; y < sizeH; y++) {
                    characters[x,y].glyph = 0;
                    characters[x,y].color = color;
                }
            }
        }

        /// <summary>
        /// Clears a w by h block starting at (x, y). It does no bounds checks, so the whole block
        /// must lie inside the grid.
        /// </summary>
        public void clear(int x, int y, int w, int h) {
            for (int i = x; i < x + w; i++) {
                for (int j = y; j < y + h; j++) {
                    characters[i,j].glyph = 0;
                    characters[i,j].color = Color4.White;
                }
            }
        }

        /// <summary>
        /// Writes left to right from (x, y), mapping each char through CP437.Char. Characters that
        /// fall outside the columns are skipped one at a time, so a string starting at x = -2 shows
        /// from its third character.
        /// </summary>
        public void write(int x, int y, string str, Color4 color) {
            if (y < 0 || y >= sizeH) { return; }
            for (int i = 0; i < str.Length; i++) {
                if (x+i < 0 || x+i >= sizeW) { continue; }
                setChar(x + i, y, CP437.Char(str[i]), color);
            }
        }
    }
}
