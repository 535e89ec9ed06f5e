/*
 * Holds the fixed values for a hard-coded arc of fire and builds a fresh HardFireArcAction from
 * them on each GetInstance call.
 */
using Redshift.action;
using Redshift.assets;
using Redshift.model.stage;
using ShmupEngineLib;
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;

namespace Redshift.levelgen.actionpattern.fire
{
    class HardFireArcActionTemplate : IActionTemplate
    {
        private SpriteID spriteID;
        private IActionTemplate actionTemplate;

        protected float x;
        protected float y;
        private float velocity;
        /// <summary>
        /// direction and dDirection are whole degrees, which HardFireArcAction converts to radians.
        /// </summary>
        protected int direction;
        protected int dDirection;
        protected float dX;
        protected double dElapsed;
        protected int n;

        public HardFireArcActionTemplate(SpriteID spriteID, IActionTemplate actionTemplate, float x, float y, float velocity, int direction, int dDirection, float dX, double dElapsed, int n)
        {
            this.spriteID = spriteID;
            this.actionTemplate = actionTemplate;
            this.x = x;
            this.y = y;
            this.velocity = velocity;
            this.direction = direction;
            this.dDirection = dDirection;
            this.dX = dX;
            this.dElapsed = dElapsed;
            this.n = n;
        }

        /// <summary>
        /// A new action per call matters because HardFireArcAction changes its own direction,
        /// offset and count as it fires. Sharing one instance would carry one run's stepped values
        /// into the next.
        /// </summary>
        public AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
        {
            HardFireArcAction action = new HardFireArcAction();
            action.Initialize( spriteID, actionTemplate, x, y, velocity, direction, dDirection, dX, dElapsed, n );
            return action;
        }
    }
}
