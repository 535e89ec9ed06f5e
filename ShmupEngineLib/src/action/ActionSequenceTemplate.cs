/*
 * A reusable description of an action sequence. Each GetInstance builds a new ActionSequence from
 * its child templates, in the given order.
 */
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;

namespace ShmupEngineLib.action
{
    public sealed class ActionSequenceTemplate : IActionTemplate
    {
		private readonly IActionTemplate[] actionTemplates;
		
		public ActionSequenceTemplate (params IActionTemplate[] actionTemplates)
		{
			this.actionTemplates = actionTemplates;
		}
		
		/// <summary>
		/// Every child template receives the same named-parameter assignments. Each call creates
		/// new child actions, so instances share no run state.
		/// </summary>
		public AAction GetInstance (params NamedParamAssignment[] namedParamAssignments)
		{
			var result = new ActionSequence();
            AAction[] actions = new AAction[actionTemplates.Length];
            for (int i = 0; i < actionTemplates.Length; i++) 
            {
                actions[i] = actionTemplates[i].GetInstance(namedParamAssignments);
            }
            result.Initialize(actions);
			return result;
		}
		
    }
}
