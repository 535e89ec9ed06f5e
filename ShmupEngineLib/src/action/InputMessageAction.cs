/*
 * Shows a message that fades in, waits for a chosen player button, then fades out and completes.
 * Activate adds the message through the model adapter and records whether the button is already
 * held. Each RunAction first updates input state, then advances whichever phase is active:
 * fade-in, hold or fade-out.
 */
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.display;
using ShmupEngineLib.actor;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace ShmupEngineLib.action
{
    public sealed class InputMessageAction : AAction
    {
        /// <summary>
        /// Negative when StandardInterval is positive: the fade timers start here and count up
        /// toward zero.
        /// </summary>
        private readonly double maxFadeDuration = ModelSettings.Instance.StandardInterval * -60;

        private readonly Color TransparentWhite = new Color(1, 1, 1, 0);

        private IActionParam messageParam, inputParam;

        private DisplayMessage displayMessage;

        private IModelAdapter adapter;

        private string inputID;

        private bool inUse;

        private double fadeInDuration, fadeOutDuration;

        private bool waitForInputBegin = true;

        private bool waitForInputStop = true;

        private bool hasInputOccured;

        private bool inputTooEarly;

        public override bool IsAlive
        {
            get { return inUse; }
            set { }
        }

        public InputMessageAction()
        {
        }

        /// <summary>
        /// Unlike the other actions, inUse is set in Activate rather than here, so IsAlive stays
        /// false until activation.
        /// </summary>
        public void Initialize(IActionParam messageParam, IActionParam inputParam)
        {
            this.inputParam = inputParam;
            this.messageParam = messageParam;
        }

        public override void Activate(int i)
        {
            displayMessage = new DisplayMessage(messageParam.EvaluateString());
            ModelSettings.Instance.ModelAdapter.AddDisplayMessage(displayMessage);
            inputID = inputParam.EvaluateString();

            fadeInDuration = maxFadeDuration;
            // A positive fade-out timer means fade-out has not started; setting it to
            // maxFadeDuration starts it.
            fadeOutDuration = 1;

            // The action stays live until its fade-out ends.
            inUse = true;

            adapter = ModelSettings.Instance.ModelAdapter;

            // A button already held at activation is ignored until it is released once, so a press
            // carried over from before cannot dismiss this message.
            inputTooEarly = isInputOccuring();

            waitForInputBegin = true;
            waitForInputStop = true;
            hasInputOccured = false;
        }

        /// <summary>
        /// Maps the input id to gamepad buttons. The thumbstick id counts any of its four
        /// directions, and an unknown id throws NotSupportedException, including when called from
        /// Activate.
        /// </summary>
        private bool isInputOccuring()
        {
            switch(inputID)
            {
                case "A":
                    return adapter.IsPlayerButtonDown(Buttons.A);
                case "B":
                    return adapter.IsPlayerButtonDown(Buttons.B);
                case "X":
                    return adapter.IsPlayerButtonDown(Buttons.X);
                case "Y":
                    return adapter.IsPlayerButtonDown(Buttons.Y);
                case "RB":
                case "R1":
                    return adapter.IsPlayerButtonDown(Buttons.RightShoulder);
                case "RT":
                case "R2":
                    return adapter.IsPlayerButtonDown(Buttons.RightTrigger);
                case "LB":
                case "L1":
                    return adapter.IsPlayerButtonDown(Buttons.LeftShoulder);
                case "LT":
                case "L2":
                    return adapter.IsPlayerButtonDown(Buttons.LeftTrigger);
                case "LeftThumbstick":
                    return
                        adapter.IsPlayerButtonDown(Buttons.LeftThumbstickDown)
                        || adapter.IsPlayerButtonDown(Buttons.LeftThumbstickLeft)
                        || adapter.IsPlayerButtonDown(Buttons.LeftThumbstickRight)
                        || adapter.IsPlayerButtonDown(Buttons.LeftThumbstickUp);
                default:
                    throw new System.NotSupportedException();
            }            
        }

        public override ActionStatus RunAction(ref double elapsed)
        {
            if (inputTooEarly)
            {
                if (!isInputOccuring())
                {
                    inputTooEarly = false;
                }
            }
            else if (isInputOccuring())
            {
                hasInputOccured = true;
            }

            // Fade-in: the ratio goes from 1 to 0, so the colour moves from TransparentWhite to
            // White. Input seen here only arms fade-out, which starts after fade-in ends.
            if (fadeInDuration <= 0)
            {
                fadeInDuration += elapsed;
                displayMessage.Color = Color.Lerp(Color.White, TransparentWhite, (float)(fadeInDuration / maxFadeDuration));
                if (hasInputOccured)
                {
                    fadeOutDuration = maxFadeDuration;
                }
            }
            else if (fadeOutDuration <= 0)
            {
                // Fade-out reverses the lerp; e.g. with maxFadeDuration -1 and the timer at -0.25
                // the ratio is 0.25, mostly TransparentWhite.
                fadeOutDuration += elapsed;
                displayMessage.Color = Color.Lerp(TransparentWhite, Color.White, (float)(fadeOutDuration / maxFadeDuration));
                // Once the timer passes zero, the message is hidden and marked dead, and the time
                // past zero is returned as overflow.
                if (fadeOutDuration >= 0)
                {
                    displayMessage.Color = Color.Transparent;
                    displayMessage.IsAlive = false;
                    inUse = false;
                    return new ActionStatus(fadeOutDuration);
                }
            }
            else
            {
                // Hold phase: the message is fully shown until input arms the fade-out.
                displayMessage.Color = Color.White;
                if (hasInputOccured)
                {
                    fadeOutDuration = maxFadeDuration;
                }
            }
            return ActionStatus.INCOMPLETE;
        }
    }
}
