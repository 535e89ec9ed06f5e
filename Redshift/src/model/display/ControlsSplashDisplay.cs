using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Redshift.assets;
using ShmupEngineLib;

namespace Redshift.model.display
{
    /// <summary>
    /// Displays when starting an adventure to let the player know how to control their ship.
    /// </summary>
    public class ControlsSplashDisplay
    {
        #region Attributes

        /// <summary>
        /// Stage to start when a button is pressed.
        /// </summary>
        private int trialLevel;

        /// <summary>
        /// True when a button has been pressed.
        /// </summary>
        private bool starting;

        /// <summary>
        /// The splash's display position.
        /// </summary>
        private readonly Vector2 basePosition;

        /// <summary>
        /// The rectangle to grab the texture by.
        /// </summary>
        private readonly Rectangle sourceRect;
        #endregion

        /// <summary>
        /// Instantiate.
        /// </summary>
        /// 
        /// <param name="trialLevel">The level to play when starting.</param>
        public ControlsSplashDisplay(
            int trialLevel)
        {
            // The stage starts on release, not press, so the press that opened this splash and was
            // still held, or the new press, can't carry over into the stage.
            this.trialLevel = trialLevel;
            this.starting = false;

            // Centres an 800 by 600 image, scaled, within the screen.
            basePosition = new Vector2(
                (float)(ModelSettings.Instance.ScreenBounds.Width - 800 * ModelSettings.Instance.Scale) / 2,
                (float)(ModelSettings.Instance.ScreenBounds.Height - 600 * ModelSettings.Instance.Scale) / 2
            );

            // Only the top-left 800 by 600 area of the splash texture is drawn.
            sourceRect = new Rectangle(0, 0, 800, 600);
        }

        /// <summary>
        /// Update with the current player input.
        /// </summary>
        /// 
        /// <param name="gamePad">The game pad the player is using.</param>
        public void Update(GamePadState gamePad)
        {
            // Any common button
            if (
                gamePad.Buttons.A == ButtonState.Pressed ||
                gamePad.Buttons.B == ButtonState.Pressed ||
                gamePad.Buttons.X == ButtonState.Pressed ||
                gamePad.Buttons.Y == ButtonState.Pressed ||
                gamePad.Buttons.Start == ButtonState.Pressed ||
                gamePad.Buttons.Back == ButtonState.Pressed
            )
            {
                // Records the press. Nothing happens until every listed button is released.
                starting = true;
            }
            else
            {
                // Runs on the first update with no listed button held after a press. InitStage
                // runs before StartStage.
                if (starting)
                {
                    GameState.Instance.InitStage();
                    GameState.Instance.StartStage(trialLevel);
                }
            }
        }

        /// <summary>
        /// Draw the splash graphic.
        /// </summary>
        public void Draw(SpriteBatch batch)
        {
            // Begins and ends its own batch.
            batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            batch.Draw(SpriteManager.Instance.ControlsSplash, basePosition, sourceRect, Color.White, 0f, Vector2.Zero, ModelSettings.Instance.Scale, SpriteEffects.None, 0f);

            batch.End();
        }
    }
}
