// Stand-in for the XNA Framework 4.0's graphics and content (Microsoft.Xna.Framework.Graphics and
// .Content): only the members that the screensaver calls, drawing with System.Drawing.
using System;
using System.Drawing.Imaging;
using System.IO;
using Microsoft.Xna.Framework.Graphics;
using Drawing = System.Drawing;

namespace Microsoft.Xna.Framework.Graphics
{
    public class PresentationParameters
    {
        public int BackBufferWidth { get; set; }
        public int BackBufferHeight { get; set; }
        public IntPtr DeviceWindowHandle { get; set; }
    }

    /// <summary>
    /// Draws into a back buffer bitmap; Present copies it into the window of DeviceWindowHandle.
    /// </summary>
    public class GraphicsDevice
    {
        readonly Drawing.Bitmap backBuffer;
        internal readonly Drawing.Graphics graphics;

        internal GraphicsDevice(PresentationParameters parameters)
        {
            PresentationParameters = parameters;
            backBuffer = new Drawing.Bitmap(parameters.BackBufferWidth, parameters.BackBufferHeight);
            graphics = Drawing.Graphics.FromImage(backBuffer);
        }

        public PresentationParameters PresentationParameters { get; }

        public void Clear(Color color)
        {
            graphics.Clear(Drawing.Color.FromArgb(color.A, color.R, color.G, color.B));
        }

        internal void Present()
        {
            using (var window = Drawing.Graphics.FromHwnd(PresentationParameters.DeviceWindowHandle))
            {
                window.DrawImageUnscaled(backBuffer, 0, 0);
                window.Flush();
            }
        }
    }

    public class Texture2D
    {
        internal readonly Drawing.Bitmap bitmap;

        internal Texture2D(Drawing.Bitmap bitmap)
        {
            this.bitmap = bitmap;
        }

        public int Height => bitmap.Height;
    }

    public enum SpriteEffects { None }

    /// <summary>
    /// Draws each sprite into the back buffer as it is called.
    /// </summary>
    public class SpriteBatch
    {
        readonly GraphicsDevice device;

        public SpriteBatch(GraphicsDevice graphicsDevice)
        {
            device = graphicsDevice;
        }

        public void Begin() { }

        public void End() { }

        /// <summary>
        /// Draws the source part of the texture with its origin at position, turned by rotation
        /// radians about the origin, scaled and tinted by color.
        /// </summary>
        public void Draw(Texture2D texture, Vector2 position, Rectangle? sourceRectangle, Color color,
            float rotation, Vector2 origin, float scale, SpriteEffects effects, float layerDepth)
        {
            var source = sourceRectangle.Value;
            var graphics = device.graphics;
            var state = graphics.Save();
            graphics.TranslateTransform(position.X, position.Y);
            graphics.RotateTransform((float)(rotation * 180 / Math.PI));
            graphics.ScaleTransform(scale, scale);
            // The cell is cut out first: libgdiplus tints the whole image that DrawImage is given.
            using (var cell = texture.bitmap.Clone(new Drawing.Rectangle(source.X, source.Y, source.Width, source.Height), PixelFormat.Format32bppArgb))
            using (var tint = new ImageAttributes())
            {
                tint.SetColorMatrix(new ColorMatrix
                {
                    Matrix00 = color.R / 255f,
                    Matrix11 = color.G / 255f,
                    Matrix22 = color.B / 255f,
                    Matrix33 = color.A / 255f
                });
                graphics.DrawImage(cell,
                    new Drawing.Rectangle((int)-origin.X, (int)-origin.Y, source.Width, source.Height),
                    0, 0, source.Width, source.Height, Drawing.GraphicsUnit.Pixel, tint);
            }
            graphics.Restore(state);
        }
    }
}

namespace Microsoft.Xna.Framework.Content
{
    public class ContentManager
    {
        public string RootDirectory { get; set; }

        /// <summary>
        /// Reads a texture from RootDirectory/assetName.png beside the program.
        /// </summary>
        public T Load<T>(string assetName)
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, RootDirectory, assetName + ".png");
            return (T)(object)new Texture2D(new Drawing.Bitmap(path));
        }
    }
}
