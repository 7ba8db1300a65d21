/*
 * Describes a font texture laid out as a 16 by 16 grid of 256 glyphs. It works out each glyph's
 * pixel size and texture corners from the glyph's index. The caller supplies id, width and height,
 * and this class only reads them back.
 */
namespace LD45
{
    /// <summary>
    /// cX1/cY1 and cX2/cY2 are opposite corners of a glyph cell, given as fractions of the texture
    /// size.
    /// </summary>
    public struct characterData
    {
        public int sizeX;
        public int sizeY;
        public float cX1;
        public float cY1;
        public float cX2;
        public float cY2;
    }

    public class Texture2D
    {
        private int id;
        private int width;
        private int height;

        public characterData[] charData;

        public int ID
        {
            get
            {
                return id;
            }
        }

        public int Width
        {
            get
            {
                return width;
            }
        }

        public int Height
        {
            get
            {
                return height;
            }
        }

        public Texture2D(int id, int width, int height)
        {
            this.id = id;
            this.width = width;
            this.height = height;
            this.charData = new characterData[256];

            // 16 x 16 letters
            // durch 16 für x --> width geteilt durch horizontale Anzahl der Buchstaben
            // durch 16 für y --> height geteilt durch vertikale Anzahl der Anzahl

            for (int i = 0; i < 256; i++)
            {
                this.charData[i] = new characterData();
                this.charData[i].sizeX = this.Width / 16;
                this.charData[i].sizeY = this.Height / 16;
                // The column is i % 16 and the row is i / 16, and each cell is 1/16 wide. A fixed
                // 0.00048828125 inset is added at the start and taken off at the end. For i = 17,
                // cX1 = 0.06298828125 and cX2 = 0.12451171875.
                this.charData[i].cX1 = (i % 16) / 16.0f + 0.00048828125f;
                this.charData[i].cY1 = (i / 16) / 16.0f + 0.00048828125f;
                this.charData[i].cX2 = (i % 16) / 16.0f + 1.0f / 16.0f - 0.00048828125f;
                this.charData[i].cY2 = (i / 16) / 16.0f + 1.0f / 16.0f - 0.00048828125f;
            }
        }
    }
}
