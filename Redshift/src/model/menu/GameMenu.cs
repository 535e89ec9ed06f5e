/*
 * Base for gamepad-driven vertical menus. The constructor centres a title and its items on screen,
 * Update moves the highlight and fires the chosen item's SelectAction, and Draw renders everything
 * inside one sprite batch. Subclasses supply the items and can add drawing through DrawContinue.
 */
using Microsoft.Xna.Framework;
using ShmupEngineLib;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Redshift.model.menu
{
	public abstract class GameMenu
	{
		private const float itemOffset = 10f;
		private const float titleScale = 1.5f;

		protected MenuItem[] menuItems;
		private readonly string menuTitle;
		protected Vector2 position;

		protected int selectedItem;
		private bool makingSelection;
		private bool changedSelection;

		/// <summary>
		/// Blocks selection until A has been seen released, so a press already held when the menu
		/// appears, or held while navigating, cannot trigger an item.
		/// </summary>
		private bool inactive = true;

		protected GameMenu(string menuTitle, params MenuItem[] menuItems)
		{
			this.menuTitle = menuTitle;
			this.menuItems = menuItems;

			// X centres the title's scaled width. Y centres a block that takes one scaled line
			// height plus itemOffset per item, where the sample string measures a full line height
			// including ascenders and descenders.
			position = new Vector2((ModelSettings.Instance.ScreenBounds.Width - ModelSettings.Instance.StandardFont.MeasureString(menuTitle).X * ModelSettings.Instance.Scale) * 0.5f, (ModelSettings.Instance.ScreenBounds.Height - menuItems.Length * (itemOffset + ModelSettings.Instance.StandardFont.MeasureString("Igjyq").Y) * ModelSettings.Instance.Scale) * 0.5f);
			selectedItem = 0;

			UpdateMenuItemPositions();
			
			inactive = true;
		}

		protected void UpdateMenuItemPositions()
		{
			for (int i = 0; i < menuItems.Length; ++i)
			{
				// Items sit below the title's 1.5× line height. Item i is i + 1 steps further
				// down, and each step is the line height plus itemOffset, all scaled.
				menuItems[i].Position = new Vector2(position.X, position.Y + ModelSettings.Instance.StandardFont.MeasureString("Igjyq").Y * titleScale * ModelSettings.Instance.Scale + (i + 1) * (itemOffset + ModelSettings.Instance.StandardFont.MeasureString("Igjyq").Y) * ModelSettings.Instance.Scale);
			}
		}

		protected GameMenu(Vector2 positionOffset, string menuTitle, params MenuItem[] menuItems)
			: this(menuTitle, menuItems)
		{
			position += positionOffset;
			foreach (MenuItem mi in this.menuItems)
			{
				mi.Position += positionOffset;
			}
		}

		public virtual void Update(GamePadState gamePad)
		{
			menuItems[selectedItem].Selected = false;

			if (gamePad.DPad.Up == ButtonState.Pressed || gamePad.ThumbSticks.Left.Y > 0.5f)
			{
				// changedSelection is set once a direction has been handled, so a held direction
				// moves the highlight only one step until it is released.
				if (!changedSelection)
				{
					// The loop wraps around and skips disabled items, so at least one item must be
					// Enabled or it never ends.
					do
					{
						--selectedItem;
						if (selectedItem < 0)
						{
							selectedItem = menuItems.Length - 1;
						}
					}
					while (!menuItems[selectedItem].Enabled);
				}
				makingSelection = false;
				inactive = true;
				changedSelection = true;
			}
			else if (gamePad.DPad.Down == ButtonState.Pressed || gamePad.ThumbSticks.Left.Y < -0.5f)
			{
				if (!changedSelection)
				{
					do
					{
						++selectedItem;
						if (selectedItem >= menuItems.Length)
						{
							selectedItem = 0;
						}
					}
					while (!menuItems[selectedItem].Enabled);
				}
				makingSelection = false;
				inactive = true;
				changedSelection = true;
			}
			else
			{
				changedSelection = false;
			}

			menuItems[selectedItem].Selected = true;

			// An item fires when A is released, not when it is pressed. The press arms
			// makingSelection, and the next frame without A runs SelectAction and sets inactive
			// again.
			if (gamePad.Buttons.A == ButtonState.Pressed)
			{
				if (!inactive && menuItems[selectedItem].Enabled)
				{
					makingSelection = true;
				}
			}
			else
			{
				inactive = false;
				if (makingSelection)
				{
					inactive = true;
					makingSelection = false;
					menuItems[selectedItem].SelectAction();
				}
			}
		}

		public void Draw(SpriteBatch batch)
		{
			batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

			DrawContinue(batch);

			batch.End();
		}

		/// <summary>
		/// Draw calls this between Begin and End, so overrides draw extra content in the same
		/// batch.
		/// </summary>
		public virtual void DrawContinue(SpriteBatch batch)
		{
			batch.DrawString(ModelSettings.Instance.StandardFont, menuTitle, position, Color.White, 0, Vector2.Zero, ModelSettings.Instance.Scale * titleScale, SpriteEffects.None, 0);

			foreach (MenuItem mi in menuItems)
			{
				mi.Draw(batch);
			}
		}
	}
}
