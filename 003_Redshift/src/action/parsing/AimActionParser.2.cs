using Microsoft.Xna.Framework;
using ShmupEngineLib;
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;
using ShmupEngineLib.actor.target;
using Redshift.actor;
using Redshift.assets; 

namespace Redshift.action.parsing
{
    public sealed class AimActionParser : ITemplateParser
    {
        public string ActionID { get { return ActionIDs.AIM; } }

        public IActionTemplate Parse(ActionTemplateParser parser, params string[] vars)
        {
            // One value: how long the host spends turning toward the player.
            return new AimActionTemplate(
                ActionParamParser.Instance.GetNumberFromText(vars[0]));		// duration
        }
    }
}
