/*
 * Parameter whose value is the pass number last given to EvaluateIterationParams, such as the
 * index RepeatAction passes to Activate. It reads 0 until set.
 */
using System;
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action.parameters
{
    public sealed class IterationParam : IActionParam
    {
        private int iteration;
        #region IActionParam Members

        public string EvaluateString()
        {
            throw new NotSupportedException();
        }

        public double EvaluateDouble()
        {
            return iteration;
        }

        /// <summary>
        /// Returns the same instance, so every holder shares one stored iteration value.
        /// </summary>
        public IActionParam EvaluateNamedParam(params NamedParamAssignment[] namedParamAssignments)
        {
            return this;
        }

        public void EvaluateHostParams(IActor host)
        {
        }

        public void EvaluateIterationParams(int i)
        {
            iteration = i;
        }

        #endregion
    }
}
