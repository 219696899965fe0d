/*
 * Lays out a "word": a row of glyph slots that share one random scale and one travel direction,
 * lined up behind a start point placed just off screen. GetObjects then turns the slots into
 * TextObject particles that all use one random speed. The letters, positions, count, direction and
 * game are static, so each new WordObject overwrites them. GetObjects reads whatever layout the
 * most recent constructor left.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace CylonScreensaverXNA
{
    class WordObject
    {
        public static float maxSize = 1.5f;
        public static int[] iLetters;
        public static int iNumRunes = 0;
        public static Vector3[] vPositions;             // position of particle
        public static int iDirection = 0;               // Which direction the text moves on screen
        Random random;
        public static Game1 game1;
        public int iMultSizeY = 2;
        public WordObject(Game1 game, Random rnd, int iNumLetters) {
            random = rnd;
            game1 = game;
            iNumRunes = iNumLetters;

            // The scale lands in [0.5, 1.0). For example, 0.6 becomes 0.3 and then 0.8, which
            // makes fSize 96/0.8 = 120.
            float fScale = (float)(random.NextDouble() * (maxSize - 0.5f));
            fScale/= 2;
            fScale += 0.5f;
            // Compute symbol size based on it's scale
            float fSize = 96f / fScale;

            iLetters = new int[iNumLetters];
            vPositions = new Vector3[iNumLetters];

            // Select direction
            iDirection = random.Next(4);

            // compute initial position outside of the screen minus symbol size
            float x = 0;
            float y = 0;
            Vector2 MoveDir = new Vector2(0, 0);
            // Directions are: 0 starts left of the screen moving right; 1 starts above it moving
            // down; 2 starts at the right edge moving left; 3 starts below moving up. Y spans
            // three screen heights because iMultSizeY is 2.
            if (iDirection == 0) {
                x = -fSize;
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
            // k is 1 at the horizontal centre and falls to 0.5 at the edges. Y is then pulled
            // toward the vertical centre by a fraction between 0.25 and 0.5.
            float k = 1f - dist / game1.iWidth;
            y = MathHelper.Lerp(y, game1.iHeight/2, k/ iMultSizeY );

            Vector3 first_element_pos = new Vector3(x, y, fScale);

            // Spacing falls in [fSize/2, 3·fSize/4), so with fSize 120 the letters sit 60 to 90
            // pixels apart.
            float dist_between_elements = (float)(random.NextDouble() * (fSize/4));
            dist_between_elements+=fSize/2f;

            // The step points against the motion, so each later letter trails behind the first.
            Vector3 direction = new Vector3(-MoveDir.X*dist_between_elements, -MoveDir.Y*dist_between_elements, 0);

            // setup each letter
            for (int j = 0; j < iNumLetters; j++) {
                iLetters[j] = random.Next(12);
                vPositions[j] = new Vector3(direction.X*j+ first_element_pos.X, direction.Y*j+ first_element_pos.Y, fScale);
            }


        }

        public TextObject[] GetObjects() {
            // Speed falls in [0.5, 1.5) and is shared by every letter of the word.
            float speed = (float)random.NextDouble() * 1f + 0.5f;
            TextObject[] toReturn = new TextObject[iNumRunes];
            for (int i = 0; i < iNumRunes; i++) {
                // Positions are truncated to integers, and Z carries the shared scale.
                toReturn[i] = new TextObject(game1, iLetters[i], iDirection, (int)vPositions[i].X, (int)vPositions[i].Y, vPositions[i].Z, speed);
            }
            return toReturn;
        }
    }
}
