/*
 * Pool of player bullets with collision passes against a boss unit or an enemy pool; each bullet
 * that reports a hit is retired.
 */
using ShmupEngineLib.actor;

namespace Redshift.actor
{
    public sealed class PlayerBulletPool : RedshifterPool<PlayerBullet>
    {
        public PlayerBulletPool(int size) : base(size) { }

        /// <summary>
        /// This is a swap-remove. A hit bullet goes to deadList and the last live bullet fills its
        /// slot, so i is not advanced and the moved bullet is tested next. With live [a, b, c] and
        /// a hit, live becomes [c, b] and c is checked at index 0.
        /// </summary>
        public void HitTestBossUnit(EnemyBossUnit bossUnit)
        {
            int i = 0;
            while (i < numLive)
            {
                if (bossUnit.HitTest(liveList[i]))
                {
                    deadList[numDead] = liveList[i];
                    numDead++;
                    numLive--;
                    liveList[i] = liveList[numLive];
                }
                else { i++; }
            }
        }

        /// <summary>
        /// Same removal pass, except that the enemy pool decides whether each bullet hit.
        /// </summary>
        public void HitTestEnemyUnit(EnemyUnitPool targetPool)
        {
            int i = 0;
            while (i < numLive)
            {
                if (targetPool.HitTestTarget(liveList[i]))
                {
                    deadList[numDead] = liveList[i];
                    numDead++;
                    numLive--;
                    liveList[i] = liveList[numLive];
                }
                else { i++; }
            }
        }
    }
}
