using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Color = Microsoft.Xna.Framework.Color;
using Rectangle = Microsoft.Xna.Framework.Rectangle;

namespace CylonScreensaverXNA
{
    /// <summary>
    /// The screensaver: keeps the screen filled with glyph streams and now and then a word, either
    /// full screen, ended by the keyboard or the mouse, or in a preview window that its host ends.
    /// </summary>
    class Game1 : Game
    {
        public Random random = new Random();
        public int iWidth;
        public int iHeight;
        public List<TextObject> textObjects = new List<TextObject>();
        int iMaxObjects = ConfigurationForm.LoadGlyphCount();
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        Texture2D runes;
        Texture2D runesBlur;
        Point? mouseStart;

        public Game1() : this(Screen.PrimaryScreen.Bounds.Size)
        {
            Control form = Control.FromHandle(Window.Handle);
            form.KeyDown += delegate { Exit(); };
            form.MouseDown += delegate { Exit(); };
            form.MouseMove += (sender, e) =>
            {
                // The first move tells where the pointer rests.
                if (mouseStart == null)
                    mouseStart = e.Location;
                else if (Math.Abs(e.X - mouseStart.Value.X) + Math.Abs(e.Y - mouseStart.Value.Y) > 10)
                    Exit();
            };
        }

        public Game1(IntPtr previewHandle) : this(WindowSize(previewHandle))
        {
            graphics.PreparingDeviceSettings += (sender, e) =>
                e.GraphicsDeviceInformation.PresentationParameters.DeviceWindowHandle = previewHandle;
        }

        Game1(Size size)
        {
            iWidth = size.Width;
            iHeight = size.Height;
            graphics = new GraphicsDeviceManager(this)
            {
                PreferredBackBufferWidth = iWidth,
                PreferredBackBufferHeight = iHeight
            };
            Content.RootDirectory = "Content";
        }

        static Size WindowSize(IntPtr handle)
        {
            using (var window = Graphics.FromHwnd(handle))
                return Size.Truncate(window.VisibleClipBounds.Size);
        }

        /// <summary>
        /// Each sheet holds the 12 runes in a row of square cells.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            runes = Content.Load<Texture2D>("runes");
            runesBlur = Content.Load<Texture2D>("runes_blur");
        }

        /// <summary>
        /// Moves every glyph and drops those that have left, refills the screen up to the stored
        /// number of glyphs and now and then adds a word.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            textObjects.RemoveAll(textObject => textObject.Update(gameTime));
            while (textObjects.Count < iMaxObjects)
                textObjects.Add(new TextObject(this));
            if (random.NextDouble() < 0.01)
                textObjects.AddRange(new WordObject(this, random, random.Next(3, 7)).GetObjects());
        }

        /// <summary>
        /// Draws smaller glyphs behind larger ones, each as its blurred rune under its rune.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);
            int cell = runes.Height;
            var origin = new Vector2(cell / 2f, cell / 2f);
            spriteBatch.Begin();
            foreach (var textObject in textObjects.OrderBy(textObject => textObject.Y_Depth))
            {
                var source = new Rectangle(textObject.iRune * cell, 0, cell, cell);
                float rotation = textObject.iRotation * MathHelper.PiOver2;
                spriteBatch.Draw(runesBlur, textObject.DrawPosition, source, textObject.colorBlur, rotation,
                    origin, textObject.fScale, SpriteEffects.None, 0);
                spriteBatch.Draw(runes, textObject.DrawPosition, source, textObject.color, rotation,
                    origin, textObject.fScale, SpriteEffects.None, 0);
            }
            spriteBatch.End();
        }
    }
}
