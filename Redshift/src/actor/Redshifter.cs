/*
 * Gives an actor a trail of three recorded positions and draws fading copies of its sprite there,
 * with the red channel at full. Update records the position on every second call, before the base
 * update. ResetRedshiftBlur parks the whole trail at a far-away point.
 */
#region

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ShmupEngineLib.action;
using ShmupEngineLib.actor;

#endregion

namespace Redshift.actor
{
	public abstract class Redshifter : Destructible
	{
		private const int maxStorePosDelay = 1;

		private readonly Vector2 hiddenVector = new Vector2(-1000, -1000);

		private const int storePosCount = 3;
		public const int maxBlurLevel = 3;

		private Vector2[] posList = new Vector2[storePosCount];
		private int storePosDelay;

		#region Methods

		public override double Update(ref double elapsed)
		{
			if (storePosDelay == 0)
			{
				for (var i = posList.Length - 1; i >= 0; i--)
				{
					if (i > 0)
					{
						posList[i] = posList[i - 1];
					}
					else
					{
						posList[i] = Position;
					}
				}
				storePosDelay = maxStorePosDelay;
			}
			else
			{
				storePosDelay--;
			}

			return base.Update(ref elapsed);
		}

		public void ResetRedshiftBlur()
		{
			storePosDelay = maxStorePosDelay;

			for (var i = 0; i < posList.Length; i++)
			{
				posList[i] = hiddenVector;
			}
		}

		public void DrawRedshift(SpriteBatch batch, int blurLevel)
		{
			// Example: alpha 255 gives 63, so the copies draw at alpha 55, 47 and 39; an alpha
			// below 36 draws none.
			int alpha = Color.A/4;

			for (int i = 0; i < blurLevel; ++i)
			{
				alpha -= 8;
				if (alpha <= 0)
				{
					return;
				}
				var color = new Color(255, Color.G, Color.B, alpha);

				batch.Draw(spritesheet, posList[i], sourceRect, color, Direction, orig, Scale, SpriteEffects.None, 0);
			}
		}

		#endregion
	}
}
