using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ShmupEngineLib;

namespace Redshift.model.menu
{
    /// <summary>
    /// A menu for selecting the stage.
    /// </summary>
    class StageSelectMenu
    {
        /// <summary>
        /// the first stage that the player can begin at
        /// </summary>
        private const int minStage = 1;
        /// <summary>
        /// The number of seconds to wait between the instant we began scrolling the digit until we scroll the digit again.
        /// </summary>
        private const double beginScrollDelay = 0.75;
        /// <summary>
        /// The number of seconds to wait between the moment we NEED to scroll the digit until we scroll the digit again.
        /// </summary>
        private const double continueScrollDelay = 0.25;
        /// <summary>
        /// the scaling for the "select section" header.
        /// </summary>
        private const float titleScale = 1.5f;
        /// <summary>
        /// the scaling for the informational messages below the digits.
        /// </summary>
        private const float notesScale = 1.25f;
        /// <summary>
        /// the current selected stage
        /// </summary>
        private int selectedStage;
        /// <summary>
        /// the highest stage the player has beaten.
        /// </summary>
        private readonly int maxStage;
        /// <summary>
        /// the digit this menu is currently editing/scrolling 
        /// </summary>
        public int currentDigit;
        /// <summary>
        /// the number of digits that can be edited: the number of digits of the highest stage
        /// the player has beaten.
        /// </summary>
        private readonly int maxDigit;
        /// <summary>
        /// Time since last digit scroll.
        /// </summary>
        private double scrollDelay;
        /// <summary>
        /// true iff the menu is currently scrolling the active digit.
        /// </summary>
        private bool scrolling;
        /// <summary>
        /// true iff we recently changed the digit. This is a flag would is set when
        /// the user presses left/right.
        /// </summary>
        private bool switchedDigit;
        /// <summary>
        /// true iff the user has canceled stage selection and this menu is performing an exit animation.
        /// </summary>
        private bool exiting;
        /// <summary>
        /// true iff the user has selected the stage and is preparing to commence the stage.
        /// </summary>
        private bool confirming;

        /// <summary>
        /// the position of this menu; its UpperLeft.
        /// </summary>
        private Vector2 position;

        public StageSelectMenu()
        {
            selectedStage = SaveData.Instance.LastSelectedStage;
            maxStage = SaveData.Instance.HighestStage;
            // maxDigit is the digit count of the highest stage, e.g. 42 gives 2 editable digits.
            maxDigit = maxStage.ToString().Length;
            position = new Vector2(520 * ModelSettings.Instance.Scale, 420 * ModelSettings.Instance.Scale);
        }

        /// <summary>
        /// Draws this select stage menu.
        /// </summary>
        /// <param name="batch"></param>
        public void Draw(SpriteBatch batch)
        {
            batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            Vector2 drawPos = position;
            batch.DrawString(ModelSettings.Instance.StandardFont, "Select stage", drawPos, Color.White, 0, Vector2.Zero, ModelSettings.Instance.Scale * titleScale, SpriteEffects.None, 0);
            drawPos.X += 60 * ModelSettings.Instance.Scale;
            drawPos.Y += 40 * ModelSettings.Instance.Scale;
            string str = selectedStage.ToString();
            // Always draws three digit slots; each pass builds a three-char string holding only
            // digit i so the highlighted digit can use its own colour, and missing high digits
            // show as 0.
            for (int i = 0; i < 3; i++)
            {
                Color clr;
                if (i == currentDigit)
                {
                    clr = Color.White;
                }
                else
                {
                    clr = new Color(0.55f, 0.55f, 0.55f, 0.85f);
                }
                char[] dr = { ' ', ' ', ' ' };
                if (i < str.Length)
                {
                    // Digit i counts from the right: for "42", i=0 puts '2' in the last slot and
                    // i=1 puts '4' in the middle.
                    dr[2 - i] = str[str.Length - 1 - i];
                }
                else
                {
                    dr[2 - i] = '0';
                }
                batch.DrawString(ModelSettings.Instance.StandardFont, new string(dr), drawPos, clr, 0, Vector2.Zero, ModelSettings.Instance.Scale * 1.35f, SpriteEffects.None, 0);
            }
            drawPos.X -= 60 * ModelSettings.Instance.Scale;
            // The note lines start 200 units left of the header, after first undoing the 60-unit
            // digit indent.
            drawPos.X -= 200 * ModelSettings.Instance.Scale;
            drawPos.Y += 40 * ModelSettings.Instance.Scale;
            float offset = 25 * ModelSettings.Instance.Scale;

            batch.DrawString(ModelSettings.Instance.StandardFont, "You can start at any stage you've beaten before.", drawPos, Color.Lerp(Color.White, Color.Transparent, 0.25f), 0, Vector2.Zero, ModelSettings.Instance.Scale * notesScale, SpriteEffects.None, 0);
            drawPos.Y += offset;
            batch.DrawString(ModelSettings.Instance.StandardFont, "If you're up for a challenge, you can start at", drawPos, Color.Lerp(Color.White, Color.Transparent, 0.25f), 0, Vector2.Zero, ModelSettings.Instance.Scale * notesScale, SpriteEffects.None, 0);
            drawPos.Y += offset;
            batch.DrawString(ModelSettings.Instance.StandardFont, "any level up to 300 by default!", drawPos, Color.Lerp(Color.White, Color.Transparent, 0.25f), 0, Vector2.Zero, ModelSettings.Instance.Scale * notesScale, SpriteEffects.None, 0);
            batch.End();
        }

