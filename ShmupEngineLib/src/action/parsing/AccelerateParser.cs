/*
 * Turns an accelerateTo call into an AccelerateToActionTemplate. Both arguments are parsed as
 * numeric parameters.
 */
using ShmupEngineLib.actor;
using ShmupEngineLib.action.template;
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action.parsing
{
    /**
     * Grammar: accelerateTo([target ship speed], [duration])
     */
    public sealed class AccelerateParser : ITemplateParser
    {
		#region ITemplateParser implementation

		public string ActionID {
			get {
				return "accelerateTo";
			}
		}

		/// <summary>
		/// vars[0] is the target speed and vars[1] the duration. Fewer than two entries throws
		/// IndexOutOfRangeException; extra entries are ignored.
		/// </summary>
		public IActionTemplate Parse (ActionTemplateParser parser, params string[] vars)
		{
			IActionParam targetV = ActionParamParser.Instance.GetNumberFromText(vars[0]);
			IActionParam duration = ActionParamParser.Instance.GetNumberFromText(vars[1]);
			return new AccelerateToActionTemplate(targetV, duration);
		}
		#endregion
		
    }
}
