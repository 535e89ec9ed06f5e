using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.template;

namespace Redshift.action.parsing
{
    public sealed class FireArcActionParser : ITemplateParser
    {
        public string ActionID { get { return ActionIDs.FIRE_ARC; } }

        public IActionTemplate Parse(ActionTemplateParser parser, params string[] vars)
        {
            // Expects twelve values in this order; index 11 chooses whether the arc is fired
            // upward first.
            return new FireArcActionTemplate(
                ActionParamParser.Instance.GetIteratableStringFromText(vars[0]),    // spriteID
                parser.Parse(vars[1], ActionIDs.FIRE),                              // repeating actions
                ActionParamParser.Instance.GetNumberFromText(vars[2]),              // x offset
                ActionParamParser.Instance.GetNumberFromText(vars[3]),              // y offset
                ActionParamParser.Instance.GetNumberFromText(vars[4]),              // velocity
                ActionParamParser.Instance.GetNumberFromText(vars[5]),              // direction
                ActionParamParser.Instance.GetNumberFromText(vars[6]),              // bullet count
                ActionParamParser.Instance.GetNumberFromText(vars[7]),              // up angle
                ActionParamParser.Instance.GetNumberFromText(vars[8]),              // down angle
                ActionParamParser.Instance.GetNumberFromText(vars[9]),              // bullet delay
                ActionParamParser.Instance.GetNumberFromText(vars[10]),             // row delay
                ActionParamParser.Instance.GetNumberFromText(vars[11]));            // shooting up first
        }
    }
}
