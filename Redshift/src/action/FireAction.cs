/*
 * Fires a single enemy bullet from a point fixed relative to its host. Initialize stores the
 * unevaluated parameters and marks the action in use. Activate evaluates them against the host and
 * iteration index, resolves the sprite, parses the bullet's own action, and scales position and
 * speed. RunAction rotates the offset into the host's frame, fires through Fire and clears inUse,
 * which IsAlive reports. Fire is shared with subclasses that fire several bullets per run.
 */
using System;
using Microsoft.Xna.Framework;
using Redshift.actor;
using Redshift.assets;
using Redshift.model.stage;
using ShmupEngineLib;
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing;

namespace Redshift.action
{
    public class FireAction : AAction
    {
        protected bool inUse;

        private SpriteID spriteID;
        private AAction action;

        protected Vector2 position;
        private float velocity;
        protected float direction;

        private IActionParam spriteIDParam;
        private IActionParam actionParam;
        private IActionParam xParam;
        private IActionParam yParam;
        private IActionParam velocityParam;
        private IActionParam directionParam;

        private ActionTemplateParser parser;

        /// <summary>
        /// The setter discards its value, so liveness is controlled only through inUse.
        /// </summary>
        public override bool IsAlive { get { return inUse; } set { } }

        public void Initialize( ActionTemplateParser parser, IActionParam spriteIDParam, IActionParam actionParam, 
            IActionParam xParam, IActionParam yParam, IActionParam velocityParam, IActionParam directionParam  )
        {
            this.spriteIDParam = spriteIDParam;
            this.actionParam = actionParam;
            this.xParam = xParam;
            this.yParam = yParam;
            this.velocityParam = velocityParam;
            this.directionParam = directionParam;
            this.parser = parser;
            inUse = true;
        }

        /// <summary>
        /// Each numeric parameter is evaluated against the host and then the iteration index i
        /// before its value is read below. Activate must run after Initialize and before RunAction,
        /// because RunAction reads the fields set here.
        /// </summary>
        public override void Activate(int i)
        {
            xParam.EvaluateHostParams(host);
            xParam.EvaluateIterationParams(i);

            yParam.EvaluateHostParams(host);
            yParam.EvaluateIterationParams(i);

            velocityParam.EvaluateHostParams(host);
            velocityParam.EvaluateIterationParams(i);

            directionParam.EvaluateHostParams(host);
            directionParam.EvaluateIterationParams(i);

            string spriteIDString = spriteIDParam.EvaluateString();
            spriteID = SpriteManager.Instance.StringToSpriteID( spriteIDString );

            action = parser.ParseAction( actionParam.EvaluateString() ).GetInstance();

            position = new Vector2( (float) xParam.EvaluateDouble(), (float) yParam.EvaluateDouble() ) * ModelSettings.Instance.Scale;
            velocity = (float) velocityParam.EvaluateDouble() * ModelSettings.Instance.Scale;
            // Directions are authored in degrees: 90 becomes about 1.5708 radians.
            direction = MathHelper.ToRadians( (float) directionParam.EvaluateDouble() );
        } 

        public override ActionStatus RunAction( ref double elapsed )
        {
            // The offset is rotated by the host's direction less a quarter turn, using the
            // standard 2D rotation, then added to the host's position. With host.Direction = π/2,
            // spriteDir is 0 and the offset (x, y) is added unchanged.
            float spriteDir = host.Direction - (float) Math.PI / 2;
            var firePosition = new Vector2( host.Position.X + position.X * (float) Math.Cos(spriteDir) - position.Y * (float) Math.Sin(spriteDir),
                                            host.Position.Y + position.X * (float) Math.Sin(spriteDir) + position.Y * (float) Math.Cos(spriteDir) );
            EnemyBullet bullet = Fire( firePosition, direction );
            // Advancing the new bullet by this frame's elapsed time keeps it in step with bullets
            // already in flight.
            bullet.Update( ref elapsed );
            
            // One shot finishes the action, and the status carries the frame's elapsed time.
            inUse = false;
            return new ActionStatus( elapsed );
        }

        /// <summary>
        /// Takes a bullet from the enemy bullet pool and overwrites its sprite, hit circles,
        /// action, motion, color and damage, then marks it alive.
        /// </summary>
        protected EnemyBullet Fire( Vector2 firePosition, float fireDirection )
        {
            EnemyBullet bullet = ActorPool.Instance.EnemyBulletPool.GetUnused();
            SpriteManager.Instance.SetDrawData(spriteID, bullet);
            SpriteManager.Instance.SetHitCircles( spriteID, bullet );

            bullet.Action = action;

            bullet.Position = firePosition;
            bullet.Velocity = velocity;
            bullet.Direction = fireDirection;

            bullet.IsAlive = true;
            bullet.Color = Color.White;

            bullet.Damage = 1;

            // Hosts reporting TracksChildren must be EnemyUnit instances, or the cast throws
            // InvalidCastException. Such hosts record the bullet and become its Host.
            if ( host.TracksChildren )
            {
                EnemyUnit hostUnit = (EnemyUnit)host;
                hostUnit.AddFiredBullet( bullet );
                bullet.Host = hostUnit;
            }

            return bullet;
        }

    }
}
