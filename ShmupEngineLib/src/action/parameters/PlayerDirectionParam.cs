/*
 * Gives the angle in degrees from the host to the player, computed in EvaluateHostParams, which
 * must run before EvaluateDouble.
 */
using Microsoft.Xna.Framework;
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action.parameters
{
    public sealed class PlayerDirectionParam : IActionParam
    {
        private double hostPlayerDir;

        public string EvaluateString()
        {
            throw new System.NotSupportedException();
        }

        public double EvaluateDouble()
        {
            return hostPlayerDir;
        }

        public IActionParam EvaluateNamedParam(params NamedParamAssignment[] namedParamAssignments)
        {
            return this;
        }

        public void EvaluateHostParams(IActor host)
        {
            var p = host.Position;
            var playerP = ModelSettings.Instance.PlayerPosition;

            // Atan2 takes dy then dx; e.g. the player at (10, 0) relative to the host gives 0, and
            // at (0, 10) gives 90.
            hostPlayerDir = MathHelper.ToDegrees((float) (System.Math.Atan2(playerP.Y - p.Y, playerP.X - p.X)));

            // Folds the angle into (-180, 180].
            if (hostPlayerDir > 180d)
            {
                hostPlayerDir -= 360d;
            }
            else if (hostPlayerDir <= -180)
            {
                hostPlayerDir += 360;
            }
        }

        public void EvaluateIterationParams(int i)
        {
        }
    }
}
