/*
 * Draws a ten-digit score in the bottom-right corner with one digit sprite per place and a label
 * above it. The constructor lays the digits out right to left from the screen's right edge, less
 * the given padding. UpdateScore switches each place to the sprite of its current digit and dims
 * the leading zeros. Draw does not begin a batch, so the caller's sprite batch must already be
 * begun.
 */
namespace Redshift.model.stage.hud {

    using System;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using ShmupEngineLib;
    using ShmupEngineLib.pooling;

    using Redshift.assets;

    public sealed class ScoreDisplay {

        // The offset of the score display from the right and bottom of the screen
        private const int digitsLeftOffset = 0, digitsVertOffset = 15;

        // The offset in between each digit in the score
        private const float digitOffsetModifier = 10f;

        // The number of digits displayed
        private const int digits = 10;

        // Additional scaling for the label's size
        private const float labelScale = 0.9f;

        // The score label
        private DisplayObject scoreLabel;

        // The digits of the score
        private DisplayObject[] scoreNumbers;

        // Color for digits indicating a null digit
        private readonly Color nullDigitColor = Color.Lerp(Color.Transparent, Color.White, 0.2f);

        // The "normal" score color
        private readonly Color normalColor = Color.Lerp(Color.Transparent, Color.White, 0.35f);

        public ScoreDisplay(int rightPadding, int bottomPadding) {

            float modelScale = ModelSettings.Instance.Scale;
            // Digits are drawn at half the model scale, so the spacing is half of the zero
            // sprite's width plus the modifier.
            float digitOffset = (digitOffsetModifier + SpriteManager.Instance.GetSpriteSize(SpriteID.N_0).Width) * modelScale * 0.5f;

            Vector2 digitsInitialPosition = new Vector2(ModelSettings.Instance.ScreenBounds.Right - rightPadding - (digitsLeftOffset + 0.5f * SpriteManager.Instance.GetSpriteSize(SpriteID.N_0).Width) * modelScale, ModelSettings.Instance.ScreenBounds.Bottom - bottomPadding - SpriteManager.Instance.GetSpriteSize(SpriteID.UI_SCORE).Height * labelScale * modelScale);

            scoreNumbers = new DisplayObject[digits];
            for(int i = 0; i < digits; ++i) {
                // Index i is the 10^i place, so index 0 is rightmost and each higher place sits
                // one digitOffset further left.
                scoreNumbers[i] = new DisplayObject(new Vector2(digitsInitialPosition.X - i * digitOffset, digitsInitialPosition.Y), nullDigitColor);
                // Passes 0 the same way UpdateScore passes each digit value, so every place starts
                // as the zero digit in the dim colour.
                SpriteManager.Instance.SetDrawData(0, scoreNumbers[i]);
                scoreNumbers[i].Scale = modelScale * 0.5f;
            }

            // Right-aligns the label to the same padding and raises it above the digits by its
            // height plus digitsVertOffset, all scaled by labelScale.
            Vector2 numberLabelPosition = new Vector2(ModelSettings.Instance.ScreenBounds.Right - rightPadding - SpriteManager.Instance.GetSpriteSize(SpriteID.UI_SCORE).Width * modelScale * labelScale, digitsInitialPosition.Y - (digitsVertOffset + SpriteManager.Instance.GetSpriteSize(SpriteID.UI_SCORE).Height) * modelScale * labelScale);

            scoreLabel = new DisplayObject(numberLabelPosition, normalColor);
            SpriteManager.Instance.SetDrawData(SpriteID.UI_SCORE, scoreLabel);
            scoreLabel.Scale *= labelScale;
        }

        public void UpdateScore(long score) {

            Color digitColor = nullDigitColor;

            // From the highest place down, the colour switches to normal at the first nonzero
            // digit and stays normal. For 305, places 9 to 3 are dim zeros, then 3, 0 and 5 are
            // all normal, so inner zeros are not dimmed. Scores of 10^10 or more show only their
            // low ten digits.
            for(int i = digits - 1; i >= 0; --i) {
                int n = (int)(Math.Floor(score / Math.Pow(10, i)) % digits);
                if(n > 0) {
                    digitColor = normalColor;
                }

                scoreNumbers[i].Color = digitColor;
                SpriteManager.Instance.SetDrawData(n, scoreNumbers[i]);

            }

        }

        public void Draw(SpriteBatch batch) {
            scoreLabel.Draw(batch);
            foreach(DisplayObject d in scoreNumbers) {
                d.Draw(batch);
            }
        }

    }

}
