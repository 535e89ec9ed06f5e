using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing; 
using ShmupEngineLib.action.template;
using Redshift.assets;  

namespace Redshift.action.parsing
{
    public sealed class ConfirmationMessageParser : ITemplateParser
    {
        public string ActionID { get { return ActionIDs.CONFIRMATION_MESSAGE; } }

        public IActionTemplate Parse(ActionTemplateParser parser, params string[] vars)
        {
            // One value: the message text to show.
            return new ConfirmationMessageActionTemplate(
               ActionParamParser.Instance.GetStringFromText(vars[0]));		// message text
        }
    }
}
