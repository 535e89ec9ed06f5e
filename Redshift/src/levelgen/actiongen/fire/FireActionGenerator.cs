/*
 * Declares an internal class in the fire action generator namespace with no members.
 */
#region

using Microsoft.Xna.Framework;
using Redshift.levelgen.actionpattern.fire;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;

#endregion

namespace Redshift.levelgen.actiongen.fire
{
    class FireActionGenerator
    {
    }
}
