/*
 * Base for binary arithmetic parameters: subclasses compute EvaluateDouble from the left and right
 * children, and host and iteration evaluation are passed to both children first.
 */
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action.parameters
{
    public abstract class AArithmeticParam : IActionParam
    {
        protected IActionParam leftParameter;

        protected IActionParam rightParameter;

        public abstract double EvaluateDouble();

        public AArithmeticParam(IActionParam leftParameter, IActionParam rightParameter)
        {
            this.leftParameter = leftParameter;
            this.rightParameter = rightParameter;
        }

        /// <summary>
        /// Arithmetic results are numeric only.
        /// </summary>
        public string EvaluateString()
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Replaces each child with its substitute and returns this same object, so the
        /// substitution stays in this instance and in anything else that holds it.
        /// </summary>
        public IActionParam EvaluateNamedParam(params NamedParamAssignment[] namedParamAssignments)
        {
            leftParameter = leftParameter.EvaluateNamedParam(namedParamAssignments);
            rightParameter = rightParameter.EvaluateNamedParam(namedParamAssignments);
            return this;
        }

        public void EvaluateHostParams(IActor host)
        {
            leftParameter.EvaluateHostParams(host);
            rightParameter.EvaluateHostParams(host);
        }

        public void EvaluateIterationParams(int i)
        {
            leftParameter.EvaluateIterationParams(i);
            rightParameter.EvaluateIterationParams(i);
        }
    }
}
