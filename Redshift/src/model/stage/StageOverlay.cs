using ShmupEngineLib;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Redshift.assets;
using Redshift.model.stage.hud;

namespace Redshift.model.stage
{
    /// <summary>
    /// This class encapsulates a stage overlay event, in which the player stage is overlayed with a
    /// fading rectangle shade. The overlay event can be starting, ending, or busy.
    /// 
    /// Additionally, the color of the overlay may be specified, the default being semi-transparent white.
    /// 
    /// To call this overlay event, use the <code>Activate()</code> method, and to quit the overlay
    /// event, use the <code>Deactivate()</code> method.
    /// 
    /// To end the overlay event, simple call <code>Update(..)</code> until it returns false.
    /// 
    /// NOTE: this stage overlay class is is INCOMPATIBLE with the StageText class; if this overlay
    /// is in session, the text will not fade into view, and vice-versa.
    /// </summary>
    public class StageOverlay
    {
        /// <summary>
        /// the default fade duration under normal circumstances
        /// </summary>
        private const double defaultFadeDuration = 0.15;

        /// <summary>
        /// the fading rectangle to overlay; fade in/out happens on this object
        /// </summary>
        private DisplayObject shade;
        /// <summary>
        /// the shade color
        /// </summary>
        private Color shadeColor = Color.Lerp(Color.Transparent, Color.White, 0.5f);
        /// <summary>
        /// the default shade color
        /// </summary>
        private readonly Color defaultShadeColor = Color.Lerp(Color.Transparent, Color.White, 0.5f);
        /// <summary>
        /// the duration of the fade
        /// </summary>
        protected double currentFadeDuration;
        /// <summary>
        /// remaining duration until the overlay is fully fading in
        /// </summary>
        protected double fadeInDuration;
        /// <summary>
        /// remaining duration until the overlay is fully active
        /// </summary>
        protected double fadeOutDuration;
        /// <summary>
        /// current fade in ratio: between [0,1], where 1 indicates fully transparent and 0 indicates fully opaque
        /// </summary>
        protected float fadeInRatio;
        /// <summary>
        /// current fade out ratio: between [0,1], where 1 indicates fully opaque and 0 indicates fully transparemt
        /// </summary>
        protected float fadeOutRatio;

        public StageOverlay()
        {
            shade = new DisplayObject(Vector2.Zero, Color.Transparent);
            // Screens wider than about 4:3 use the wide fill sprite; the scale factors are tied to
            // each sprite's size.
            if (ModelSettings.Instance.ScreenBounds.Width / (double)ModelSettings.Instance.ScreenBounds.Height > 1.34)
            {
                SpriteManager.Instance.SetDrawData(SpriteID.FILL_BLACK_W, shade);
                shade.Scale = ModelSettings.Instance.Scale*80;
            }
            else
            {
                SpriteManager.Instance.SetDrawData(SpriteID.FILL_BLACK_N, shade);
                shade.Scale = ModelSettings.Instance.Scale*240;
            }
        }

        /// <summary>
        /// Activates this stage overlay with the default duration and shade color.
        /// </summary>
        public virtual void Activate()
        {
            Activate(defaultFadeDuration, defaultShadeColor);
        }

        /// <summary>
        /// Activates this stage overlay with the specified fade duration and the default
        /// shade color.
        /// </summary>
        /// <param name="fadeDuration"></param>
        public virtual void Activate(double fadeDuration)
        {
            Activate(fadeDuration, defaultShadeColor);
        }

        /// <summary>
        /// Activates this state overlay with the specified fade duration and overlay color.
        /// 
        /// Note that the total fade duration is the doubled numeric value; a fade duration of 5 means that
        /// the overlay will take 5 seconds to come in, and then it will take 5 seconds to go away.
        /// </summary>
        /// <param name="fadeDuration"></param>
        /// <param name="overlayColor"></param>
        public virtual void Activate(double fadeDuration, Color overlayColor)
        {
            currentFadeDuration = fadeDuration;
            shadeColor = overlayColor;
            // Only the fade-in is armed; the overlay stays at full shade until Deactivate is
            // called.
            fadeInDuration = fadeDuration;
        }

        /// <summary>
        /// Deactivates this stage overlay with the default duration
        /// </summary>
        public virtual void Deactivate()
        {
            Deactivate(defaultFadeDuration);
        }

        /// <summary>
        /// Deactivates this stage overlay, fading it out over the specified duration.
        /// </summary>
        /// <param name="fadeDuration"></param>
        public virtual void Deactivate(double fadeDuration)
        {
            currentFadeDuration = fadeDuration;
            // If called while fade-in is still running, fade-out waits for it to finish, because
            // Update checks fade-in first.
            fadeOutDuration = fadeDuration;
        }

        /// <summary>
        /// Updates this stage overlay event.
        /// </summary>
        /// <param name="elapsed"></param>
        /// <returns></returns>
        public virtual bool Update(ref double elapsed)
        {
            if (fadeInDuration > 0)
            {
                fadeInDuration -= elapsed;
                // The ratio goes from 1 to 0, so the colour moves from transparent to shadeColor;
                // on the last frame a slightly negative ratio can overshoot a little.
                fadeInRatio = (float)(fadeInDuration / currentFadeDuration);
                shade.Color = Color.Lerp(shadeColor, Color.Transparent, fadeInRatio);
            }
            else if (fadeOutDuration > 0)
            {
                fadeOutDuration -= elapsed;
                fadeOutRatio = (float)(fadeOutDuration / currentFadeDuration);
                // The ratio goes from 1 to 0, so the colour fades from shadeColor to transparent.
                shade.Color = Color.Lerp(Color.Transparent, shadeColor, fadeOutRatio);
            }
            else
            {
                // Returns false once both phases are done, while the shade keeps its last colour.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Draws this stage overlay. This method works identically to the DrawContinue method, and
        /// requires no prior call to its own begin.
        /// </summary>
        /// <param name="batch"></param>
        public virtual void Draw(SpriteBatch batch)
        {
            // Opens and closes its own batch; call DrawContinue instead when a batch is already
            // open.
            batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            DrawContinue(batch);
            batch.End();
        }

        /// <summary>
        /// Draws this stage overlay, without a prior sprite batch begin() call.
        /// </summary>
        /// <param name="batch"></param>
        public virtual void DrawContinue(SpriteBatch batch)
        {
            shade.Draw(batch);
        }
    }
}
