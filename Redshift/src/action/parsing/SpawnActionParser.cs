/*
 * Turns the arguments of a "spawn" command into a SpawnActionTemplate. Each positional string goes
 * through the shared ActionParamParser instance: the sprite and the action are read as strings,
 * and the other seven are read as numbers. The resulting parameters, along with the calling
 * ActionTemplateParser, go to the template's constructor.
 */
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.parameters;
using Redshift.action.template;
using ShmupEngineLib.action.template;

namespace Redshift.action.parsing
{
    /// <summary>
    /// A action parser for a spawn-enemy action template.
    /// </summary>
    public sealed class SpawnActionParser : ITemplateParser
    {
        public string ActionID { get { return "spawn"; } }

        public IActionTemplate Parse(ActionTemplateParser parser, params string[] vars)
        {
            // Arguments are positional: sprite, damage threshold, score, action, x, y, velocity,
            // direction, spawn duration; fewer than nine values throws.
            IActionParam spriteIDParam = ActionParamParser.Instance.GetStringFromText(vars[0]);
            IActionParam damageThresholdParam = ActionParamParser.Instance.GetNumberFromText(vars[1]);
            IActionParam scoreParam = ActionParamParser.Instance.GetNumberFromText(vars[2]);
            // The action name sits among the numeric arguments and is read as text, so the
            // argument order is not grouped by type.
            IActionParam actionParam = ActionParamParser.Instance.GetStringFromText(vars[3]);
            IActionParam xParam = ActionParamParser.Instance.GetNumberFromText(vars[4]);
            IActionParam yParam = ActionParamParser.Instance.GetNumberFromText(vars[5]);
            IActionParam velocityParam = ActionParamParser.Instance.GetNumberFromText(vars[6]);
            IActionParam directionParam = ActionParamParser.Instance.GetNumberFromText(vars[7]);
            IActionParam spawnDurationParam = ActionParamParser.Instance.GetNumberFromText(vars[8]);

            // The template also receives the calling parser, as FireCircleActionTemplate does.
            return new SpawnActionTemplate(parser, spriteIDParam, damageThresholdParam, scoreParam,
                actionParam, xParam, yParam, velocityParam, directionParam, spawnDurationParam);
        }
    }
}
