/*
 * A constant numeric parameter. Host and iteration evaluation do nothing, and named-parameter
 * resolution returns the same object, so templates can share it.
 */
using System;
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action.parameters
{
    public sealed class NumericParam: IActionParam
    {
		private double number;
		
		public NumericParam (double number)
		{
			this.number = number;
		}
		
		
		#region IActionParam implementation
		/// <summary>
		/// Convert.ToString formats with the current culture, so 1.5 may print as "1,5".
		/// </summary>
		public string EvaluateString ()
		{
			return Convert.ToString(number);
		}
		
		public double EvaluateDouble ()
		{
			return number;
		}
		
		public IActionParam EvaluateNamedParam (params NamedParamAssignment[] namedParamAssignments)
		{
			return this;
		}
		
		public void EvaluateHostParams (IActor host)
		{
		}

        public void EvaluateIterationParams(int i)
        {
        }
		#endregion
    }
}
