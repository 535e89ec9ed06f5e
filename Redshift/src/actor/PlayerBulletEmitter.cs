/*
 * Fires player bullets at a fixed period from an emitter point that moves back and forth between
 * two offsets around the player unit. Each Update call counts down the fire and move timers, eases
 * the emitter toward its interpolated target, then fires as many bullets as the elapsed time
 * allows. Any overshoot time is passed on to each new bullet. Offsets and bullet speed are
 * multiplied by the ModelSettings scale once, at construction.
 */
using Microsoft.Xna.Framework;
using Redshift.assets;
using Redshift.model.stage;
using ShmupEngineLib;
using ShmupEngineLib.action;
using ShmupEngineLib.action.template;
using System;

namespace Redshift.actor {
    public sealed class PlayerBulletEmitter {
        private Vector2 position;
        private Vector2 targetPosition;

        private Vector2 startPosition;
        private Vector2 endPosition;
        private double moveDuration;
        private readonly double maxMoveDuration;

        private readonly bool halfMovement;

        private readonly float fireVelocity;
        private readonly float fireDirection;
        private readonly SpriteID bulletSprite;
        private double fireDelay;
        private readonly double maxFireDelay;

        private readonly PlayerUnit playerUnit;

        public PlayerBulletEmitter(Vector2 startPosition, Vector2 endPosition,
            double moveDuration, bool halfMovement, float fireVelocity, float fireDirection,
            SpriteID bulletSprite, double fireDelay, PlayerUnit playerUnit) {
            float scale = ModelSettings.Instance.Scale;
            // Positions are offsets from playerUnit.Position, not screen coordinates; the emitter
            // begins at its start offset.
            this.position = this.startPosition = startPosition * scale;
            this.endPosition = endPosition * scale;

            this.moveDuration = maxMoveDuration = moveDuration;

            this.halfMovement = halfMovement;

            this.fireVelocity = fireVelocity * scale;
            this.fireDirection = fireDirection;
            this.bulletSprite = bulletSprite;
            this.fireDelay = maxFireDelay = fireDelay;

            this.playerUnit = playerUnit;
        }

        // Returns 1 if a bullet was fired, otherwise -1
        public double Update(ref double elapsed) {
            // Once the delay is at or below zero it is not reduced further here; the firing loop
            // below refills it.
            if(fireDelay > 0) {
                fireDelay -= elapsed;
            }
            moveDuration -= elapsed;
            
            Move();

            bool fired = false;
            // Fires once for each full period that has passed. Fire reads the still-negative
            // fireDelay before it is refilled. Example with maxFireDelay 0.1, fireDelay 0.05 and
            // elapsed 0.2: the delay becomes -0.15, and one bullet fires with 0.15 of catch-up.
            // The delay becomes -0.05, and a second bullet fires with 0.05. The delay becomes
            // 0.05, and the loop stops.
            while(fireDelay <= 0) {
                Fire();
                fireDelay += maxFireDelay;
                fired = true;
            }
            if(fired) {
                return 1;
            }
            return -1;
        }

        private readonly AAction nullAction =
            NullActionTemplate.Instance.GetInstance();
        /// <summary>
        /// Reuses a pooled bullet, gives it the sprite's draw data and hit circles, and places it
        /// at the emitter offset plus the player's current position.
        /// </summary>
        private void Fire() {
            PlayerBullet bullet = ActorPool.Instance.PlayerBulletPool.GetUnused();
            SpriteManager.Instance.SetDrawData(bulletSprite, bullet);
            SpriteManager.Instance.SetHitCircles(bulletSprite, bullet);
            bullet.Action = nullAction;
            bullet.Position = position + playerUnit.Position;
            bullet.Velocity = fireVelocity;
            bullet.Direction = fireDirection;
            bullet.IsAlive = true;

            bullet.Damage = 1.0f;
            // Damage scales by sprite: the wide sprite deals 1.25, and the small sprite and any
            // other sprite keep the base 1.0.
            switch(bulletSprite) {
                case SpriteID.BULLET_PSMALL:
                    bullet.Damage *= 1f;
                    break;

                case SpriteID.BULLET_PWIDE:
                    bullet.Damage *= 1.25f;
                    break;
            }

            bullet.Color = Color.White;
            
            // A negative delay is the time since the shot was due, so the bullet is advanced by
            // that much. Shots from one long frame then spread along their path instead of
            // stacking on one point.
            if(fireDelay < 0) {
                double elapsed = -fireDelay;
                bullet.Update(ref elapsed);
            }
        }

        private void Move() {
            // The lerp amount falls from 1 to 0 as the move timer runs down, so the target slides
            // from startPosition to endPosition; halfway through, the target is the midpoint.
            targetPosition = Vector2.Lerp(endPosition, startPosition, (float)(moveDuration / maxMoveDuration));
            // Closes one fifth of the remaining gap per Update call, so the easing depends on how
            // often Update runs rather than on elapsed time.
            position += (targetPosition - position) / 5;

            // When the timer expires it is refilled, and without halfMovement the endpoints swap
            // so the next pass runs back. With halfMovement the target returns to the start offset
            // and the emitter eases back toward it.
            if(moveDuration <= 0) {
                moveDuration += maxMoveDuration;
                if(!halfMovement) {
                    var temp = startPosition;
                    startPosition = endPosition;
                    endPosition = temp;
                }
            }
        }
    }
}
