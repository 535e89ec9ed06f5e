/*
 * Title screen: the small logo centred horizontally at 222 scaled pixels from the top, with a
 * stream of particles crossing the screen in the logo's vertical band. Update drives the particle
 * pool. Draw renders the particles and then the logo in one batch, so the logo sits on top.
 */
using System;
using ShmupEngineLib.pooling;
using Redshift.actor;
using Redshift.assets;
using Microsoft.Xna.Framework;
using ShmupEngineLib;
using Microsoft.Xna.Framework.Graphics;
using Redshift.model.stage.hud;

namespace Redshift.model.menu
{
    public sealed class TitleDisplay
    {
        /// <summary>
        /// Holds up to 500 particles.
        /// </summary>
        private TitleParticlePool titleParticlePool = new TitleParticlePool(500);

        private DisplayObject logoDisplay;

        public TitleDisplay()
        {
            float height = SpriteManager.Instance.GetSpriteSize(SpriteID.LOGO_SMALL).Height * ModelSettings.Instance.Scale;
            float width = SpriteManager.Instance.GetSpriteSize(SpriteID.LOGO_SMALL).Width * ModelSettings.Instance.Scale;
            // The logo's top and height also bound where particles are spawned.
            Vector2 logoPosition = new Vector2((ModelSettings.Instance.ScreenBounds.Width - width) * 0.5f, 222 * ModelSettings.Instance.Scale);

            logoDisplay = new DisplayObject(logoPosition, Color.White);
            SpriteManager.Instance.SetDrawData(SpriteID.LOGO_SMALL, logoDisplay);

            // This clears any live particles before the logo's vertical band is set for spawning.
            titleParticlePool.KillAll();
            titleParticlePool.SetLogoBounds(logoPosition.Y, height);
        }

        public void Update(ref double elapsed)
        {
            titleParticlePool.Update(elapsed);
        }

        public void Draw(SpriteBatch batch)
        {
            batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            titleParticlePool.Draw(batch);
            logoDisplay.Draw(batch);
            batch.End();
        }

        private sealed class TitleParticlePool : DrawablePool<Particle>
        {
            /// <summary>
            /// One particle is spawned per 0.1 of elapsed time.
            /// </summary>
            private const double spawnRate = 0.1;
            private readonly Random rnd = new Random();
            private double spawnDelay;
            private float logoTop;
            private float logoHeight;

            internal TitleParticlePool(int size) : base (size) { }

            internal void SetLogoBounds(float logoTop, float logoHeight)
            {
                this.logoTop = logoTop;
                this.logoHeight = logoHeight;
            }

            internal void KillAll()
            {
                // Every element is removed by swap-remove without advancing i, so the loop runs
                // until numLive reaches 0.
                int i = 0;
                while (i < numLive)
                {
                    deadList[numDead] = liveList[i];
                    numDead++;
                    numLive--;
                    liveList[i] = liveList[numLive];
                }
            }

            public override void Update(double elapsed)
            {
                spawnDelay += elapsed;
                // spawnDelay starts at 0, so the first Update spawns at once. From 0, elapsed 0.25
                // spawns three particles and leaves spawnDelay at −0.05.
                while (spawnDelay >= 0)
                {
                    spawnDelay -= spawnRate;

                    Particle liveBackgroundParticle = base.GetUnused();
                    SpriteManager.Instance.SetDrawData(SpriteID.PARTICLE_BACKGROUND, liveBackgroundParticle);
                    float multiplier = (float)rnd.NextDouble();
                    // One random value, m in [0, 1), ties the look together: speed runs from 500
                    // down to 300, size from 1.25 down to 0.75, and alpha from 0.3 down to 0.05,
                    // all falling together, so faster particles are also larger and brighter.
                    liveBackgroundParticle.Velocity = (500 - multiplier * 200) * ModelSettings.Instance.Scale;
                    liveBackgroundParticle.Scale = ModelSettings.Instance.Scale * (1.25f - (multiplier) * 0.5f);

                    // Each particle starts half a sprite width beyond the left or right edge, so
                    // it enters the screen from outside. Direction 0 moves right and π moves left.
                    if (rnd.NextDouble() > 0.5)
                    {
                        //from LTR
                        liveBackgroundParticle.Position = new Vector2(-0.5f * liveBackgroundParticle.Scale * SpriteManager.Instance.GetSpriteSize(SpriteID.PARTICLE_BACKGROUND).Width, (float)(logoTop + logoHeight * rnd.NextDouble()));
                        liveBackgroundParticle.Direction = 0;
                    }
                    else
                    {
                        //from RTL
                        liveBackgroundParticle.Position = new Vector2(ModelSettings.Instance.ScreenBounds.Right + 0.5f * liveBackgroundParticle.Scale * SpriteManager.Instance.GetSpriteSize(SpriteID.PARTICLE_BACKGROUND).Width, (float)(logoTop + logoHeight * rnd.NextDouble()));
                        liveBackgroundParticle.Direction = MathHelper.Pi;
                    }

                    liveBackgroundParticle.DrawDirection = ((float)rnd.NextDouble()) * MathHelper.TwoPi;

                    liveBackgroundParticle.Color = new Color(1, 1, 1, 0.3f - (multiplier) * 0.25f);
                    liveBackgroundParticle.Lifespan = 15;
                    liveBackgroundParticle.IsAlive = true;
                    // spawnDelay is passed by reference, so anything the particle's Update writes
                    // to it feeds back into this loop's condition.
                    liveBackgroundParticle.Update(ref spawnDelay);
                }

                // Updates every live particle, including the ones just spawned.
                base.Update(elapsed);
            }
        }
    }
}
