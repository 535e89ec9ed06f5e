using System;
using Microsoft.Xna.Framework;
using ShmupEngineLib;
using ShmupEngineLib.action.template;
using Redshift.assets;
using ShmupEngineLib.action;

namespace Redshift.levelgen.actionpattern.fire
{
    /// <summary>
    /// A special spread fire action: this action fires bullets at random directions. Example code:
    /// <c>
    /// SpraySpreadAction action = new SpraySpreadAction();
    /// action.Initialize(200, 0.025, SpriteID.BULLET_1, x,y, vx,vy, 1, 0, new ShmupEngineLib.action.template.NullActionTemplate(), true, 180);
    /// </c>
    /// </summary>
    public sealed class SpraySpreadAction : SpreadFireAction
    {
        /// <summary>
        /// random generator for the direction offsets
        /// </summary>
        private static Random rnd = new Random();

        /// <summary>
        /// this is the RADIAN increment on the direction to modify
        /// </summary>
        private float dDirectionRnd;

        /// <summary>
        /// Initializes a spray-spread action with the specified constraints.
        /// </summary>
        /// <param name="fireCount">the number of times we shoot a spread-shot</param>
        /// <param name="fireDelay">the rate of fire</param>
        /// <param name="spriteID">the bullet sprite</param>
        /// <param name="x">the x firing position</param>
        /// <param name="y">the y firing position</param>
        /// <param name="iVel">the initial bullet velocity; the magnitude</param>
        /// <param name="iDir">the initial bullet firing angle, in radians</param>
        /// <param name="bulletsPerFire">the number fired during for a single spread</param>
        /// <param name="fireSpreadAngle">the delta-angle for each bullet in the spread pattern; zero delta means linear spread</param>
        /// <param name="bulletAction">the action to run for each of the spread-fired bullets</param>
        /// <param name="aim">true iff the spread angle originates at the player's location.
        /// The default firing angle, which is forward downwards, corresponds to zero radians.
        /// therefore, to aim the weapon at the player, this needs to be true</param>
        /// <param name="dDirRnd">the value of the random component of the spread, in degrees</param>
        public void Initialize(int fireCount, double fireDelay, SpriteID spriteID,
            float x, float y, float iVel, double iDir, int bulletsPerFire, double fireSpreadAngle,
            IActionTemplate bulletAction, bool aim, double dDirRnd)
        {
            // The base initialization is run first; only the random spread is added here.
            Initialize(fireCount, fireDelay, spriteID, x, y, iVel, iDir, bulletsPerFire, fireSpreadAngle, bulletAction, aim);
            // The script gives the spread in degrees, converted once to radians here.
            dDirectionRnd = MathHelper.ToRadians((float)dDirRnd);
        }

        /// <summary>
        /// Fires and updates the action. Like the super method FireAndUpdate(...) method, this method
        /// performs a single run of the action. This method adds a random factor onto the direction
        /// after firing. The random factor is randomized ON EACH ITERATION.
        /// </summary>
        /// <param name="elapsed"></param>
        protected override void FireAndUpdate(double elapsed)
        {
            // add the random factor to the direction
            FireAndUpdate(direction, elapsed);
            // The offset is applied after firing, so it affects the next shot and builds up as a
            // random walk rather than staying around the initial direction.
            direction += rnd.FloatInRange(-dDirectionRnd, dDirectionRnd);
        }
    }
}
