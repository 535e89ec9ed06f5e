/*
 * Builds a template that accelerates toward the bullet's velocity plus that velocity times a
 * random parameter times 0.5. The template's second argument is drawn from a new Random each time
 * a template is generated.
 */
using System;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;
using ShmupEngineLib.actor;

namespace Redshift.levelgen.actiongen.bullet
{
    class ShotgunActionTemplate : ACombinationActionTemplate
    {
        protected override IActionTemplate GenerateActionTemplate()
        {
            Random rand = new Random();

            return new AccelerateToActionTemplate(
                new AddParam(new VelocityParam(), new MultiplyParam(
                    new VelocityParam(), new MultiplyParam(new RandomParam(), new NumericParam(0.5)))),
                new NumericParam(rand.DoubleInRange(0.25, 0.75)));
        }
    }
}
