/*
 * Gives the host's Y position as captured by the latest EvaluateHostParams call. It reads 0 before
 * any call.
 */
using System;
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action.parameters
{
    public sealed class YParam : IActionParam
    {
        private double hostY;
		#region IActionParam implementation
        public string EvaluateString()
        {
            throw new System.NotSupportedException();
        }

        public double EvaluateDouble()
        {
            return hostY;
        }

        /// <summary>
        /// The same instance is shared by all actions resolved from a template, so the cached Y
        /// belongs to the last host evaluated.
        /// </summary>
        public IActionParam EvaluateNamedParam(params NamedParamAssignment[] namedParamAssignments)
        {
            return this;
        }

        public void EvaluateHostParams(IActor host)
        {
            hostY = host.Position.Y;
        }

        public void EvaluateIterationParams(int i)
        {
        }
		#endregion
		
    }
}
