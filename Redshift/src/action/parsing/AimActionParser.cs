using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.template;
using Redshift.action.template;

namespace Redshift.action.parsing
{
    public sealed class AimActionParser : ITemplateParser
    {
        public string ActionID
        {
            get { return "aim"; }
        }

        /// <summary>
        /// Expects at least one argument, the duration; an empty vars array throws.
        /// </summary>
        public IActionTemplate Parse(ActionTemplateParser parser, params string[] vars)
        {
            IActionParam durationParam = ActionParamParser.Instance.GetNumberFromText(vars[0]);
            return new AimActionTemplate(durationParam);
        }
    }
}
