/*
 * Builds a new InputMessageAction from a message parameter and the input parameter.
 */
using ShmupEngineLib.actor;
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action.template
{
    public sealed class InputMessageActionTemplate : IActionTemplate
    {
        private readonly IActionParam message;
        private readonly IActionParam input;
        
        public InputMessageActionTemplate(IActionParam message, IActionParam input)
        {
            this.message = message;
            this.input = input;
        }
		#region IActionTemplate implementation
		/// <summary>
		/// Only the input parameter is resolved against the named assignments. The message
		/// parameter is passed as is and shared across instances.
		/// </summary>
		public AAction GetInstance (params NamedParamAssignment[] namedParamAssignments)
		{
            InputMessageAction result = new InputMessageAction();
            result.Initialize(message, input.EvaluateNamedParam(namedParamAssignments));
			return result;
		}
		#endregion
		
    }
}
