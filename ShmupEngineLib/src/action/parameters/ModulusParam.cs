/*
 * Evaluates to the floating-point remainder of left by right. C# % takes the sign of the left
 * value, so -7 % 3 gives -1.
 */
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action.parameters
{
    public sealed class ModulusParam : AArithmeticParam
    {
		
		public ModulusParam (IActionParam leftParameter, IActionParam rightParameter) : base(leftParameter, rightParameter)
		{
			
		}
        public override double EvaluateDouble()
        {
            return leftParameter.EvaluateDouble() % rightParameter.EvaluateDouble();
        }
    }
}
