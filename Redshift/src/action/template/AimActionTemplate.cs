/*
 * Builds a fresh AimAction on every GetInstance call and initialises it with the stored duration
 * parameter, resolved against the caller's named parameter assignments; the template never
 * evaluates the parameter itself.
 */
#region

using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;

#endregion

namespace Redshift.action.template
{
	public sealed class AimActionTemplate : IActionTemplate
	{
		private readonly IActionParam durationParam;

		#region Constructors

		public AimActionTemplate(IActionParam durationParam)
		{
			this.durationParam = durationParam;
		}

		#endregion

		#region Methods

		public AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
		{
			var action = new AimAction();
			action.Initialize(durationParam.EvaluateNamedParam(namedParamAssignments));
			return action;
		}

		#endregion
	}
}
