/*
 * Extends a display message with an input sprite drawn below its text lines, right-aligned inside
 * the padded background, and grows the background to fit it. Draw paints the image after the
 * message, in the message's current color.
 */
#region

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Redshift.assets;
using ShmupEngineLib;
using ShmupEngineLib.display;

#endregion

namespace Redshift.model.stage.hud
{
	public sealed class InputDisplayMessage : DisplayMessage
	{
		private const float imageBaseHeight = 30;

		private DisplayObject inputImage;

		public InputDisplayMessage(string message, SpriteID inputSprite) : base(message)
		{
			// Scales the sprite to 30 base units high: a 60-pixel sprite gets 0.5, which is later
			// multiplied by the model scale.
			var spriteScale = imageBaseHeight/SpriteManager.Instance.GetSpriteSize(inputSprite).Height;
			var spriteSpace = scaledLineSpacing/6;

			var imagePosition = new Vector2(msgPosition.X + (bgSourceRect.Width - scaledPadding*2) -
			                                SpriteManager.Instance.GetSpriteSize(inputSprite).Width*ModelSettings.Instance.Scale*
			                                spriteScale,
			                                msgPosition.Y + spriteSpace + messageLines.Length*scaledLineSpacing);

			inputImage = new DisplayObject(imagePosition, Color.White);
			inputImage.Scale = spriteScale*ModelSettings.Instance.Scale;
			SpriteManager.Instance.SetDrawData(inputSprite, inputImage);

			bgSourceRect.Height += (int) (imageBaseHeight*ModelSettings.Instance.Scale);
		}

		public override void Draw(SpriteBatch batch)
		{
			base.Draw(batch);
			inputImage.Color = color;
			inputImage.Draw(batch);
		}
	}
}
