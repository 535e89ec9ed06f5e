/*
 * Template that builds a new WaitAction on each GetInstance call, with its duration parameter
 * resolved against the caller's named assignments.
 */
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action.template
{
    public sealed class WaitActionTemplate : IActionTemplate
    {
        #region Fields
        /// <summary>
        /// Shared by every instance produced; each WaitAction gets only the result of
        /// EvaluateNamedParam.
        /// </summary>
        private readonly IActionParam duration;
        #endregion

        public WaitActionTemplate(IActionParam duration)
        {
            this.duration = duration;
        }

        #region IActionTemplate Members

        public AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
        {
            WaitAction wait = new WaitAction();
            wait.Initialize(duration.EvaluateNamedParam(namedParamAssignments));
            return wait;
        }

        #endregion
    }
}
