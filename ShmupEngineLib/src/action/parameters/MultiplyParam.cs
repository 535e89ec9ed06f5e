/*
 * Evaluates to the product of its two operands. Both are evaluated on every EvaluateDouble call;
 * nothing is cached here.
 */
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action.parameters
{
    public sealed class MultiplyParam : AArithmeticParam
    {
		public MultiplyParam (IActionParam leftParameter, IActionParam rightParameter) : base(leftParameter, rightParameter)
		{
			
		}
        public override double EvaluateDouble()
        {
            return leftParameter.EvaluateDouble() * rightParameter.EvaluateDouble();
        }
    }
}
