/*
 * Evaluates to left raised to right through Math.Pow. For example, 2 and 3 give 8; a negative base
 * with a fractional exponent gives NaN.
 */
using System;
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action.parameters
{
    public sealed class PowerParam : AArithmeticParam
    {
		public PowerParam (IActionParam leftParameter, IActionParam rightParameter) : base(leftParameter, rightParameter)
		{
			
		}
        public override double EvaluateDouble()
        {
            return Math.Pow(leftParameter.EvaluateDouble(), rightParameter.EvaluateDouble());
        }
    }
}
