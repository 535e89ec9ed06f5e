/*
 * Spawns one enemy unit from a parameterised description. Initialize stores the parameter objects
 * and a parser and sets the in-use flag. Activate(i) evaluates the parameters against the host and
 * iteration index, then caches the resulting sprite, threshold, score, child action, position,
 * speed, direction and spawn duration. RunAction configures a pooled enemy unit from those cached
 * values, spawns it and clears the in-use flag. The three calls must run in that order, because
 * RunAction only reads the cached fields.
 */
#region

using System;
using Microsoft.Xna.Framework;
using Redshift.actor;
using Redshift.assets;
using Redshift.model.stage;
using ShmupEngineLib;
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing;

#endregion

namespace Redshift.action
{
	public sealed class SpawnAction : AAction
	{
		/// <summary>
		/// Backs IsAlive: it is true from Initialize until the single RunAction call has spawned
		/// the unit.
		/// </summary>
		private bool inUse;

		private SpriteID spriteID;
		private double damageThreshold;
		private int score;

		AAction action;
		private Vector2 position;
		private float velocity;
		private float direction;
		private double spawnDuration;

		private IActionParam spriteIDParam;
		private IActionParam damageThresholdParam;
		private IActionParam scoreParam;
		private IActionParam actionParam;
		private IActionParam xParam;
		private IActionParam yParam;
		private IActionParam velocityParam;
		private IActionParam directionParam;
		private IActionParam spawnDurationParam;

		private ActionTemplateParser parser;

		public override bool IsAlive
		{
			get { return inUse; }
			// Assignments are ignored, so only Initialize and RunAction change liveness.
			set { return; }
		}

		public void Initialize(ActionTemplateParser parser, IActionParam spriteIDParam, IActionParam damageThresholdParam,
		                       IActionParam scoreParam, IActionParam actionParam, IActionParam xParam,
		                       IActionParam yParam, IActionParam velocityParam, IActionParam directionParam,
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
			inUse = true;
		}

		public override void Activate(int i)
		{
			// iterate all the params based on index of this initial action
			damageThresholdParam.EvaluateHostParams(host);
			damageThresholdParam.EvaluateIterationParams(i);
			scoreParam.EvaluateHostParams(host);
			scoreParam.EvaluateIterationParams(i);
			xParam.EvaluateHostParams(host);
			xParam.EvaluateIterationParams(i);
			yParam.EvaluateHostParams(host);
			yParam.EvaluateIterationParams(i);
			velocityParam.EvaluateHostParams(host);
			velocityParam.EvaluateIterationParams(i);
			directionParam.EvaluateHostParams(host);
			directionParam.EvaluateIterationParams(i);
			spawnDurationParam.EvaluateHostParams(host);
			spawnDurationParam.EvaluateIterationParams(i);

			// The sprite and action parameters are read as strings, without the host and iteration
			// evaluation above.
			var spriteKey = spriteIDParam.EvaluateString();
			spriteID = SpriteManager.Instance.StringToSpriteID(spriteKey);
			damageThreshold = damageThresholdParam.EvaluateDouble();
			// Floors before the cast, so 12.9 gives 12 and -0.5 gives -1.
			score = (int) Math.Floor(scoreParam.EvaluateDouble());
			// A new child action instance is built from the parsed template on every Activate.
			action = parser.ParseAction(actionParam.EvaluateString()).GetInstance();
			// Kept as fractions of the stage; RunAction maps them into stage coordinates.
			position = new Vector2((float) xParam.EvaluateDouble(), (float) yParam.EvaluateDouble());
			velocity = (float) velocityParam.EvaluateDouble()*ModelSettings.Instance.Scale;
			// Converted from degrees, so 90 becomes about 1.571 radians.
			direction = MathHelper.ToRadians((float) directionParam.EvaluateDouble());
			spawnDuration = spawnDurationParam.EvaluateDouble();
		}

		public override ActionStatus RunAction(ref double elapsed)
		{
			var instance = ActorPool.Instance.EnemyUnitPool.GetUnused();

			SpriteManager.Instance.SetDrawData(spriteID, instance);
			SpriteManager.Instance.SetHitCircles(spriteID, instance);

			instance.DamageThreshold = damageThreshold;
			instance.Score = score;
			instance.Action = action;

			// Example: x 0.5 on a stage 800 wide that starts at X 100 gives 0.5*800 + 100 = 500.
			instance.SpawnPosition =
				new Vector2(
					position.X*ModelSettings.Instance.StageBounds.Width + ModelSettings.Instance.StageBounds.X,
					position.Y*ModelSettings.Instance.StageBounds.Height + ModelSettings.Instance.StageBounds.Y);
			instance.Velocity = velocity;
			instance.SpawnDirection = direction;
			instance.SpawnDuration = spawnDuration;
			instance.IsAlive = true;
			instance.spriteID = spriteID;
			instance.Spawn();
			inUse = false;

			return new ActionStatus(elapsed);
		}
	}
}
