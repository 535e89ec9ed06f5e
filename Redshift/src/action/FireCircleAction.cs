/*
 * Fires a ring of enemy bullets spread evenly over a full turn. The bullets leave either one per
 * fire delay or all in a single call. Activate evaluates the count, delay and winding sign, then
 * derives the angle step between shots. Each shot starts from the action's position offset,
 * rotated into the host's frame, and its direction is the base direction plus the step times the
 * shot index. Once the last shot is fired, the action marks itself unused and returns the leftover
 * time.
 */
using System;
using Microsoft.Xna.Framework;
using ShmupEngineLib;
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing;
using Redshift.actor;
using Redshift.assets;

namespace Redshift.action
{
    public sealed class FireCircleAction : FireAction
    {
        #region member variables
        private int numBullets;
        private int numBulletsFired;

        private double fireDelay;
        private double fireDelayElapsed;

        private float fireDirectionIncrement;
        #endregion

        #region params
        /// <summary>
        /// Only the sign of this value is used.
        /// </summary>
        private IActionParam fireClockwiseParam;     // bool
        private IActionParam fireDelayParam;         // double
        private IActionParam numBulletsParam;        // int
        #endregion

        #region init methods
        /// <summary>
        /// The three ring parameters are stored first, then the inherited Initialize sets up the
        /// shared fire parameters.
        /// </summary>
        public void Initialize(ActionTemplateParser parser, IActionParam spriteIDParam, IActionParam actionParam,
                               IActionParam xParam, IActionParam yParam, IActionParam velocityParam, IActionParam directionParam,
            // unique params
                               IActionParam numBulletsParam, IActionParam fireDelayParam, IActionParam fireClockwiseParam)
        {
            this.numBulletsParam = numBulletsParam;
            this.fireDelayParam = fireDelayParam;
            this.fireClockwiseParam = fireClockwiseParam;

            Initialize(parser, spriteIDParam, actionParam, xParam, yParam, velocityParam, directionParam);
        }
        #endregion

        #region implements AAction
        public override void Activate(int i)
        {
            // The base fire parameters are evaluated before the ring-specific ones.
            base.Activate(i);

            numBulletsParam.EvaluateHostParams(this.host);
            numBulletsParam.EvaluateIterationParams(i);
            fireDelayParam.EvaluateHostParams(this.host);
            fireDelayParam.EvaluateIterationParams(i);
            fireClockwiseParam.EvaluateHostParams(this.host);
            fireClockwiseParam.EvaluateIterationParams(i);

            // The count is truncated from a double; a count of zero makes the spacing below divide
            // by zero, and fires nothing through the untimed branch.
            this.numBullets = (int)this.numBulletsParam.EvaluateDouble();
            this.numBulletsFired = 0;

            this.fireDelay = fireDelayParam.EvaluateDouble();
            this.fireDelayElapsed = 0;

            // Math.Sign gives -1, 0 or 1. A value of 0 sends every bullet in the same direction.
            // With 8 bullets and a sign of 1, the step is 2π/8, about 0.785 rad, so shot k goes at
            // direction + k·0.785.
            float fireDirectionMod = Math.Sign(fireClockwiseParam.EvaluateDouble());
            fireDirectionIncrement = fireDirectionMod * ((float)Math.PI * 2) / this.numBullets;
        }

        public override ActionStatus RunAction(ref double elapsed)
        {
            // The timed branch runs only when both the delay and the count are positive. Otherwise
            // the whole ring fires at once.
            if (this.fireDelay > 0 && this.numBullets > 0)
            {
                this.fireDelayElapsed += elapsed;

                // A long frame can fire several shots. With a delay of 0.1 and 0.25 accumulated,
                // the loop fires twice and subtracts 0.1 each time.
                while (this.fireDelayElapsed >= this.fireDelay)
                {
                    // Rotate positional offset by ship direction
                    float dir = this.host.Direction - (float)(Math.PI / 2);

                    Vector2 rotatedPosition = new Vector2(
                        this.host.Position.X + (this.position.X * (float)Math.Cos(dir)) - (this.position.Y * (float)Math.Sin(dir)),
                        this.host.Position.Y + (this.position.X * (float)Math.Sin(dir)) + (this.position.Y * (float)Math.Cos(dir)));

                    // Rotate velocity and direction by current shot direction
                    float fireDir = this.fireDirectionIncrement * this.numBulletsFired;

                    EnemyBullet nextBullet = this.Fire(rotatedPosition, this.direction + fireDir);

                    this.fireDelayElapsed -= this.fireDelay;

                    // If the shot doesn't land on the current delay interval,
                    // move it up to the proper position to make timing precise
                    // enough to fire E * 2, 3, etc. magic bullets at once
                    if (this.fireDelayElapsed > 0)
                        nextBullet.Update(ref this.fireDelayElapsed);

                    this.numBulletsFired++;

                    if (this.numBulletsFired == this.numBullets)
                    {
                        this.inUse = false;

                        // The time accumulated past the last shot is returned so the next action
                        // can use it.
                        return new ActionStatus(this.fireDelayElapsed);
                    }
                }

                return ActionStatus.INCOMPLETE;
            }
            else
            {
                // All remaining shots are fired in this call, and each new bullet is advanced by
                // this frame's elapsed time.
                this.numBulletsFired = 0;

                while (this.numBulletsFired < this.numBullets)
                {
                    // Rotate positional offset by ship direction
                    float dir = this.host.Direction - (float)(Math.PI / 2);

                    Vector2 rotatedPosition = new Vector2(
                        this.host.Position.X + (this.position.X * (float)Math.Cos(dir)) - (this.position.Y * (float)Math.Sin(dir)),
                        this.host.Position.Y + (this.position.X * (float)Math.Sin(dir)) + (this.position.Y * (float)Math.Cos(dir)));

                    // Rotate velocity and direction by current shot direction
                    float fireDir = this.fireDirectionIncrement * this.numBulletsFired;

                    EnemyBullet nextBullet = this.Fire(rotatedPosition, this.direction + fireDir);

                    nextBullet.Update(ref elapsed);

                    this.numBulletsFired++;
                }

                this.inUse = false;

                return new ActionStatus(elapsed);
            }
        }
        #endregion
    }
}
