/*
 * A hit circle for Destructible. Its position is an offset from the owner's center in unscaled,
 * unrotated units, and the radius is also unscaled. Both are scaled, and the offset rotated, when
 * a hit test runs.
 */
using Microsoft.Xna.Framework;

namespace ShmupEngineLib.actor
{
    public struct HitCircle
    {
        private double r;
        private Vector2 pos;

        public Vector2 Position
        {
            get
            {
                return pos;
            }
            set
            {
                pos = value;
            }
        }

        public double Radius
        {
            get
            {
                return r;
            }
            set
            {
                r = value;
            }
        }

        /// <summary>
        /// A zero offset centers the circle on the owner, which lets the hit test use the owner's
        /// position directly.
        /// </summary>
        public HitCircle(Vector2 pos, double r)
        {
            this.pos = pos;
            this.r = r;
        }

        public HitCircle(float x, float y, double r)
        {
            this.pos = new Vector2(x, y);
            this.r = r;
        }
    }
}
