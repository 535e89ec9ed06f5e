/*
 * Fires one enemy bullet and then clears its in-use flag. Initialize stores the sprite, the bullet
 * action template, a fire-point offset scaled by the model scale, the speed and a direction
 * converted to radians. RunAction turns the offset by the host's direction, fires through Fire and
 * advances the new bullet by the elapsed time. Fire configures a pooled bullet and links it to a
 * host that tracks children; subclasses reuse Fire and GetAdjustedFirePos.
 */
#region

using System;
using Microsoft.Xna.Framework;
using Redshift.actor;
using Redshift.assets;
using Redshift.model.stage;
using ShmupEngineLib;
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;

#endregion

namespace Redshift.levelgen.actionpattern.fire
{
	public class HardFireAction : AAction
	{
		protected bool inUse;

		private SpriteID spriteID;
		private IActionTemplate actionTemplate;
		protected Vector2 position;
		protected float velocity;
		protected float direction;

		#region Properties

		/// <summary>
		/// Rotates the offset by dFireDir and adds the host position. With host direction pi/2 the
		/// angle is 0, so offset (0, 10) lands at host + (0, 10).
		/// </summary>
		protected Vector2 GetAdjustedFirePos(float dFireDir)
		{
			return new Vector2(
				host.Position.X + position.X*(float) Math.Cos(dFireDir) - position.Y*(float) Math.Sin(dFireDir),
				host.Position.Y + position.X*(float) Math.Sin(dFireDir) + position.Y*(float) Math.Cos(dFireDir));
		}

		public override bool IsAlive
		{
			get { return inUse; }
			set { return; }
		}

		#endregion

		#region Methods

		public void Initialize(SpriteID spriteID, IActionTemplate actionTemplate, float x, float y, float velocity,
		                       double direction)
		{
			this.spriteID = spriteID;
			this.actionTemplate = actionTemplate;
			position = new Vector2(x*ModelSettings.Instance.Scale, y*ModelSettings.Instance.Scale);
			this.velocity = velocity;
			this.direction = MathHelper.ToRadians((float) direction);
			inUse = true;
		}

		public override void Activate(int i) {}

		public override ActionStatus RunAction(ref double elapsed)
		{
			var firePosition = GetAdjustedFirePos(host.Direction - MathHelper.PiOver2);
			var b = Fire(firePosition, direction);
			b.Update(ref elapsed);
			inUse = false;
			return new ActionStatus(elapsed);
		}

		protected EnemyBullet Fire(Vector2 firePosition, float fireDirection)
		{
			var instance = ActorPool.Instance.EnemyBulletPool.GetUnused();

			SpriteManager.Instance.SetDrawData(spriteID, instance);
			SpriteManager.Instance.SetHitCircles(spriteID, instance);

			instance.Action = actionTemplate.GetInstance();
			instance.Position = firePosition;
			instance.Velocity = velocity;
			instance.Direction = fireDirection;
			instance.IsAlive = true;
			instance.Color = Color.White;
			instance.Damage = 1;

			if (host.TracksChildren)
			{
				// A host that tracks children must be an EnemyUnit, or this cast throws; only big
				// enemies keep a list of their fired bullets.
				var unit = (EnemyUnit) host;
				if (unit.spriteID == SpriteID.ENEMY_BIG)
				{
					unit.AddFiredBullet(instance);
				}
				instance.Host = unit;
			}

			return instance;
		}

		#endregion
	}
}
