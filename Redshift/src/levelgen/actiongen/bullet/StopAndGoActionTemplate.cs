/*
 * Builds a randomized stop-and-go bullet motion as one sequence: slow almost to a halt, wait, then
 * accelerate back past the starting speed.
 */
using System;
using ShmupEngineLib.action.template;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action;

namespace Redshift.levelgen.actiongen.bullet
{
    internal class StopAndGoActionTemplate : ACombinationActionTemplate
    {
        private WaitActionTemplate wait;

        /// <summary>
        /// Null until the first GetInstance triggers GenerateActionTemplate.
        /// </summary>
        public WaitActionTemplate DelayActionTemplate
        {
            get { return wait; }
        }

        protected override IActionTemplate GenerateActionTemplate()
        {
            Random rnd = new Random();
            // The slow-down target is 2.5 to 5 percent of the current velocity, reached over 0.5
            // to 1.
            double slowDownVel = rnd.DoubleInRange(0.025, 0.05);
            AccelerateToActionTemplate slowDown = new AccelerateToActionTemplate(
                new MultiplyParam(new VelocityParam(), new NumericParam(slowDownVel)), new NumericParam(rnd.DoubleInRange(0.5, 1)));

            wait = new WaitActionTemplate(new NumericParam(rnd.DoubleInRange(0.5, 0.75)));

            double speedUpVel = rnd.DoubleInRange(1, 1.25);
            // Dividing by slowDownVel undoes the slow-down. With 0.04 and 1.2 the multiplier is
            // 30, and 0.04 × 30 gives 1.2 times the speed before slowing.
            AccelerateToActionTemplate speedUp = new AccelerateToActionTemplate(
                new MultiplyParam(new VelocityParam(), new NumericParam(speedUpVel / slowDownVel)), new NumericParam(rnd.DoubleInRange(0.25, 0.3)));

            return new ActionSequenceTemplate(slowDown, wait, speedUp);
        }
    }
}
