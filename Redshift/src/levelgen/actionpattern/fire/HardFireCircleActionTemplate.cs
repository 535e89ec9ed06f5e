using Redshift.assets;
using Redshift.levelgen.actionpattern.fire;
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;

namespace Redshift.levelgen.actionpattern.fire
{
    /// <summary>
    /// Template for <code>HardFireCircleAction</code>
    /// </summary>
    internal class HardFireCircleActionTemplate : IActionTemplate
    {
        #region Constructors
        /// <summary>
        /// All settings are fixed at construction and copied into every action this template
        /// produces.
        /// </summary>
        public HardFireCircleActionTemplate(SpriteID spriteID, IActionTemplate actionTemplate, float x, float y, float velocity, int direction, int numBullets, double fireDelay, bool fireClockwise)
        {
            this.spriteID = spriteID;
            this.actionTemplate = actionTemplate;
            this.x = x;
            this.y = y;
            this.velocity = velocity;
            this.direction = direction;
            this.numBullets = numBullets;
            this.fireDelay = fireDelay;
            this.fireClockwise = fireClockwise;
        }
        #endregion

        #region Attributes

        /// <summary>
        /// The sprite to use when firing bullets.
        /// </summary>
        private SpriteID spriteID;

        /// <summary>
        /// The action template that bullets created by the action template should inherit.
        /// </summary>
        private IActionTemplate actionTemplate;

        /// <summary>
        /// The x coordinate of the canonical location of this circle.
        /// </summary>
        protected float x;

        /// <summary>
        /// The y coordinate of the canonical location of this circle.
        /// </summary>
        protected float y;

        /// <summary>
        /// The initial speed of bullets fired by this circle.
        /// </summary>
        private float velocity;

        /// <summary>
        /// Fallback firing direction. If the bullet can not detect a player, fire in this direction. Radians.
        /// </summary>
        protected int direction;

        /// <summary>
        /// The number of bullets to initialize and return upon an action call.
        /// </summary>
        protected int numBullets;

        /// <summary>
        /// Delay between bullet fire.
        /// </summary>
        protected double fireDelay;

        /// <summary>
        /// Whether to fire clockwise or counter clockwise.
        /// </summary>
        protected bool fireClockwise;
        #endregion

        #region Public
        /// <inheritdoc />
        public AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
        {
            // A new action per call, so the actions' running state is never shared. The named
            // parameters are ignored.
            HardFireCircleAction action = new HardFireCircleAction();
            action.Initialize(
                spriteID,
                actionTemplate,
                x,
                y,
                velocity,
                direction,
                numBullets,
                fireDelay,
                fireClockwise);

            return action;
        }
        #endregion
    }
}
