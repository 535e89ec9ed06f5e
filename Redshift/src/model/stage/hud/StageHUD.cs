using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ShmupEngineLib;
using TextReaderLib;

namespace Redshift.model.stage.hud
{
    /// <summary>
    /// In-game HUD displaying border, level/trial title, score, remaining lives, and bomb charge.
    /// </summary>
    public sealed class StageHUD
    {
        /// <summary>
        /// The displayed border.
        /// </summary>
        private StageBorder border;

        /// <summary>
        /// Displays the current level and maybe trial name.
        /// </summary>
        private LevelDisplay levelDisplay;

        /// <summary>
        /// Displays the player's score. Not all-caps.
        /// </summary>
        private ScoreDisplay scoreDisplay;

        /// <summary>
        /// Displays the player's remaining lives.
        /// </summary>
        private LifeDisplay lifeDisplay;

        /// <summary>
        /// Displays the current charging status of the player's bomb.
        /// </summary>
        private ChargeDisplay chargeDisplay;

        public StageHUD(
            int stageNum)
        {
            // Pads are half the gap between the screen and the safe area on each axis, so the HUD
            // sits inside the safe area.
            float scale = ModelSettings.Instance.Scale;

            border = new StageBorder();

            int hudVerticalPad = (int)Math.Floor((ModelSettings.Instance.ScreenBounds.Height - ModelSettings.Instance.SafeAreaBounds.Height) * 0.5);
            int hudHorizontalPad = (int)Math.Floor((ModelSettings.Instance.ScreenBounds.Width - ModelSettings.Instance.SafeAreaBounds.Width) * 0.5);
            // The 40 is subtracted from each fixed offset before scaling. For the level display at
            // scale 1 that gives 75 extra pixels, and for lives 110.
            int defaultPad = 40;

            levelDisplay = new LevelDisplay(
                hudHorizontalPad,
                hudVerticalPad + (int)Math.Floor(scale * (115 - defaultPad)),
                stageNum
            );
            // The charge and score displays take the bare safe-area pads. The level and life
            // displays stack below them using their extra vertical offsets.
            chargeDisplay = new ChargeDisplay(
                hudHorizontalPad,
                hudVerticalPad
            );
            lifeDisplay = new LifeDisplay(
                hudHorizontalPad,
                hudVerticalPad + (int)Math.Floor(scale * (150 - defaultPad))
            );
            scoreDisplay = new ScoreDisplay(
                hudHorizontalPad,
                hudVerticalPad
            );
        }

        /// <summary>
        /// Update the current HUD status using the current player status.
        /// </summary>
        public void Update()
        {
            // Update must be called before Draw. DrawContinue shows whatever values were last
            // pushed in.
            scoreDisplay.UpdateScore(ModelSettings.Instance.PlayerScore);
            lifeDisplay.Update();
            chargeDisplay.Update(ModelSettings.Instance.PlayerCharge);
        }

        /// <summary>
        /// Draw the HUD to the screen.
        /// </summary>
        /// 
        /// <param name="batch">the batch to draw to.</param>
        public void Draw(SpriteBatch batch)
        {
            // BackToFront sorts sprites by layer depth, so the order of the calls in DrawContinue
            // doesn't decide overlap where depths differ.
            batch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

            DrawContinue(batch);

            batch.End();
        }

        /// <summary>
        /// Draw the HUD to the screen if within a pre-established batch Begin() and before the batch End() is called.
        /// </summary>
        /// <remarks>
        /// For use when you want to add extra information to the display, but not cycle the SpriteBatch.
        /// 
        /// When overwriting, know that this does not call batch.Begin() or batch.End(). 
        /// 
        /// Does not update the HUD. You should apply any recent game state changes to the display via Update before Drawing.
        /// </remarks>
        /// <param name="batch">the batch to draw to.</param>
        public void DrawContinue(SpriteBatch batch)
        {
            border.Draw(batch);
            levelDisplay.Draw(batch);
            scoreDisplay.Draw(batch);
            lifeDisplay.Draw(batch);
            chargeDisplay.Draw(batch);
        }
    }
}
