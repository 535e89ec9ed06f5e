/*
 * Builds a new RotateToAction from a target-direction parameter and a duration parameter.
 */
using ShmupEngineLib.actor;
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action.template
{
    public sealed class RotateToActionTemplate : IActionTemplate
    {
        private readonly IActionParam targetD;
        private readonly IActionParam duration;
		public RotateToActionTemplate (IActionParam targetD, IActionParam duration)
		{
			this.targetD = targetD;
			this.duration = duration;
		}
		
		/// <summary>
		/// Both parameters are resolved against the same named assignments, and a new action is
		/// returned on every call.
		/// </summary>
		public AAction GetInstance (params NamedParamAssignment[] namedParamAssignments)
		{
            RotateToAction result = new RotateToAction();
            result.Initialize(targetD.EvaluateNamedParam(namedParamAssignments),
                              duration.EvaluateNamedParam(namedParamAssignments));
			return result;
		}
		
    }
}
