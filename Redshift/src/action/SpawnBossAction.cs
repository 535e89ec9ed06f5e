/*
 * One-shot action that reads a boss's sprite, damage threshold and score from its parameters and
 * asks the game state's adapter to start a boss spawn; it is set up by Initialize, resolved by
 * Activate and carried out by RunAction.
 */
using System;
using Microsoft.Xna.Framework;

using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;

using Redshift.model;
using Redshift.assets;
using Redshift.actor;
using Redshift.levelgen.actionpattern;

namespace Redshift.action
{
	public sealed class SpawnBossAction : AAction
	{

		private bool inUse;

		private SpriteID spriteID;
		private double damageThreshold;
		private int score;

		//parameters

		private IActionParam spriteIDParam;

		private IActionParam damageThresholdParam;
		private IActionParam scoreParam;

		/// <summary>
		/// Aliveness follows inUse alone, and assignments to IsAlive are ignored.
		/// </summary>
		public override bool IsAlive { get { return inUse; } set { } }

		public void Initialize(IActionParam spriteIDParam, IActionParam damageThresholdParam, IActionParam scoreParam)
		{

			this.spriteIDParam = spriteIDParam;
			this.damageThresholdParam = damageThresholdParam;
			this.scoreParam = scoreParam;

			inUse = true;

		}

		public override void Activate(int i)
		{

			//evaluate paramters
			damageThresholdParam.EvaluateHostParams(host);
			scoreParam.EvaluateHostParams(host);

			string rawSpriteID = spriteIDParam.EvaluateString();
			spriteID = SpriteManager.Instance.StringToSpriteID(rawSpriteID);

			damageThreshold = damageThresholdParam.EvaluateDouble();
			// The score is floored to an int, so 99.9 becomes 99.
			score = (int)Math.Floor(scoreParam.EvaluateDouble());

		}

		public override ActionStatus RunAction(ref double elapsed)
		{

			GameState.Instance.GetAdapter().StartBossSpawn(spriteID, damageThreshold, score);

			// The action finishes on its first run and hands the whole elapsed time back for the
			// actions after it.
			inUse = false;
			return new ActionStatus(elapsed);

		}

	}
}
