/*
 * Result of one RunAction step: Overflow is the elapsed time left over past completion, and
 * INCOMPLETE carries 0 with IsComplete false.
 */
namespace ShmupEngineLib.action
{
    public struct ActionStatus
    {
        public static readonly ActionStatus INCOMPLETE = new ActionStatus(0, false);

        public double Overflow;

        public bool IsComplete;

        public ActionStatus(double overflow) : this(overflow, true) { }

        public ActionStatus(double overflow, bool isComplete)
        {
            Overflow = overflow;
            IsComplete = isComplete;
        }
    }
}
