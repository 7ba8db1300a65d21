/*
 * Defines the kinds of map tile as a fixed set of shared static instances. Each one carries a
 * number, a display name, a glyph, a tint and whether it can be walked on.
 */
using OpenTK;
using OpenTK.Graphics;

namespace LD45.LD45 {
	public class FloorType {

        /// <summary>
        /// These instances are shared, so changing a field on one changes it for every tile that
        /// refers to it.
        /// </summary>
        public static FloorType NONE = new FloorType(0, "Nothing", 0, Color4.White, false);
        public static FloorType DIRT = new FloorType(1, "Dirt", 250, Color4.Peru, true);
        public static FloorType WALL = new FloorType(2, "Wall", 219, Color4.Silver, false);
        /// <summary>
        /// value does not identify an instance. DOOR, ROAD and TEST1 to TEST5 all use 5, and the
        /// TEST entries reuse ROAD's name and glyph with only the colour differing. Only reference
        /// comparison tells them apart.
        /// </summary>
        public static FloorType DOOR = new FloorType(5, "Door", 239, Color4.Silver, true);
        public static FloorType ROAD = new FloorType(5, "Road", 176, Color4.DimGray, true);
        public static FloorType TEST1 = new FloorType(5, "Road", 176, Color4.Red, true);
        public static FloorType TEST2 = new FloorType(5, "Road", 176, Color4.Green, true);
        public static FloorType TEST3 = new FloorType(5, "Road", 176, Color4.Blue, true);
        public static FloorType TEST4 = new FloorType(5, "Road", 176, Color4.Yellow, true);
        public static FloorType TEST5 = new FloorType(5, "Road", 176, Color4.Pink, true);

        public int value;
        public string name;
        public int glyph;
        public Color4 color;
        public bool walkable;

        public FloorType(int value, string name, int glyph, Color4 color, bool walkable) {
            this.value = value;
            this.name = name;
            this.glyph = glyph;
            this.color = color;
            this.walkable = walkable;
        }
    }
}
