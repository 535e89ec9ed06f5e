/*
 * Each GetInstance returns a new, initialized KillAction; named assignments are ignored since it
 * takes no parameters.
 */
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action.template
{
    public sealed class KillActionTemplate : IActionTemplate
    {
        public AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
        {
            var action = new KillAction();
            action.Initialize();
            return action;
        }
    }
}
