/*
 * Immutable recipe for a fireArc command. It keeps the ten parsed parameters, and each GetInstance
 * call builds a fresh FireArcAction. The numeric parameters are resolved against the caller's
 * named assignments on every call, so one template can yield actions with different values. The
 * sprite and bullet-action parameters are handed over unresolved, together with the parser.
 */
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.template;

using Redshift.action;

namespace Redshift.action.template
{
	public sealed class FireArcActionTemplate : IActionTemplate
	{

		//uses

		private readonly IActionParam spriteIDParam;

		private readonly IActionParam actionParam;

		private readonly IActionParam xParam;
		private readonly IActionParam yParam;

		private readonly IActionParam velocityParam;

		private readonly IActionParam directionParam;

		private readonly IActionParam dDirectionParam;

		private readonly IActionParam dXParam;

		private readonly IActionParam dElapsedParam;

		private readonly IActionParam nParam;

		/// <summary>
		/// Passed on to every action built here, alongside the unresolved bullet-action parameter.
		/// </summary>
		private readonly ActionTemplateParser parser;

		public FireArcActionTemplate(ActionTemplateParser parser, IActionParam spriteIDParam, IActionParam actionParam, IActionParam xParam, IActionParam yParam, IActionParam velocityParam, IActionParam directionParam, IActionParam dDirectionParam, IActionParam dXParam, IActionParam dElapsedParam, IActionParam nParam)
		{

			this.spriteIDParam = spriteIDParam;

			this.actionParam = actionParam;

			this.xParam = xParam;
			this.yParam = yParam;

			this.velocityParam = velocityParam;

			this.directionParam = directionParam;

			this.dDirectionParam = dDirectionParam;

			this.dXParam = dXParam;

			this.dElapsedParam = dElapsedParam;

			this.nParam = nParam;

			this.parser = parser;

		}

		public AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
		{

			// A new action per call, so several arcs from one template never share progress.
			FireArcAction action = new FireArcAction();

			// Each numeric parameter is replaced by its named-parameter evaluation before being
			// passed on; the two string parameters go through as stored.
			action.Initialize(parser, spriteIDParam, actionParam, 
				xParam.EvaluateNamedParam(namedParamAssignments), 
				yParam.EvaluateNamedParam(namedParamAssignments), 
				velocityParam.EvaluateNamedParam(namedParamAssignments),
				directionParam.EvaluateNamedParam(namedParamAssignments),
				dDirectionParam.EvaluateNamedParam(namedParamAssignments), 
				dXParam.EvaluateNamedParam(namedParamAssignments), 
				dElapsedParam.EvaluateNamedParam(namedParamAssignments), 
				nParam.EvaluateNamedParam(namedParamAssignments));

			return action;

		}

	}
}
