using Microsoft.Xna.Framework;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.template;
using Redshift.action.template;

namespace Redshift.action.parsing
{
    public sealed class SpawnBossActionParser : ITemplateParser
    {
        public string ActionID { get { return "spawnBoss"; } }

        /// <summary>
        /// Expects at least three values: boss sprite, damage threshold and score. Fewer than three
        /// throws an index error.
        /// </summary>
        public IActionTemplate Parse(ActionTemplateParser parser, params string[] vars)
        {
            IActionParam spriteIDParam = ActionParamParser.Instance.GetStringFromText(vars[0]);
            IActionParam damageThresholdParam = ActionParamParser.Instance.GetNumberFromText(vars[1]);
            IActionParam scoreParam = ActionParamParser.Instance.GetNumberFromText(vars[2]);

            return new SpawnBossActionTemplate(spriteIDParam, damageThresholdParam, scoreParam);
        }
    }
}
