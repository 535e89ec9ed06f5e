using Microsoft.Xna.Framework;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.template;

namespace Redshift.action.parsing
{
    public sealed class FireCircleActionParser : ITemplateParser
    {
        public string ActionID { get { return ActionIDs.FIRE_CIRCLE; } }

        public IActionTemplate Parse(ActionTemplateParser parser, params string[] vars)
        {
            // Expects nine values; the row delay and clockwise values feed FireCircleAction, where
            // only the sign of the last one matters.
            return new FireCircleActionTemplate(
                ActionParamParser.Instance.GetIteratableStringFromText(vars[0]),    // spriteID
                parser.Parse(vars[1], ActionIDs.FIRE),                              // repeating actions
                ActionParamParser.Instance.GetNumberFromText(vars[2]),              // x offset
                ActionParamParser.Instance.GetNumberFromText(vars[3]),              // y offset
                ActionParamParser.Instance.GetNumberFromText(vars[4]),              // velocity
                ActionParamParser.Instance.GetNumberFromText(vars[5]),              // direction
                ActionParamParser.Instance.GetNumberFromText(vars[6]),              // bullet count
                ActionParamParser.Instance.GetNumberFromText(vars[7]),              // row delay
                ActionParamParser.Instance.GetNumberFromText(vars[8]));             // clockwise?
        }
    }
}
