using Microsoft.Xna.Framework;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.template;

namespace Redshift.action.parsing
{
    public sealed class SpawnActionParser : ITemplateParser
    {
        public string ActionID { get { return ActionIDs.SPAWN; } }

        public IActionTemplate Parse(ActionTemplateParser parser, params string[] vars)
        {
            // Expects at least six values; the fourth and fifth form the spawn position. An
            // optional seventh is parsed as the enemy's action script; without it null is passed.
            return new SpawnActionTemplate(
                ActionParamParser.Instance.GetStringFromText(vars[0]),              // enemy id
                ActionParamParser.Instance.GetNumberFromText(vars[1]),				// spawn duration
                ActionParamParser.Instance.GetVectorFromTexts(vars[2], vars[3]),	// spawn position
                ActionParamParser.Instance.GetNumberFromText(vars[4]),              // spawn direction
                ActionParamParser.Instance.GetIteratableStringFromText(vars[5]),    // sprite id
                vars.Length > 6 ? parser.Parse(vars[6]) : null);
        }
    }
}
