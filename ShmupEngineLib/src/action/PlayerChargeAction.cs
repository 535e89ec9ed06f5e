/*
 * Adds charge to the player through the model adapter in steady slices while a countdown runs. The
 * remaining amount is delivered on the tick the countdown reaches zero.
 */
using Microsoft.Xna.Framework;
using ShmupEngineLib.actor;
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action
{
    /**
     * Charges the player's power bar by some amount during some duration
     */
    public sealed class PlayerChargeAction : AAction
    {

        private IActionParam chargeAmountParam;
        private IActionParam durationParam;
        private double chargeAmount;
        private double chargeIncrement;
        private double duration;
        private bool inUse;
        
        public override bool IsAlive
        {
            get
            {
                return inUse;
            }
            set{}
        }
        
		public PlayerChargeAction ()
		{
            
		}
        
        public void Initialize(IActionParam chargeAmountParam, IActionParam durationParam)
        {
            this.chargeAmountParam = chargeAmountParam;
            this.durationParam = durationParam;
            inUse = true;
        }
		
        public override void Activate(int i)
        {
            chargeAmountParam.EvaluateHostParams(host);
            chargeAmountParam.EvaluateIterationParams(i);
            // The amount and duration are evaluated against the current host and iteration at
            // activation.
            chargeAmount = chargeAmountParam.EvaluateDouble();
            durationParam.EvaluateHostParams(host);
            durationParam.EvaluateIterationParams(i);
            duration = -durationParam.EvaluateDouble();
            // The increment is the charge given each standard interval over the whole duration.
            if (duration < 0) {
                chargeIncrement = chargeAmount / (-duration / ModelSettings.Instance.StandardInterval);    
            }
        }
		
		
		public override ActionStatus RunAction(ref double elapsed)
		{
            duration += elapsed;
            // The amount left after the slices goes out now, so the total charged equals the
            // evaluated amount. For example, amount 10, duration 5, interval 1 and ticks of 1 give
            // four slices of 2, then 2 on completion.
            if (duration >= 0) {
                ModelSettings.Instance.ModelAdapter.ChargePlayer(chargeAmount);
                inUse = false;
                return new ActionStatus(duration);
            }
            ModelSettings.Instance.ModelAdapter.ChargePlayer(chargeIncrement);
            // The amount left for completion shrinks by each slice given.
            chargeAmount -= chargeIncrement;
            return ActionStatus.INCOMPLETE;
		}
    }
}
