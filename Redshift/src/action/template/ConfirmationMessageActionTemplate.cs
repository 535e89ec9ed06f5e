/*
 * Template that hands out a new ConfirmationMessageAction on each request, all sharing the one
 * message parameter given at construction.
 */
using ShmupEngineLib.action.template;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action;

namespace Redshift.action.template
{
    public sealed class ConfirmationMessageActionTemplate : IActionTemplate
    {
        private readonly IActionParam message;

        public ConfirmationMessageActionTemplate(IActionParam message)
        {
            this.message = message;
        }

        public AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
        {
            ConfirmationMessageAction action = new ConfirmationMessageAction();
            action.Initialize(message);
            return action;
        }
    }
}
