/*
 * Stores three numeric expressions and, on each GetInstance, passes them after named-parameter
 * substitution to a new MoveToAction's Initialize in target X, target Y, duration order.
 * Substituted parameters can be the stored objects themselves, so instances may share them.
 */
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action.template
{
    public sealed class MoveToActionTemplate : IActionTemplate
    {
        private readonly IActionParam targetX, targetY, duration;

        public MoveToActionTemplate(IActionParam targetX, IActionParam targetY, IActionParam duration)
        {
            this.targetX = targetX;
            this.targetY = targetY;
            this.duration = duration;
        }

        public AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
        {
            var action = new MoveToAction();
            action.Initialize(
                targetX.EvaluateNamedParam(namedParamAssignments),
                targetY.EvaluateNamedParam(namedParamAssignments),
                duration.EvaluateNamedParam(namedParamAssignments));
            return action;
        }
    }
}
