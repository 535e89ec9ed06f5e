/*
 * Turns the two arguments of a "pCharge" action into numeric params and wraps them in a
 * PlayerChargeActionTemplate; ActionTemplateParser calls this when an action's type matches
 * ActionID.
 */
using System;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;

namespace ShmupEngineLib.action.parsing
{
    /// <summary>
    /// Handles pCharge(amount, duration). Both arguments are required.
    /// </summary>
    public sealed class PlayerChargeParser : ITemplateParser
    {
        public String ActionID
        {
            get { return "pCharge"; }
        }

        public IActionTemplate Parse(ActionTemplateParser parser, params string[] vars)
        {
            // With only one argument, as in "pCharge(5)", reading vars[1] throws an index error,
            // and any arguments past the second are ignored.
            IActionParam chargeAmount = ActionParamParser.Instance.GetNumberFromText(vars[0]);
            IActionParam duration = ActionParamParser.Instance.GetNumberFromText(vars[1]);

            return new PlayerChargeActionTemplate(chargeAmount,duration);
        }
    }
}
