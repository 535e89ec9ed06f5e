/*
 * Extension helpers that measure text already multiplied by the shared ModelSettings scale, and
 * that give the angle from one point to another in radians. The angle uses the same cos-for-X,
 * sin-for-Y convention that Actor.Move uses.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ShmupEngineLib.actor;

namespace ShmupEngineLib
{
    public static class Extensions
    {
        public static float MeasureScaledWidth(this SpriteFont font, string text)
        {
            return font.MeasureString(text).X * ModelSettings.Instance.Scale;
        }
        public static float MeasureScaledHeight(this SpriteFont font, string text)
        {
            return font.MeasureString(text).Y * ModelSettings.Instance.Scale;
        }
        public static float AngleTo(this Vector2 origin, Vector2 target)
        {
            // Atan only covers (-pi/2, pi/2), so pi is subtracted whenever the target is not to
            // the right. For example, from (1,1) to (0,0): atan(1) = pi/4, and pi/4 - pi = -3pi/4.
            // With equal X the division gives an infinity. From (0,0) to (0,1), atan(-inf) =
            // -pi/2, and -pi/2 - pi wraps to pi/2.
            double result = Math.Atan((origin.Y - target.Y) / (origin.X - target.X));
            if (origin.X >= target.X)
            {
                result -= MathHelper.Pi;
            }
            return MathHelper.WrapAngle((float) result);
        }
    }
}
