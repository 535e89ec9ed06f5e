/*
 * Stores the target-velocity and duration expressions and, on each GetInstance, builds a new
 * AccelerateToAction from them after named-parameter substitution. Substitution can return the
 * stored objects themselves, so instances may share parameter objects and the values they
 * evaluate.
 */
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action.template
{
    public sealed class AccelerateToActionTemplate : IActionTemplate
    {
        private readonly IActionParam targetParam;

        private readonly IActionParam durationParam;

        public AccelerateToActionTemplate(IActionParam targetParam, IActionParam durationParam)
        {
            this.targetParam = targetParam;
            this.durationParam = durationParam;
        }

        public AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
        {
            var action = new AccelerateToAction();
            action.Initialize(
                targetParam.EvaluateNamedParam(namedParamAssignments),
                durationParam.EvaluateNamedParam(namedParamAssignments));
            return action;
        }
    }
}
