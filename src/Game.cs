/*
 * Runs the game window. It sets up blending and the projection, then each frame polls input and
 * updates and draws either the title console or the main console, depending on showTitle. Drawing
 * uses a fixed 640 by 360 virtual space. resize scales that space uniformly into the window and
 * widens the projection so the extra area becomes margins, which render paints black after the
 * console. Mouse coordinates are mapped back into the same virtual space before both consoles get
 * them, so their tile hit tests match what is drawn.
 */
using System;
using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Input;
using LD45.Tools;
using LD45.Consoles;
using LD45.LD45;


namespace LD45 {
    public class Game : GameWindow {
        /// <summary>
        /// Chooses which console update and render drive. Both consoles exist and both get mouse
        /// moves either way.
        /// </summary>
        public static bool showTitle = true;
        public static Random rand = new Random();
        public TitleConsole titleConsole;
        public MainConsole mainConsole;
        /// <summary>
        /// Seconds elapsed for the current update frame, stored statically for code outside the
        /// event handler.
        /// </summary>
        public static float frameTime;
        /// <summary>
        /// Set in the constructor so static code can reach the window.
        /// </summary>
        public static Game window;
        /// <summary>
        /// Scale from virtual units to window pixels, plus the margin widths in virtual units.
        /// resize sets these and mouseMove uses them to undo the mapping.
        /// </summary>
        private float screenRatio = 1f;
        private float borderW = 0f;
        private float borderH = 0f;

        public Game() : base(1280, 720) {
            window = this;
            this.Load += new EventHandler<EventArgs>(this.load);
            this.UpdateFrame += new EventHandler<FrameEventArgs>(this.update);
            this.RenderFrame += new EventHandler<FrameEventArgs>(this.render);
            this.Resize += new EventHandler<EventArgs>(this.resize);
            this.KeyDown += new EventHandler<KeyboardKeyEventArgs>(this.keyDown);
            this.KeyPress += new EventHandler<OpenTK.KeyPressEventArgs>(this.keyPress);
            this.KeyUp += new EventHandler<KeyboardKeyEventArgs>(this.keyUp);
            this.MouseMove += new EventHandler<MouseMoveEventArgs>(this.mouseMove);
        }

        public void load(object sender, EventArgs e) {
            VSync = VSyncMode.On;
            GL.Enable(EnableCap.Blend);
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            // Colour uses the SrcAlpha blend, while alpha uses Min, so the destination alpha keeps
            // the smaller of the two values.
            GL.BlendEquationSeparate(BlendEquationMode.FuncAdd, BlendEquationMode.Min);

            // DepthFunc Always lets every fragment pass, so draw order alone decides what ends up
            // on top.
            GL.Enable(EnableCap.DepthTest);
            GL.DepthFunc(DepthFunction.Always);

            titleConsole = new TitleConsole();
            mainConsole = new MainConsole();

            Console.WriteLine("initial VSync = " + VSync);
        }

        public void update(object sender, FrameEventArgs e) {
            // Skipping unfocused frames also skips InputController.update, so input is neither
            // polled nor reported while the window is in the background.
            if (!Focused) {
                return;
            }

            // Truncates the render rate to two decimals, so 59.9876 becomes 59.98.
            Title = "OpenConsole | fps : " + (Math.Truncate(RenderFrequency*100)/100);

            frameTime = (float) e.Time;

            // Polled before the console update so that the just-pressed checks see this frame's
            // state.
            InputController.update();

            if (showTitle) {
                titleConsole.update();
            }
            else {
                mainConsole.update();
            }
        }

