/*
 * Evaluates to left minus right, so order matters: 5 and 2 give 3.
 */
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action.parameters
{
    public sealed class SubtractParam : AArithmeticParam
    {
		public SubtractParam (IActionParam leftParameter, IActionParam rightParameter) : base(leftParameter, rightParameter)
		{
		}
        public override double EvaluateDouble()
        {
            return leftParameter.EvaluateDouble() - rightParameter.EvaluateDouble();
        }
    }
}
