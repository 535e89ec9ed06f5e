/*
 * Parameter that yields a new random number in [0, 1) each time it is evaluated. It ignores host,
 * iteration and named parameters, and it has no string form.
 */
using System;
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action.parameters
{
    public sealed class RandomParam : IActionParam
    {
        #region IActionParam Members

        public string EvaluateString()
        {
            throw new NotSupportedException();
        }

        #region Fields
        /// <summary>
        /// One static generator serves all instances, so every RandomParam draws from the same
        /// sequence.
        /// </summary>
        private static readonly Random random = new Random();
        #endregion

        public double EvaluateDouble()
        {
            return random.NextDouble();
        }

        public IActionParam EvaluateNamedParam(params NamedParamAssignment[] namedParamAssignments)
        {
            return this;
        }

        public void EvaluateHostParams(IActor host) { }

        public void EvaluateIterationParams(int i) { }

        #endregion

    }
}
