/*
 * Builds a new RepeatAction from a repeat-count parameter and a child template.
 */
using ShmupEngineLib.actor;
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action.template
{
    public sealed class RepeatActionTemplate : IActionTemplate
    {
        private readonly IActionTemplate template;
        private readonly IActionParam repeatCount;
		#region IActionTemplate implementation
		public RepeatActionTemplate (IActionParam repeatCount, IActionTemplate template)
		{
			this.repeatCount = repeatCount;
			this.template = template;
		}
		
		/// <summary>
		/// The count is resolved now. The child template and the original assignments are handed
		/// over unchanged, so the RepeatAction can build its own child instances.
		/// </summary>
		public AAction GetInstance (params NamedParamAssignment[] namedParamAssignments)
		{
            RepeatAction result = new RepeatAction();
            result.Initialize(repeatCount.EvaluateNamedParam(namedParamAssignments), template, namedParamAssignments);
			return result;
		}
		
		#endregion
		
    }
}
