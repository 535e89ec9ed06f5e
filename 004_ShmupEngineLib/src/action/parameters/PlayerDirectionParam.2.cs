using Microsoft.Xna.Framework;
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action.parameters
{
    /// <summary>
    /// Caches the angle from the host to the player, in degrees. EvaluateHostParams must run before
    /// EvaluateDouble or the value will be stale or zero.
    /// </summary>
    public sealed class PlayerDirectionParam : IActionParam
    {
        private double hostPlayerDirection;
		#region IActionParam implementation
        public string EvaluateString()
        {
            throw new System.NotSupportedException();
        }

        public double EvaluateDouble()
        {
            return hostPlayerDirection;
        }

        public IActionParam EvaluateNamedParam(params NamedParamAssignment[] namedParamAssignments)
        {
            return this;
        }

        public void EvaluateHostParams(IActor host)
        {
            // Reads the player position from the shared settings at the moment of evaluation, not
            // at the moment of use.
            hostPlayerDirection = ( MathHelper.ToDegrees( host.Position.AngleTo( ModelSettings.Instance.PlayerPosition) ));
        }

        public void EvaluateIterationParams(int i)
        {
        }
		#endregion
		
    }
}