        public void render(object sender, FrameEventArgs e) {
            GL.ClearColor(Color4.Black);
            GL.Clear(ClearBufferMask.ColorBufferBit);
            GL.Color4(1f, 1f, 1f, 1f);

            // Identity matrix, so console coordinates go straight into the projection set by
            // resize.
            Matrix4 viewMat = Matrix4.CreateScale(1f, 1f, 1f) *
                              Matrix4.CreateRotationZ(0f) *
                              Matrix4.CreateTranslation(0f, 0f, 0f);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadMatrix(ref viewMat);

            if (showTitle) {
                titleConsole.render();
            }
            else {
                mainConsole.render();
            }

            // render borders
            GL.Disable(EnableCap.Texture2D);
            // The four quads cover everything above, below, left and right of the 0..640 by 0..360
            // area, hiding any drawing that spills into the margins.
            GL.Begin(PrimitiveType.Quads);
            GL.Color4(0f, 0f, 0f, 1f);
            GL.Vertex2(-1000, -1000);
            GL.Vertex2(2000, -1000);
            GL.Vertex2(2000, 0);
            GL.Vertex2(-1000, 0);

            GL.Vertex2(-1000, 360);
            GL.Vertex2(2000, 360);
            GL.Vertex2(2000, 1000);
            GL.Vertex2(-1000, 1000);

            GL.Vertex2(-1000, -1000);
            GL.Vertex2(0, -1000);
            GL.Vertex2(0, 1000);
            GL.Vertex2(-1000, 1000);

            GL.Vertex2(640, -1000);
            GL.Vertex2(2000, -1000);
            GL.Vertex2(2000, 1000);
            GL.Vertex2(640, 1000);
            GL.End();
            

            SwapBuffers();
        }

        /// <summary>
        /// Picks the smaller axis scale so the whole 640 by 360 area fits, then turns the leftover
        /// pixels into margins in virtual units on each side. Example: a 1280 by 800 window gives s
        /// = 2 and 80 leftover pixels in height, so oH = 80 / 2 / 2 = 20 and the projection spans
        /// -20 to 380 vertically.
        /// </summary>
        public void resize(object sender, EventArgs e) {
            float sx = window.ClientSize.Width / 640f;
            float sy = window.ClientSize.Height / 360f;
            float s = sx < sy ? sx : sy;
            screenRatio = s;
            float minSizeW = 640 * s;
            float minSizeH = 360 * s;
            float borderSizeW = window.ClientSize.Width - minSizeW;
            float borderSizeH = window.ClientSize.Height - minSizeH;
            float oW = (borderSizeW / s) / 2f;
            float oH = (borderSizeH / s) / 2f;
            borderW = oW;
            borderH = oH;
            // Top and bottom are passed as 360 + oH and -oH, which flips the y axis so y grows
            // downward like the console rows.
            Matrix4 projMat = Matrix4.CreateOrthographicOffCenter(
                       -oW,
                       640 + oW,
                       360 + oH,
                       -oH,
                       0f,
                       1f);
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadMatrix(ref projMat);
            // The viewport covers the whole window; the margins come from the projection, not from
            // a smaller viewport.
            GL.Viewport(0, 0, Width, Height);
        }

        public void keyDown(object sender, KeyboardKeyEventArgs e) {
        }

        public void keyPress(object sender, OpenTK.KeyPressEventArgs e) {
        }

        public void keyUp(object sender, KeyboardKeyEventArgs e) {
            switch(e.Key) {
                case Key.F11: 
                    // F11 toggles between fullscreen and normal when the key is released.
                    this.WindowState = this.WindowState == WindowState.Fullscreen 
                        ? WindowState.Normal 
                        : WindowState.Fullscreen; 
                    break;
            }
        }

        public void mouseMove(object sender, MouseMoveEventArgs e) {
            // Inverts the resize mapping by dividing by the scale, then subtracting the margin.
            // With the 1280 by 800 example, pointer y 40 becomes 40/2 - 20 = 0, the top of the
            // virtual area.
            titleConsole.updateMousePos((int) (e.X / screenRatio - borderW), (int) (e.Y / screenRatio - borderH));
            mainConsole.updateMousePos((int) (e.X / screenRatio - borderW), (int) (e.Y / screenRatio - borderH));
        }
    }
}
