/*
 * Ramps the host's velocity linearly from its value at activation to a target over a duration.
 * Activate evaluates both parameters against the host and the iteration index; RunAction then
 * counts a negative timer up to zero and returns the time past zero as overflow.
 */
using Microsoft.Xna.Framework;
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action
{
    public sealed class AccelerateToAction : AAction
    {
        private IActionParam targetVelocityParam;

        private IActionParam durationParam;

        private float startVelocity;

        private float targetVelocity;

        private double duration;

        private double maxDuration;

        private bool inUse;

        public override bool IsAlive
        {
            get { return inUse; }
            set { }
        }

        public AccelerateToAction()
        {
        }

        public void Initialize(IActionParam targetVelocityParam, IActionParam durationParam)
        {
            this.targetVelocityParam = targetVelocityParam;
            this.durationParam = durationParam;
            inUse = true;
        }

        public override void Activate(int i)
        {
            targetVelocityParam.EvaluateHostParams(host);
            targetVelocityParam.EvaluateIterationParams(i);
            targetVelocity = (float)targetVelocityParam.EvaluateDouble();
            startVelocity = host.Velocity;

            durationParam.EvaluateHostParams(host);
            durationParam.EvaluateIterationParams(i);
            // Both timers start at minus the duration, so duration/maxDuration runs from 1 down to
            // 0; e.g. a duration of 2 gives -2, and after 0.5 elapsed the ratio is -1.5/-2 = 0.75.
            duration = maxDuration = -durationParam.EvaluateDouble();
        }

        public override ActionStatus RunAction(ref double elapsed)
        {
            duration += elapsed;
            if (duration >= 0)
            {
                host.Velocity = targetVelocity;
                inUse = false;
                return new ActionStatus(duration);
            }

            // The lerp runs from target to start, so a ratio of 1 gives startVelocity and 0 gives
            // targetVelocity.
            host.Velocity = MathHelper.Lerp(targetVelocity, startVelocity, (float)(duration / maxDuration));
            return ActionStatus.INCOMPLETE;
        }
    }
}
