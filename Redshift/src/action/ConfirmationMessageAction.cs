/*
 * Shows a message with an A-button prompt and holds a script step until the player presses and
 * releases A. The message fades in first and fades out afterwards. Initialize stores the message
 * parameter, Activate builds and registers the display message and resets all state, and RunAction
 * is then called each update with the elapsed time. Each call advances both a small input state
 * machine and a fade timer, and the step finishes only when the fade-out timer reaches zero.
 */
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action;
using Redshift.model.stage.hud;
using Microsoft.Xna.Framework;
using ShmupEngineLib.display;
using Microsoft.Xna.Framework.Input;
using Redshift.assets;

namespace Redshift.action
{
    public sealed class ConfirmationMessageAction : AAction
    {
        private IActionParam messageParam;
        private InputDisplayMessage displayMessage;
        private ShmupEngineLib.IModelAdapter adapter;
        private bool inUse;
        /// <summary>
        /// Reports inUse; values assigned from outside are discarded.
        /// </summary>
        public override bool IsAlive
        {
            get { return inUse; }
            set { }
        }
        private double fadeInDuration;
        private double fadeOutDuration;
        /// <summary>
        /// This is negative: both fade timers start here and count up toward zero by elapsed, so a
        /// fade lasts 40 standard intervals. If StandardInterval were 0.02, this would be -0.8.
        /// </summary>
        private readonly double maxFadeDuration = -40 * ShmupEngineLib.ModelSettings.Instance.StandardInterval;
        private readonly Color TransparentWhite = new Color(1, 1, 1, 0);
        private bool hasInputOccured;
        private bool inputTooEarly;
        private bool waitForInputBegin = true;
        private bool waitForInputStop = true;

        public ConfirmationMessageAction()
        {
        }

        public void Initialize(IActionParam messageParam)
        {
            this.messageParam = messageParam;
        }

        public override void Activate(int i)
        {
            // The message parameter is evaluated on every activation, so each run shows its
            // current text.
            displayMessage = new InputDisplayMessage(messageParam.EvaluateString(), SpriteID.BUTTON_A);
            ShmupEngineLib.ModelSettings.Instance.ModelAdapter.AddDisplayMessage(displayMessage);
            this.fadeInDuration = maxFadeDuration;
            // Any positive value marks the fade-out as not started; RunAction replaces it with
            // maxFadeDuration once input has occurred.
            this.fadeOutDuration = 1;
            inUse = false;
            adapter = ShmupEngineLib.ModelSettings.Instance.ModelAdapter;
            // If A is already held on activation, it must be released first, so a press still held
            // from earlier cannot confirm this prompt.
            inputTooEarly = adapter.IsPlayerButtonDown(Buttons.A);
            waitForInputBegin = true;
            waitForInputStop = true;
            hasInputOccured = false;
        }

        public override ActionStatus RunAction(ref double elapsed)
        {
            // Only one input stage advances per call: first release of an early hold, then a
            // press, then its release, which sets hasInputOccured.
            if (inputTooEarly)
            {
                if (!adapter.IsPlayerButtonDown(Buttons.A))
                {
                    inputTooEarly = false;
                }
            }
            else if (waitForInputBegin)
            {
                if (adapter.IsPlayerButtonDown(Buttons.A))
                {
                    waitForInputBegin = false;
                }
            }
            else if (waitForInputStop)
            {
                if (!adapter.IsPlayerButtonDown(Buttons.A))
                {
                    waitForInputStop = false;
                    hasInputOccured = true;
                }
            }
            if (fadeInDuration <= 0)
            {
                fadeInDuration += elapsed;
                // The ratio falls from 1 to 0 as the timer climbs, moving the colour from
                // TransparentWhite to White. With maxFadeDuration -0.8 and 0.2 elapsed, the ratio
                // is 0.75.
                displayMessage.Color = Color.Lerp(Color.White, TransparentWhite, (float)(fadeInDuration / maxFadeDuration));
                // Input during the fade-in queues the fade-out, which takes over once the fade-in
                // timer passes zero.
                if (hasInputOccured)
                {
                    fadeOutDuration = maxFadeDuration;
                }
            }
            else if (fadeOutDuration <= 0)
            {
                fadeOutDuration += elapsed;
                displayMessage.Color = Color.Lerp(TransparentWhite, Color.White, (float)(fadeOutDuration / maxFadeDuration));
                if (fadeOutDuration >= 0)
                {
                    displayMessage.Color = Color.Transparent;
                    displayMessage.IsAlive = false;
                    inUse = false;
                    // The overshoot past zero becomes the status value.
                    return new ActionStatus(fadeOutDuration);
                }
            }
            else
            {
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
