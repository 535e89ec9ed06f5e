/*
 * Pooled particle effects that reuse unused Particle objects from the base pool. Each particle
 * gets a sprite, a random draw rotation, motion and a lifetime. Damage and death splashes differ
 * only in sprite. HeavyLoad and SuperHeavyLoad report when more than 250 or 750 particles are
 * live.
 */
using Microsoft.Xna.Framework;

using ShmupEngineLib.pooling;

using Redshift.assets;

using System;

namespace Redshift.actor
{
	public sealed class ParticlePool : DrawablePool<Particle>
	{

		private readonly Random rnd = new Random();

		public ParticlePool(int size)
			: base(size) { }

		public Particle SpawnSingle(SpriteID spriteID, Vector2 position, float direction, float velocity, double duration)
		{

			Particle particle = GetUnused();

			SpriteManager.Instance.SetDrawData(spriteID, particle);

			particle.Position = position;
			particle.Direction = direction;

			// Draw rotation is random for each particle, independent of the given travel
			// direction.
			particle.DrawDirection = (float)rnd.NextDouble() * MathHelper.TwoPi;

			particle.Lifespan = duration;
			particle.Velocity = velocity;
			particle.IsAlive = true;

			return particle;

		}

		public void DamageEffect(Vector2 location, float duration, float radius, int particleCount)
		{
			SplashEffect(SpriteID.PARTICLE_DAMAGE, location, duration, radius, particleCount);
		}
		public void DeathEffect(Vector2 location, float duration, float radius, int particleCount)
		{
			SplashEffect(SpriteID.PARTICLE_DEATH, location, duration, radius, particleCount);
		}

		private void SplashEffect(SpriteID spriteID, Vector2 location, float duration, float radius, int particleCount)
		{
			for (int i = 0; i < particleCount; i++)
			{
				Particle particle = GetUnused();

				SpriteManager.Instance.SetDrawData(spriteID, particle);

				particle.Position = location;
				particle.Direction = (float)rnd.NextDouble() * MathHelper.TwoPi;
				particle.DrawDirection = (float)rnd.NextDouble() * MathHelper.TwoPi;
				// Lifespan and Velocity each get an independent 1.0–1.5× factor, so Velocity ×
				// Lifespan ranges from radius to 2.25× radius. For example, radius 20 and duration
				// 0.5 give a base velocity of 40.
				particle.Lifespan = duration * (float)(rnd.NextDouble() * 0.5 + 1);
				particle.Velocity = (radius / duration) * (float)(rnd.NextDouble() * 0.5 + 1);
				particle.Color = Color.Transparent;
				particle.IsAlive = true;
				
			}
		}

		public bool HeavyLoad
		{
			get { return numLive > 250; }
		}

		public bool SuperHeavyLoad
		{
			get { return numLive > 750; }
		}

	}
}
