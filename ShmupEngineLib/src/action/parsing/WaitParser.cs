/*
 * Builds a wait action template from a "wait" instruction, turning its first argument into a
 * numeric parameter through the shared ActionParamParser.
 */
using ShmupEngineLib.action.template;
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.actor;
using ShmupEngineLib.action.parameters;
using Microsoft.Xna.Framework;

namespace ShmupEngineLib.action.parsing
{
    public sealed class WaitParser : ITemplateParser
    {
        public string ActionID { get { return "wait"; } }

        public IActionTemplate Parse(ActionTemplateParser parser, params string[] vars)
        {
            // Only vars[0] is read, so any extra arguments are ignored.
            IActionParam interval = ActionParamParser.Instance.GetNumberFromText(vars[0]);
            return new WaitActionTemplate(interval);
        }
    }
}
