/*
 * Turns an inputMsg call into an InputMessageActionTemplate. Both arguments are parsed as string
 * parameters.
 */
using ShmupEngineLib.actor;
using ShmupEngineLib.action.template;
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action.parsing
{
    /**
     * Grammar: inputMsg("Text to be displayed", "input that must be pressed")
     */
    public sealed class InputMessageParser : ITemplateParser 
    {
		#region ITemplateParser implementation
		public string ActionID {
			get {
				return "inputMsg";
			}
		}
		
		/// <summary>
		/// vars[0] is the message text and vars[1] the input. Fewer than two entries throws
		/// IndexOutOfRangeException.
		/// </summary>
		public IActionTemplate Parse (ActionTemplateParser parser, params string[] vars)
		{
			IActionParam msgParam = ActionParamParser.Instance.GetStringFromText(vars[0]);
			IActionParam inputParam = ActionParamParser.Instance.GetStringFromText(vars[1]);
			return new InputMessageActionTemplate(msgParam, inputParam);
		}
		#endregion
		
    }
}
