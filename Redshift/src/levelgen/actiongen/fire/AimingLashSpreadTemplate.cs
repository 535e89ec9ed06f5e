/*
 * Spread template that produces AimingLashSpreadAction, adding dVel to the base firing settings.
 */
using Redshift.assets;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;
using Redshift.levelgen.actionpattern.fire;
using ShmupEngineLib.action;

namespace Redshift.levelgen.actiongen.fire
{
    internal class AimingLashSpreadTemplate : ASpreadTemplate
    {
        /// <summary>
        /// Passed unchanged to every action this template creates.
        /// </summary>
        private float dVel;

        /// <summary>
        /// Short form that fixes the initial direction at 0 and turns aiming off.
        /// </summary>
        public AimingLashSpreadTemplate(int fireCount, double fireDelay, SpriteID spriteID, float x, float y, float iVel, int bulletsPerFire, double fireSpreadAngle, IActionTemplate bulletActionTemplate, float dVel)
            : base(fireCount, fireDelay, spriteID, x, y, iVel, 0, bulletsPerFire, fireSpreadAngle, bulletActionTemplate, false)
        {
            this.dVel = dVel;
        }

        /// <summary>
        /// Full form; the integer direction and spread angle widen to double for the base class.
        /// </summary>
        public AimingLashSpreadTemplate(int fireCount, double fireDelay, SpriteID spriteID, float x, float y, float iVel, int iDir, int bulletsPerFire, int fireSpreadAngle, IActionTemplate bulletActionTemplate, bool aim, float dVel) :
            base(fireCount, fireDelay, spriteID, x, y, iVel, iDir, bulletsPerFire, fireSpreadAngle, bulletActionTemplate, aim)
        {
            this.dVel = dVel;
        }

        /// <summary>
        /// Each call builds a new action and initializes it from the stored settings and dVel.
        /// </summary>
        public override AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
        {
            AimingLashSpreadAction action = new AimingLashSpreadAction();
            action.Initialize(fireCount, fireDelay, spriteID, x, y, iVel, bulletsPerFire, fireSpreadAngle, bulletActionTemplate, dVel);
            return action;
        }
    }
}
