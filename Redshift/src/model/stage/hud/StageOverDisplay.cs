/*
 * Shows a centred stage-over banner made of a text sprite and a glow sprite, and slows game time
 * while it plays. Activate starts a fade-in, hold and fade-out sequence. Each Update advances the
 * current phase and returns the elapsed time scaled by a factor. That factor eases from 1 down to
 * slowFactor, stays there during the hold and eases back toward 1; Update returns 0 once the
 * sequence ends. Deactivate jumps straight to that end state.
 */
#region

using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Redshift.assets;
using ShmupEngineLib;

#endregion

namespace Redshift.model.stage.hud
{
	public class StageOverDisplay
	{
		private const double fadeInMaxDuration = 1.6;
		private const double holdMaxDuration = 1.6;
		private const double fadeOutMaxDuration = 1.8;

		private DisplayObject text;
		private DisplayObject glow;

		private double slowFactor = 0.25;

		private bool fadeIn;
		private bool fadeOut;

		private double fadeInDuration;
		private double holdDuration;
		private double fadeOutDuration;

		public StageOverDisplay()
		{
			// Centres the scaled sprite: screen width 1280 and sprite width 400 at scale 1.5 give
			// x = (1280 - 600) * 0.5 = 340.
			var position =
				new Vector2((ModelSettings.Instance.ScreenBounds.Width -
				             SpriteManager.Instance.GetSpriteSize(SpriteID.STAGE_OVER).Width*ModelSettings.Instance.Scale)*.5f,
				            (ModelSettings.Instance.ScreenBounds.Height -
				             SpriteManager.Instance.GetSpriteSize(SpriteID.STAGE_OVER).Height*ModelSettings.Instance.Scale)*.5f);

			text = new DisplayObject(position, Color.White);
			SpriteManager.Instance.SetDrawData(SpriteID.STAGE_OVER, text);

			position =
				new Vector2((ModelSettings.Instance.ScreenBounds.Width -
				             SpriteManager.Instance.GetSpriteSize(SpriteID.STAGE_OVER_GLOW).Width*ModelSettings.Instance.Scale)*.5f,
				            (ModelSettings.Instance.ScreenBounds.Height -
				             SpriteManager.Instance.GetSpriteSize(SpriteID.STAGE_OVER_GLOW).Height*ModelSettings.Instance.Scale)*.5f);

			glow = new DisplayObject(position, Color.White);
			SpriteManager.Instance.SetDrawData(SpriteID.STAGE_OVER_GLOW, glow);
		}

		public void Activate()
		{
			text.Color = Color.Transparent;
			glow.Color = Color.Transparent;

			fadeInDuration = 0;
			fadeIn = true;
			holdDuration = 0;
			fadeOutDuration = 0;
			fadeOut = true;
		}

		/// <summary>
		/// Pushes the fade and hold timers to their end values and clears both flags.
		/// </summary>
		public void Deactivate()
		{
			text.Color = Color.Transparent;
			glow.Color = Color.Transparent;
			fadeInDuration = fadeInMaxDuration;
			fadeIn = false;
			holdDuration = holdMaxDuration;
			fadeOutDuration = fadeOutMaxDuration;
			fadeOut = false;
		}

		public double Update(ref double elapsed)
		{
			if (fadeIn)
			{
				// The text fades in over the first third of the fade-in and the glow over the
				// remaining two thirds. At a duration of 0.8 the text is full and the glow is
				// 0.267 / 1.067, about 25%.
				var textEnd = (float) fadeInMaxDuration*1/3f;

				var textFactor = (float) Math.Min(fadeInDuration, textEnd);
				var glowFactor = (float) fadeInMaxDuration - textEnd;
				var glowValue = (float) fadeInDuration - textEnd;

				if (textFactor < textEnd)
				{
					text.Color = Color.Lerp(Color.Transparent, Color.White, textFactor/textEnd);
					glow.Color = Color.Transparent;
				}
				else if (glowValue < glowFactor)
				{
					text.Color = Color.White;
					glow.Color = Color.Lerp(Color.Transparent, Color.White, glowValue/glowFactor);
				}
				else
				{
					text.Color = Color.White;
					glow.Color = Color.White;
					fadeIn = false;
				}

				// The colours are chosen from the duration before this frame's time is added.
				fadeInDuration += elapsed;

				// Example: at 0.8 of 1.6 the factor is Lerp(1, 0.25, 0.5) = 0.625.
				return elapsed*MathHelper.Lerp(1, (float) slowFactor, (float) (fadeInDuration/fadeInMaxDuration));
			}

			if (holdDuration < holdMaxDuration)
			{
				holdDuration += elapsed;
				return elapsed*slowFactor;
			}

			if (fadeOut)
			{
				// With glowEnd at 0, the glow goes transparent at once and the text fades out over
				// the full fade-out duration.
				var glowEnd = 0f;

				var textFactor = (float) Math.Min(fadeOutDuration, glowEnd);
				var glowFactor = (float) fadeOutMaxDuration - glowEnd;
				var glowValue = (float) fadeOutDuration - glowEnd;

				if (textFactor < glowEnd)
				{
					text.Color = Color.White;
					glow.Color = Color.Lerp(Color.White, Color.Transparent, textFactor/glowEnd);
				}
				else if (glowValue < glowFactor)
				{
					text.Color = Color.Lerp(Color.White, Color.Transparent, glowValue/glowFactor);
					glow.Color = Color.Transparent;
				}
				else
				{
					text.Color = Color.Transparent;
					glow.Color = Color.Transparent;
					fadeOut = false;
				}

				fadeOutDuration += elapsed;

				return elapsed*MathHelper.Lerp((float) slowFactor, 1, (float) (fadeOutDuration/fadeOutMaxDuration));
			}

			return 0;
		}

		public void Draw(SpriteBatch batch)
		{
			// Additive blending brightens whatever is underneath. This method opens and closes its
			// own batch, so it must be called outside another Begin/End pair.
			batch.Begin(SpriteSortMode.Deferred, BlendState.Additive);
			text.Draw(batch);
			glow.Draw(batch);
			batch.End();
		}
	}
}
