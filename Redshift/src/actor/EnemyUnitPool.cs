using System.Linq;
using ShmupEngineLib.actor;
using ShmupEngineLib.pooling;
using Redshift.model.stage;

namespace Redshift.actor
{
    /// <summary>
    /// A class specializing RedshifterPool: a pool which holds enemy units, which never obsolete.
    /// </summary>
    public sealed class EnemyUnitPool : RedshifterPool<EnemyUnit>
    {
        /// <summary>
        /// Constructs a new enemy unit pool with the specified size, derived from the 
        /// RedshifterPool constructor.
        /// </summary>
        /// <param name="size"></param>
        public EnemyUnitPool(int size)
            : base(size)
        {
        }

        /// <summary>
        /// true iff there are no live enemy units
        /// </summary>
        /// <returns></returns>
        public bool IsAllDead()
        {
            return numLive == 0;
        }

        /// <summary>
        /// Tests the collision with the player bomb; if an enemy unit hits the player's active bomb, it 
        /// is considered dead, removed, and proper removal bonuses in Stage class are updated further down
        /// the hierarchy
        /// </summary>
        /// <param name="player"></param>
        public void HitTestPlayerBomb(PlayerUnit player)
        {
            if (player.BombDeployed)
            {
                int i = 0;
                while (i < numLive)
                {
                    // Only enemies with DamageThreshold at or below zero are removed; others are
                    // left alive.
                    if (player.Bomb.HitTest(liveList[i]) && liveList[i].DamageThreshold <= 0)
                    {
                        // Each removal hands back its danger to the shared counter so
                        // DynamicLevelAction can spawn more.
                        levelgen.DynamicLevelVars.dangerLevel -= liveList[i].dangerLevel;
                        deadList[numDead] = liveList[i];
                        numDead++;
                        numLive--;
                        // Swap-remove: the last live unit fills slot i, so i is not advanced and
                        // that unit gets tested next.
                        liveList[i] = liveList[numLive];
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Tests collision with the player unit; if one enemy unit hits the player unit, this method 
        /// will return true.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public bool HitTestTarget(Destructible target)
        {
            for (int i = 0; i < numLive; i++)
            {
                if (liveList[i].HitTest(target))
                {
                    if (liveList[i].DamageThreshold <= 0)
                    {
                        levelgen.DynamicLevelVars.dangerLevel -= liveList[i].dangerLevel;
                        deadList[numDead] = liveList[i];
                        numDead++;
                        numLive--;
                        liveList[i] = liveList[numLive];
                    }
                    // Returns on the first unit that hits, removed or not, so one call counts at
                    // most one contact.
                    return true;
                }
            }
            return false;
        }

    }
}
