using ShmupEngineLib.pooling;

namespace ShmupEngineLib.actor
{
    /// <summary>
    /// A pool containing destructible objects.
    /// </summary>
    public sealed class DestructiblePool<DestructibleType, TargetType> : DrawablePool<DestructibleType> where DestructibleType : Destructible, new() where TargetType : Destructible, new()
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="size">The number of objects in this pool.</param>
        public DestructiblePool(int size) : base(size) { }

        /// <summary>
        /// Hit tests all objects in this pool with another pool of destructibles.
        /// </summary>
        /// <param name="targetPool"></param>
        public void HitTestAll(DestructiblePool<TargetType, DestructibleType> targetPool)
        {
            var i = 0;
            while (i < numLive)
            {
                var j = 0;
                while (j < targetPool.numLive)
                {
                    // HitTest is called on the target with the projectile; DamageThreshold is then
                    // read to decide whether either side dies.
                    if (targetPool.liveList[j].HitTest(liveList[i]))
                    {
                        // target hit
                        if (targetPool.liveList[j].DamageThreshold <= 0)
                        {
                            // A destroyed target is swap-removed and j stays put so the moved
                            // target is still tested.
                            targetPool.deadList[targetPool.numDead] = targetPool.liveList[j];
                            targetPool.numDead++;
                            targetPool.numLive--;
                            targetPool.liveList[j] = targetPool.liveList[targetPool.numLive];
                        }
                        else
                        {
                            j++;
                        }

                        // projectile hit
                        if (liveList[i].DamageThreshold <= 0)
                        {
                            deadList[numDead] = liveList[i];
                            numDead++;
                            numLive--;
                            liveList[i] = liveList[numLive];
                            // The current projectile is swapped out; the decrement cancels the
                            // following i++ so the moved one is tested next.
                            i--;
                            break;
                        }
                    }
                    else
                    {
                        j++;
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// Hit tests this object pool against another destructible object. Recommended for single objects.
        /// </summary>
        /// <param name="target">The destructible object to hit test against.</param>
        public void HitTestSingle(Destructible target)
        {
            // Only the first live object that hits counts; each call hits the target at most once.
            for (var i = 0; i < numLive; i++)
            {
                if (liveList[i].HitTest(target))
                {
                    // projectile hit
                    if (liveList[i].DamageThreshold <= 0)
                    {
                        deadList[numDead] = liveList[i];
                        numDead++;
                        numLive--;
                        liveList[i] = liveList[numLive];
                    }
                    return;
                }
            }
        }
    }
}
