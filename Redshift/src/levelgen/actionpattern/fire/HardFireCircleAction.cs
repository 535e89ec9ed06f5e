/*
 * Fires numBullets bullets spread evenly around a full circle starting at the given direction.
 * With a positive fireDelay it fires one bullet per interval; otherwise it fires all of them in a
 * single run.
 */
using Microsoft.Xna.Framework;

using ShmupEngineLib.action;
using ShmupEngineLib.action.template;

using Redshift.assets;
using Redshift.actor;

namespace Redshift.levelgen.actionpattern.fire
{
	public sealed class HardFireCircleAction : HardFireAction
	{

		private int numBullets;

		private int numBulletsFired;

		private double fireDelay;
		private double fireDelayElapsed;

		private float fireDirectionIncrement;

		public void Initialize(SpriteID spriteID, IActionTemplate actionTemplate, float x, float y, float velocity, int direction, int numBullets, double fireDelay, bool fireClockwise)
		{

			Initialize(spriteID, actionTemplate, x, y, velocity, direction);

			this.numBullets = numBullets;
			numBulletsFired = 0;

			this.fireDelay = fireDelay;
			fireDelayElapsed = 0;

			// The step angle is a full turn over the count, negated when not clockwise, so 8
			// bullets step π/4.
			if (fireClockwise) { fireDirectionIncrement = MathHelper.TwoPi / numBullets; }
			else { fireDirectionIncrement = -MathHelper.TwoPi / numBullets; }

		}

		public override ActionStatus RunAction(ref double elapsed)
		{

			if (fireDelay > 0)
			{
				fireDelayElapsed += elapsed;

				// Several shots can fire in one frame when elapsed spans more than one delay: with
				// delay 0.1 and elapsed 0.25, two shots fire and 0.05 carries over.
				while (fireDelayElapsed >= fireDelay)
				{

					Vector2 firePos = GetAdjustedFirePos(host.Direction - MathHelper.PiOver2);
					float fireDir = fireDirectionIncrement * numBulletsFired;

					EnemyBullet fired = Fire(firePos, direction + fireDir);

					fireDelayElapsed -= fireDelay;

					// Leftover time advances the new bullet so it sits where it would be had it
					// fired exactly on its interval.
					if (fireDelayElapsed > 0) { fired.Update(ref fireDelayElapsed); }

					numBulletsFired++;

					if (numBulletsFired == numBullets)
					{

						inUse = false;
						// Time left after the last shot is returned for the next action.
						return new ActionStatus(fireDelayElapsed);

					}

				}

				return ActionStatus.INCOMPLETE;
				
			}

			numBulletsFired = 0;

			while (numBulletsFired < numBullets)
			{

				Vector2 firePos = GetAdjustedFirePos(host.Direction - MathHelper.PiOver2);
				float fireDir = fireDirectionIncrement * numBulletsFired;

				EnemyBullet fired = Fire(firePos, direction + fireDir);

				fired.Update(ref elapsed);

				numBulletsFired++;

			}

			inUse = false;
			return new ActionStatus(elapsed);

		}

	}
}
