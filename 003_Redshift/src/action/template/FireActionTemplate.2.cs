using Redshift.action;
using Redshift.actor;
using ShmupEngineLib;
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.template;

namespace Redshift.action.template
{
    /// <summary>
    /// Builds its FireAction once and hands out that same object from every GetInstance call.
    /// </summary>
    public sealed class FireActionTemplate : IActionTemplate
    {
        private FireAction fireAction;

        /// <summary>
        /// Arguments are cast by position; the order must match FireAction.Initialize, which is
        /// parser, sprite, action, x, y, velocity, direction.
        /// </summary>
        public FireActionTemplate( params object[] args )
        {
            this.fireAction = new FireAction();
            this.fireAction.Initialize( (ActionTemplateParser)args[0], (IActionParam)args[1], (IActionParam)args[2], (IActionParam)args[3],
                    (IActionParam)args[4], (IActionParam)args[5], (IActionParam)args[6] );
        }

        public AAction GetInstance( params NamedParamAssignment[] namedParamAssignments )
        {
            return fireAction;
        }
    }
}
