using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.template;

using Redshift.action.template;

namespace Redshift.action.parsing
{
	public sealed class WaitEnemyActionParser : ITemplateParser
	{

		//action command: waitEnemy (1)
		//Delay action until all enemies are destroyed, doesn't apply to the boss
		//conditions: none
		//returns: WaitEnemyActionTemplate

		public string ActionID
		{
			get { return "waitEnemy"; }
		}

		/// <summary>
		/// Takes no arguments and returns one shared template, so every waitEnemy command in a
		/// script reuses the same instance.
		/// </summary>
		public IActionTemplate Parse(ActionTemplateParser parser, params string[] vars)
		{
			return WaitEnemyActionTemplate.Instance;
		}

	}
}
