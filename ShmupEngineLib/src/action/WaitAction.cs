/*
 * Completes after a duration evaluated at activation, counting a negative timer up to zero.
 */
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action
{
    public sealed class WaitAction : AAction
    {
        private IActionParam durationParam;

        private double overflow;

        public override bool IsAlive
        {
            // Alive only while the timer is below zero, so it reads false before Activate and
            // after completion.
            get { return overflow < 0; }
            set { }
        }

        public WaitAction()
        {
        }

        public void Initialize(IActionParam durationParam)
        {
            this.durationParam = durationParam;
        }

        public override void Activate(int i)
        {
            durationParam.EvaluateHostParams(host);
            durationParam.EvaluateIterationParams(i);
            overflow = -durationParam.EvaluateDouble();
        }

        public override ActionStatus RunAction(ref double elapsed)
        {
            overflow += elapsed;
            // E.g. a duration of 1 with steps of 0.4 gives -0.6, -0.2, then 0.2, which is returned
            // as overflow.
            if (overflow >= 0)
            {
                return new ActionStatus(overflow);
            }
            return ActionStatus.INCOMPLETE;
        }
    }
}
