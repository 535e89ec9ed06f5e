/*
 * Runs a multi-stage boss through a fixed series of phases, and Update picks the phase from
 * whichever timer is still running. The phases are a warning banner that flashes twice, a fade-in
 * slide to the fighting position, normal play through the base class, a death sequence and a final
 * explosion. Each stage runs the action built from the next entry of actionTemplates and refills
 * health, and the death sequence starts only after the last stage. Score reaches the player in
 * three ways: in pieces as damage lands, as the unpaid rest on each stage clear, and as a death
 * bonus drained over the death effect.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Redshift.assets;
using Redshift.model;
using Redshift.model.stage;
using Redshift.model.stage.hud;
using ShmupEngineLib;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;
using System;
using System.Collections.Generic;

namespace Redshift.actor
{
	public sealed class EnemyBossUnit : Redshifter
	{
		const double maxSpawnDuration = 1.5;
		const double maxDeathEffectDuration = 5;
		const double deathExplosionEffectFadeOutDuration = 0.8;
		const double maxDeathExplosionEffectDuration = 5;
		const int maxFlashCount = 2;
		/// <summary>
		/// Each fade in or out of the warning lasts this long, so with the 0.7 hold and two flashes
		/// the warning takes about 2 × (1.4 + 0.7 + 1.4) = 7 seconds.
		/// </summary>
		const double maxFlashDelay = 1.4f;
		const float deathExplosionMinDuration = 0.25f;
		const float deathExplosionMaxDuration = 1f;
		const int deathExplosionLevels = 8;
		const int deathExplosionParticlesPerLevel = 20;
		const double maxDeathExplosionParticleDelay = 1.0 / 60.0;
		const double maxDeathExplosionSoundDelay = 0.2;

		private readonly double maxDamageThreshold;
		/// <summary>
		/// Health at the previous hit, so that DamageEffect measures only the newest loss.
		/// </summary>
		private double lastDamageThreshold;

		private int stage;
		private readonly IActionTemplate[] actionTemplates;

		private double score;
		private readonly double damageBonusScore;
		private readonly double deathBonusScore;

		private double spawnDuration;
		private readonly Vector2 spawnPosition;
		private readonly Vector2 startPosition;

		private double deathEffectDuration;

		private double deathExplosionEffectDuration;

		private WarningDisplay warning;

		private int flashCount;
		private double flashInDelay;
		private double flashStayDelay;
		private double flashOutDelay;

		private Random rnd;
		/// <summary>
		/// Particles spawned during the death effect are kept here so that all of them can be
		/// killed when the explosion starts.
		/// </summary>
		private LinkedList<Particle> deathParticles;
		double deathExplosionParticleDelay;
		double deathExplosionSoundDelay;

		public double MaxDamageThreshold
		{
			get
			{
				return maxDamageThreshold;
			}
		}

		public int Stage
		{
			get
			{
				return stage;
			}
		}

		public int NumStages
		{
			get
			{
				return actionTemplates.Length;
			}
		}

		public double Score
		{
			get
			{
				return score;
			}
			set
			{
				score = value;
			}
		}

		/// <summary>
		/// actionTemplates needs at least one entry, because stage 0 is read here and an empty
		/// array throws IndexOutOfRangeException.
		/// </summary>
		public EnemyBossUnit(SpriteID sprite, double life, double score, IActionTemplate[] actionTemplates)
		{
			flashCount = maxFlashCount;

			rnd = new Random();
			deathParticles = new LinkedList<Particle>();

			DamageThreshold = lastDamageThreshold = maxDamageThreshold = life;
			this.score = score;
			// For example, a score of 1000 pays up to 1000 in the first stage and 500 in each
			// later stage and in the death bonus.
			damageBonusScore = deathBonusScore = score / 2;
			Damage = 1;

			SpriteManager.Instance.SetDrawData(sprite, this);
			SpriteManager.Instance.SetHitCircles(sprite, this);

			this.actionTemplates = actionTemplates;
			stage = 0;
			Action = actionTemplates[stage].GetInstance(new NamedParamAssignment[0]);
			IsAlive = true;
			DirectionDegrees = 90f;

			Color = Color.Transparent;
			// Both positions are centred horizontally. The boss starts 0.6 scaled sprite widths
			// from the top and slides down to 0.75.
			Position = startPosition = new Vector2(ModelSettings.Instance.ScreenBounds.Width * 0.5f, SpriteManager.Instance.GetSpriteSize(sprite).Width * ModelSettings.Instance.Scale * 0.6f);
			spawnPosition = new Vector2(ModelSettings.Instance.ScreenBounds.Width * 0.5f, SpriteManager.Instance.GetSpriteSize(sprite).Width * ModelSettings.Instance.Scale * 0.75f);

			warning = new WarningDisplay();
			GameState.Instance.GetStageAdapter().AddDisplayObject(warning);

			flashCount = maxFlashCount;
			flashInDelay = maxFlashDelay;
			flashOutDelay = 0;
		}
		/// <summary>
		/// Phases are checked in order and the first running timer wins. The helpers return 0 while
		/// the boss is entering, 1 while it is dying and -1 once the explosion has finished.
		/// </summary>
		public override double Update(ref double elapsed)
		{
			if (flashCount > 0)
			{
				return WarningEffectUpdate(ref elapsed);
			}
			if (spawnDuration > 0)
			{
				return SpawnEffectUpdate(ref elapsed);
			}
			if (deathEffectDuration > 0)
			{
				return DeathEffectUpdate(ref elapsed);
			}
			if (deathExplosionEffectDuration > 0)
			{
				return DeathExplosionEffectUpdate(ref elapsed);
			}

			return base.Update(ref elapsed);
		}

		private double WarningEffectUpdate(ref double elapsed)
		{
			if (flashInDelay > 0)
			{
				flashInDelay -= elapsed;
				// At first the ratio is 1, which gives transparent, and as flashInDelay falls to 0
				// the banner turns fully white.
				warning.Color = Color.Lerp(Color.White, Color.Transparent, (float)(flashInDelay / maxFlashDelay));

				if (flashInDelay <= 0)
				{
					warning.Color = Color.White;
					// The flash holds at full brightness for 0.7 before it fades out.
					flashStayDelay = 0.7f;
				}
			}
			else if (flashStayDelay > 0)
			{
				flashStayDelay -= elapsed;
				if (flashStayDelay <= 0)
				{
					flashOutDelay = maxFlashDelay;
				}
			}
			else
			{
				flashOutDelay -= elapsed;
				// The lerp arguments are reversed here, so ratio 1 is white and the banner fades
				// out as flashOutDelay falls.
				warning.Color = Color.Lerp(Color.Transparent, Color.White, (float)(flashOutDelay / maxFlashDelay));

				if (flashOutDelay <= 0)
				{
					warning.Color = Color.Transparent;
					--flashCount;

					if (flashCount > 0)
					{
						flashInDelay = maxFlashDelay;
					}
					else
					{
						GameState.Instance.GetStageAdapter().RemoveDisplayObject(warning);

						// Time that overshoots the last fade is handed to the spawn phase so that
						// it is not lost.
						double remainingElapsed = -flashOutDelay;
						spawnDuration = maxSpawnDuration;
						return SpawnEffectUpdate(ref remainingElapsed);
					}
				}
			}

			return 0;
		}

		private double SpawnEffectUpdate(ref double elapsed)
		{
			spawnDuration -= elapsed;
			if (spawnDuration <= 0)
			{
				Position = spawnPosition;
				Color = Color.White;
				// The leftover time goes back to Update, which now falls through to base.Update
				// because the flash and spawn timers are both spent.
				double remainingElapsed = -spawnDuration;
				return Update(ref remainingElapsed);
			}
			// The ratio runs from 1 to 0, so the boss moves from startPosition to spawnPosition
			// while it fades from transparent to white.
			Position = Vector2.Lerp(spawnPosition, startPosition, (float)(spawnDuration / maxSpawnDuration));
			Color = Color.Lerp(Color.White, Color.Transparent, (float)(spawnDuration / maxSpawnDuration));

			return 0;
		}

		private double DeathEffectUpdate(ref double elapsed)
		{
			// Drains the death bonus in step with time. With a bonus of 500 and a frame of 1/60 s,
			// 500 × (0.0167 / 5) ≈ 1.67, which floors to 1 point.
			long deathEffectScore = (long)Math.Floor(deathBonusScore * (elapsed / maxDeathEffectDuration));
			score -= deathEffectScore;
			ModelSettings.Instance.PlayerScore += deathEffectScore;

			deathEffectDuration -= elapsed;

			if (deathEffectDuration <= 0)
			{
				// Whatever the per-frame floors left behind is paid all at once when the effect
				// ends.
				ModelSettings.Instance.PlayerScore += (long)score;
				foreach (Particle p in deathParticles)
				{
					p.Kill();
				}
				ActorPool.Instance.ParticlePool.Clean();
				// Layer i starts i × 0.25 s plus a random 0.25 to 1 s later and spawns i × 20
				// particles, so later layers are larger.
				for (int i = 0; i < deathExplosionLevels; ++i)
				{
					ActorPool.Instance.ParticlePool.DeathEffect(Position, i * deathExplosionMinDuration + rnd.FloatInRange(deathExplosionMinDuration, deathExplosionMaxDuration), drawRadius * (1f + 1f / i), i * deathExplosionParticlesPerLevel);
				}
				// From here on, Update routes to DeathExplosionEffectUpdate for 5 seconds.
				deathExplosionEffectDuration = maxDeathExplosionEffectDuration;

				SoundManager.Instance.PlaySound(SoundID.DAMAGE_B, 3);
				Color = Color.Transparent;
			}
			else
			{
				// The delay starts at zero, so a particle already spawns on the first frame of the
				// death effect.
				deathExplosionParticleDelay -= elapsed;
				if (deathExplosionParticleDelay < 0)
				{
					// A negative length only places the particle on the opposite side. Each
					// particle is aimed back at the boss centre at a random speed between
					// drawRadius/60 and drawRadius/40.
					float length = rnd.FloatInRange(-drawRadius, drawRadius);
					float angle = rnd.FloatInRange(-MathHelper.Pi, MathHelper.Pi);
					Vector2 drawOffset = new Vector2((float)Math.Cos(angle) * length, (float)Math.Sin(angle) * length);
					Vector2 particlePos = Position + drawOffset;
					deathParticles.AddLast(ActorPool.Instance.ParticlePool.SpawnSingle(SpriteID.PARTICLE_DEATH, particlePos, particlePos.AngleTo(Position), rnd.FloatInRange(drawRadius / 60f, drawRadius / 40f), maxDeathExplosionEffectDuration));
					deathExplosionParticleDelay = maxDeathExplosionParticleDelay;
				}

				deathExplosionSoundDelay -= elapsed;
				if (deathExplosionSoundDelay < 0)
				{
					SoundManager.Instance.PlaySound(SoundID.ALT_HIT, 2);
					deathExplosionSoundDelay = maxDeathExplosionSoundDelay;
				}
			}

			return 1;
		}

		private double DeathExplosionEffectUpdate(ref double elapsed)
		{
			deathExplosionEffectDuration -= elapsed;
			if (deathExplosionEffectDuration <= 0)
			{
				return -1;
			}
			return 1;
		}

		private void StageSwitchEffect()
		{
			// A smaller version of the death burst, with four layers, half as many particles per
			// layer and a shorter minimum delay.
			for (int i = 0; i < 4; ++i)
			{
				ActorPool.Instance.ParticlePool.DeathEffect(Position, i * deathExplosionMinDuration + rnd.FloatInRange(deathExplosionMinDuration / 2f, deathExplosionMaxDuration), drawRadius * (1f + 1f / i), i * deathExplosionParticlesPerLevel / 2);
			}
			SoundManager.Instance.PlaySound(SoundID.DAMAGE_B, 2);
		}

		protected override bool HitTest(Vector2 pos1, double r1, Vector2 pos2, double r2)
		{
			// The boss can be hit only in normal play; the warning, spawn, death and explosion
			// phases all ignore collisions.
			return flashCount <= 0 && spawnDuration <= 0 && deathEffectDuration <= 0 && deathExplosionEffectDuration <= 0 && base.HitTest(pos1, r1, pos2, r2);
		}

		protected override void DamageEffect()
		{
			// Health lost since the last hit, as a fraction of a full stage. For example, a
			// maxDamageThreshold of 200 and a drop from 200 to 150 gives 0.25, which is 25% of
			// damageBonusScore.
			double healthLost = (lastDamageThreshold - DamageThreshold) / maxDamageThreshold;
			lastDamageThreshold = DamageThreshold;
			// Points paid here come out of score. The damage payouts plus the remainder that
			// DeathEffect pays add up to the stage's score, apart from fractions lost in the casts
			// to long.
			long damagePlayerScore = (long)Math.Floor(healthLost * damageBonusScore);
			score -= damagePlayerScore;
			ModelSettings.Instance.PlayerScore += damagePlayerScore;
		}

		protected override void DeathEffect()
		{
			// Pays whatever part of the stage's score the hits have not already paid.
			ModelSettings.Instance.PlayerScore += (long)score;

			ActorPool.Instance.EnemyBulletPool.ForceDeath();
			++stage;

			if (stage < actionTemplates.Length)
			{
				StageSwitchEffect();

				Action = actionTemplates[stage].GetInstance(new NamedParamAssignment[0]);

				// Health refills to the full value, and the new stage is worth damageBonusScore.
				DamageThreshold = maxDamageThreshold;
				score = damageBonusScore;
			}
			else
			{
				// After the last stage is cleared, the 5 second death effect starts and pays out
				// deathBonusScore.
				deathEffectDuration = maxDeathEffectDuration;
				score = deathBonusScore;
			}
		}
	}
}
