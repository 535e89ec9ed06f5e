using System;
using Redshift.assets;
using Redshift.levelgen.actionpattern.fire;
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;

namespace Redshift.levelgen.actiongen.fire
{
    /// <summary>
    /// Template allowing creation of <code>SpraySpreadAction</code>.
    /// </summary>
    /// 
    /// <inheritdoc/>
    internal class SpraySpreadTemplate : ASpreadTemplate
    {
        /// <summary>
        /// Instantiate with required action fields.
        /// </summary>
        /// 
        /// <param name="fireCount">Numer of times to fire</param>
        /// <param name="fireDelay">The delay between each fire</param>
        /// <param name="spriteID">The sprite to use for the projectile</param>
        /// <param name="x">The initial value of the x parameter for new actions created by this template</param>
        /// <param name="y">The initial value of the y parameter for new actions created by this template</param>
        /// <param name="iVel">The value of the velocity parameter for new actions created from this template</param>
        /// <param name="iDir">The default angle to fire at</param>
        /// <param name="bulletsPerFire">The number of bullets to fire each time</param>
        /// <param name="fireSpreadAngle">Whether the number of bullets spread over the range or range.</param>
        /// <param name="aim">Whether each fire should be directed at the player</param>
        /// <param name="dDirRnd">The max variance to apply to initial direction</param>
        public SpraySpreadTemplate(
            int fireCount,
            double fireDelay,
            SpriteID spriteID,
            float x,
            float y,
            float iVel,
            double iDir,
            int bulletsPerFire,
            double fireSpreadAngle,
            IActionTemplate bulletActionTemplate,
            Boolean aim,
            double dDirRnd)
            : base(
            fireCount,
            fireDelay,
            spriteID,
            x,
            y,
            iVel,
            iDir,
            bulletsPerFire,
            fireSpreadAngle,
            bulletActionTemplate,
            aim)
        {
            // The only field this subclass adds to the base spread settings.
            this.dDirRnd = dDirRnd;
        }

        /// <remarks>
        /// Unlike more general templates, this assumes that every spray action should have the same vector fields.
        /// </remarks>
        /// <inheritdoc />
        public override AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
        {
            // The named parameters are ignored. Every action gets the same stored values,
            // including dDirRnd.
            SpraySpreadAction s = new SpraySpreadAction();

            s.Initialize(
                fireCount,
                fireDelay,
                spriteID,
                x,
                y,
                iVel,
                iDir,
                bulletsPerFire,
                fireSpreadAngle,
                bulletActionTemplate,
                aim,
                dDirRnd);

            return s;
        }

        /// <summary>
        /// The max variance to apply to a spray bullet's intial fire direction.
        /// </summary>
        private double dDirRnd;
    }
}
