/*
 * Immutable recipe for spawning an enemy from parsed parameters: sprite, damage threshold, score,
 * the enemy's own action, position, velocity, direction and spawn duration. Each GetInstance call
 * builds a new SpawnAction. The numeric parameters are resolved against the given named
 * assignments, while the sprite and action parameters are passed on unresolved with the parser.
 */
using Microsoft.Xna.Framework;

using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.template;

namespace Redshift.action.template
{
	public sealed class SpawnActionTemplate : IActionTemplate
	{

		//uses

		private readonly IActionParam spriteIDParam;

		private readonly IActionParam damageThresholdParam;
		private readonly IActionParam scoreParam;

		/// <summary>
		/// Passed unresolved to each SpawnAction, alongside the parser.
		/// </summary>
		private readonly IActionParam actionParam;

		private readonly IActionParam xParam;
		private readonly IActionParam yParam;
		private readonly IActionParam velocityParam;
		private readonly IActionParam directionParam;

		private readonly IActionParam spawnDurationParam;

		private readonly ActionTemplateParser parser;

		public SpawnActionTemplate(ActionTemplateParser parser,
			IActionParam spriteIDParam, IActionParam damageThresholdParam, IActionParam scoreParam, 
			IActionParam actionParam, IActionParam xParam, IActionParam yParam, IActionParam velocityParam, IActionParam directionParam, 
			IActionParam spawnDurationParam)
		{

			this.spriteIDParam = spriteIDParam;

			this.damageThresholdParam = damageThresholdParam;
			this.scoreParam = scoreParam;

			this.actionParam = actionParam;

			this.xParam = xParam;
			this.yParam = yParam;
			this.velocityParam = velocityParam;
			this.directionParam = directionParam;

			this.spawnDurationParam = spawnDurationParam;

			this.parser = parser;

		}

		public AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
		{

			// A fresh action on each call, so spawns from one template share no state.
			SpawnAction action = new SpawnAction();
			
			// Named assignments reach only the seven evaluated parameters; the sprite and action
			// parameters are identical for every instance.
			action.Initialize(parser,
				spriteIDParam, 
				damageThresholdParam.EvaluateNamedParam(namedParamAssignments), 
				scoreParam.EvaluateNamedParam(namedParamAssignments), 
				actionParam, 
				xParam.EvaluateNamedParam(namedParamAssignments),
				yParam.EvaluateNamedParam(namedParamAssignments),
				velocityParam.EvaluateNamedParam(namedParamAssignments),
				directionParam.EvaluateNamedParam(namedParamAssignments),
				spawnDurationParam.EvaluateNamedParam(namedParamAssignments));

			return action;

		}

	}
}
