using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace CylonScreensaverXNA
{
    /// <summary>
    /// One glyph in a stream: it enters from one screen edge, moves straight along MoveDir and is
    /// pulled vertically toward the middle when drawn.
    /// </summary>
    class TextObject
    {
        /// <summary>
        /// Position of the object in 3D space, Z = scale/size
        /// </summary>
        public Vector3 Position;

        /// <summary>
        /// Position of drawn symbol in 2D space
        /// </summary>
        public Vector2 DrawPosition = new Vector2(0, 0);

        /// <summary>
        /// Normalized direction the object is heading in
        /// </summary>
        public Vector2 MoveDir = new Vector2(0, 0);

        public float Y_Depth {
            get {
                return Position.Z;
            }
            set {
            }
        }
        /// <summary>
        /// 0 enters from the left, 1 from the top, 2 from the right, 3 from the bottom; Update uses
        /// it to decide when the glyph has left the screen.
        /// </summary>
        int iDirection;
        Random random;
        /// <summary>
        /// Which symbol to draw
        /// </summary>
        public int iRune;
        public int iRotation;
        public float fScale = 0.1f;
        float fActualScale = 0.1f;
        float fSize;
        public Color color;
        public Color colorBlur;
        public Color mainColor;
        public Color mainColorBlur;
        public float fSpeedMult = 1f;
        Game1 game1;
        float maxSize = 1.5f;

        public int iMultSizeY = 2;

        /// <summary>
        /// Random glyph: rune 0-11, rotation 0-3, edge 0-3, with scale remapped into 0.5..1.0.
        /// </summary>
        public TextObject(Game1 game) {
            game1 = game;
            random = game.random;
            iRune = random.Next(12);
            iRotation = random.Next(4);
            iDirection = random.Next(4);
            // With maxSize 1.5 this is 0..1.0 before the remap; after halving and adding 0.5 it is
            // 0.5..1.0.
            fScale = (float)(random.NextDouble()*(maxSize-0.5f));
            fSpeedMult = 1;
            
            // Remap min scale to 0.5
            fScale /= 2;
            fScale += 0.5f;

            // compute size of the symbol based on it's scale
            fSize = 96f/fScale;

            // compute initial position outside of the screen minus symbol size
            float x = 0;
            float y = 0;
            if (iDirection == 0) {
                x = -fSize;
                // Rows span three screen heights (height plus height*iMultSizeY) so the later pull
                // toward the middle still spreads glyphs vertically.
                y = random.Next(game.iHeight + game1.iHeight*iMultSizeY);
                MoveDir = new Vector2(1f, 0f);
            }

            if (iDirection == 1) {
                x = random.Next(game.iWidth);
                y = (-fSize) - game1.iHeight*iMultSizeY;
                MoveDir = new Vector2(0f, 1f);
            }

            if (iDirection == 2) {
                x = game.iWidth;
                y = random.Next(game.iHeight + game1.iHeight*iMultSizeY);
                MoveDir = new Vector2(-1f, 0f);
            }

            if (iDirection == 3) {
                x = random.Next(game.iWidth);
                y = game.iHeight + game1.iHeight * iMultSizeY;
                MoveDir = new Vector2(0f, -1f);
            }

            // setup final position
            float dist = MathHelper.Distance(x, game1.iWidth / 2);
            // k is 1 at the horizontal centre and 0.5 at the left or right edge; divided by
            // iMultSizeY it pulls y at most halfway toward mid-height.
            float k = 1f - dist / game1.iWidth;
            y = MathHelper.Lerp(y, game1.iHeight/2, k/ iMultSizeY );

            Position = new Vector3(x, y, fScale);

            // setup color
            // Larger glyphs are brighter: scale 0.5 gives about 0.37, scale 1.0 about 0.53.
            float c = MathHelper.Lerp(0.2f, 0.7f, fScale/ maxSize);
            mainColor = new Color(c, c, c, 1f);

            float cb = MathHelper.Lerp(0.4f, 1.0f, fScale/ maxSize);
            mainColorBlur = new Color(cb, cb, cb, 1f);
            fActualScale = fScale;

        }
        /// <summary>
        /// Glyph built for a word stream: rune, edge, position, scale and speed come from the
        /// caller; the edge-based position is overwritten by x and y, and only MoveDir is kept from
        /// that block.
        /// </summary>
        public TextObject(Game1 game, int rune, int direction, int x, int y, float scale, float speed) {
            game1 = game;
            random = game.random;
            iRune = rune;
            iRotation = random.Next(4);
            iDirection = direction;
            fScale = scale;
            fSpeedMult = speed;
            
            // compute size of the symbol based on it's scale
            fSize = 96f / fScale;

            // compute initial position outside of the screen minus symbol size
            float x1 = 0;
            float y1 = 0;
            if (iDirection == 0) {
                x1 = -fSize;
                y1 = random.Next(game.iHeight + game1.iHeight * iMultSizeY);
                MoveDir = new Vector2(1f, 0f);
            }

            if (iDirection == 1) {
                x1 = random.Next(game.iWidth);
                y1 = (-fSize) - game1.iHeight * iMultSizeY;
                MoveDir = new Vector2(0f, 1f);
            }

            if (iDirection == 2) {
                x1 = game.iWidth;
                y1 = random.Next(game.iHeight + game1.iHeight * iMultSizeY);
                MoveDir = new Vector2(-1f, 0f);
            }

            if (iDirection == 3) {
                x1 = random.Next(game.iWidth);
                y1 = game.iHeight + game1.iHeight * iMultSizeY;
                MoveDir = new Vector2(0f, -1f);
            }


            x1 = x;
            y1 = y;

            Position = new Vector3(x1, y1, fScale);

            // setup color
            // Word glyphs are brighter than random ones: 0.7..1.0 instead of 0.2..0.7.
            float c = MathHelper.Lerp(0.7f, 1f, fScale / maxSize);
            mainColor = new Color(c, c, c, 1f);

            float cb = MathHelper.Lerp(0.7f, 1.0f, fScale / maxSize);
            mainColorBlur = new Color(cb, cb, cb, 1f);
            fActualScale = fScale;
        }

        /// <summary>
        /// Moves the glyph one frame and refreshes its colours; returns true once it has left the
        /// screen on the side opposite its entry edge.
        /// </summary>
        public bool Update(GameTime gametime) {
            float a = 12*fSpeedMult;
            fScale = fActualScale;

            // calculate distance to horizontal screen center
            float fDist = MathHelper.Distance(Position.X, game1.iWidth / 2);
            // Within 300 pixels of the centre the distance is remapped into 200..300, so glyphs
            // never shrink below the size they have at 200.
            if (fDist <= 300) {
                fDist = MathHelper.Lerp(200, 300, fDist/300);
            }

            // calculate particle scale based on it's distance
            fScale = MathHelper.Lerp( 
                fActualScale/4, 
                fActualScale*2,
                fDist / (Math.Max(game1.iWidth, game1.iHeight) * 0.8f));

            // update position
            Position += new Vector3(
                MoveDir.X * a * (float)Math.Max(0.1,fScale), 
                MoveDir.Y * a * (float)Math.Max(0.1,fActualScale), 
                0);
            
            // recompute drawing position
            float k = 1f - fDist / game1.iWidth;
            DrawPosition.X = Position.X;
            // Same pull toward mid-height as in the constructor, so the drawn curve matches the
            // spawn point.
            DrawPosition.Y = MathHelper.Lerp(Position.Y, game1.iHeight / 2, k/ iMultSizeY);

            // change symbol and position
            if (random.NextDouble() < 0.15) {
                iRune = random.Next(12);
                iRotation = random.Next(4);
            }

            // remove particles when they are out of the screen
            if (iDirection == 0 && DrawPosition.X > game1.iWidth) return true;
            if (iDirection == 1 && DrawPosition.Y > game1.iHeight) return true;
            if (iDirection == 2 && DrawPosition.X < -fSize) return true;
            if (iDirection == 3 && DrawPosition.Y < -fSize) return true;

            // compute symbol color
            float e = MathHelper.Lerp(((float)this.mainColor.R / 255) / iMultSizeY, (float)this.mainColor.R / 255 , fScale / fActualScale);
            color = new Color(e, e, e, 1f);
            e = MathHelper.Lerp(((float)this.mainColorBlur.R / 255) / iMultSizeY, (float)this.mainColorBlur.R / 255 , fScale / fActualScale);
            colorBlur = new Color(e, e, e, 1f);
            return false;
        }

        
    }
}
