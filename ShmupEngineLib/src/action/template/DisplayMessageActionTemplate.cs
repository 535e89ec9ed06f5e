/*
 * Builds a new DisplayMessageAction from a message parameter and a duration parameter.
 */
using ShmupEngineLib.actor;
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action.template
{
    public sealed class DisplayMessageActionTemplate : IActionTemplate
    {
        private readonly IActionParam message;
        private readonly IActionParam duration;
		public DisplayMessageActionTemplate (IActionParam message, IActionParam duration)
		{
			this.message = message;
			this.duration = duration;
		}
		
		/// <summary>
		/// Only the duration is resolved against the named assignments. The message parameter is
		/// handed over unchanged and shared by every instance.
		/// </summary>
		public AAction GetInstance (params NamedParamAssignment[] namedParamAssignments)
		{
            DisplayMessageAction result = new DisplayMessageAction();
            result.Initialize(message, duration.EvaluateNamedParam(namedParamAssignments));
			return result;
		}
		
    }
}
