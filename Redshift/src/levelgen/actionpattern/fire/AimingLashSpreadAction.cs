/*
 * A spread-fire action that aims every volley at the player from the rotated fire point and
 * changes the bullet speed by dVel after each volley.
 */
#region

using Microsoft.Xna.Framework;
using Redshift.assets;
using ShmupEngineLib.action.template;

#endregion

namespace Redshift.levelgen.actionpattern.fire
{
	internal class AimingLashSpreadAction : SpreadFireAction
	{
		private float dVel;

		#region Methods

		public void Initialize(int fireCount, double fireDelay, SpriteID spriteID, float x, float y, float iVel,
		                       int bulletsPerFire, double fireSpreadAngle, IActionTemplate bulletAction, float dVel)
		{
			// Passes direction 0 and no initial aiming, since the FireAndUpdate override aims each
			// volley itself.
			Initialize(fireCount, fireDelay, spriteID, x, y, iVel, 0, bulletsPerFire, fireSpreadAngle, bulletAction, false);
			this.dVel = dVel;
		}

		public void Initialize(int fireCount, double fireDelay, SpriteID spriteID, float x, float y, float iVel,
		                       int iDir, int bulletsPerFire, int fireSpreadAngle, IActionTemplate bulletAction,
		                       bool aim, float dVel)
		{
			Initialize(fireCount, fireDelay, spriteID, x, y, iVel, iDir, bulletsPerFire, fireSpreadAngle, bulletAction, aim);
			this.dVel = dVel;
		}

		protected override void FireAndUpdate(double elapsed)
		{
			var firePosition = GetAdjustedFirePos(host.Direction - MathHelper.PiOver2);
			FireAndUpdate(GetDirToPlayer(firePosition), elapsed);
			// Applied after firing, so with iVel 4 and dVel 0.5 the volleys fly at 4, 4.5 and 5.
			velocity += dVel;
		}

		#endregion
	}
}
