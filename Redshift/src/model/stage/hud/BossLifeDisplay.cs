/*
 * Shows a boss's health as a horizontal fill bar above a row of pips, one pip per boss stage. The
 * constructor positions every element once from sprite sizes and the model scale. Update crops the
 * fill sprite's source rectangle to the current threshold ratio and dims the pips of stages
 * already reached. Draw wraps DrawContinue in its own sprite batch, while DrawContinue can run
 * inside a batch the caller has already begun.
 */
namespace Redshift.model.stage.hud {

    using System;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using ShmupEngineLib;
    using ShmupEngineLib.pooling;

    using Redshift.actor;
    using Redshift.assets;

    public sealed class BossLifeDisplay {

        // Vertical offset for the boss life display
        private const int topPadding = 0, barOffset = 0, barVertOffset = 15;

        // Offset for life pips
        private const int pipOffset = 10, pipVerticalOffset = 15;

        // The boss whose life this display is showing
        private EnemyBossUnit bossUnit;

        public EnemyBossUnit BossUnit { get { return bossUnit; } }

        // The life bar
        private DisplayObject barBack, barBackFill, barFill;

        // Pips indicating boss life
        private DisplayObject[] lifePips;

        // Color for dim display elements
        private readonly Color dimColor = Color.Lerp(Color.Transparent, Color.White, 0.3f);

        // The "normal" color
        private readonly Color normalColor = Color.Lerp(Color.Transparent, Color.White, 0.5f);

        public BossLifeDisplay(EnemyBossUnit bossUnit) {

            this.bossUnit = bossUnit;

            float modelScale = ModelSettings.Instance.Scale;

            int numStages = bossUnit.NumStages;

            // Pips start at the left edge of a bar-border-wide block centred on the screen width.
            // They sit below the safe area top by the life icon's height plus pipVerticalOffset,
            // scaled.
            Vector2 initialPipPosition = new Vector2((ModelSettings.Instance.ScreenBounds.Width - SpriteManager.Instance.GetSpriteSize(SpriteID.UI_REDSHIFT_BAR_BORDER).Width * modelScale) * 0.5f, ModelSettings.Instance.SafeAreaBounds.Top + (SpriteManager.Instance.GetSpriteSize(SpriteID.UI_LIFE).Height + pipVerticalOffset) * modelScale);

            float pipOffsetScaled = (SpriteManager.Instance.GetSpriteSize(SpriteID.UI_LIFEPIP).Width + pipOffset) * modelScale;

            lifePips = new DisplayObject[numStages];

            for(int i = 0; i < numStages; ++i) {
                // Pip 0 gets the rightmost slot: with 3 stages, index 0 goes to slot 2 and index 2
                // to slot 0, so pips dim from the right as stages advance.
                int iReverse = numStages - i - 1;
                lifePips[i] = new DisplayObject(new Vector2(initialPipPosition.X + pipOffsetScaled * iReverse, initialPipPosition.Y), normalColor);
                SpriteManager.Instance.SetDrawData(SpriteID.UI_LIFEPIP, lifePips[i]);
            }

            // The bar sits above the pips by its border height plus barVertOffset, scaled.
            Vector2 barPos = new Vector2(initialPipPosition.X, initialPipPosition.Y - (barVertOffset + SpriteManager.Instance.GetSpriteSize(SpriteID.UI_REDSHIFT_BAR_BORDER).Height) * modelScale);
            // Centres the fill inside the border by offsetting half the size difference on each
            // axis.
            Vector2 fillPos = new Vector2(barPos.X + (SpriteManager.Instance.GetSpriteSize(SpriteID.UI_REDSHIFT_BAR_BORDER).Width - SpriteManager.Instance.GetSpriteSize(SpriteID.UI_REDSHIFT_BAR_FILL).Width) * modelScale / 2, barPos.Y + (SpriteManager.Instance.GetSpriteSize(SpriteID.UI_REDSHIFT_BAR_BORDER).Height - SpriteManager.Instance.GetSpriteSize(SpriteID.UI_REDSHIFT_BAR_FILL).Height) * modelScale / 2);

            barBack = new DisplayObject(barPos, normalColor);
            // Two fill objects share one position: barBackFill stays full-width as the track, and
            // only barFill is cropped in Update.
            barBackFill = new DisplayObject(fillPos, dimColor);
            barFill = new DisplayObject(fillPos, dimColor);

            SpriteManager.Instance.SetDrawData(SpriteID.UI_REDSHIFT_BAR_BORDER, barBack);
            SpriteManager.Instance.SetDrawData(SpriteID.UI_REDSHIFT_BAR_FILL, barBackFill);
            SpriteManager.Instance.SetDrawData(SpriteID.UI_REDSHIFT_BAR_FILL, barFill);

        }

        public void Update() {

            // A threshold of 30 out of 120 gives 0.25, so a 200-pixel-wide fill keeps 50 source
            // pixels.
            double fill = bossUnit.DamageThreshold / bossUnit.MaxDamageThreshold;
            // Only the width changes while X, Y and height are kept, so the fill shrinks toward
            // its left edge.
            Rectangle fillRect = new Rectangle(barFill.SourceRect.X, barFill.SourceRect.Y, (int)Math.Round(SpriteManager.Instance.GetSpriteSize(SpriteID.UI_REDSHIFT_BAR_FILL).Width * fill), SpriteManager.Instance.GetSpriteSize(SpriteID.UI_REDSHIFT_BAR_FILL).Height);

            barFill.SourceRect = fillRect;

            // Pips below the current stage are dimmed and the rest are set back to normal, so the
            // row is correct whichever way Stage changes.
            for(int i = 0; i < bossUnit.Stage; ++i) {
                lifePips[i].Color = dimColor;
            }

            for(int i = bossUnit.Stage; i < lifePips.Length; ++i) {
                lifePips[i].Color = normalColor;
            }

        }

        public void Draw(SpriteBatch batch) {

            batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            DrawContinue(batch);

            batch.End();

        }

        /// <summary>
        /// Draws the border, then the track, then the cropped fill, so the fill is drawn over the
        /// track.
        /// </summary>
        public void DrawContinue(SpriteBatch batch) {

            barBack.Draw(batch);
            barBackFill.Draw(batch);
            barFill.Draw(batch);

            foreach(DisplayObject pip in lifePips) {
                pip.Draw(batch);
            }

        }

    }

}
