/*
 * Holds the stats of one enemy type and applies them to a unit taken from the shared enemy pool.
 */
using Redshift.actor;
using Redshift.assets;
using Redshift.model.stage;
using ShmupEngineLib;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;

namespace Redshift.levelgen.spawn
{
	public sealed class EnemyUnitTemplate
	{
		private int dangerLevel;
		private int score;
		private SpriteID spriteID;

		private double damageThreshold;
		private IActionTemplate actionTemplate;

		public EnemyUnitTemplate(int dangerLevel, SpriteID spriteID, double damageThreshold, IActionTemplate actionTemplate)
		{
			this.dangerLevel = dangerLevel;
			this.spriteID = spriteID;
			this.damageThreshold = damageThreshold;
			this.actionTemplate = actionTemplate;
		}

		public int GetDangerLevel()
		{
			return dangerLevel;
		}

		/// <summary>
		/// Reuses an unused pooled unit instead of creating one. It sets the unit's sprite, hit
		/// circles and health, and builds a fresh action instance from the template.
		/// </summary>
		public EnemyUnit GetInstance()
		{
			EnemyUnit unit = ActorPool.Instance.EnemyUnitPool.GetUnused();
			SpriteManager.Instance.SetDrawData(spriteID, unit);
			SpriteManager.Instance.SetHitCircles(spriteID, unit);

			unit.DamageThreshold = damageThreshold;
			// Score depends only on danger level, so danger level 3 gives 300 points.
			unit.Score = dangerLevel * 100;
			unit.Action = actionTemplate.GetInstance(new NamedParamAssignment[0]);

			unit.spriteID = spriteID;

			return unit;
		}
	}
}
