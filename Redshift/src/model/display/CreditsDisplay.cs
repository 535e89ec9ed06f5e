/*
 * Builds a fixed credits text once, measures it with the shared standard font so it can be centred
 * in the screen's safe area, and draws the whole block with a single string draw per frame. The
 * constructor reads font, scale and safe area from ModelSettings, so the stored position reflects
 * those values as they were at construction. Draw opens and closes its own sprite batch around the
 * one draw call.
 */
using System;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ShmupEngineLib;

namespace Redshift.model.display
{
    /// <summary>
    /// Displays credits text over menu background.
    /// </summary>
    public class CreditsDisplay
    {
        #region Constants

        /// <summary>
        /// Our own scale factor for the text.
        /// </summary>
        private const float textScale = 1.35f;
        #endregion

        #region Attributes

        /// <summary>
        /// Base position to display text from, in window coordinates.
        /// </summary>
        private readonly Vector2 basePosition;

        /// <summary>
        /// How wide are spaces in the font?
        /// </summary>
        private readonly float spaceWidth;

        /// <summary>
        /// The text to display as credits.
        /// </summary>
        private readonly string displayText;
        #endregion

        /// <summary>
        /// Construct.
        /// </summary>
        public CreditsDisplay()
        {
            // Entries under each heading are indented by appending a ten-space prefix before each
            // line's text, so indentation is part of the string and is included in the measured
            // width.
            StringBuilder builder = new StringBuilder();
            // 85 chars wide
            builder.AppendLine("Music:");
            builder.AppendLine();
            builder.Append("          ");
            builder.AppendLine("Sam Ostrander");
            builder.Append("          ");
            builder.AppendLine("composer.example");
            builder.AppendLine();
            builder.Append("          ");
            builder.AppendLine("Main menu: Coreshift");
            builder.Append("          ");
            builder.AppendLine("Stages: Space Scenery, Liftoff (Sytrus Missions),");
            builder.Append("          ");
            builder.AppendLine("        Night Sky, Approaching Midnight,");
            builder.Append("          ");
            builder.AppendLine("        Northern Rain, Sky Aura");
            builder.Append("          ");
            builder.AppendLine("Boss fights: Light Aura, The Savior, Chrono Aura,");
            builder.Append("          ");
            builder.AppendLine("             Water Aura, Fire Aura");
            builder.AppendLine();
            builder.AppendLine("Graphics and programming:");
            builder.AppendLine();
            builder.Append("          ");
            builder.AppendLine("Alex Marlowe");
            builder.Append("          ");
            builder.AppendLine("www.developer.example");
            builder.AppendLine();
            builder.AppendLine("Sound effects made with:");
            builder.AppendLine();
            builder.Append("          ");
            builder.AppendLine("sfxr by ToneSmith");
            builder.Append("          ");
            builder.AppendLine("www.tonesmith.example/project_sfxr");
            builder.AppendLine();
            builder.AppendLine("This font (White Rabbit):");
            builder.AppendLine();
            builder.Append("          ");
            builder.AppendLine("Jordan Pike");
            builder.Append("          ");
            builder.AppendLine("www.fontwright.example");
            // TrimEnd removes the newline left by the final AppendLine, so no blank trailing line
            // is drawn or counted below.
            this.displayText = builder.ToString().TrimEnd();

            // Counts newline characters, which is one fewer than the number of text lines; for
            // example "a\nb\nc" gives 2, and the height below uses this count.
            int numLines = 0;
            foreach (char c in this.displayText)
            {
                if (c == '\n')
                    ++numLines;
            }

            // The width of a multi-line measurement is that of its widest line, scaled by both the
            // credits text scale and the global scale, so it matches how Draw scales the text.
            float width = ModelSettings.Instance.StandardFont.MeasureString(builder).X * textScale * ModelSettings.Instance.Scale;
            // The sample string mixes tall and descending glyphs to get a full line height, padded
            // by 10% and multiplied by the line count to approximate the block's height.
            float height = ModelSettings.Instance.StandardFont.MeasureString("!Ygjy*pq,.").Y * 1.1f * textScale * ModelSettings.Instance.Scale * numLines;
            // Centres the block in the safe area; for example, a safe area starting at 0 and 1000
            // wide with text 600 wide gives X = 200.
            this.basePosition = new Vector2(
                ModelSettings.Instance.SafeAreaBounds.Left + (ModelSettings.Instance.SafeAreaBounds.Width - width) / 2,
                ModelSettings.Instance.SafeAreaBounds.Top + (ModelSettings.Instance.SafeAreaBounds.Height - height) / 2
                );

            this.spaceWidth = ModelSettings.Instance.StandardFont.MeasureString(" ").X * textScale * ModelSettings.Instance.Scale;

            // After centring, the block is pushed down by 50 unscaled pixels, so it sits below the
            // true centre of the safe area.
            this.basePosition.Y += 50 * ModelSettings.Instance.Scale;
        }

        /// <summary>
        /// Draw the credits.
        /// </summary>
        public void Draw(SpriteBatch batch)
        {
            batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            Vector2 curPos = this.basePosition;

            // The draw scale is the global scale times textScale, the same product used when
            // measuring, so the drawn block fills the area computed in the constructor.
            batch.DrawString(ModelSettings.Instance.StandardFont, displayText, curPos, Color.White, 0f, Vector2.Zero, ModelSettings.Instance.Scale * textScale, SpriteEffects.None, 0);
            batch.End();
        }
    }
}
