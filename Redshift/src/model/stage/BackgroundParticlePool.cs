using System;
using System.Linq;
using ShmupEngineLib;
using ShmupEngineLib.pooling;
using Microsoft.Xna.Framework;
using Redshift.actor;
using ShmupEngineLib.actor;
using Redshift.assets;

namespace Redshift.model.stage
{
    /// <summary>
    /// A pool for managing the background particles.
    /// </summary>
    public sealed class BackgroundParticlePool : DrawablePool<Particle>
    {
        /// <summary>
        /// A random object used for generating particles at random positions, scalings, etc.
        /// </summary>
        private readonly Random rnd = new Random();
        /// <summary>
        /// the current speed of the particles
        /// </summary>
        private float particleSpeed;
        /// <summary>
        /// the speed at the moment the current speed transition began.
        /// </summary>
        private float initialSpeed;
        /// <summary>
        /// the target speed. The pool will transition from the current speed to the target speed,
        /// interpolating between the two to keep the transition smooth.
        /// </summary>
        private float targetSpeed;
        /// <summary>
        /// the current scaling of the particles.
        /// </summary>
        private float particleScale;
        /// <summary>
        /// the scaling at the moment the current scaling transition began.
        /// </summary>
        private float initialScale;
        /// <summary>
        /// the target scaling. The pool will transition from the current scaling to the target scaling,
        /// interpolating between the tow to keep the transition smooth.
        /// </summary>
        private float targetScale;
        /// <summary>
        /// the spawn rate in seconds. This pool will attempt to spawn a new particle every
        /// spawnRate seconds.
        /// </summary>
        private double spawnRate;
        /// <summary>
        /// the duration since the last time we spawned a new particle.
        /// </summary>
        private double spawnDelay;
        /// <summary>
        /// the duration, in seconds, of a speed or scaling transition.
        /// </summary>
        private const double transitionSpeed = 1.5;
        /// <summary>
        /// time since last speed transition.
        /// </summary>
        private double speedTransitionDelay;
        /// <summary>
        /// the target particle speed; setting it smoothly transitions
        /// from the current speed to the target speed.
        /// </summary>
        public float ParticleSpeed
        {
            get { return targetSpeed; }
            // Setting snapshots the current speed as the start point and restarts the transition
            // timer, so a new target set mid-transition begins from wherever the speed has reached
            // rather than jumping back.
            set { initialSpeed = particleSpeed; targetSpeed = value; speedTransitionDelay = transitionSpeed; }
        }

        /// <summary>
        /// time since last scaling transition
        /// </summary>
        private double scaleTransitionDelay;
        /// <summary>
        /// the target particle scale; setting it smoothly transitions
        /// from the current scale to the target scale.
        /// </summary>
        public float ParticleScale
        {
            get { return targetScale; }
            // Same pattern as ParticleSpeed: the transition restarts from the present scale, not
            // from the previous target.
            set { initialScale = particleScale; targetScale = value; scaleTransitionDelay = transitionSpeed; }
        }

        /// <summary>
        /// the spawn rate
        /// </summary>
        public double SpawnRate
        {
            get { return spawnRate; }
            set { spawnRate = value; }
        }

        /// <summary>
        /// Constructs a new BackgroundParticlePool pool with the specified
        /// maximum size, speed, and scaling.
        /// </summary>
        /// <param name="size"></param>
        /// <param name="particleSpeed"></param>
        /// <param name="particleScale"></param>
        public BackgroundParticlePool(int size, float particleSpeed, float particleScale)
            : base(size)
        {
            // All three start equal so no transition runs until ParticleSpeed is set.
            this.particleSpeed = initialSpeed = targetSpeed = particleSpeed;
            this.particleScale = initialScale = targetScale = particleScale;
        }

        /// <summary>
        /// Updates the particle state. Particles can move, scale up/down, and spawn
        /// at random positions with random scales, directions, etc.
        /// </summary>
        /// <param name="elapsed"></param>
        public override void Update(double elapsed)
        {
            spawnDelay += elapsed;

            // speed transition
            if (speedTransitionDelay > 0)
            {
                speedTransitionDelay -= elapsed;
                float spd = particleSpeed;

                // goes from initial speed to target speed: goes from 0 to 1
                particleSpeed = MathHelper.Lerp(targetSpeed, initialSpeed, (float)Math.Max(0, speedTransitionDelay / transitionSpeed));

                // Live particles are rescaled by new/old speed, e.g. 2 to 3 gives a multiplier of
                // 1.5. After a speed of zero there is nothing to rescale.
                float dspd = (particleSpeed - spd) / spd;
                float spdMult = spd == 0 ? 1 : dspd + 1;
                for (int i = 0; i < numLive; i++)
                {
                    liveList[i].Velocity *= spdMult;
                }
            }

            // scaling transition
            if (scaleTransitionDelay > 0)
            {
                scaleTransitionDelay -= elapsed;

                // goes from initial scale to target scale: goes from 0 to 1
                float scl = particleScale;
                particleScale = MathHelper.Lerp(targetScale, initialScale, (float)Math.Max(0, scaleTransitionDelay / transitionSpeed));

                // The scale ratio resizes live particles the same way.
                float dscl = (particleScale - scl) / scl;
                float sclMult = dscl + 1;
                for (int i = 0; i < numLive; i++)
                {
                    liveList[i].Scale *= sclMult;
                }
            }

            // spawn particles
            while (spawnDelay >= 0)
            {
                spawnDelay -= spawnRate;
                Particle p = GetUnused();
                SpriteManager.Instance.SetDrawData(SpriteID.PARTICLE_BACKGROUND, p);

                // One random value drives speed, size and alpha together, so faster particles are
                // also smaller and fainter: rt=0 gives 500 speed, 1.25 scale, 0.5 alpha; rt=1
                // gives 300, 0.75, 0.25.
                float rt = (float)rnd.NextDouble();
                p.Velocity = particleSpeed * (500 - 200 * rt) * ModelSettings.Instance.Scale;
                p.Scale = ModelSettings.Instance.Scale * particleScale * (1.25f - 0.5f*rt); 
                p.Position = new Vector2(ModelSettings.Instance.StageBounds.X + ModelSettings.Instance.StageBounds.Width * (float)rnd.NextDouble(),
                    -0.5f*p.Scale*SpriteManager.Instance.GetSpriteSize(SpriteID.PARTICLE_BACKGROUND).Width);
                p.Direction = (float) Math.PI * 0.5f;
                p.DrawDirection = (float) rnd.NextDouble() * ((float) Math.PI * 2);
                p.Color = new Color(1f,1f,1f,0.5f-0.25f*rt);
                p.Lifespan = 5.0;
                p.IsAlive = true;
                // The time since this particle was due lets it catch up for the part of the frame
                // after its spawn time.
                double catchUp = spawnDelay + spawnRate;
                p.Update(ref catchUp);
            }

            // update all the live instances
            base.Update(elapsed);
        }
    }
}
