// Stand-in for the XNA Framework 4.0 (Microsoft.Xna.Framework), which cannot be had here: only the
// members that the screensaver calls. The game window is a Windows Forms form.
using System;
using System.Windows.Forms;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public class Game : IDisposable
    {
        readonly Form form = new Form { StartPosition = FormStartPosition.CenterScreen };
        ApplicationContext context;
        internal GraphicsDeviceManager graphicsDeviceManager;

        public Game()
        {
            Window = new GameWindow(form.Handle);
        }

        public GameWindow Window { get; }
        public ContentManager Content { get; } = new ContentManager();
        public GraphicsDevice GraphicsDevice { get; private set; }

        protected virtual void LoadContent() { }
        protected virtual void Update(GameTime gameTime) { }
        protected virtual void Draw(GameTime gameTime) { }

        /// <summary>
        /// Creates the device, sizes the window to its back buffer, loads the content, then runs
        /// Update, Draw and Present about 60 times a second on the form's message loop until Exit is
        /// called or the form closes. The form shows only when frames are presented into it.
        /// </summary>
        public void Run()
        {
            GraphicsDevice = graphicsDeviceManager.CreateDevice(Window.Handle);
            var parameters = GraphicsDevice.PresentationParameters;
            form.ClientSize = new System.Drawing.Size(parameters.BackBufferWidth, parameters.BackBufferHeight);
            // XNA's Run calls Initialize, which in turn calls LoadContent; this stub has no
            // Initialize and calls LoadContent directly.
            LoadContent();
            context = new ApplicationContext(parameters.DeviceWindowHandle == Window.Handle ? form : null);
            // Frames are paced by a Windows Forms timer of 16 ms rather than by XNA's fixed 1/60 s
            // step, which runs extra Updates to catch up after a slow frame; here each tick runs
            // exactly one Update, however late it comes.
            using (var timer = new Timer { Interval = 16 })
            {
                timer.Tick += delegate
                {
                    var gameTime = new GameTime();
                    Update(gameTime);
                    Draw(gameTime);
                    GraphicsDevice.Present();
                };
                timer.Start();
                Application.Run(context);
            }
        }

        public void Exit()
        {
            context.ExitThread();
        }

        public void Dispose()
        {
            form.Dispose();
        }
    }

    public class GameWindow
    {
        internal GameWindow(IntPtr handle)
        {
            Handle = handle;
        }

        public IntPtr Handle { get; }
    }

    /// <summary>
    /// An empty class in this stub, unlike XNA, whose GameTime carries the elapsed and total game
    /// time.
    /// </summary>
    public class GameTime { }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            game.graphicsDeviceManager = this;
        }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public event EventHandler<PreparingDeviceSettingsEventArgs> PreparingDeviceSettings;

        /// <summary>
        /// Frames go to the game's window unless a PreparingDeviceSettings handler names another.
        /// </summary>
        internal GraphicsDevice CreateDevice(IntPtr windowHandle)
        {
            var information = new GraphicsDeviceInformation
            {
                PresentationParameters = new PresentationParameters
                {
                    BackBufferWidth = PreferredBackBufferWidth,
                    BackBufferHeight = PreferredBackBufferHeight,
                    DeviceWindowHandle = windowHandle
                }
            };
            PreparingDeviceSettings?.Invoke(this, new PreparingDeviceSettingsEventArgs(information));
            return new GraphicsDevice(information.PresentationParameters);
        }
    }

    public class GraphicsDeviceInformation
    {
        public PresentationParameters PresentationParameters { get; set; }
    }

    public class PreparingDeviceSettingsEventArgs : EventArgs
    {
        public PreparingDeviceSettingsEventArgs(GraphicsDeviceInformation graphicsDeviceInformation)
        {
            GraphicsDeviceInformation = graphicsDeviceInformation;
        }

        public GraphicsDeviceInformation GraphicsDeviceInformation { get; }
    }

    public struct Vector2
    {
        public float X, Y;

        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }
    }

    public struct Color
    {
        public byte R, G, B, A;

        /// <summary>
        /// Components from 0 to 1; values outside are clamped.
        /// </summary>
        public Color(float r, float g, float b, float a)
        {
            R = ToByte(r);
            G = ToByte(g);
            B = ToByte(b);
            A = ToByte(a);
        }

        public static Color Black => new Color(0, 0, 0, 1);

        static byte ToByte(float value)
        {
            return (byte)Math.Round(Math.Max(0, Math.Min(1, value)) * 255);
        }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }

    public static class MathHelper
    {
        public const float PiOver2 = (float)(Math.PI / 2);

        public static float Distance(float value1, float value2)
        {
            return Math.Abs(value1 - value2);
        }

        public static float Lerp(float value1, float value2, float amount)
        {
            return value1 + (value2 - value1) * amount;
        }
    }
}
