/*
 * Draws the player's redshift charge as a HUD bar anchored at the bottom-left of the screen. The
 * bar has a label, a border, a dim full-width fill behind it, and a fill cropped to the charge.
 * Update crops the fill each call. At exactly full charge, Update pulses the fill's colour between
 * the base and glow levels, and below full it eases the colour back to the base. Draw layers the
 * pieces so the cropped fill lands on top.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ShmupEngineLib;
using ShmupEngineLib.pooling;
using Redshift.assets;
using Redshift.model.stage.hud;

namespace Redshift.model.stage.hud
{
    public sealed class ChargeDisplay
    {
        #region constants
        private const int barOffset = 0;
        private const int barVertOffset = 10;

        private const float barFillGlowDegree = 0.65f;

        private const float labelScale = 0.9f;
        #endregion

        /// <summary>
        /// White lerped from transparent at 0.65, giving an alpha of about 166.
        /// </summary>
        private readonly Color barFillGlowColor = Color.Lerp(Color.Transparent, Color.White, barFillGlowDegree);
        /// <summary>
        /// The alpha threshold is set midway between the fill level (15%) and the glow level; once
        /// the colour passes it, the bar starts fading back out.
        /// </summary>
        private readonly byte glowThreshold = Color.Lerp(Color.Transparent, Color.White, (barFillGlowDegree + 0.15f) / 2).A;

        /// <summary>
        /// An alpha of about 38, just under the 40 at which the pulse turns to brighten again.
        /// </summary>
        private readonly Color barFillColor = Color.Lerp(Color.Transparent, Color.White, 0.15f);
        private readonly Color normalColor = Color.Lerp(Color.Transparent, Color.White, 0.35f);

        #region member variables
        private bool fadeIn;

        private DisplayObject chargeLabel;

        private DisplayObject barBack;
        private DisplayObject barBackFill;
        private DisplayObject barFill;
        #endregion

        #region constructor & init functions
        public ChargeDisplay(int leftPadding, int bottomPadding)
        {
            float scale = ModelSettings.Instance.Scale;

            Vector2 barPosition;
            Vector2 barFillPosition;

            barPosition = new Vector2(
                ModelSettings.Instance.ScreenBounds.Left + leftPadding,
                ModelSettings.Instance.ScreenBounds.Bottom - bottomPadding - SpriteManager.Instance.GetSpriteSize(SpriteID.UI_REDSHIFT_BAR_BORDER).Height * scale);
            // Centres the fill sprite inside the border by half of their scaled size difference on
            // each axis.
            barFillPosition = new Vector2(barPosition.X + barOffset +
                ((SpriteManager.Instance.GetSpriteSize(SpriteID.UI_REDSHIFT_BAR_BORDER).Width - SpriteManager.Instance.GetSpriteSize(SpriteID.UI_REDSHIFT_BAR_FILL).Width) * scale / 2),
                barPosition.Y +
                ((SpriteManager.Instance.GetSpriteSize(SpriteID.UI_REDSHIFT_BAR_BORDER).Height - SpriteManager.Instance.GetSpriteSize(SpriteID.UI_REDSHIFT_BAR_FILL).Height) * scale / 2));

            this.barBack = new DisplayObject(barPosition, normalColor);

            // Both fills share the same position and sprite. Only barFill is cropped, so
            // barBackFill shows the empty part of the bar.
            this.barBackFill = new DisplayObject(barFillPosition, barFillColor);
            this.barFill = new DisplayObject(barFillPosition, barFillColor);

            SpriteManager.Instance.SetDrawData(SpriteID.UI_REDSHIFT_BAR_BORDER, this.barBack);

            SpriteManager.Instance.SetDrawData(SpriteID.UI_REDSHIFT_BAR_FILL, this.barBackFill);
            SpriteManager.Instance.SetDrawData(SpriteID.UI_REDSHIFT_BAR_FILL, this.barFill);

            Vector2 labelPosition;

            labelPosition = new Vector2(ModelSettings.Instance.ScreenBounds.Left + leftPadding,
                barPosition.Y - barVertOffset - SpriteManager.Instance.GetSpriteSize(SpriteID.UI_REDSHIFT).Height * scale * labelScale);

            this.chargeLabel = new DisplayObject(labelPosition, normalColor);
            SpriteManager.Instance.SetDrawData(SpriteID.UI_REDSHIFT, this.chargeLabel);
            // Multiplies whatever scale SetDrawData gave the label by 0.9.
            this.chargeLabel.Scale *= labelScale;
        }
        #endregion

        #region public interface
        public void Update(double playerCharge)
        {
            // The width follows the charge. For example, a 200-pixel fill at a charge of 0.42
            // shows round(84) = 84 pixels, and a charge of 1.0 shows the full width.
            Rectangle newBounds = new Rectangle(this.barFill.SourceRect.X, this.barFill.SourceRect.Y,
                (int)Math.Round(SpriteManager.Instance.GetSpriteSize(SpriteID.UI_REDSHIFT_BAR_FILL).Width * playerCharge),
                SpriteManager.Instance.GetSpriteSize(SpriteID.UI_REDSHIFT_BAR_FILL).Height);

            this.barFill.SourceRect = newBounds;

            // Only a charge of exactly 1.0 triggers the pulse.
            if (playerCharge == 1.0)
            {
                // blink
                if (this.fadeIn)
                {
                    // Each call moves 3% of the remaining gap, so the alpha approaches the glow
                    // level slowly and turns back at the threshold of about 102.
                    this.barFill.Color = Color.Lerp(this.barFill.Color, this.barFillGlowColor, 0.030f);

                    if (this.barFill.Color.A > this.glowThreshold)
                        this.fadeIn = false;
                }
                else
                {
                    this.barFill.Color = Color.Lerp(this.barFill.Color, this.barFillColor, 0.030f);

                    if (this.barFill.Color.A < 40)
                        this.fadeIn = true;
                }
            }
            else
            {
                // Resetting fadeIn makes the next full charge begin by brightening.
                this.fadeIn = true;
                this.barFill.Color = Color.Lerp(this.barFill.Color, this.barFillColor, 0.04f);
            }
        }

        /// <summary>
        /// Drawn back to front, so the cropped fill covers the back fill and border.
        /// </summary>
        public void Draw(SpriteBatch batch)
        {
            this.chargeLabel.Draw(batch);
            this.barBack.Draw(batch);
            this.barBackFill.Draw(batch);
            this.barFill.Draw(batch);
        }
        #endregion
    }
}
