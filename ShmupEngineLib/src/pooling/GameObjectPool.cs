using System;

namespace ShmupEngineLib.pooling
{
    /// <summary>
    /// A pool containing game objects which can be updated.
    /// </summary>
    public class GameObjectPool<GameObjectType> : IGameObjectPool<GameObjectType> where GameObjectType : IGameObject, new()
    {
        /// <summary>
        /// Keeps track of live objects.
        /// Constant size.
        /// </summary>
        protected GameObjectType[] liveList;
        
        /// <summary>
        /// Keeps track of unused objects.
        /// Constant size.
        /// </summary>
        protected GameObjectType[] deadList;

        /// <summary>
        /// The number of live objects in this pool.
        /// </summary>
        protected int numLive;

        /// <summary>
        /// The number of dead objects in this pool.
        /// </summary>
        protected int numDead;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="size">The number of objects in this pool.</param>
        public GameObjectPool(int size)
        {
            liveList = new GameObjectType[size];
            deadList = new GameObjectType[size];
            for (var i = 0; i < size; i++)
            {
                // All objects are created up front so that taking one from the pool does not
                // allocate.
                deadList[i] = Activator.CreateInstance<GameObjectType>();
            }
            numLive = 0;
            numDead = size;
        }

        /// <summary>
        /// Gets an unused game object.
        /// </summary>
        /// <returns>An unused game object.</returns>
        public virtual GameObjectType GetUnused()
        {
            // Dead objects are reclaimed first, and the arrays grow only if none are found.
            if (numDead == 0) // no more dead ones
            {
                Clean();
                if (numDead == 0)
                {
                    var oldSize = liveList.Length;
                    // Grows by half, and by at least one so a zero-size pool can still grow; 10
                    // becomes 15.
                    var addSize = Math.Max(oldSize / 2, 1);
                    var newSize = oldSize + addSize;

                    Array.Resize(ref liveList, newSize);
                    Array.Resize(ref deadList, newSize);

                    for (var i = 0; i < addSize; i++)
                    {
                        // After the resize no dead entries remain, so the new objects fill the
                        // front of deadList.
                        deadList[i] = Activator.CreateInstance<GameObjectType>();
                    }

                    numDead = addSize;
                }
            }

            numDead--;
            var ret = deadList[numDead];
            // Ownership moves from the dead array to the live array, so the counts always add up
            // to the capacity.
            liveList[numLive] = ret;
            numLive++;

            return ret;
        }

        /// <summary>
        /// Updates all objects in this pool.
        /// </summary>
        /// <param name="elapsed">Time elapsed since this update. Use + values. Modify the value if any update function overflows.</param>
        public virtual void Update(double elapsed)
        {
            var i = 0;
            while (i < numLive)
            {
                // A negative result from Update retires the object; elapsed is passed by ref, so
                // later objects see any change.
                if (liveList[i].Update(ref elapsed) >= 0)
                {
                    i++;
                }
                else
                {
                    deadList[numDead] = liveList[i];
                    numDead++;
                    numLive--;
                    // Swap-remove: the last live object fills the gap and i stays put so it is
                    // updated too; order is not preserved.
                    liveList[i] = liveList[numLive];
                }
            }
        }

        /// <summary>
        /// Clears up all objects which are no longer in use.
        /// </summary>
        public void Clean()
        {
            // Same swap-remove as Update, but it checks IsAlive instead of running an update.
            var i = 0;
            while (i < numLive)
            {
                if (liveList[i].IsAlive)
                {
                    i++;
                }
                else
                {
                    deadList[numDead] = liveList[i];
                    numDead++;
                    numLive--;
                    liveList[i] = liveList[numLive];
                }
            }
        }
    }
}
