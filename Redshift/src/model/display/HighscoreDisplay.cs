/*
 * Draws the high-score table as centred rows of name, zero-padded score and stage, reading the
 * scores from the SaveData singleton on every draw. The constructor measures a sample row once to
 * centre the block and to fix the width of one space, which serves as the column unit. Draw steps
 * down the table one line height at a time. Each row draws its leading zeros in a faded colour
 * beneath the score text, which is padded with spaces to the same width.
 */
namespace Redshift.model.display {

    using System;
    using System.Text;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using ShmupEngineLib;

    public class HighscoreDisplay {

        // Scale for text size
        private const float textScale = 1.35f;

        // Constants
        private const int scoreDigits = 10;

        // The position of the uppermost highscore
        private readonly Vector2 basePosition;

        // The width of a single space character
        private readonly float spaceWidth;

        // The color used to fade out colored digits of the score
        private readonly Color fadeColor = new Color(0.6f, 0.6f, 0.6f, 0.9f);

        public HighscoreDisplay() {

            // Mirrors one row: ten characters of name, ten spaces, ten score digits, ten spaces
            // and the stage label, so the measured width approximates a full row for centring.
            StringBuilder sample = new StringBuilder();
            sample.Append("tencharstr");
            sample.Append("          ");
            sample.Append("0123456789");
            sample.Append("          ");
            sample.Append("Stage X   ");

            float width = ModelSettings.Instance.StandardFont.MeasureString(sample).X * textScale * ModelSettings.Instance.Scale;
            // Block height is the height of the tall-glyph sample, which covers ascenders and
            // descenders, times 1.1, times the number of stored scores.
            float height = ModelSettings.Instance.StandardFont.MeasureString("!Ygjy*pq,.").Y * 1.1f * textScale * ModelSettings.Instance.Scale * SaveData.Instance.HighScores.Length;
            
            basePosition = new Vector2((ModelSettings.Instance.ScreenBounds.Width - width) / 2, (ModelSettings.Instance.ScreenBounds.Height - height) / 2);
            spaceWidth = ModelSettings.Instance.StandardFont.MeasureString(" ").X * textScale * ModelSettings.Instance.Scale;

        }

        public void Draw(SpriteBatch batch) {

            batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            Vector2 basePositionTemp = basePosition;

            float lineHeight = ModelSettings.Instance.StandardFont.MeasureString("!Ygjy*pq,.").Y * 1.2f * textScale * ModelSettings.Instance.Scale;

            foreach(ScoreData s in SaveData.Instance.HighScores) {

                DrawHighscore(batch, s, basePositionTemp);
                basePositionTemp.Y += lineHeight;

            }

            batch.End();

        }

        private void DrawHighscore(SpriteBatch batch, ScoreData score, Vector2 position) {

            // Draw name
            batch.DrawString(ModelSettings.Instance.StandardFont, score.Name.Truncate(19), position, Color.White, 0f, Vector2.Zero, ModelSettings.Instance.Scale * textScale, SpriteEffects.None, 0f);

            // Columns are 20 space widths apart, and the name is cut to 19 characters so it stays
            // inside its column.
            position.X += spaceWidth * 20;

            StringBuilder fadedZeroes = new StringBuilder();
            StringBuilder truncatedScore = new StringBuilder();

            // For a score of 4200, places 9 down to 4 give digit 0 and the score is below
            // 10^(i+1), so six faded zeros and six spaces are added. At place 3 the digit is 4, so
            // "4200" is appended and the loop stops. A score of 0 yields ten zeros and no number.
            for(int i = scoreDigits - 1; i >= 0; --i) {
                // Scores of ten digits or more are never padded, since they have digits above this
                // place.
                int n = (int)(Math.Floor(score.Score / Math.Pow(10, i)) % scoreDigits);
                if(n > 0 || score.Score >= Math.Pow(10, i + 1)) {
                    truncatedScore.Append(score.Score);
                    break;
                } else {
                    fadedZeroes.Append("0");
                    truncatedScore.Append(" ");
                }

            }

            // Both strings start at the same position, so the faded zeros occupy the positions of
            // the leading spaces in the score string.
            batch.DrawString(ModelSettings.Instance.StandardFont, fadedZeroes.ToString(), position, fadeColor, 0f, Vector2.Zero, ModelSettings.Instance.Scale * textScale, SpriteEffects.None, 0f);
            batch.DrawString(ModelSettings.Instance.StandardFont, truncatedScore.ToString(), position, Color.White, 0f, Vector2.Zero, ModelSettings.Instance.Scale * textScale, SpriteEffects.None, 0f);

            position.X += spaceWidth * 20;

            batch.DrawString(ModelSettings.Instance.StandardFont, "Stage " + score.Stage, position, Color.White, 0f, Vector2.Zero, ModelSettings.Instance.Scale * textScale, SpriteEffects.None, 0f);

        }

    }

}
