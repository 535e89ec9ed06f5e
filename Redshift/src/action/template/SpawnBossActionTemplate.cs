/*
 * Holds the sprite, damage-threshold and score parameters of a boss spawn and builds a new
 * SpawnBossAction on each GetInstance call. Threshold and score are resolved against the named
 * assignments, while the sprite parameter is passed as is; unlike the other spawn template, this
 * one keeps no parser.
 */
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;

namespace Redshift.action.template
{
	public sealed class SpawnBossActionTemplate : IActionTemplate
	{
		
		//uses

		private readonly IActionParam spriteIDParam;

		private readonly IActionParam damageThresholdParam;
		private readonly IActionParam scoreParam;

		public SpawnBossActionTemplate(IActionParam spriteIDParam, IActionParam damageThresholdParam, IActionParam scoreParam)
		{

			this.spriteIDParam = spriteIDParam;

			this.damageThresholdParam = damageThresholdParam;
			this.scoreParam = scoreParam;

		}

		public AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
		{

			SpawnBossAction action = new SpawnBossAction();

			action.Initialize(spriteIDParam, damageThresholdParam.EvaluateNamedParam(namedParamAssignments), scoreParam.EvaluateNamedParam(namedParamAssignments));

			return action;

		}

	}
}
