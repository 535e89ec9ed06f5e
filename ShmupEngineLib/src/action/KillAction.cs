/*
 * Kills its host on its first run and completes at once with overflow 0, so it uses none of the
 * elapsed time; Activate has nothing to evaluate.
 */
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action
{
    public sealed class KillAction : AAction
    {
        private bool inUse;

        public override bool IsAlive
        {
            get { return inUse; }
            set { }
        }

        public void Initialize()
        {
            inUse = true;
        }

        public override void Activate(int i)
        {
        }

        public override ActionStatus RunAction(ref double elapsed)
        {
            host.IsAlive = inUse = false;
            return new ActionStatus(0);
        }
    }
}
