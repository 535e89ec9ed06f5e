/*
 * Turns the text arguments of a "fire" action into a FireActionTemplate.
 */
using Redshift.action.template;
using Redshift.assets;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.template;

namespace Redshift.action.parsing
{
    public sealed class FireActionParser : ITemplateParser
    {
        public string ActionID { get { return "fire"; } }

        /// <summary>
        /// vars must hold at least six entries, in this order: sprite id text, action text, then x,
        /// y, velocity and direction as numbers. Fewer entries throw IndexOutOfRangeException. The
        /// first two become string parameters and the rest numeric ones.
        /// </summary>
        public IActionTemplate Parse( ActionTemplateParser parser, params string[] vars )
        {
            var spriteIDParam = ActionParamParser.Instance.GetStringFromText( vars[0] );
            var actionParam = ActionParamParser.Instance.GetStringFromText( vars[1] );
            var xParam = ActionParamParser.Instance.GetNumberFromText( vars[2] );
            var yParam = ActionParamParser.Instance.GetNumberFromText( vars[3] );
            var velocityParam = ActionParamParser.Instance.GetNumberFromText( vars[4] );
            var directionParam = ActionParamParser.Instance.GetNumberFromText( vars[5] );

            return new FireActionTemplate( parser, spriteIDParam, actionParam, xParam, yParam, velocityParam, directionParam );
        }
    }
}
