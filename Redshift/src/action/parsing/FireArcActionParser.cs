/*
 * Turns the ten positional text arguments of a fireArc command into parameter objects and bundles
 * them with the parser into a FireArcActionTemplate.
 */
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.template;
using ShmupEngineLib.action.parameters;
using Redshift.action.template;

namespace Redshift.action.parsing
{
	public sealed class FireArcActionParser : ITemplateParser
	{

		//action command fireArc (10)
		//launches an arc of bullets based on a reference point
		//conditions: unit must implement IShooter
		//returns: FireArcActionTemplate

		public string ActionID
		{
			get { return "fireArc"; }
		}

		/// <summary>
		/// Argument order is fixed: sprite, bullet action, x, y, velocity, direction, direction
		/// step, x step, elapsed step, count. Fewer than ten arguments makes vars indexing throw.
		/// </summary>
		public IActionTemplate Parse(ActionTemplateParser parser, params string[] vars)
		{

			// Only the first two arguments are read as strings; the other eight go through
			// GetNumberFromText.
			IActionParam spriteIDParam = ActionParamParser.Instance.GetStringFromText(vars[0]);
			IActionParam actionParam = ActionParamParser.Instance.GetStringFromText(vars[1]);

			IActionParam xParam = ActionParamParser.Instance.GetNumberFromText(vars[2]);
			IActionParam yParam = ActionParamParser.Instance.GetNumberFromText(vars[3]);

			IActionParam velocityParam = ActionParamParser.Instance.GetNumberFromText(vars[4]);

			IActionParam directionParam = ActionParamParser.Instance.GetNumberFromText(vars[5]);

			IActionParam dDirectionParam = ActionParamParser.Instance.GetNumberFromText(vars[6]);

			IActionParam dXParam = ActionParamParser.Instance.GetNumberFromText(vars[7]);

			IActionParam dElapsedParam = ActionParamParser.Instance.GetNumberFromText(vars[8]);

			IActionParam nParam = ActionParamParser.Instance.GetNumberFromText(vars[9]);


			return new FireArcActionTemplate(parser, spriteIDParam, actionParam, xParam, yParam, velocityParam, directionParam, dDirectionParam, dXParam, dElapsedParam, nParam);

		}

	}
}
