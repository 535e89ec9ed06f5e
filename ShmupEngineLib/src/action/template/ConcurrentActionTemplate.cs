/*
 * A reusable description of concurrent actions. Each GetInstance builds a new ConcurrentAction
 * from new instances of every child template.
 */
using ShmupEngineLib.actor;
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action.template
{
    public sealed class ConcurrentActionTemplate : IActionTemplate
    {
		private readonly IActionTemplate[] actionTemplates;
		
		
		public ConcurrentActionTemplate (params IActionTemplate[] actionTemplates)
		{
			this.actionTemplates = actionTemplates;
		}
		
		/// <summary>
		/// Every child receives the same named-parameter assignments, and the children keep the
		/// order of the templates given to the constructor.
		/// </summary>
		public AAction GetInstance (params NamedParamAssignment[] namedParamAssignments)
		{
            ConcurrentAction result = new ConcurrentAction();
            AAction[] actions = new AAction[actionTemplates.Length];
            for (int i = 0; i < actionTemplates.Length; i++) {
                actions[i] = actionTemplates[i].GetInstance(namedParamAssignments);
            }
            result.Initialize(actions);
			return result;
		}
    }
}
