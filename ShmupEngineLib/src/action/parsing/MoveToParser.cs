/*
 * Turns a moveTo call into a MoveToActionTemplate. The x, y and duration arguments are parsed as
 * numeric parameters.
 */
using ShmupEngineLib.actor;
using ShmupEngineLib.action.template;
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action.parsing
{
    /**
     * Grammar: moveTo([x pos], [y pos], [duration])
     */
    public sealed class MoveToParser : ITemplateParser
    {
		#region ITemplateParser implementation

		public string ActionID {
			get {
				return "moveTo";
			}
		}
		
		/// <summary>
		/// Arguments are read by position: x, y, then duration. Fewer than three entries throws
		/// IndexOutOfRangeException; extra entries are ignored.
		/// </summary>
		public IActionTemplate Parse (ActionTemplateParser parser, params string[] vars)
		{
			IActionParam xParam = ActionParamParser.Instance.GetNumberFromText(vars[0]);
			IActionParam yParam = ActionParamParser.Instance.GetNumberFromText(vars[1]);
			IActionParam durationParam = ActionParamParser.Instance.GetNumberFromText(vars[2]);
			return new MoveToActionTemplate(xParam, yParam, durationParam);
		}
		#endregion
		
    }
}
