/*
 * Gives the horizontal part of the host's motion, captured when host parameters are evaluated. It
 * reads 0 until then.
 */
using System;
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action.parameters
{
    public sealed class VelocityXParam : IActionParam
    {
        /// <summary>
        /// Holds the last host's value. Named resolution returns this same object, so every action
        /// built from one template reads whatever the latest EvaluateHostParams set.
        /// </summary>
        private double hostVelocityX;
		#region IActionParam implementation
        public string EvaluateString()
        {
            throw new System.NotSupportedException();
        }

        public double EvaluateDouble()
        {
            return hostVelocityX;
        }

        public IActionParam EvaluateNamedParam(params NamedParamAssignment[] namedParamAssignments)
        {
            return this;
        }

        public void EvaluateHostParams(IActor host)
        {
            // Velocity is a scalar speed and the direction is in radians. For example, speed 10 at
            // direction pi gives -10.
            hostVelocityX = Math.Cos(host.Direction) * host.Velocity;
        }

        public void EvaluateIterationParams(int i)
        {
        }
		#endregion
    }
}
