/*
 * Arithmetic parameter that divides the left operand by the right in double arithmetic, so a zero
 * divisor gives infinity or NaN instead of throwing.
 */
namespace ShmupEngineLib.action.parameters
{
    public sealed class DivideParam : AArithmeticParam
    {
        public DivideParam(IActionParam leftParameter, IActionParam rightParameter)
            : base(leftParameter, rightParameter)
        {
        }

        public override double EvaluateDouble()
        {
            return leftParameter.EvaluateDouble() / rightParameter.EvaluateDouble();
        }
    }
}
