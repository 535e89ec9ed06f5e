/*
 * Holds fixed text that is rewritten once at construction; numeric evaluation throws and the other
 * evaluation steps do nothing.
 */
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action.parameters
{
    public sealed class StringParam : IActionParam
    {
        private string evaluatedString;

        public StringParam(string text)
        {
            // Rewrites '|' as a line break, '<' as a comma and braces as parentheses; e.g.
            // "a|b<{c}" becomes "a", a newline, then "b,(c)".
            evaluatedString = text.Replace('|', '\n').Replace('<', ',').Replace('{', '(').Replace('}', ')');
        }

        public string EvaluateString()
        {
            return evaluatedString;
        }

        public double EvaluateDouble()
        {
            throw new System.NotSupportedException();
        }

        public IActionParam EvaluateNamedParam(params NamedParamAssignment[] namedParamAssignments)
        {
            return this;
        }

        public void EvaluateHostParams(IActor host)
        {
        }

        public void EvaluateIterationParams(int i)
        {
        }
    }
}
