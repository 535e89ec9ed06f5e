/*
 * Runs several child actions side by side with the same elapsed time and finishes once all of them
 * have. Initialize must come before the Host setter, which forwards to each child, and before
 * Activate.
 */
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action
{
    public class ConcurrentAction : AAction
    {
        private AAction[] actions;

        private int numActions;

        private bool inUse;

        public override bool IsAlive
        {
            get { return inUse; }
            set { }
        }

        public override IActor Host
        {
            set
            {
                foreach (var action in actions)
                {
                    action.Host = value;
                }
            }
        }

        public ConcurrentAction()
        {
        }

        /// <summary>
        /// The array is stored, not copied, and is reordered in place as children finish;
        /// numActions is set only here.
        /// </summary>
        public void Initialize(params AAction[] actions)
        {
            this.actions = actions;
            numActions = actions.Length;
            inUse = true;
        }

        public override void Activate(int i)
        {
            foreach (var action in actions)
            {
                action.Activate(i);
            }
        }

        public override ActionStatus RunAction(ref double elapsed)
        {
            var i = 0;
            var overflow = double.MaxValue;
            while (i < numActions)
            {
                var status = actions[i].RunAction(ref elapsed);
                if (status.IsComplete)
                {
                    numActions--;
                    // Moves the last running child into the finished slot without advancing i, so
                    // the moved child still runs this step.
                    actions[i] = actions[numActions];

                    if (status.Overflow < overflow)
                    {
                        overflow = status.Overflow;
                    }
                }
                else
                {
                    i++;
                }
            }

            if (numActions > 0)
            {
                return ActionStatus.INCOMPLETE;
            }
            
            inUse = false;
            // Overflow is the smallest among children that finished on this call; with no children
            // it is double.MaxValue.
            return new ActionStatus(overflow);
        }
    }
}
