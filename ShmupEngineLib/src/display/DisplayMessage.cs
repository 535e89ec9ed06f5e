/*
 * Word-wraps a message to fit a share of the stage width, sizes a background box around the
 * wrapped lines, centres the box on screen, and draws box and text with a SpriteBatch. All layout
 * happens in the constructor. Before Draw, one of the SetDrawData overloads must supply the
 * background texture, and the color must be set, since Draw uses the stored color for both box and
 * text. Update never reports death, and IsAlive starts false and changes only through its setter.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ShmupEngineLib.action;
using ShmupEngineLib.pooling;

namespace ShmupEngineLib.display
{
    public class DisplayMessage : IDrawableObject, IGameObject
    {
        #region Fields
        protected const float textScale = 1.3f;
        protected const float padding = 25f;

        protected LinkedList<string> messageWords;
        protected String[] messageLines;
        protected Texture2D spritesheet;
        protected Rectangle bgSourceRect;
        protected Vector2 bgPosition;
        protected Vector2 msgPosition;
        protected float bgScale;
        protected Color color;
        /// <summary>
        /// The wrap limit is 70% of the stage width minus 50 scaled units. Field initializers run
        /// before the constructor body, so these values are ready when wrapping starts.
        /// </summary>
        protected readonly float maxWidth = ModelSettings.Instance.StageBounds.Width * 0.7f - 50f * ModelSettings.Instance.Scale;
        protected readonly float scaledPadding = padding * ModelSettings.Instance.Scale;
        protected SpriteFont messageFont = ModelSettings.Instance.StandardFont;
        /// <summary>
        /// Line height is a sample string's measured height times 1.2, scaled like the drawn text,
        /// so every line gets the same spacing.
        /// </summary>
        protected readonly float scaledLineSpacing = ModelSettings.Instance.StandardFont.MeasureString("!Ygjy*pq,.").Y * 1.2f * ModelSettings.Instance.Scale * textScale;
        #endregion

        public DisplayMessage(string message)
        {
            StringBuilder textBuilder = new StringBuilder();

            // Widths add up word by word, without counting spaces. When the running width reaches
            // maxWidth, a newline goes before the word and the width restarts at that word. With
            // maxWidth 100 and words of width 40, 40 and 30, the third word brings the total to
            // 110 and starts line two.
            string[] words = message.Split(' ');
            float lineWidth = 0;
            for(int i = 0; i < words.Length;++i)
            {
                string word = words[i];

                string[] word_parts = word.Split('\n');
                // For a word holding line breaks, its first piece stays on the current line
                // subject to the wrap test. Each later piece starts a new line, and the line width
                // becomes that piece's width.
                if (word_parts.Length > 1)
                {
                    lineWidth += (messageFont.MeasureScaledWidth(word_parts[0]) * textScale);
                    if (lineWidth >= maxWidth)
                        textBuilder.Append('\n');

                    textBuilder.Append(word_parts[0]);

                    lineWidth = (messageFont.MeasureScaledWidth(word_parts[0]) * textScale);
                    for (int j = 1; j < word_parts.Length; ++j)
                    {
                        textBuilder.Append('\n');
                        textBuilder.Append(word_parts[j]);
                        textBuilder.Append(' ');

                        lineWidth = (messageFont.MeasureScaledWidth(word_parts[j]) * textScale);
                    }
                }
                else
                {
                    lineWidth += (messageFont.MeasureScaledWidth(word) * textScale);
                    if (lineWidth >= maxWidth)
                    {
                        textBuilder.Append('\n');
                        lineWidth = (messageFont.MeasureScaledWidth(word) * textScale);
                    }

                    textBuilder.Append(word);
                    textBuilder.Append(' ');
                }
            }

            messageLines = textBuilder.ToString().Split('\n');
            
            //Create custom display box: width==longest line width, height==number_of_lines*height_each
            float bg_width = 0;
            // Box width is the widest trimmed line plus padding on both sides. Height is padding
            // on both sides plus one line spacing per line, so three lines with padding 25 and
            // spacing 30 give 50 + 90 = 140.
            float bg_height = scaledPadding * 2;
            foreach(string line in messageLines)
            {
                bg_width = Math.Max(bg_width, (messageFont.MeasureScaledWidth(line.Trim()) * textScale) + scaledPadding * 2);
                bg_height += scaledLineSpacing;
            }

            bgSourceRect = new Rectangle(0, 0, (int)Math.Floor(bg_width), (int)Math.Floor(bg_height));
            // Centred on the screen bounds, not on the stage bounds used for wrapping.
            bgPosition = new Vector2(
                (ModelSettings.Instance.ScreenBounds.Width - bg_width) * 0.5f,
                (ModelSettings.Instance.ScreenBounds.Height - bg_height) * 0.5f);

            msgPosition = bgPosition + new Vector2(scaledPadding, scaledPadding);
        }

        #region IDrawableObject Members

        /// <summary>
        /// Sets the drawing data for an object.
        /// </summary>
        /// <param name="spritesheet">The spritesheet containing the object's images.</param>
        /// <param name="sourceRect">A rectangle corresponding to the object's model image on the given spritesheet.</param>
        public void SetDrawData(Texture2D spritesheet, Rectangle sourceRect)
        {
            this.spritesheet = spritesheet;
            // Replaces the box size computed in the constructor with the sprite's own rectangle,
            // so the drawn box no longer follows the text size.
            this.bgSourceRect = sourceRect;
            this.bgScale = ModelSettings.Instance.Scale;
        }

        /// <summary>
        /// Creates a plain translucent background texture for the message box.
        /// </summary>
        /// <param name="device">The graphics device used to create the texture.</param>
        public void SetDrawData(GraphicsDevice device)
        {
            // The texture is sized from bgSourceRect, which holds the computed box unless the
            // other overload has replaced it.
            this.spritesheet = new Texture2D(device, this.bgSourceRect.Width, this.bgSourceRect.Height);

            Color[] colors = new Color[this.bgSourceRect.Width * this.bgSourceRect.Height];
            Color bgColor = new Color(20,20,20,175);
            for (int i = 0; i < colors.Length; ++i)
                colors[i] = bgColor;

            this.spritesheet.SetData(colors);
            // The texture already has the box's size, so it is drawn unscaled.
            this.bgScale = 1f;
        }

        /// <summary>
        /// Sets the color with which to draw the object.
        /// </summary>
        public Color Color
        {
            set { this.color = value; }
        }

        /// <summary>
        /// Sets the scale with which to draw the object.
        /// </summary>
        public float Scale
        {
            // The value is ignored. Text scale comes from ModelSettings and textScale, and box
            // scale from SetDrawData.
            set { }
        }

        /// <summary>
        /// Draws an object.
        /// </summary>
        /// <param name="batch">A SpriteBatch to use for drawing.</param>
        public virtual void Draw(SpriteBatch batch)
        {
            // Each text line after the box is drawn untrimmed at msgPosition, moved down by
            // scaledLineSpacing per line.
            batch.Draw(spritesheet, bgPosition, bgSourceRect, color, 0.0f, Vector2.Zero, bgScale, SpriteEffects.None, 0f);

            Vector2 offset = Vector2.Zero;
            for (int i = 0; i < messageLines.Length;++i )
            {
                batch.DrawString(
                    messageFont,
                    messageLines[i],
                    msgPosition + offset,
                    color,
                    0f,
                    Vector2.Zero,
                    ModelSettings.Instance.Scale * textScale,
                    SpriteEffects.None,
                    0f);

                offset.Y += scaledLineSpacing;
            }
        }

        #endregion

        #region IGameObject
        protected bool inUse;
        public bool IsAlive
        {
            get { return inUse; }
            set { inUse = value; }
        }

        public double Update(ref double elapsed)
        {
            return 0; // -1 means object is dead, >-1 means time of death, 0 for immortality
        }
        #endregion
    }
}
