/*
 * Abstract menu entry that draws its name at a stored position in one of three colours, with the
 * selected one set by the owning menu and the action left to subclasses.
 */
using Microsoft.Xna.Framework;
using ShmupEngineLib;
using Microsoft.Xna.Framework.Graphics;

namespace Redshift.model.menu
{
	/// <summary>
	/// A menu entry with three colours. Disabling an item greys it out, but the next Selected
	/// assignment overwrites that colour.
	/// </summary>
	public abstract class MenuItem
	{
		private const float scale = 1.35f;

		private readonly Color selectedColor = Color.White;
		private readonly Color deselectedColor = new Color(0.55f, 0.55f, 0.55f, 0.85f);
		private readonly Color disabledColor = new Color(0.35f, 0.35f, 0.35f, 0.85f);

		protected string itemName;
		private Color drawColor;
		private Vector2 position;
		private bool enabled;

		protected MenuItem(Vector2 position, string itemName)
		{
			this.position = position;
			this.itemName = itemName;
			drawColor = deselectedColor;
			enabled = true;
		}

		public void Draw(SpriteBatch batch)
		{
			// Text scale is the display scale times 1.35, so items draw larger than plain text but
			// smaller than a menu title at 1.5.
			batch.DrawString(ModelSettings.Instance.StandardFont, itemName, position, drawColor, 0f, Vector2.Zero, ModelSettings.Instance.Scale * scale, SpriteEffects.None, 0);
		}

		public string ItemName
		{
			get
			{
				return itemName;
			}
			set
			{
				itemName = value;
			}
		}

		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
				// Re-enabling restores no colour; the item stays grey until Selected is next
				// assigned.
				if (!enabled)
				{
					drawColor = disabledColor;
				}
			}
		}

		public bool Selected
		{
			set
			{
				if (value)
				{
					drawColor = selectedColor;
				}
				else
				{
					drawColor = deselectedColor;
				}
			}
		}

		public Vector2 Position
		{
			get
			{
				return position;
			}
			set
			{
				position = value;
			}
		}

		/// <summary>
		/// GameMenu.Update calls this when A is released, if it was pressed while this item was
		/// selected and enabled.
		/// </summary>
		public abstract void SelectAction();
	}
}
