/*
 * Turns a kill call into a KillActionTemplate.
 */
using ShmupEngineLib.actor;
using ShmupEngineLib.action.template;
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action.parsing
{
    /**
     * Grammar: kill()
     */
    public sealed class KillParser : ITemplateParser
    {

		#region ITemplateParser implementation
		public string ActionID {
			get {
				return "kill";
			}
		}
		
		/// <summary>
		/// No argument is read, so any vars passed are ignored.
		/// </summary>
		public IActionTemplate Parse (ActionTemplateParser parser, params string[] vars)
		{
            return new KillActionTemplate();
		}
		
		#endregion
    }
}
