using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.parameters;
using Redshift.action.template;
using ShmupEngineLib.action.template;

namespace Redshift.action.parsing
{
    /// <summary>
    /// A parser of confirmation messages. The format for parsing this message is as follows:
    /// 
    /// <c>confirmMsg(message)</c>
    /// 
    /// for parameters:
    /// 
    /// <code>
    /// message [IActionParam]: the string message to encapsulate
    /// </code>
    /// </summary>
    public sealed class ConfirmationMessageParser : ITemplateParser
    {
        public string ActionID { get { return "confirmMsg"; } }
        public IActionTemplate Parse(ActionTemplateParser parser, params string[] vars)
        {
            // Needs at least one argument; extra ones are ignored.
            IActionParam message = ActionParamParser.Instance.GetStringFromText(vars[0]);
            return new ConfirmationMessageActionTemplate(message);
        }
    }
}
