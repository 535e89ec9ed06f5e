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
            // Arguments are positional: sprite, x, y, movement template, max health, danger,
            // hitbox, kills, boss hp delay; fewer than nine values throws.
            IActionParam spriteID = ActionParamParser.Instance.GetStringFromText(vars[0]);
            IActionParam xParam = ActionParamParser.Instance.GetNumberFromText(vars[1]);
            IActionParam yParam = ActionParamParser.Instance.GetNumberFromText(vars[2]);
            IActionParam movementTemplateName = ActionParamParser.Instance.GetStringFromText(vars[3]);
            IActionParam maxHealth = ActionParamParser.Instance.GetNumberFromText(vars[4]);
            IActionParam dangerLevel = ActionParamParser.Instance.GetNumberFromText(vars[5]);
            IActionParam hitbox = ActionParamParser.Instance.GetNumberFromText(vars[6]);
            IActionParam kills = ActionParamParser.Instance.GetNumberFromText(vars[7]);
            IActionParam bossHpDelay = ActionParamParser.Instance.GetNumberFromText(vars[8]);

            return new SpawnActionTemplate(parser, spriteID, xParam, yParam,
                movementTemplateName, maxHealth, dangerLevel, hitbox, kills, bossHpDelay);
        }
    }
}
