using Microsoft.Xna.Framework;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.template;

namespace Redshift.action.parsing
{
    public sealed class FireActionParser : ITemplateParser
    {
        public string ActionID { get { return "fire"; } }

        public IActionTemplate Parse(ActionTemplateParser parser, params string[] vars)
        {
            // Expects six values. The second one is parsed as nested actions under the fire ID,
            // and these are applied to each bullet fired.
            return new FireActionTemplate(
                ActionParamParser.Instance.GetIteratableStringFromText(vars[0]),    // spriteID
                parser.Parse(vars[1], ActionIDs.FIRE),                              // repeating actions
                ActionParamParser.Instance.GetNumberFromText(vars[2]),              // x offset
                ActionParamParser.Instance.GetNumberFromText(vars[3]),              // y offset
                ActionParamParser.Instance.GetNumberFromText(vars[4]),              // velocity
                ActionParamParser.Instance.GetNumberFromText(vars[5]));             // direction
        }
    }
}
