/*
 * Gives the straight-line distance from the host to the player, recomputed in EvaluateHostParams.
 * EvaluateDouble returns the last computed value, which is 0 before the first call. The iteration
 * index and named assignments leave it unchanged.
 */
using Microsoft.Xna.Framework;
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action.parameters
{
    public sealed class PlayerDistanceParam : IActionParam
    {
        private double hostPlayerDistance;

        public string EvaluateString()
        {
            throw new System.NotSupportedException();
        }

        public double EvaluateDouble()
        {
            return hostPlayerDistance;
        }

        public IActionParam EvaluateNamedParam(params NamedParamAssignment[] namedParamAssignments)
        {
            return this;
        }

        public void EvaluateHostParams(IActor host)
        {
            var p = host.Position;
            var playerP = ModelSettings.Instance.PlayerPosition;

            // E.g. a host at (0, 0) and a player at (3, 4) give 5.
            hostPlayerDistance = Vector2.Distance(p, playerP);
        }

        public void EvaluateIterationParams(int i)
        {
            
        }
    }
}
