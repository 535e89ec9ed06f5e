/*
 * Fires spread volleys that sweep: after each volley the firing direction and bullet velocity
 * shift by fixed steps. Initialize passes the shared settings to the base spread setup and stores
 * the steps, with angles given in degrees and kept as radians.
 */
using Microsoft.Xna.Framework;
using Redshift.assets;
using ShmupEngineLib.action.template;

namespace Redshift.levelgen.actionpattern.fire
{
    public sealed class LashSpreadAction : SpreadFireAction
    {
        private float dDirection, dVel;

        public void Initialize(int fireCount, double fireDelay, SpriteID spriteID,
            float x, float y,
            float iVel, double iDir, int bulletsPerFire, double fireSpreadAngle,
            IActionTemplate bulletAction, bool aim, double aimOffset,
            double dDir, float dVel)
        {
            Initialize(fireCount, fireDelay, spriteID, x, y, iVel, iDir, bulletsPerFire,
                fireSpreadAngle, bulletAction, aim);

            // With a dDir of 10, each volley turns about 0.1745 radians further.
            this.dDirection = MathHelper.ToRadians((float)dDir);
            this.dVel = dVel;
            this.aimOffset = MathHelper.ToRadians((float)aimOffset);
        }

        protected override void FireAndUpdate(double elapsed)
        {
            this.FireAndUpdate(this.direction, elapsed);
            // Stepping after firing means the first volley uses the initial direction and velocity
            // unchanged.
            this.direction += this.dDirection;
            this.velocity += this.dVel;
        }
    }
}
