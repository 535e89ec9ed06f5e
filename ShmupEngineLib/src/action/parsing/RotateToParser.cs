/*
 * Turns a rotateTo call into a RotateToActionTemplate. The direction in degrees and the duration
 * are parsed as numeric parameters.
 */
using ShmupEngineLib.actor;
using ShmupEngineLib.action.template;
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action.parsing
{
    /**
     * Grammar: rotateTo([target ship direction in degrees], [duration])
     */
    public sealed class RotateToParser : ITemplateParser
    {

		#region ITemplateParser implementation
		public string ActionID {
			get {
				return "rotateTo";
			}
		}
		
		/// <summary>
		/// vars[0] is the target direction and vars[1] the duration. Fewer than two entries throws
		/// IndexOutOfRangeException.
		/// </summary>
		public IActionTemplate Parse (ActionTemplateParser parser, params string[] vars)
		{
			IActionParam targetDirectionParam = ActionParamParser.Instance.GetNumberFromText(vars[0]);
			IActionParam durationParam = ActionParamParser.Instance.GetNumberFromText(vars[1]);
			return new RotateToActionTemplate(targetDirectionParam, durationParam);
		}
		
		#endregion
    }
}
