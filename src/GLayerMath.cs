/*
 * For shapes in Category.Cat5, maps a graphic layer ID to a fixed rotation in radians and a
 * position offset, and returns both through the ref parameters. Any other category, or an ID not
 * listed, leaves both values as the caller passed them, so callers must set them first. IDs 2 to 5
 * use odd multiples of π/4 with a 16-unit radius. The other IDs come in pairs that share an odd
 * multiple of π/8 as rotation and differ in only one offset component.
 */
using System;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace BallSpill
{
    internal static class GLayerMath
    {
        public static void RotateAndOffset(int gLayerID, Category c, ref Vector2 off, ref float rotation)
        {
            if (c == Category.Cat5)
            {
                if (gLayerID == 2)
                {
                    rotation = (float)Math.PI / 4;
                    // For ID 2, rotation π/4 gives off ≈ (11.31, -11.31), from cos(-π/4)·16 and
                    // sin(-π/4)·16.
                    off.X = (float)Math.Cos(-rotation) * 16;
                    off.Y = (float)Math.Sin(-rotation) * 16;
                }
                else if (gLayerID == 5)
                {
                    rotation = -(float)Math.PI / 4;
                    off.X = (float)Math.Cos(rotation) * -16;
                    off.Y = (float)Math.Sin(rotation) * 16;
                }
                else if (gLayerID == 3)
                {
                    rotation = -(3 * (float)Math.PI) / 4;
                    off.X = (float)Math.Cos(rotation) * 16;
                    off.Y = (float)Math.Sin(rotation) * -16;
                }
                else if (gLayerID == 4)
                {
                    rotation = (3 * (float)Math.PI) / 4;
                    off.X = (float)Math.Cos(rotation) * -16;
                    off.Y = (float)Math.Sin(rotation) * 16;
                }
                // GLAYER 9, 10 left
                else if (gLayerID == 9 || gLayerID == 10)
                {
                    rotation = (float)Math.PI / 8;
                    // Here the trig terms are not multiplied by 16, so they move the offset by
                    // less than one unit; for ID 9 off ≈ (0.924 + 4, -22) = (4.924, -22), and for
                    // ID 10 off.Y = -6 + sin(-π/8) ≈ -6.383.
                    off.X = (float)Math.Cos(-rotation) + 4;
                    off.Y = gLayerID == 9 ? -16-6 : -6 + (float)Math.Sin(-rotation);
                }
                // GLAYER 11, 12 right
                else if (gLayerID == 11 || gLayerID == 12)
                {
                    rotation = -(7 * (float)Math.PI) / 8;
                    off.X = (float)Math.Cos(-rotation) - 4;
                    off.Y = gLayerID == 12 ? 16+6 : 6 + (float)Math.Sin(-rotation);
                }
                // GLAYER 15, 16 left
                else if (gLayerID == 15 || gLayerID == 16)
                {
                    rotation = -(float)Math.PI / 8;
                    off.X = (float)Math.Cos(-rotation) - 6;
                    off.Y = gLayerID == 16 ? -16-6 : -6 + (float)Math.Sin(-rotation);
                }
                // GLAYER 13, 14 right
                else if (gLayerID == 13 || gLayerID == 14)
                {
                    rotation = (7 * (float)Math.PI) / 8;
                    off.X = (float)Math.Cos(-rotation) + 6;
                    // For ID 14 off.Y is a flat 6, and for ID 13 it is 22 + sin(-7π/8) ≈ 21.617;
                    // both get off.X = cos(-7π/8) + 6 ≈ 5.076.
                    off.Y = gLayerID == 14 ? 6 : 16 + 6 + (float)Math.Sin(-rotation);
                }
                // GLAYER 18, 26
                else if (gLayerID == 18 || gLayerID == 26)
                {
                    rotation = -(3 * (float)Math.PI) / 8;
                    // From here on the roles swap, with cosine feeding off.Y and sine feeding
                    // off.X; for ID 18 off ≈ (-6 + sin(-3π/8), cos(-3π/8) - 6) ≈ (-6.924, -5.617),
                    // and ID 26 gets X = -22 instead.
                    off.Y = (float)Math.Cos(rotation) - 6;
                    off.X = gLayerID == 26 ? -16-6 : -6 + (float)Math.Sin(rotation);
                }
                // GLAYER 19, 27 inverted
                else if (gLayerID == 19 || gLayerID == 27)
                {
                    rotation = (3 * (float)Math.PI) / 8;
                    off.Y = (float)Math.Cos(rotation) - 6;
                    off.X = gLayerID == 27 ? 16+6 : 6 + (float)Math.Sin(rotation);
                }
                // GLAYER 20, 28
                else if (gLayerID == 20 || gLayerID == 28)
                {
                    rotation = (11 * (float)Math.PI) / 8;
                    off.Y = (float)Math.Cos(-rotation) + 6;
                    off.X = gLayerID == 20 ? -16-6 : -6 + (float)Math.Sin(-rotation);
                }
                // GLAYER 17, 25 inverted
                else if (gLayerID == 17 || gLayerID == 25)
                {
                    rotation = (5 * (float)Math.PI) / 8;
                    off.Y = (float)Math.Cos(-rotation) + 6;
                    off.X = gLayerID == 17 ? 16+6 : 6 + (float)Math.Sin(-rotation);
                }
            }
        }
    }
}
