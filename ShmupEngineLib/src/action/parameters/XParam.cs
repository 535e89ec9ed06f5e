/*
 * Gives the host's X position as captured in EvaluateHostParams. EvaluateDouble returns 0 until
 * that runs, string evaluation throws, and iteration and named substitution change nothing.
 */
using Microsoft.Xna.Framework;
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action.parameters
{
    public sealed class XParam : IActionParam
    {
        private double hostX;

        public string EvaluateString()
        {
            throw new System.NotSupportedException();
        }

        public double EvaluateDouble()
        {
            return hostX;
        }

        public IActionParam EvaluateNamedParam(params NamedParamAssignment[] namedParamAssignments)
        {
            return this;
        }

        public void EvaluateHostParams(IActor host)
        {
            hostX = host.Position.X;
        }

        public void EvaluateIterationParams(int i)
        {
            
        }
    }
}
