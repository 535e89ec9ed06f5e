/*
 * Declares an internal class in the spawn action generator namespace that has no members.
 */
#region

using Redshift.action;
using Redshift.actor;
using Redshift.assets;
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.template;

#endregion

namespace Redshift.levelgen.actiongen.spawn
{
	class SpawnActionGenerator
	{
	}
}
