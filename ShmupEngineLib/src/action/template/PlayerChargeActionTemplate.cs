/*
 * Builds a new PlayerChargeAction for each request.
 */
using ShmupEngineLib.actor;
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action.template
{
    /**
     * Charges the player's power bar by some amount during some duration
     */
    public sealed class PlayerChargeActionTemplate : IActionTemplate
    {
		private readonly IActionParam chargeAmt;
		private readonly IActionParam duration;
		public PlayerChargeActionTemplate (IActionParam chargeAmt, IActionParam duration)
		{
			this.chargeAmt = chargeAmt;
			this.duration = duration;
		}
		
		/// <summary>
		/// Both the amount and the duration are resolved against the same named assignments before
		/// the action is initialized.
		/// </summary>
		public AAction GetInstance (params NamedParamAssignment[] namedParamAssignments)
		{
			PlayerChargeAction result = new PlayerChargeAction();
            result.Initialize(chargeAmt.EvaluateNamedParam(namedParamAssignments),
                              duration.EvaluateNamedParam(namedParamAssignments));
			return result;
		}
		
    }
}