        /// <summary>
        /// Updates this stage selection menu.
        /// </summary>
        /// <param name="elapsed"></param>
        /// <param name="gamePad"></param>
        public void Update(double elapsed, GamePadState gamePad)
        {
            // Handle external events initiating exiting this menu
            if ((gamePad.Buttons.B == ButtonState.Pressed || gamePad.Buttons.Back == ButtonState.Pressed)
                && !switchedDigit && !scrolling)
            {
                exiting = true;
            }

            // Handle animation for exiting this menu
            else if (exiting)
            {
                SaveData.Instance.LastSelectedStage = selectedStage;
                GameState.Instance.ShowMainMenu();
            }

            // Handle external events initiating stage selection confirmation
            else if ((gamePad.Buttons.A == ButtonState.Pressed || gamePad.Buttons.Start == ButtonState.Pressed)
                && !switchedDigit && !scrolling)
            {
                confirming = true;
            }

            // Handle animation for beginning stage selection
            else if (confirming)
            {
                SaveData.Instance.LastSelectedStage = selectedStage;
                GameState.Instance.InitStage();
                GameState.Instance.StartStage(selectedStage);
            }

            // Handle scrolling digit left
            if (gamePad.DPad.Left == ButtonState.Pressed || (gamePad.ThumbSticks.Left.X < -0.5f &&
                gamePad.ThumbSticks.Left.Y < 0.25f && gamePad.ThumbSticks.Left.Y > -0.25f))
            {
                if (!switchedDigit)
                {
                    // Left raises currentDigit because digit 0 is the rightmost; it wraps within
                    // the maxDigit editable digits.
                    currentDigit++;
                    if (currentDigit > maxDigit - 1)
                    {
                        currentDigit = 0;
                    }
                    switchedDigit = true;
                    // Returning here skips vertical scrolling on the frame the digit changed.
                    return;
                }
            }

            // Handle scrolling digit right
            else if (gamePad.DPad.Right == ButtonState.Pressed || (gamePad.ThumbSticks.Left.X > 0.5f &&
                gamePad.ThumbSticks.Left.Y < 0.25f && gamePad.ThumbSticks.Left.Y > -0.25f))
            {
                if (!switchedDigit)
                {
                    currentDigit--;
                    if (currentDigit < 0)
                    {
                        currentDigit = maxDigit - 1;
                    }
                    switchedDigit = true;
                    return;
                }
            }

            // Handle no scrolling at all
            else
            {
                // switchedDigit is cleared only when no horizontal input is held, so one press
                // moves one digit.
                switchedDigit = false;
            }

            // Handle scrolling digit up
            if (gamePad.DPad.Up == ButtonState.Pressed || (gamePad.ThumbSticks.Left.Y > 0.5f &&
                gamePad.ThumbSticks.Left.X < 0.25f && gamePad.ThumbSticks.Left.X > -0.25f))
            {
                scrollDelay -= elapsed;
                if (scrollDelay <= 0)
                {
                    // Adds 10^currentDigit, e.g. digit 1 adds 10; going past maxStage wraps to
                    // minStage rather than clamping.
                    selectedStage += (int)Math.Pow(10, currentDigit);
                    if (selectedStage > maxStage)
                    {
                        selectedStage = minStage;
                    }
                    // The first repeat waits 0.75 s, later repeats 0.25 s, so holding the stick
                    // scrolls faster after a pause.
                    scrollDelay = scrolling ? continueScrollDelay : beginScrollDelay;
                    scrolling = true;
                }
            }

            // Handle scrolling digit down
            else if (gamePad.DPad.Down == ButtonState.Pressed || (gamePad.ThumbSticks.Left.Y < -0.5f &&
                gamePad.ThumbSticks.Left.X < 0.25f && gamePad.ThumbSticks.Left.X > -0.25f))
            {
                scrollDelay -= elapsed;
                if (scrollDelay <= 0)
                {
                    // Going below minStage wraps round to maxStage.
                    selectedStage -= (int)Math.Pow(10, currentDigit);
                    if (selectedStage < minStage)
                    {
                        selectedStage = maxStage;
                    }
                    scrollDelay = scrolling ? continueScrollDelay : beginScrollDelay;
                    scrolling = true;
                }
            }

            // No scrolling for the digit
            else
            {
                scrolling = false;
                // Zero makes the next press act on its first frame.
                scrollDelay = 0;
            }
        }
    }
}
