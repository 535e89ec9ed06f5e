/*
 * Parses the "displayMsg" action. The first argument becomes the message string parameter and the
 * second a numeric expression, and both go to a new DisplayMessageActionTemplate; fewer than two
 * arguments throw IndexOutOfRangeException.
 */
namespace ShmupEngineLib.action.parsing
{
    public sealed class DisplaMessageParser : ITemplateParser
    {
        public string ActionID
        {
            get { return "displayMsg"; }
        }

        public template.IActionTemplate Parse(ActionTemplateParser parser, params string[] vars)
        {
            var messageParam = ActionParamParser.Instance.GetStringFromText(vars[0]);
            var durationParam = ActionParamParser.Instance.GetNumberFromText(vars[1]);

            return new template.DisplayMessageActionTemplate(messageParam, durationParam);
        }
    }
}
