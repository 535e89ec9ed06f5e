/*
 * Runs child actions one after another on the same host. Any time left over when a child completes
 * is passed into the next child in the same tick. A sequence is built by ActionSequenceTemplate,
 * which calls Initialize before the actor assigns Host. Host then forwards to every child. Each
 * later child is activated only when its turn comes.
 */
using ShmupEngineLib.actor;
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action
{
    public sealed class ActionSequence : AAction
    {
		private AAction[] actions;
		private int currentAction;
		private ActionStatus lastStatus;
		private int iteration;
		private bool inUse;
		
		/// <summary>
		/// Forwards the host to every child, so Initialize must already have supplied the array.
		/// </summary>
		public override IActor Host
        {
            set 
			{
                foreach (AAction a in actions)
                {
					a.Host = value;
				}
			}
        }
		
        /// <summary>
        /// Stays true from Initialize until the last child completes; assignments are ignored.
        /// </summary>
        public override bool IsAlive
        {
            get
            {
                return this.inUse;
            }
            set{}
        }
		
		
		public ActionSequence ()
		{
			
		}
        public void Initialize(params AAction[] actions)
        {
            this.actions = actions;
            this.currentAction = 0;
            this.iteration = 0;
            lastStatus = ActionStatus.INCOMPLETE;
            inUse = true;
        }
		
        /// <summary>
        /// Only the current child is activated now. The iteration is remembered so later children
        /// get the same value when they start.
        /// </summary>
        public override void Activate(int i)
        {
            this.iteration = i;
            actions[currentAction].Activate(iteration);
        }
		
		
		
		public override ActionStatus RunAction(ref double elapsed)
		{
            // Once every child has finished, further calls return the completed status again
            // without running anything.
            if (currentAction >= actions.Length)
            {
                return lastStatus;
            }
            lastStatus = actions[currentAction].RunAction(ref elapsed);
            // This loop lets several children finish within one tick. For example, with elapsed 5
            // and 2 left on the first child, it completes with overflow 3. The second child is
            // then activated and run with 3, and so on until one stays incomplete or none remain.
            while (lastStatus.IsComplete)
            {
                currentAction++;
                if (currentAction >= actions.Length)
                {
                    inUse = false;
                    return lastStatus;
                }
                actions[currentAction].Activate(iteration);
                var temp = lastStatus.Overflow;
                lastStatus = actions[currentAction].RunAction(ref temp);
            }
            return lastStatus;
		}
		
    }
}
