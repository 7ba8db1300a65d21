/*
 * A title screen whose text fades from black to white as its timer runs from 2 down to 0. After
 * that it shows a pulsing prompt, and Enter clears Game.showTitle.
 */
using System;
using LD45.Consoles;
using OpenTK.Graphics;
using OpenTK.Input;

namespace LD45.LD45
{
    public class TitleConsole : BaseConsole
    {
        Color4 color = Color4.Black;
        float timer = 2.0f;

        public TitleConsole() : base(64, 36)
        {
            this.clear();
        }

        public override void render()
        {
            base.render();
            this.write(30, 5, "LD45", color);
            this.write(23, 7, "Start with nothing", color);
            write(20, 16, "------------------------", color);
            write(21, 17, "Doing the best you can", color);
            write(20, 18, "------------------------", color);
            write(26, 30, "by Meltero", color);
            if (timer <= 0)
            {
                // Brightness is |sin(2 * timer)|, which swings between 0 and 1 as the timer keeps
                // falling.
                float col = Math.Abs((float)Math.Sin(timer * 2));
                this.write(22, 22, "press enter to begin", new Color4(col, col, col, 1.0f));
            }
        }

        public override void update()
        {
            // The timer drops by frameTime before the fade is worked out. It keeps going below
            // zero afterwards, and that drives the prompt's pulse.
            this.timer -= Game.frameTime;
            base.update();
            if (this.timer >= 0)
            {
                // The grey level is (2 - timer) / 2: a timer of 2 gives 0, a timer of 1 gives 0.5
                // and a timer of 0 gives 1.
                float col = (2 - this.timer) / 2;
                color.R = col;
                color.G = col;
                color.B = col;
            }

            if (InputController.wasKeyJustPressed(Key.Enter))
            {
                Game.showTitle = false;
            }
        }
    }
}
