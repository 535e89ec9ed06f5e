/*
 * Holds the fixed settings for a HardFireAction: sprite, inner action template, x/y offset,
 * velocity and an integer direction. Each GetInstance call creates and initializes a new action
 * from them.
 */
using Microsoft.Xna.Framework;
using Redshift.assets;
using Redshift.model.stage;
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;

namespace Redshift.levelgen.actionpattern.fire {
    class HardFireActionTemplate : IActionTemplate {

        private SpriteID spriteID;

        private IActionTemplate actionTemplate;

        protected float x, y;

        private float velocity;

        protected int direction;

        public HardFireActionTemplate(SpriteID spriteID, IActionTemplate actionTemplate,
        float x, float y, float velocity, int direction) {
            this.spriteID = spriteID;
            this.actionTemplate = actionTemplate;
            this.x = x;
            this.y = y;
            this.velocity = velocity;
            this.direction = direction;
        }

        /// <summary>
        /// Each call builds a separate action, so instances share no state; the inner template is
        /// handed over as a template, not as an instance.
        /// </summary>
        public AAction GetInstance(params NamedParamAssignment[] namedParamAssignments) {
            HardFireAction action =
                new HardFireAction();
            action.Initialize(
                spriteID, actionTemplate, x, y, velocity, direction   
            );

            return action;
        }
    }
}
