/*
 * Extends Actor with circle-based collision between two destructibles. The first overlapping pair
 * of hit circles makes both sides subtract the other's damage, then trigger a death or damage
 * effect, and the check returns true. Hit-circle offsets and radii are multiplied by the shared
 * scale, and offsets are rotated by each actor's direction. SetHitCircles must have been called on
 * both objects before HitTest.
 */
using Microsoft.Xna.Framework;

namespace ShmupEngineLib.actor
{
    /// <summary>
    /// Adds damage exchange and circle hit tests to Actor. damage is what this object deals, and
    /// damageThreshold is the health it has left.
    /// </summary>
    public abstract class Destructible : Actor
    {
        // Damage this object inflicts
        private double damage;
        // Damage before dying
        private double damageThreshold;
        protected HitCircle[] hitCircles;
        
        public double Damage
        {
            set
            {
                damage = value;
            }
            get
            {
                return damage;
            }
        }

        public double DamageThreshold
        {
            set
            {
                damageThreshold = value;
            }
            get
            {
                return damageThreshold;
            }
        }

        /// <summary>
        /// Every pair of circles is tried until one overlaps. Damage is applied once per call
        /// however many pairs overlap, but each call that finds an overlap subtracts again. A
        /// damage effect runs only when the threshold stays above zero and the incoming damage is
        /// positive.
        /// </summary>
        public bool HitTest(Destructible other)
        {
            foreach (HitCircle hct in hitCircles)
            {
                foreach (HitCircle hco in other.hitCircles)
                {
                    var posThis = GetScaledAbsolutePos(hct, this);
                    var posOther = GetScaledAbsolutePos(hco, other);
                    if (HitTest(posThis, hct.Radius* ModelSettings.Instance.Scale,
                        posOther,hco.Radius*
                        ModelSettings.Instance.Scale))
                    {
                        damageThreshold -= other.damage;
                        if (damageThreshold <= 0)
                        {

                            DeathEffect();
                        }
                        else if (other.damage > 0)
                        {
                            DamageEffect();
                        }
                        other.damageThreshold -= damage;
                        if (other.damageThreshold <= 0)
                        {
                            other.DeathEffect();
                        }
                        else if (damage > 0)
                        {
                            other.DamageEffect();
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        protected abstract void DeathEffect();

        public void SetHitCircles(params HitCircle[] hitCircles)
        {
            this.hitCircles = hitCircles;
        } 

        /// <summary>
        /// A zero offset returns the actor's position directly. Otherwise the offset is scaled,
        /// then rotated by the direction. For example, offset (10,0), scale 2 and direction pi/2
        /// add (0,20).
        /// </summary>
        protected Vector2 GetScaledAbsolutePos(HitCircle hitCircle, Destructible origin)
        {
            if (hitCircle.Position.Equals(Vector2.Zero))
            {
                return origin.Position;
            }
            return origin.Position +Vector2.Transform(hitCircle.Position*ModelSettings.Instance.Scale,
                  Matrix.CreateRotationZ(origin.Direction)); 
        }


        /// <summary>
        /// Squared distance is compared with the squared radius sum, so no square root is needed.
        /// The test is strict, so touching circles do not hit. For example, centers 10 apart with
        /// radii 4 and 6 give 100 &lt; 100, which is false.
        /// </summary>
        protected virtual bool HitTest(Vector2 pos1, double r1, Vector2 pos2, double r2)
        {
            double xDiff = pos1.X - pos2.X;
            double yDiff = pos1.Y - pos2.Y;
            double rSum = r1 + r2;
            double xSquared = xDiff * xDiff;
            double ySquared = yDiff * yDiff;
            double rSquared = rSum * rSum;
            double lineLengthSquared = xSquared + ySquared;
            return lineLengthSquared < rSquared;
        }
        
        protected virtual void DamageEffect(){}
    }
}
