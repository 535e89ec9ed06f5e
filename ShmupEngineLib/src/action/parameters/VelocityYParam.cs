/*
 * Supplies an action parameter equal to the host's vertical velocity component, cached by
 * EvaluateHostParams for later EvaluateDouble calls; string evaluation is unsupported.
 */
using System;
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action.parameters
{
    /// <summary>
    ///  Parameter evaluates to an actor's vertical velocity
    /// </summary>
    public sealed class VelocityYParam : IActionParam
    {
        double hostVelocityY;

        public string EvaluateString() { throw new NotSupportedException(); }
        public double EvaluateDouble() { return hostVelocityY; }

        public IActionParam EvaluateNamedParam(params NamedParamAssignment[] namedParamAssignments) { return this; }
        /// <summary>
        /// The direction is in radians, so a velocity of 200 at pi/2 gives sin = 1, times 200 =
        /// 200.
        /// </summary>
        public void EvaluateHostParams(IActor host) { hostVelocityY = Math.Sin(host.Direction) * host.Velocity; }
        public void EvaluateIterationParams(int i) { }
    }
}
