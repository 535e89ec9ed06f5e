/*
 * Abstract base for spread-fire templates. It holds the shared firing settings: volley count,
 * delay between volleys, bullet sprite, offset, initial speed and direction, bullets per volley,
 * spread angle, the action each bullet runs, and whether to aim. Subclasses add their own values
 * and build the matching action.
 */
using Redshift.assets;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action;
using ShmupEngineLib.action.template;

namespace Redshift.levelgen.actiongen.fire
{
    internal abstract class ASpreadTemplate : IActionTemplate
    {
        /// <summary>
        /// These fields are protected so subclasses can pass them straight into their action's
        /// Initialize.
        /// </summary>
        protected int fireCount;
        protected double fireDelay;
        protected SpriteID spriteID;
        protected float x;
        protected float y;
        protected float iVel;
        protected double iDir;
        protected int bulletsPerFire;
        protected double fireSpreadAngle;
        protected IActionTemplate bulletActionTemplate;
        protected bool aim;

        /// <summary>
        /// Total firing time; for example, 10 volleys 0.1 apart give 1.0.
        /// </summary>
        public double Duration
        {
            get { return fireDelay * fireCount; }
        }

        public ASpreadTemplate(int fireCount, double fireDelay, SpriteID spriteID, float x, float y, float iVel, double iDir, int bulletsPerFire, double fireSpreadAngle, IActionTemplate bulletActionTemplate, bool aim)
        {
            this.fireCount = fireCount;
            this.fireDelay = fireDelay;
            this.spriteID = spriteID;
            this.x = x;
            this.y = y;
            this.iVel = iVel;
            this.iDir = iDir;
            this.bulletsPerFire = bulletsPerFire;
            this.fireSpreadAngle = fireSpreadAngle;
            this.bulletActionTemplate = bulletActionTemplate;
            this.aim = aim;
        }

        public abstract AAction GetInstance(params NamedParamAssignment[] namedParamAssignments);
    }
}
