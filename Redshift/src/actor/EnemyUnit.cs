/*
 * An enemy ship that enters the stage in phases before it can act or be hit. The spawn setters and
 * spriteID must be set before Spawn is called. Spawn either starts a glide from above the stage
 * or, when the spawn duration is zero, places the ship directly and lets it move until it is in
 * bounds. After the glide, a 0.25 s fade-in runs, and each phase passes its overshoot to the next.
 * The ship keeps a list of the bullets it fired and kills them in DeathEffect. Its danger level is
 * taken off the shared DynamicLevelVars total when it dies.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ShmupEngineLib;
using ShmupEngineLib.actor;
using Redshift.assets;
using Redshift.levelgen;
using Redshift.model.stage;

namespace Redshift.actor
{
    public sealed class EnemyUnit : Redshifter
    {
        #region constants
        private const float startDirection = MathHelper.PiOver2;
        private const double maxFadeInDuration = 0.25;
        private const double spawnSafetyDuration = 0.3;
        #endregion

        #region member variables
        /// <summary>
        /// Subtracted from DynamicLevelVars.dangerLevel when the enemy dies.
        /// </summary>
        public int dangerLevel;
        public SpriteID spriteID;

        private double score;

        private double spawnDuration;
        private double maxSpawnDuration;
        private float spawnDirection;
        private Vector2 startPosition;
        private Vector2 spawnPosition;

        private bool directSpawn;
        private double fadeInDuration;
        private double spawnSafety;

        /// <summary>
        /// Cleared on every Spawn, and each listed bullet is force-killed when the enemy dies.
        /// </summary>
        private LinkedList<EnemyBullet> firedBullets = new LinkedList<EnemyBullet>();

        /// <summary>
        /// Half-transparent white, the colour the fade-in starts from.
        /// </summary>
        private readonly Color startColor = new Color(1f, 1f, 1f, 0.5f);
        #endregion

        #region properties
        public override bool TracksChildren { get { return true; } }

        public double Score { get { return this.score; } set { this.score = value; } }

        /// <summary>
        /// Sets both the countdown and the total, which is the divisor for the glide progress.
        /// </summary>
        public double SpawnDuration { set { this.spawnDuration = this.maxSpawnDuration = value; } }

        public Vector2 SpawnPosition { set { this.spawnPosition = value; } }

        public float SpawnDirection { set { this.spawnDirection = value; } }
        #endregion

        public EnemyUnit()
        {
            this.Damage = 1;
        }

        public void AddFiredBullet(EnemyBullet firedBullet)
        {
            this.firedBullets.AddLast(firedBullet);
        }

        public void Spawn()
        {
            // Park the enemy off screen until its spawn motion begins
            this.Position = new Vector2(
                SpriteManager.Instance.GetSpriteSize(this.spriteID).Width * ModelSettings.Instance.Scale * -1.5f,
                SpriteManager.Instance.GetSpriteSize(this.spriteID).Height * ModelSettings.Instance.Scale * -1.5f);

            // Starts at the spawn X, with the centre half a sprite height above the top edge.
            this.startPosition = new Vector2(this.spawnPosition.X, -this.sourceRect.Height / 2);

            this.Color = this.startColor;

            // A zero duration skips the glide and the fade. The ship appears at its start position
            // at full colour, and Update then moves it until it is in bounds.
            if (this.maxSpawnDuration == 0)
            {
                this.directSpawn = true;
                this.spawnDuration = 0;
                this.fadeInDuration = 0;

                this.Position = this.startPosition;
                this.Direction = this.spawnDirection;
                this.Color = Color.White;
            }
            else
            {
                this.directSpawn = false;
            }

            // Reset on every spawn, so a respawned ship is briefly unhittable again.
            this.spawnSafety = spawnSafetyDuration;

            this.firedBullets.Clear();
        }

        protected override bool HitTest(Vector2 pos1, double r1, Vector2 pos2, double r2)
        {
            // Not hittable while spawning or fading in
            if (this.directSpawn || this.spawnDuration > 0 || this.fadeInDuration > 0 || this.spawnSafety > 0)
                return false;

            return base.HitTest(pos1, r1, pos2, r2);
        }

        public override double Update(ref double elapsed)
        {
            // A dead ship takes its danger off the shared level total here.
            if (!this.IsAlive)
                DynamicLevelVars.dangerLevel -= this.dangerLevel;

            // Counts down alongside every phase, so it can still be running after the fade has
            // ended.
            if (this.spawnSafety > 0)
                this.spawnSafety -= elapsed;

            if (this.directSpawn)
            {
                // While out of bounds, the ship only moves, and its actions do not run.
                if (this.IsOutOfBounds())
                {
                    this.Move(ref elapsed);

                    return 0;
                }

                this.directSpawn = false;

                return this.UpdateActive(ref elapsed);
            }

            if (this.spawnDuration > 0)
            {
                this.spawnDuration -= elapsed;

                if (this.spawnDuration <= 0)
                {
                    this.Position = this.spawnPosition;
                    this.Direction = this.spawnDirection;

                    // The overshoot is carried into the fade. With 0.02 s left and 0.05 elapsed,
                    // spawnDuration is -0.03 and the fade gets 0.25 - 0.03 = 0.22 s.
                    this.fadeInDuration = maxFadeInDuration + this.spawnDuration;

                    return 0;
                }

                // Progress goes from 1 down to 0. With a total of 1.0 and 0.25 left, the ship is
                // 75% of the way from the start position to the spawn position.
                float spawnProgress = (float)(this.spawnDuration / this.maxSpawnDuration);

                this.Position = Vector2.Lerp(this.spawnPosition, this.startPosition, spawnProgress);
                this.Direction = MathHelper.Lerp(this.spawnDirection, startDirection, spawnProgress);

                return 0;
            }

            if (this.fadeInDuration > 0)
            {
                this.fadeInDuration -= elapsed;

                if (this.fadeInDuration <= 0)
                {
                    this.Color = Color.White;

                    // The fade's overshoot goes straight into the first active update.
                    double remaining = -this.fadeInDuration;

                    return this.UpdateActive(ref remaining);
                }

                // The colour moves from startColor toward white as the remaining fade time drops.
                this.Color = Color.Lerp(Color.White, this.startColor, (float)(this.fadeInDuration / maxFadeInDuration));

                return 0;
            }

            return this.UpdateActive(ref elapsed);
        }

        private double UpdateActive(ref double elapsed)
        {
            double result = base.Update(ref elapsed);

            // A negative result from the base update is taken as death, and the enemy's danger is
            // removed from the level total, unless Update already did so for a dead enemy.
            if (result < 0 && this.IsAlive)
                DynamicLevelVars.dangerLevel -= this.dangerLevel;

            return result;
        }

        protected override void DeathEffect()
        {
            foreach (EnemyBullet bullet in this.firedBullets)
                bullet.ForceDeath(this);

            // The particle burst grows with the sprite size, and any other sprite ID gets no
            // burst.
            switch (this.spriteID)
            {
                case SpriteID.ENEMY_SMALL:
                    ActorPool.Instance.ParticlePool.DamageEffect(this.Position, 0.5f, this.drawRadius * 0.75f, 10);
                    break;
                case SpriteID.ENEMY_WIDE:
                    ActorPool.Instance.ParticlePool.DamageEffect(this.Position, 0.5f, this.drawRadius * 1f, 15);
                    break;
                case SpriteID.ENEMY_BIG:
                    ActorPool.Instance.ParticlePool.DamageEffect(this.Position, 0.75f, this.drawRadius * 1.25f, 25);
                    break;
                case SpriteID.ENEMY_HUGE:
                    ActorPool.Instance.ParticlePool.DamageEffect(this.Position, 1f, this.drawRadius * 1.25f, 50);
                    break;
            }

            SoundManager.Instance.PlaySound(SoundID.ALT_HIT);

            // The score is truncated to a whole number when added to the player's total.
            ModelSettings.Instance.PlayerScore += (long)this.score;
        }
    }
}
