/*
 * Runs one stage of play, owning the player, the stage's scripted action, an optional boss and the
 * overlay display objects. Each frame Update advances the player first, then the shared ActorPool
 * and background particles, then either the boss or, while there is no boss, the stage action. A
 * nested adapter gives outside code limited access to backgrounds, overlays and the boss.
 */
using System.Collections.Generic;
using ShmupEngineLib.display;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using ShmupEngineLib.action;
using ShmupEngineLib.actor;

using Redshift.actor;

using Redshift.model.stage.hud;

namespace Redshift.model.stage
{
	public sealed class StageModel
	{

		public enum StageState
		{
			Active, PlayerDead, StageOver
		}

		private readonly StageAdapter adapterInstance;
		private readonly ActorPool actorPoolInstance;

		private PlayerUnit playerUnit;
		private AAction stageAction;

		private readonly LinkedList<DisplayObject> displayObjects = new LinkedList<DisplayObject>();

		//these objects are globalized between Stages
		internal BackgroundParticlePool bgParticlePool;

		//these are nullable objects:

		private EnemyBossUnit bossUnit;
		
		private DisplayMessage displayMessage;
		public DisplayMessage DisplayMessage
		{
			set { this.displayMessage = value; }
		}

		public PlayerUnit Player
		{
			get { return playerUnit; }
		}
	

		//a new stage was encountered
		public StageModel(AAction stageAction)
		{

			this.stageAction = stageAction;

			actorPoolInstance = ActorPool.Instance;
			// Reinitialises the shared ActorPool singleton; the restart constructor skips this
			// step.
			actorPoolInstance.Initialize(100, 2500, 25, 4500);

			bgParticlePool = new BackgroundParticlePool(1000, 1f, 1f);
			bgParticlePool.SpawnRate = 0.05;

			playerUnit = new PlayerUnit();

			adapterInstance = new StageAdapter(this, bgParticlePool);

		}

		//restart due to death
		public StageModel(AAction stageAction, StageModel prevStageModel)
		{

			this.stageAction = stageAction;

			actorPoolInstance = ActorPool.Instance;

			// A restart keeps the previous model's background particles and player, raising only
			// the spawn rate from 0.05 to 0.1.
			this.bgParticlePool = prevStageModel.bgParticlePool;
			bgParticlePool.SpawnRate = 0.1;

			this.playerUnit = prevStageModel.playerUnit;

			adapterInstance = new StageAdapter(this, bgParticlePool);

		}

		public void Activate()
		{
			stageAction.Activate(0);
		}

		public StageState Update(double elapsed, ref GamePadState gamePad)
		{

			PlayerUnit.PlayerState playerState = playerUnit.Update(elapsed, ref gamePad);
			// Returns before anything else updates, so actors, boss and stage action stand still
			// on the frame the player dies.
			if (playerState == PlayerUnit.PlayerState.Dead) { return StageState.PlayerDead; }

			// Redshift slows the rest of the world to a fifth, so 16 ms becomes 3.2 ms; the player
			// has already updated at full speed.
			if (playerState == PlayerUnit.PlayerState.Redshift) { elapsed *= 0.2f; }
			

			actorPoolInstance.Update(elapsed);
			actorPoolInstance.RunHitTests(playerUnit);

			bgParticlePool.Update(elapsed);

			if (bossUnit != null)
			{

				if (bossUnit.Update(ref elapsed) < 0) 
				{ 
					bossUnit = null;
					return StageState.StageOver;
				} 
				else
				{

					actorPoolInstance.PlayerBulletPool.HitTestBossUnit(bossUnit);

					// While the player respawns, the boss hit tests against the player and the
					// bomb are skipped.
					if (!playerUnit.IsRespawning())
					{

						if (playerUnit.BombDeployed) { bossUnit.HitTest(playerUnit.Bomb); }

						bossUnit.HitTest(playerUnit);
					}
				}
				
			}
			else
			{
				
				// The stage action only runs while there is no boss, so its script pauses for the
				// whole fight.
				ActionStatus actionStatus = stageAction.RunAction(ref elapsed);

				// bossUnit is checked again because this run may have set a boss through the
				// adapter, and the stage then goes on into the fight.
				if (actionStatus.IsComplete && bossUnit == null) { return StageState.StageOver; }

			}

			return StageState.Active;

		}

		public void Draw(SpriteBatch batch)
		{

			// Drawing uses up to three passes: an alpha-blended world, then additive bomb and
			// actor sprites, then alpha-blended overlays only when any exist.
			batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

			bgParticlePool.Draw(batch);
			actorPoolInstance.DrawAlpha(batch);

			if (bossUnit != null) { bossUnit.Draw(batch); }

			playerUnit.Draw(batch);

			batch.End();

			batch.Begin(SpriteSortMode.Deferred, BlendState.Additive);

			if (playerUnit.BombDeployed) { playerUnit.Bomb.Draw(batch); }
			actorPoolInstance.DrawAdditive(batch);

			batch.End();

			if (displayMessage != null || displayObjects.Count > 0)
			{
				batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

				if (displayMessage != null) { displayMessage.Draw(batch); }

				foreach (DisplayObject displayObject in displayObjects) { displayObject.Draw(batch); }

				batch.End();
			}

		}

		public IStageAdapter GetAdapter()
		{
			return adapterInstance;
		}

		private class StageAdapter : IStageAdapter
		{

			private StageModel model;
			private BackgroundParticlePool particlePool;

			internal StageAdapter(StageModel model, BackgroundParticlePool particlePool)
			{
				this.model = model;
				this.particlePool = particlePool;
			}

			public float BackParticleSpeed
			{
				get { return particlePool.ParticleSpeed; }
				set { particlePool.ParticleSpeed = value; }
			}

			public float BackParticleScale
			{
				get { return particlePool.ParticleScale; }
				set { particlePool.ParticleScale = value; }
			}

			public void AddDisplayObject(DisplayObject displayObject)
			{
				model.displayObjects.AddLast(displayObject);
			}

			public void RemoveDisplayObject(DisplayObject displayObject)
			{
				model.displayObjects.Remove(displayObject);
			}

			/// <summary>
			/// Replaces any current boss.
			/// </summary>
			public void SpawnBoss(EnemyBossUnit boss) { model.bossUnit = boss; }
		
		}

	}
}
