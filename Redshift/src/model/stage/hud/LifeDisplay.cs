using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Redshift.assets;
using Redshift.model.stage.hud;
using ShmupEngineLib;

namespace Redshift.model.stage.hud
{
    /// <summary>
    /// The HUD display for player lives.
    /// </summary>
    public sealed class LifeDisplay
    {
        #region Constants

        /// <summary>
        /// Distance between displayed life pips in pixels, unscaled.
        /// </summary>
        private const int pipOffset = 10;

        /// <summary>
        /// The vertical distance between the label for extra lives and the displayed life pips, in pixels, unscaled.
        /// </summary>
        private const int pipVerticalOffset = 15;

        /// <summary>
        /// The scale factor for lives display label.
        /// </summary>
        private const float labelScale = 0.9f;
        #endregion

        #region Display Components

        /// <summary>
        /// The displayed label for remaining player lives.
        /// </summary>
        private DisplayObject lifeLabel;

        /// <summary>
        /// The displayed life pips, starting at rightmost and placing further lives in decreasing order.
        /// </summary>
        private DisplayObject[] lifePips;
        #endregion

        #region Colors
        /// <summary>
        /// The color to use when a pip should appear "dead".
        /// </summary>
        private readonly Color deadPipColor = Color.Lerp(Color.Transparent, Color.White, 0.2f);

        /// <summary>
        /// The color to use when a pip is alive.
        /// </summary>
        private readonly Color normalColor = Color.Lerp(Color.Transparent, Color.White, 0.35f);
        #endregion

        /// <summary>
        /// Instantiate with information for where the displays should appear.
        /// </summary>
        /// 
        /// <param name="rightPadding">The padding from the right edge of the screen for the pip display, in pixels.</param>
        /// <param name="bottomPadding">The padding from the bottom edge of the screen for the bottom edge of the pip display, in pixels.</param>
        public LifeDisplay(int rightPadding, int bottomPadding)
        {
            // Every offset below is multiplied by the global scale, so the layout keeps its
            // proportions at any resolution.
            float scale = ModelSettings.Instance.Scale;

            // The label's top-left is placed so its scaled right edge sits rightPadding from the
            // screen's right edge and its scaled bottom sits bottomPadding above the screen's
            // bottom.
            Vector2 labelBase = new Vector2(
                ModelSettings.Instance.ScreenBounds.Right - rightPadding - SpriteManager.Instance.GetSpriteSize(SpriteID.UI_LIFE).Width * scale * labelScale,
                ModelSettings.Instance.ScreenBounds.Bottom - (bottomPadding + SpriteManager.Instance.GetSpriteSize(SpriteID.UI_LIFE).Height * scale * labelScale)
            );

            lifeLabel = new DisplayObject(labelBase, normalColor);
            SpriteManager.Instance.SetDrawData(SpriteID.UI_LIFE, lifeLabel);
            // Applied after SetDrawData, which may set the scale itself, so the label ends up at
            // 0.9 of whatever scale that call assigned.
            lifeLabel.Scale *= labelScale;

            int numPips = ModelSettings.Instance.PlayerLifeMax;

            // The first pip is right-aligned like the label, and its top is the label's scaled
            // height plus the gap below the label's top.
            Vector2 basePipPosition = new Vector2(
                ModelSettings.Instance.ScreenBounds.Right - rightPadding - SpriteManager.Instance.GetSpriteSize(SpriteID.UI_LIFEPIP).Width * scale,
                labelBase.Y +
                (
                    (SpriteManager.Instance.GetSpriteSize(SpriteID.UI_LIFE).Height * labelScale + LifeDisplay.pipVerticalOffset) * scale
                )
            );

            // Step between pips: one pip width plus a 10 pixel gap, scaled. With a 20 pixel pip at
            // scale 1.5 the step is 45 pixels.
            float pipOffsetScaled = ((SpriteManager.Instance.GetSpriteSize(SpriteID.UI_LIFEPIP).Width + pipOffset) * scale);

            // One pip per possible life, so the array length is the life maximum and never changes
            // after construction.
            lifePips = new DisplayObject[numPips];
            for (int i = 0; i < numPips; i++)
            {
                // Pip i is shifted left by i steps, so index 0 is rightmost and lives fill from
                // the right.
                lifePips[i] = new DisplayObject(new Vector2(basePipPosition.X - (pipOffsetScaled * i), basePipPosition.Y), normalColor);
                SpriteManager.Instance.SetDrawData(SpriteID.UI_LIFEPIP, lifePips[i]);
            }
        }

        /// <summary>
        /// Update the display using the current number of player lives.
        /// </summary>
        public void Update()
        {
            // Assumes PlayerLife never exceeds PlayerLifeMax, since pips are indexed directly by
            // life count.
            for (int i = 0; i < ModelSettings.Instance.PlayerLife; i++)
            {
                lifePips[i].Color = normalColor; ;
            }

            // Math.Max keeps a negative life count from producing a negative start index, so every
            // pip is dimmed in that case.
            for (int i = Math.Max(0, ModelSettings.Instance.PlayerLife); i < lifePips.Length; i++)
            {
                lifePips[i].Color = deadPipColor;
            }
        }

        /// <summary>
        /// Draw the pips to the screen.
        /// </summary>
        /// 
        /// <param name="batch">The SpriteBatch to rendder to.</param>
        public void Draw(SpriteBatch batch)
        {
            // The caller owns the batch and must have called Begin before this.
            lifeLabel.Draw(batch);
            foreach (DisplayObject pip in lifePips)
            {
                pip.Draw(batch);
            }
        }
    }
}
