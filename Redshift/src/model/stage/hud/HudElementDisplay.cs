/*
 * Abstract base for HUD elements, holding a horizontal and a vertical alignment edge with a
 * padding value for each.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using ShmupEngineLib.display;

using Redshift.assets;

namespace Redshift.model.stage.hud
{
	public abstract class HudElementDisplay
	{

		/// <summary>
		/// Each axis anchors to one of two edges.
		/// </summary>
		public enum AlignmentX
		{
			LEFT, RIGHT
		}

		public enum AlignmentY
		{
			TOP, BOTTOM
		}

		private AlignmentX alignmentX;
		private float paddingX;

		private AlignmentY alignmentY;
		private float paddingY;

		public void SetAlignment(AlignmentX alignmentX, float paddingX, AlignmentY alignmentY, float paddingY)
		{


		}

	}
}
