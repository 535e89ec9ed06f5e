using Microsoft.Xna.Framework;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.template;

namespace Redshift.action.parsing
{
    public sealed class WaitEnemyActionParser : ITemplateParser
    {
        public string ActionID { get { return ActionIDs.WAIT_ENEMY; } }

        public IActionTemplate Parse(ActionTemplateParser parser, params string[] vars)
        {
            // One value: the wait interval in seconds.
            return new WaitEnemyActionTemplate(
                ActionParamParser.Instance.GetNumberFromText(vars[0]));		// interval (seconds)
        }
    }
}
