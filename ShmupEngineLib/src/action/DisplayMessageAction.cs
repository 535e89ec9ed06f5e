/*
 * Shows a message through the model adapter while the remaining time counts up from minus the
 * duration to zero. The message fades in over its first 60 standard intervals, stays opaque, and
 * fades out over its last 60.
 */
using Microsoft.Xna.Framework;
using ShmupEngineLib.actor;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.display;


namespace ShmupEngineLib.action
{
    /**
     * Shows a message on screen for some duration, fading it in and out
     */
    public sealed class DisplayMessageAction : AAction
    {

        private IActionParam messageParam;
        private IActionParam durationParam;
        private DisplayMessage displayMessage;
        private double duration;
        private double fadeInInterval;
        /// <summary>
        /// A negative fade length of 60 standard intervals, read once when the action is
        /// constructed.
        /// </summary>
        private readonly double fadeDuration = ModelSettings.Instance.StandardInterval * -60;
        private readonly Color TransparentWhite = new Color(1, 1, 1, 0);

        
        /// <summary>
        /// True only while the countdown is below zero, so it is false before Activate and after
        /// completion.
        /// </summary>
        public override bool IsAlive
        {
            get
            {
                return duration < 0;
            }
            set{}
        }
        
		public DisplayMessageAction ()
		{
            
		}
        
        public void Initialize(IActionParam messageParam, IActionParam durationParam)
        {
            this.durationParam = durationParam;
            this.messageParam = messageParam;
        }
		
        /// <summary>
        /// Each activation registers a new DisplayMessage with the adapter. Only the duration
        /// parameter is evaluated against the host and iteration. For example, with interval 1 and
        /// duration 200, the countdown starts at -200 and fadeInInterval is -200 - (-60) = -140.
        /// </summary>
        public override void Activate(int i)
        {
            durationParam.EvaluateHostParams(host);
            durationParam.EvaluateIterationParams(i);
            duration = -durationParam.EvaluateDouble();
            fadeInInterval = duration - fadeDuration;
            displayMessage = new DisplayMessage(messageParam.EvaluateString());
            displayMessage.IsAlive = true;
            ModelSettings.Instance.ModelAdapter.AddDisplayMessage(displayMessage);
        }
		
		
		public override ActionStatus RunAction(ref double elapsed)
		{
            duration += elapsed;
            // On completion the message is made transparent and marked dead. The status carries
            // the time past zero as overflow for the next action.
            if (duration >= 0)
            {
                displayMessage.Color = Color.Transparent;
                displayMessage.IsAlive = false;
                return new ActionStatus(duration);
            }
            // Fade-in runs while the countdown is at or below fadeInInterval. With the numbers
            // above, the amount goes from (-200+140)/-60 = 1 (TransparentWhite) to 0 (White) at
            // -140. This branch is checked first, so it wins when a short duration makes the fade
            // ranges overlap.
            if (duration <= fadeInInterval)
            {
                displayMessage.Color = Color.Lerp(Color.White, this.TransparentWhite, (float) ((duration - fadeInInterval) / fadeDuration));
            }
            else if (duration >= fadeDuration)
            {
                displayMessage.Color = Color.Lerp(TransparentWhite, Color.White, (float) (duration / fadeDuration));
            }
            else
            {
                displayMessage.Color = Color.White;
            }
            return ActionStatus.INCOMPLETE;
		}
    }
}
