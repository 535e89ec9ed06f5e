/*
 * Placeholder for a parameter supplied by name. Every evaluation method throws
 * NotSupportedException, so it must be replaced through EvaluateNamedParam before any evaluation.
 */
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action.parameters
{
    public class NamedParam : IActionParam
    {
        /// <summary>
        /// The name of the parameter.
        /// </summary>
        private string name;

        /// <summary>
        /// The name of the parameter.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        public NamedParam(string name)
        {
            this.name = name;
        }

        public string EvaluateString()
        {
            throw new System.NotSupportedException();
        }

        public double EvaluateDouble()
        {
            throw new System.NotSupportedException();
        }

        public void EvaluateHostParams(IActor host)
        {
            throw new System.NotSupportedException();
        }

        public void EvaluateIterationParams(int i)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Returns the Param of the first assignment whose Name equals this name under a
        /// case-sensitive ordinal comparison. When none matches, it returns this placeholder
        /// unchanged, which then throws later if evaluated.
        /// </summary>
        public IActionParam EvaluateNamedParam(params NamedParamAssignment[] namedParamAssignments)
        {
            foreach (var param in namedParamAssignments)
            {
                if (param.Name.Equals(name))
                {
                    return param.Param;
                }
            }
            return this;
        }
    }
}
