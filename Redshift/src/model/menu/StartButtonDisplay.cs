using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Redshift.assets;
using Redshift.model.stage.hud;
using ShmupEngineLib;

namespace Redshift.model.menu
{
    /// <summary>
    /// Displays the title screen "press start" graphic.
    /// </summary>
    public sealed class StartButtonDisplay
    {
        /// <summary>
        /// The amount of time to spend fading prior to switching to next cycle's phase.
        /// </summary>
        private const double fadeDelay = -1.25d;

        /// <summary>
        /// The displayed start.
        /// </summary>
        private DisplayObject startDisplay;

        /// <summary>
        /// Delay during current fade in.
        /// </summary>
        private double fadeInDelay;

        /// <summary>
        /// Delay during current fade out.
        /// </summary>
        private double fadeOutDelay;

        /// <summary>
        /// Color to use while fading out.
        /// </summary>
        private readonly Color fadeOutColor = Color.Lerp(Color.White, Color.Transparent, 0.75f);

        /// <summary>
        /// Construct.
        /// </summary>
        public StartButtonDisplay()
        {
            // Centred horizontally and placed 450 scaled pixels from the top.
            startDisplay = new DisplayObject(new Vector2((float)(ModelSettings.Instance.ScreenBounds.Width - SpriteManager.Instance.GetSpriteSize(SpriteID.START).Width * ModelSettings.Instance.Scale) / 2, 450f * ModelSettings.Instance.Scale), Color.White);
            SpriteManager.Instance.SetDrawData(SpriteID.START, startDisplay);

            // Starting with fadeInDelay at 0 and fadeOutDelay at -1.25 means the first cycle fades
            // out from full white.
            this.fadeInDelay = 0;
            this.fadeOutDelay = fadeDelay;
        }

        /// <summary>
        /// Update the display object's fade state.
        /// </summary>
        /// 
        /// <param name="elapsed">How many seconds have elapsed since last update.</param>
        public void Update(ref double elapsed)
        {
            // Exactly one of the two delays is negative at a time. Each counts up from -1.25
            // toward 0, and when it finishes it rearms the other, so the prompt pulses back and
            // forth every 1.25 seconds.
            if (fadeInDelay < 0)
            {
                fadeInDelay += elapsed;

                // On finishing, the colour is snapped to the end value so an overshooting step
                // leaves no partial colour.
                if (fadeInDelay >= 0)
                {
                    startDisplay.Color = Color.White;
                    fadeOutDelay = fadeDelay;
                }
                else
                {
                    // Lerp, new = show->hide
                    startDisplay.Color = Color.Lerp(Color.White, fadeOutColor, (float)(fadeInDelay / fadeDelay));
                }
            }
            else if (fadeOutDelay < 0)
            {
                fadeOutDelay += elapsed;

                if (fadeOutDelay >= 0)
                {
                    startDisplay.Color = fadeOutColor;
                    fadeInDelay = fadeDelay;
                }
                else
                {
                    // Lerp, new = hide->show
                    startDisplay.Color = Color.Lerp(fadeOutColor, Color.White, (float)(fadeOutDelay / fadeDelay));
                }
            }
        }

        /// <summary>
        /// Draw the start display.
        /// </summary>
        public void Draw(SpriteBatch batch)
        {
            // Begins and ends its own batch, so it must not be called while another Begin is open.
            batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            startDisplay.Draw(batch);
            batch.End();
        }
    }

}
