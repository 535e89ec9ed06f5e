using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.template;
using ShmupEngineLib.action.parameters;
using Redshift.action.template;

namespace Redshift.action.parsing
{
	public sealed class FireCircleActionParser : ITemplateParser
	{

		//action command: fireCircle (8)
		//Launch a series of bullets, evenly spaced radially in a full circle
		//conditions: Actor must implement IShooter
		//returns: FireCircleActionTemplate

		public string ActionID
		{
			get { return "fireCircle"; }
		}

		/// <summary>
		/// Expects nine arguments in this fixed order: sprite, bullet action, x, y, velocity,
		/// direction, count, fire delay, clockwise. Fewer than nine makes vars indexing throw.
		/// </summary>
		public IActionTemplate Parse(ActionTemplateParser parser, params string[] vars)
		{

			// Sprite id and bullet action are read as strings; every other argument is read as a
			// number.
			IActionParam spriteIDParam = ActionParamParser.Instance.GetStringFromText(vars[0]);
			IActionParam actionParam = ActionParamParser.Instance.GetStringFromText(vars[1]);

			IActionParam xParam = ActionParamParser.Instance.GetNumberFromText(vars[2]);
			IActionParam yParam = ActionParamParser.Instance.GetNumberFromText(vars[3]);

			IActionParam velocityParam = ActionParamParser.Instance.GetNumberFromText(vars[4]);
			IActionParam directionParam = ActionParamParser.Instance.GetNumberFromText(vars[5]);

			IActionParam numParam = ActionParamParser.Instance.GetNumberFromText(vars[6]);
			IActionParam fireDelayParam = ActionParamParser.Instance.GetNumberFromText(vars[7]);
			IActionParam fireClockwiseParam = ActionParamParser.Instance.GetNumberFromText(vars[8]);

			return new FireCircleActionTemplate(parser, spriteIDParam, actionParam, xParam, yParam, velocityParam, directionParam, numParam, fireDelayParam, fireClockwiseParam);

		}

	}
}
