/*
 * The entry point creates the Game and starts it with Run(60.0).
 */
using OpenTK;
using OpenTK.Input;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using LD45.Tools;
using LD45.LD45;
using LD45.Consoles;

namespace LD45
{
    class Program
    {
        public static void Main (string[] args)
        {
            Game game = new Game();
            game.Run(60.0);
        }
    }
}
