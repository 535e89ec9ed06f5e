/*
 * Spread-fire template that adds a total direction change and a from-center flag to the base
 * spread settings. Every value is fixed at construction: GetInstance ignores its named assignments
 * and builds a new ArcLashSpreadAction from the same stored values each time.
 */
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.template;

using Redshift.assets;

using Redshift.levelgen.actionpattern.fire;

namespace Redshift.levelgen.actiongen.fire
{
	internal class ArcLashSpreadTemplate : ASpreadTemplate
	{

		private int dDirTotal;

		private bool fromCenter;

		public ArcLashSpreadTemplate(int fireCount, double fireDelay, SpriteID spriteID, float x, float y, float iVel, int iDir, int bulletsPerFire, int fireSpreadAngle, IActionTemplate bulletActionTemplate, bool aim, int dDirTotal, bool fromCenter) : base(fireCount, fireDelay, spriteID, x, y, iVel, iDir, bulletsPerFire, fireSpreadAngle, bulletActionTemplate, aim)
		{

			this.dDirTotal = dDirTotal;
			this.fromCenter = fromCenter;

		}

		public override AAction GetInstance(params NamedParamAssignment[] namedParamAssignments)
		{

			ArcLashSpreadAction action = new ArcLashSpreadAction();

			action.Initialize(fireCount, fireDelay, spriteID, x, y, iVel, iDir, bulletsPerFire, fireSpreadAngle, bulletActionTemplate, aim, dDirTotal, fromCenter);

			return action;

		}

	}
}
