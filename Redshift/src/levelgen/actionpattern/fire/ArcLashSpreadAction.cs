namespace Redshift.levelgen.actionpattern.fire {
    using Microsoft.Xna.Framework;

    using ShmupEngineLib;
    using ShmupEngineLib.action;
    using ShmupEngineLib.action.template;

    using Redshift.assets;


    /// <summary>
    /// Fires two streams per shot that sweep in opposite directions, totalling dDirectionTotal
    /// across fireCount shots.
    /// </summary>
    public sealed class ArcLashSpreadAction : SpreadFireAction {

        // The direction the total distance should end up at
        private float dDirectionTotal;

        // Whether or not to center the arc at the previous direction
        private bool fromCenter;

        // The direction to fire the next shot
        private float directionL;

        // The amount to rotate direction at each fire
        private float dDirectionL;

        // The direction to fire the next shot
        private float directionR;

        // The amount to rotate direction at each fire
        private float dDirectionR;

        // Throwaway extended initializer
        public void Initialize(int fireCount, double fireDelay, SpriteID spriteID, float x, float y,
                               float iVel, double iDir, int bulletsPerFire, double fireSpreadAngle,
                               IActionTemplate bulletAction, bool aim, double dDirTotal,
                               bool fromCenter) {
            
            Initialize(fireCount, fireDelay, spriteID, x, y, iVel, iDir, bulletsPerFire, fireSpreadAngle, bulletAction, aim);
            // The total is given in degrees and stored in radians.
            this.dDirectionTotal = MathHelper.ToRadians((float)dDirTotal);
            this.fromCenter = fromCenter;

        }

        public override void Activate(int i) {
            base.Activate(i);

            if(fromCenter){
                
                // This lash prograde, from the center direction

                directionL = directionR = this.direction;
                // From the center, each side turns half the total over the run. Example: 90° over
                // 9 fires turns 5° per fire each way.
                dDirectionL = dDirectionTotal / fireCount / 2;
                dDirectionR = -dDirectionL;

            } else {
                
                // No starting offset, individual increments go out to 1/2 total / fireCount
                // This ensures that the final output is a total lash of dDirectionTotal, always
                directionL = direction + dDirectionTotal / 2;
                // Otherwise both sides start at the arc's edges and sweep inward toward the center
                // at the same rate.
                directionR = direction - dDirectionTotal / 2;
                dDirectionR = dDirectionTotal / 2 / fireCount;
                dDirectionL = -dDirectionR;
            }

        }

        protected override void FireAndUpdate(double elapsed) {
        
            // Left side
            FireAndUpdate(directionL, elapsed);
            directionL += dDirectionL;

            // Right side
            FireAndUpdate(directionR, elapsed);
            directionR += dDirectionR;

        }

    }

}
