/*
 * Holds the parameters of a fire command and turns them into a FireAction on request. The
 * constructor only stores the parameter objects and the parser. Every GetInstance call then yields
 * a new FireAction initialized with the same shared parameter objects.
 */
using ShmupEngineLib.action.template;
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;

namespace Redshift.action.template
{
    public sealed class FireActionTemplate : IActionTemplate
    {
        private IActionParam spriteIDParam;
        private IActionParam actionParam;
        private IActionParam xParam;
        private IActionParam yParam;
        private IActionParam velocityParam;
        private IActionParam directionParam;
        /// <summary>
        /// Kept so that each FireAction receives the parser along with its parameters.
        /// </summary>
        private ActionTemplateParser parser;

        public FireActionTemplate(ActionTemplateParser parser, IActionParam spriteIDParam, IActionParam actionParam,
            IActionParam xParam, IActionParam yParam, IActionParam velocityParam, IActionParam directionParam)
        {
            this.spriteIDParam = spriteIDParam;
            this.actionParam = actionParam;
            this.xParam = xParam;
            this.yParam = yParam;
            this.velocityParam = velocityParam;
            this.directionParam = directionParam;
            this.parser = parser;
        }

        /// <summary>
        /// A fresh action per call means actions running at the same time do not share FireAction's
        /// own state.
        /// </summary>
        public AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
        {
            FireAction fireAction = new FireAction();
            fireAction.Initialize(parser, spriteIDParam, actionParam, xParam, yParam, velocityParam, directionParam);
            return fireAction;
        }
    }
}
