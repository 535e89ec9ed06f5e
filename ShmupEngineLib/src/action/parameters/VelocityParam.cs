/*
 * Parameter that reports the host's velocity as captured by the last EvaluateHostParams call. The
 * value is a snapshot and reads 0 until a host has been evaluated.
 */
using System;
using ShmupEngineLib.actor;

namespace ShmupEngineLib.action.parameters
{
    public sealed class VelocityParam : IActionParam
    {
        #region Fields
        private double hostVelocity;
        #endregion

        #region IActionParam Members

        public string EvaluateString()
        {
            throw new NotSupportedException();
        }

        public double EvaluateDouble()
        {
            return hostVelocity;
        }

        public IActionParam EvaluateNamedParam(params NamedParamAssignment[] namedParamAssignments)
        {
            return this;
        }

        /// <summary>
        /// A null host throws NullReferenceException here.
        /// </summary>
        public void EvaluateHostParams(IActor host)
        {
            hostVelocity = host.Velocity;
        }

        public void EvaluateIterationParams(int i) { }

        #endregion

    }
}
