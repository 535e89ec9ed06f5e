namespace Redshift.actor {
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    using ShmupEngineLib.action;
    using ShmupEngineLib.action.template;
    using ShmupEngineLib.actor;

    using Redshift.assets;
    using Redshift.model.stage;

    /// <summary>
    /// Enemy projectile that knows its firing host so a host can clear only its own bullets.
    /// </summary>
    public sealed class EnemyBullet : Destructible {

        // The host that fired this bullet
        private Actor host;
        
        public Actor Host { set { host = value; } }

        protected override void DeathEffect() {
            
            // The particle spray is used to balance performance in heavy-load scenarios

            if(ActorPool.Instance.ParticlePool.SuperHeavyLoad) {
                // Under load, fewer and smaller particles are spawned: 1, 2, or 5 depending on
                // pool pressure.
                ActorPool.Instance.ParticlePool.DamageEffect(Position, 0.15f, drawRadius / 3, 1);
            } else if(ActorPool.Instance.ParticlePool.HeavyLoad) {
                ActorPool.Instance.ParticlePool.DamageEffect(Position, 0.25f, drawRadius / 2, 2);
            } else {
                ActorPool.Instance.ParticlePool.DamageEffect(Position, 0.5f, drawRadius, 5);
            }

        }

        public void ForceDeath(Actor sender) {
            // Forces the bullet to self-destruct if
            // 1. The caller created the bullet
            // 2. The bullet is still alive
            // Preferable to ForceDeath(void) because of race conditions
            if(host == sender && this.IsAlive) {
                // The effect runs before the bullet is marked dead, and only once, because the
                // IsAlive check blocks repeats.
                DeathEffect();
                IsAlive = false;
            }
        }
        
        public void ForceDeath() {
            // Forces the bullet to self-destruct
            // (It's otherwise the same, except the enemies are static)
            DeathEffect();
            // Unlike the overload, this has no alive check, so calling it twice plays the effect
            // twice.
            IsAlive = false;
        }

    }

}
