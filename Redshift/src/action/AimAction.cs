/*
 * Turns the host actor toward the player for a duration that is evaluated when the action
 * activates. Each run eases the host's direction halfway toward the angle to the player. When the
 * time is used up, the action reports the overshoot so later actions can use it.
 */
using Microsoft.Xna.Framework;
using ShmupEngineLib;
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing;
using Redshift.actor;
using Redshift.assets;

namespace Redshift.action
{
    public sealed class AimAction : AAction
    {
        #region instance member variables
        private bool inUse;
        private double duration;
        private IActionParam durationParam;

        // From IAction
        public override bool IsAlive { get { return this.inUse; } set { /* Ignored */ } }
        #endregion

        #region init methods
        /// <summary>
        /// Must be called before Activate, which reads durationParam.
        /// </summary>
        public void Initialize(IActionParam durationParam)
        {
            this.durationParam = durationParam;

            this.inUse = true;
        }
        #endregion

        #region imlements IAction
        /// <summary>
        /// The duration is evaluated against the host and the iteration index, so repeats can use
        /// different durations.
        /// </summary>
        public override void Activate(int i)
        {
            durationParam.EvaluateHostParams(host);

            durationParam.EvaluateIterationParams(i);

            duration = durationParam.EvaluateDouble();
        }

        public override ActionStatus RunAction(ref double elapsed)
        {
            duration -= elapsed;

            // For example, with 0.1 s left and an elapsed time of 0.15, duration becomes -0.05.
            // The action ends and hands back 0.05 s, and the host is not turned on that call.
            if (duration < 0)
            {
                this.inUse = false;

                return new ActionStatus(-duration);
            }

            // Rotate the host ship to face the player
            this.host.Direction = MathHelper.Lerp(this.host.Direction, this.host.Position.AngleTo(ModelSettings.Instance.PlayerPosition), 0.5f);

            return ActionStatus.INCOMPLETE;
        }
        #endregion
    }
}
