/*
 * Draws the player's aura as two sprites that follow this object's position and spin at different
 * rates, a tenth of a turn's half and a full half turn per unit of elapsed. While PlayerCharge is
 * below 0.35, both sprites pulse between maxColor and transparent. Otherwise they ease back toward
 * maxColor. The object takes its hit circles from the aura sprite data, so the aura itself can be
 * hit-tested.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Redshift.assets;
using Microsoft.Xna.Framework;

namespace Redshift.actor
{
    public sealed class RedshiftAura : ShmupEngineLib.actor.Destructible
    {
        private const float mRota = 0.1f * (float)Math.PI;
        private const float sRota = (float)Math.PI;
        private AuraSprite mAura;
        private AuraSprite sAura;
        private const float glowSpeed = 5f;
        private float glowDirection = 1f;
        private Color auraGlowColor;
        private float glowDelay = 0;
        /// <summary>
        /// Halfway between white and transparent; this is the brightest colour the glow reaches.
        /// </summary>
        private readonly Color maxColor = Color.Lerp(Color.White, Color.Transparent, 0.5f);

        public RedshiftAura()
        {
            this.mAura = new AuraSprite();
            this.sAura = new AuraSprite();
            SpriteManager.Instance.SetHitCircles(SpriteID.PLAYER_REDSHIFT_AURA, this);
            DamageThreshold = Double.MaxValue;
        }

        public override double Update(ref double elapsed)
        {
            // WrapAngle keeps the accumulated rotation within one turn instead of letting it grow
            // without bound.
            this.mAura.Direction = MathHelper.WrapAngle(this.mAura.Direction + mRota * (float)elapsed);
            this.sAura.Direction = MathHelper.WrapAngle(this.sAura.Direction + sRota * (float)elapsed);
            this.mAura.Position = Position;
            this.sAura.Position = Position;
            if (ShmupEngineLib.ModelSettings.Instance.PlayerCharge < 0.35f)
            {
                // glowDelay bounces between 0 and 1. Because the step is added after the check, it
                // can pass either end by one step before turning. With glowSpeed 5, one sweep from
                // 0 to 1 takes 0.2 elapsed.
                if (glowDelay >= 1f)
                {
                    glowDirection = -1f;
                }
                else if (glowDelay <= 0f)
                {
                    glowDirection = 1f;
                }
                glowDelay += glowSpeed * glowDirection * (float)elapsed;
                auraGlowColor = Color.Lerp(maxColor, Color.Transparent, glowDelay);
                mAura.Color = auraGlowColor;
                sAura.Color = auraGlowColor;
            }
            else
            {
                // This moves halfway toward maxColor on every update, however much time elapsed,
                // so the speed of recovery depends on the update rate.
                mAura.Color = Color.Lerp(mAura.Color, maxColor, 0.5f);
                sAura.Color = Color.Lerp(sAura.Color, maxColor, 0.5f);
            }
            return 0;
        }

        public override void Draw(SpriteBatch batch)
        {
            mAura.Draw(batch);
            sAura.Draw(batch);
        }

        protected override void DeathEffect()
        {
        }

        private class AuraSprite : Redshifter
        {
            /// <summary>
            /// Each sprite draws the aura image and starts fully opaque until Update recolours it.
            /// </summary>
            public AuraSprite()
            {
                SpriteManager.Instance.SetDrawData(SpriteID.PLAYER_REDSHIFT_AURA, this);
                this.Color = new Color(1f, 1f, 1f, 1f);
            }

            protected override void DeathEffect()
            {
            }
        }
    }
}
