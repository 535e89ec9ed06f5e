using Microsoft.Xna.Framework;
using ShmupEngineLib;
using ShmupEngineLib.actor;
using ShmupEngineLib.pooling;
using Redshift.action;

namespace Redshift.actor
{
    /// <summary>
    /// Pool of enemy bullets; a dead bullet is removed by swapping in the last live one, so the
    /// live order is not kept.
    /// </summary>
    public sealed class EnemyBulletPool : DrawablePool<EnemyBullet>
    {
        private bool redshiftActive;

        public EnemyBulletPool(int size)
            : base(size)
        {
        }

        public override void Update(double elapsed)
        {
            // Temporary hackish solution - redshifted pool checks stribute
            // since redshift is only pool updated with an elapsed less than
            // the standard interval...

            if (elapsed < ModelSettings.Instance.StandardInterval)
                this.redshiftActive = true;
            else
                this.redshiftActive = false;

            base.Update(elapsed);
        }

        #region hack for bosses only
        /// <summary>
        /// Hackish method that tests player's bomb collisions with live bullets.
        /// Bullets have no bomb hitability by default, but this method
        /// is used to override that. It also destroys bullets without damaging
        /// player.
        /// </summary>
        public void HitTestPlayerBomb(PlayerUnit player)
        {
            if (player.BombDeployed)
            {
                // The index is not advanced after a removal, because the swapped-in bullet at i
                // still has to be tested.
                for (int i = 0; i < this.numLive; )
                {
                    // Only bullets with no damage threshold left can be cleared by the bomb.
                    if (player.Bomb.HitTest(this.liveList[i]) && this.liveList[i].DamageThreshold <= 0)
                    {
                        this.deadList[this.numDead++] = this.liveList[i];
                        this.numLive--;

                        this.liveList[i] = this.liveList[this.numLive];
                    }
                    else i++;
                }
            }
        }
        #endregion

        public void HitTestPlayer(PlayerUnit player)
        {
            for (int i = 0; i < this.numLive; i++)
            {
                // Stops at the first hit and then clears every live bullet, so one hit on the
                // player wipes the screen.
                if (this.liveList[i].HitTest(player))
                {
                    this.deadList[this.numDead++] = this.liveList[i];
                    this.numLive--;

                    this.liveList[i] = this.liveList[this.numLive];

                    this.ForceDeath();

                    return;
                }
            }
        }

        public void HitTestTarget(Destructible target)
        {
            for (int i = 0; i < this.numLive; )
            {
                if (this.liveList[i].HitTest(target))
                {
                    this.deadList[this.numDead++] = this.liveList[i];
                    this.numLive--;

                    this.liveList[i] = this.liveList[this.numLive];
                }
                else i++;
            }
        }

        // To be used only when killing player/boss/etc, as it usually 
        // gets computed by HitTest functions
        public void ForceDeath()
        {
            // The index never advances; it keeps removing slot 0 until no live bullets remain.
            for (int i = 0; i < this.numLive; )
            {
                this.liveList[i].ForceDeath();

                this.deadList[this.numDead++] = this.liveList[i];
                this.numLive--;

                this.liveList[i] = this.liveList[this.numLive];
            }
        }
    }
}
