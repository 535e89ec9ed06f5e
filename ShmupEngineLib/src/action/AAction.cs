/*
 * Base for timed actions: Update passes elapsed time to RunAction and returns its overflow, which
 * stays 0 until the action completes and then holds the unused time.
 */
using ShmupEngineLib.actor;
using ShmupEngineLib.pooling;

namespace ShmupEngineLib.action
{
    public abstract class AAction : IAction, IGameObject
    {
        protected IActor host;

        public abstract bool IsAlive { get; set; }

        public abstract void Activate(int i);

        public abstract ActionStatus RunAction(ref double elapsed);

        public virtual IActor Host
        {
            set { host = value; }
        }

        public double Update(ref double elapsed)
        {
            return RunAction(ref elapsed).Overflow;
        }
    }
}
