/*
 * Generates a random two-step speed change for a bullet. The result is a sequence of two
 * AccelerateTo templates whose targets are the bullet's velocity times a random factor.
 */
using System;
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;

namespace Redshift.levelgen.actiongen.bullet
{
    class DecelerateActionTemplate : ACombinationActionTemplate
    {
        protected override IActionTemplate GenerateActionTemplate()
        {
            Random rand = new Random();
            // absoluteDec is drawn between 1.75 and 2.0.
            double absoluteDec = Extensions.WeighedDoubleInRange( rand, 1.75, 2.0 );
            AccelerateToActionTemplate accel = new AccelerateToActionTemplate( new MultiplyParam( new VelocityParam(),
                                                                                                  new NumericParam( absoluteDec ) ),
                                                                             new NumericParam( 0 ) );

            // The 0.75–1.0 draw is divided by absoluteDec. With absoluteDec 2.0 and a draw of 0.8
            // the factor is 0.4, and 0.4 × 2.0 = 0.8.
            double absoluteReacc = Extensions.DoubleInRange( rand, 0.75, 1.0 ) / absoluteDec;
            AccelerateToActionTemplate reacc = new AccelerateToActionTemplate( new MultiplyParam( new VelocityParam(),
                                                                                                  new NumericParam( absoluteReacc ) ),
                                                                               new NumericParam( Extensions.DoubleInRange( rand, 0.65, 1.0 ) ) );

            IActionTemplate[] accelReacc = new IActionTemplate[2] { accel, reacc };

            return new ActionSequenceTemplate( accelReacc );
        }
    }
}
