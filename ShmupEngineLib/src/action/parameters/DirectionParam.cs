/*
 * Supplies an action parameter equal to the host actor's direction in degrees, cached by
 * EvaluateHostParams and returned by later EvaluateDouble calls; named and iteration evaluation
 * leave it unchanged.
 */
using System;
using ShmupEngineLib.actor;
using Microsoft.Xna.Framework;

namespace ShmupEngineLib.action.parameters
{
    /// <summary>
    ///  Returns the host's direction as a double
    /// </summary>
    public sealed class DirectionParam : IActionParam
    {
        double hostDirection;

        public string EvaluateString() { throw new NotSupportedException(); }
        public double EvaluateDouble() { return hostDirection; }

        public IActionParam EvaluateNamedParam(params NamedParamAssignment[] namedParamAssignments) { return this; }
        /// <summary>
        /// The host's direction is in radians, so pi/2 is stored as 90.
        /// </summary>
        public void EvaluateHostParams(IActor host) { hostDirection = MathHelper.ToDegrees(host.Direction); }
        public void EvaluateIterationParams(int i) { }
    }
}
