/*
 * Spread template that produces LashSpreadAction, adding dDir, dVel and an aim offset to the base
 * firing settings.
 */
using Redshift.assets;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;
using Redshift.levelgen.actionpattern.fire;
using ShmupEngineLib.action;

namespace Redshift.levelgen.actiongen.fire
{
    internal class LashSpreadTemplate : ASpreadTemplate
    {
        private double dDir;
        private float dVel;
        private double aimOffset;
        
        /// <summary>
        /// The caller chooses whether to aim; the aim offset stays 0.
        /// </summary>
        public LashSpreadTemplate(int fireCount, double fireDelay, SpriteID spriteID, float x, float y, float iVel, double iDir, int bulletsPerFire, double fireSpreadAngle, IActionTemplate bulletActionTemplate, bool aim, double dDir, float dVel)
            : base(fireCount, fireDelay, spriteID, x, y, iVel, iDir, bulletsPerFire, fireSpreadAngle, bulletActionTemplate, aim)
        {
            this.dDir = dDir;
            this.dVel = dVel;
            this.aimOffset = 0;
        }

        /// <summary>
        /// This form always aims and uses the given aimOffset.
        /// </summary>
        public LashSpreadTemplate(int fireCount, double fireDelay, SpriteID spriteID, float x, float y, float iVel, double iDir, int bulletsPerFire, double fireSpreadAngle, IActionTemplate bulletActionTemplate, double aimOffset, double dDir, float dVel) :
            base(fireCount, fireDelay, spriteID, x, y, iVel, iDir, bulletsPerFire, fireSpreadAngle, bulletActionTemplate, true)
        {
            this.dDir = dDir;
            this.dVel = dVel;
            this.aimOffset = aimOffset;
        }

        /// <summary>
        /// Every stored setting, including aim, aimOffset, dDir and dVel, goes to a new action on
        /// each call.
        /// </summary>
        public override AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
        {
            LashSpreadAction action = new LashSpreadAction();
            action.Initialize(fireCount, fireDelay, spriteID, x, y, iVel, iDir, bulletsPerFire, fireSpreadAngle, bulletActionTemplate, aim, aimOffset, dDir, dVel);
            return action;
        }
    }
}
