/*
 * A short-lived visual actor that fades from opaque to transparent over its lifespan and then
 * marks itself dead. Update scales velocity by the particle's scale relative to the model scale
 * only while the base update runs. Draw substitutes a separate draw direction the same way, so the
 * stored movement values are unchanged between frames.
 */
namespace Redshift.actor {

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using ShmupEngineLib;
    using ShmupEngineLib.action;
    using ShmupEngineLib.action.template;
    using ShmupEngineLib.action.parameters;

    public sealed class Particle : Redshifter {

        // Lifespan parameters
        private double lifespan, maxLifespan;

        /// <summary>
        /// Resets the maximum as well, so the fade ratio starts again at 1.
        /// </summary>
        public double Lifespan { set { lifespan = maxLifespan = value; } }

        // Color used to fade in the objects, since old faders used AlphaBlend
        private readonly Color transparentWhite = new Color(1, 1, 1, 0);

        private float drawDirection;

        public float DrawDirection { set { drawDirection = value; } }

        public Particle() {
            base.Action = NullActionTemplate.Instance.GetInstance();
        }

        public override double Update(ref double elapsed) {
            
            if(lifespan > 0.0) {
                lifespan -= elapsed;
                // Alpha is remaining over maximum lifespan: 0.5 left of 2.0 gives alpha 0.25.
                base.Color = new Color(1f, 1f, 1f, MathHelper.Lerp(0f, 1f, (float)(lifespan / maxLifespan)));
            } else {
                base.IsAlive = false;
            }

            float trueVelocity = base.Velocity;
            // A particle at scale 2 with model scale 1 moves twice as far this frame.
            base.Velocity = trueVelocity * base.Scale / ModelSettings.Instance.Scale;

            double result = base.Update(ref elapsed);

            // Restored so the next frame scales from the unscaled value rather than compounding.
            base.Velocity = trueVelocity;

            return result;

        }

        public override void Draw(SpriteBatch batch) {
            
            // Draw, passing in the overridden draw direction
            float trueDirection = base.Direction;
            base.Direction = drawDirection;
            base.Draw(batch);
            base.Direction = trueDirection;

        }

        public void Kill() {
            // The next Update sees no lifespan left and marks the particle dead.
            lifespan = 0;
        }

        /// <summary>
        /// Particles are effects themselves and are never hit-tested, so dying shows nothing more.
        /// </summary>
        protected override void DeathEffect() {
        }
    }

}
