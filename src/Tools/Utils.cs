/*
 * Helpers that write characters onto a BaseConsole through setChar: straight lines, a ring of
 * eight cells around a point, and a rectangular frame. The frame's box characters go through
 * CP437.Char.
 */
using System;
using OpenTK.Graphics;
using LD45.Consoles;


namespace LD45.Tools
{
    public static class Utils
    {
        public static void line(int x1, int y1, int x2, int y2, char tile, BaseConsole console)
        {
            line(x1, y1, x2, y2, tile, console, Color4.White);
        }

        /// <summary>
        /// Only vertical or horizontal lines are drawn, including both ends. If x2 &lt; x1 or y2
        /// &lt; y1 nothing is drawn, and a diagonal draws nothing either. Example: (2, 2) to (17,
        /// 2) sets 16 cells.
        /// </summary>
        public static void line(int x1, int y1, int x2, int y2, char tile, BaseConsole console, Color4 color)
        {
            if (x1 == x2)
            {
                for (int i = 0; i <= y2 - y1; i++)
                    console.setChar(x1, y1 + i, tile, color);
            }
            if (y1 == y2)
            {
                for (int i = 0; i <= x2 - x1; i++)
                    console.setChar(x1 + i, y1, tile, color);
            }
        }

        /// <summary>
        /// Writes the eight neighbours of (x, y) and leaves the centre cell untouched.
        /// </summary>
        public static void drawSquare(BaseConsole console, int x, int y, Color4 color)
        {
            console.setChar(x, y + 1, CP437.Char('─'));
            console.setChar(x, y - 1, CP437.Char('─'));
            console.setChar(x + 1, y, CP437.Char('│'));
            console.setChar(x - 1, y, CP437.Char('│'));
            console.setChar(x - 1, y - 1, CP437.Char('┌'));
            console.setChar(x + 1, y - 1, CP437.Char('┐'));
            console.setChar(x - 1, y + 1, CP437.Char('└'));
            console.setChar(x + 1, y + 1, CP437.Char('┘'));
        }

        public static void drawSquare(BaseConsole console, int x1, int y1, int x2, int y2, Color4 color)
        {
            // The edges stop one short of x2 and y2, and the corner writes below fill those ends.
            // For example, (0, 0, 19, 16) frames columns 0 to 19 and rows 0 to 16.
            for (int x = x1; x < x2; x++)
            {
                console.setChar(x, y1, CP437.Char('─'));
                console.setChar(x, y2, CP437.Char('─'));
            }
            for (int y = y1; y < y2; y++)
            {
                console.setChar(x1, y, CP437.Char('│'));
                console.setChar(x2, y, CP437.Char('│'));
            }
            console.setChar(x1, y1, CP437.Char('┌'));
            console.setChar(x2, y1, CP437.Char('┐'));
            console.setChar(x1, y2, CP437.Char('└'));
            console.setChar(x2, y2, CP437.Char('┘'));
        }
    }
}
