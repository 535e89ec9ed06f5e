/*
 * Waits for every enemy unit in the shared pool to be dead. Each RunAction cleans the pool and
 * reports INCOMPLETE until none are left. It then marks itself not alive and returns a status
 * carrying the elapsed time unchanged.
 */
using Redshift.actor;
using ShmupEngineLib.action;
using ShmupEngineLib.pooling;
using Redshift.model.stage;

namespace Redshift.action
{
    public sealed class WaitEnemyAction : AAction
    {
        private bool inUse;

        public override bool IsAlive
        {
            get
            {
                return inUse;
            }
            // Assignments are ignored; only Initialize and RunAction change the alive flag.
            set
            {

            }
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
            ActorPool.Instance.EnemyUnitPool.Clean();
            if (ActorPool.Instance.EnemyUnitPool.IsAllDead())
            {
                inUse = false;
				return new ActionStatus(elapsed);
            }
            return ActionStatus.INCOMPLETE;
        }
    }
}
