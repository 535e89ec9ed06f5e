/*
 * Turns the host's Direction from its value at activation to a target angle given in degrees,
 * interpolating linearly over a duration.
 */
using ShmupEngineLib.action.parameters;
using Microsoft.Xna.Framework;

namespace ShmupEngineLib.action
{
    public sealed class RotateToAction : AAction
    {
        #region Fields
        private IActionParam targetRotationParam;

        private IActionParam durationParam;

        private float startDirection;

        private float targetDirection;

        private double duration;

        private double maxDuration;
        #endregion

        public RotateToAction() { }

        public void Initialize(IActionParam targetRotationParam, IActionParam durationParam)
        {
            this.targetRotationParam = targetRotationParam;
            this.durationParam = durationParam;
            this.inUse = true;
        }

        public override void Activate(int i)
        {
            this.targetRotationParam.EvaluateHostParams(host);
            this.targetRotationParam.EvaluateIterationParams(i);
            this.targetDirection = MathHelper.ToRadians((float)this.targetRotationParam.EvaluateDouble());

            this.startDirection = this.host.Direction;

            this.durationParam.EvaluateHostParams(host);
            this.durationParam.EvaluateIterationParams(i);
            // The duration is kept as a negative countdown. A duration of 2 starts at -2, and
            // RunAction adds elapsed time until the value reaches 0. maxDuration keeps the
            // starting value for the interpolation ratio.
            this.duration = this.maxDuration = -this.durationParam.EvaluateDouble();
        }

        public override ActionStatus RunAction(ref double elapsed)
        {
            this.duration += elapsed;

            if (duration >= 0)
            {
                this.host.Direction = this.targetDirection;
                this.inUse = false;
                // Hands the time past the end, which is zero or more, to the ActionStatus
                // constructor. A zero duration finishes on the first call and never divides by
                // zero.
                return new ActionStatus(this.duration);
            }

            // The ratio falls from 1 to 0, so the result moves from start to target. With max -2
            // and -1.5 remaining, the ratio is 0.75 and the host has turned a quarter of the way.
            // Raw angle values are interpolated, with no wrap to the shorter turn.
            this.host.Direction = MathHelper.Lerp(this.targetDirection,
                this.startDirection, (float)(this.duration / this.maxDuration));

            return ActionStatus.INCOMPLETE;
        }

        #region IGameObject

        private bool inUse;

        public override bool IsAlive
        {
            get { return this.inUse; }
            set { }
        }
        #endregion
    }
}
