/*
 * Arithmetic parameter whose value is the sum of its two operand parameters, evaluated left then
 * right on every call.
 */
namespace ShmupEngineLib.action.parameters
{
    public sealed class AddParam : AArithmeticParam
    {
        public AddParam(IActionParam leftParameter, IActionParam rightParameter)
            : base(leftParameter, rightParameter)
        {
        }

        public override double EvaluateDouble()
        {
            return leftParameter.EvaluateDouble() + rightParameter.EvaluateDouble();
        }
    }
}
