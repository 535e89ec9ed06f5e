/*
 * Fires fireCount volleys spaced fireDelay apart, and each volley spreads bulletsPerFire bullets
 * across an arc. Subclasses pick each volley's direction in the abstract FireAndUpdate and pass it
 * to the shared overload, which lays out the arc and fires through HardFireAction.Fire. RunAction
 * carries time left over after a volley into the next one by recursion, so one long frame can fire
 * several volleys.
 */
#region

using System;
using Microsoft.Xna.Framework;
using Redshift.assets;
using Redshift.model.stage;
using ShmupEngineLib;
using ShmupEngineLib.action;
using ShmupEngineLib.action.template;

#endregion

namespace Redshift.levelgen.actionpattern.fire
{
	public abstract class SpreadFireAction : HardFireAction
	{
		protected const float maxArcAngle = 5.780531f;

		protected int fireCount;
		protected double fireDelay;
		protected int bulletsPerFire;
		protected float fireSpreadAngle;

		protected int remainingFireCount;
		protected double remainingFireDelay;

		protected bool aimInitialDir;
		protected float aimOffset;

		#region Methods

		public void Initialize(int fireCount, double fireDelay, SpriteID spriteID, float x, float y, float iVel,
		                       double iDir, int bulletsPerFire, double fireSpreadAngle, IActionTemplate bulletAction,
		                       bool aimInitialDir)
		{
			Initialize(spriteID, bulletAction, x, y, iVel, iDir);
			this.fireCount = fireCount;
			this.fireDelay = Math.Abs(fireDelay);
			this.bulletsPerFire = bulletsPerFire;
			this.fireSpreadAngle = MathHelper.ToRadians((float) fireSpreadAngle);
			this.aimInitialDir = aimInitialDir;
			remainingFireCount = fireCount;
			// Unlike fireDelay, the first delay keeps its sign, so a negative value fires on the
			// first run.
			remainingFireDelay = fireDelay;
		}

		protected float GetDirToPlayer(Vector2 firePosition)
		{
			return firePosition.AngleTo(ModelSettings.Instance.PlayerPosition) + aimOffset;
		}

		public override void Activate(int i)
		{
			if (aimInitialDir)
			{
				var firePosition = GetAdjustedFirePos(host.Direction - MathHelper.PiOver2);
				direction = GetDirToPlayer(firePosition);
			}
		}

		protected abstract void FireAndUpdate(double elapsed);

		protected void FireAndUpdate(float fireDirection, double elapsed)
		{
			var firePosition = GetAdjustedFirePos(host.Direction - MathHelper.PiOver2);

			// A single bullet goes straight along the direction and skips the divide by
			// bulletsPerFire - 1.
			if (bulletsPerFire == 1)
			{
				Fire(firePosition, fireDirection).Update(ref elapsed);
			}
			else
			{
				var start = fireDirection - fireSpreadAngle/2;
				// Example: 60° and 3 bullets gives 30° steps at -30, 0 and +30, centred on the
				// fire direction.
				var delta = fireSpreadAngle/(bulletsPerFire - 1);

				// Arcs wider than maxArcAngle become an even ring that starts at the fire
				// direction: 8 bullets sit 45 degrees apart.
				if (fireSpreadAngle > maxArcAngle)
				{
					start = fireDirection;
					delta = MathHelper.TwoPi/bulletsPerFire;
				}

				for (var i = 0; i < bulletsPerFire; ++i)
				{
					Fire(firePosition, start).Update(ref elapsed);
					start += delta;
				}
			}
		}

		public override ActionStatus RunAction(ref double elapsed)
		{
			if (remainingFireCount <= 0)
			{
				return new ActionStatus(elapsed);
			}

			remainingFireDelay -= elapsed;
			if (remainingFireDelay <= 0)
			{
				// Example: with delay 0.5, 0.1 left and elapsed 0.3, 0.2 is left over. The volley
				// and the recursive call use it, which leaves 0.3 until the next volley.
				var eLeft = -remainingFireDelay;

				FireAndUpdate(eLeft);

				remainingFireCount--;
				remainingFireDelay = fireDelay;
				return RunAction(ref eLeft);
			}

			return ActionStatus.INCOMPLETE;
		}

		#endregion
	}
}
