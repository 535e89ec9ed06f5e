/*
 * Holds one process-wide set of object pools, one per action type, so actions can be taken from a
 * pool instead of allocated each time. The single instance is reached through Instance. Initialize
 * must run before any pool property is read, because until then every pool field is null and
 * CleanAll would throw NullReferenceException. Initialize gives all eleven pools the same
 * capacity, and calling it again replaces every pool with a new one. CleanAll forwards Clean to
 * each pool in turn.
 */
using ShmupEngineLib.pooling;

namespace ShmupEngineLib.action
{
    public sealed class ActionPool
    {
        /// <summary>
        /// Holder for the singleton. Its static field is created when Nested is first used, which
        /// is the first read of Instance, and the runtime runs that static initialization once.
        /// </summary>
        private class Nested
        {
            // ReSharper disable once MemberHidesOuterMember
            internal static readonly ActionPool instance = new ActionPool();

        }

        /// <summary>
        /// Private, so Instance is the only way to obtain an ActionPool.
        /// </summary>
        ActionPool()
        {
        }

        public static ActionPool Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        #region Pools
        private GameObjectPool<ActionSequence> sequencePool;
        public GameObjectPool<ActionSequence> SequencePool
        {
            get { return sequencePool; }
        }

        private GameObjectPool<ConcurrentAction> concurrentPool;
        public GameObjectPool<ConcurrentAction> ConcurrentPool
        {
            get { return concurrentPool; }
        }

        private GameObjectPool<RepeatAction> repeatPool;
        public GameObjectPool<RepeatAction> RepeatPool
        {
            get { return repeatPool; }
        }

        private GameObjectPool<WaitAction> waitPool;
        public GameObjectPool<WaitAction> WaitPool
        {
            get { return waitPool; }
        }

        private GameObjectPool<MoveToAction> moveToPool;
        public GameObjectPool<MoveToAction> MoveToPool
        {
            get { return moveToPool; }
        }

        private GameObjectPool<AccelerateToAction> accelerateToPool;
        public GameObjectPool<AccelerateToAction> AccelerateToPool
        {
            get { return accelerateToPool; }
        }

        private GameObjectPool<RotateToAction> rotateToPool;
        public GameObjectPool<RotateToAction> RotateToPool
        {
            get { return rotateToPool; }
        }

        private GameObjectPool<KillAction> killPool;
        public GameObjectPool<KillAction> KillPool
        {
            get { return killPool; }
        }

        private GameObjectPool<PlayerChargeAction> playerChargePool;
        public GameObjectPool<PlayerChargeAction> PlayerChargePool
        {
            get { return playerChargePool; }
        }

        private GameObjectPool<DisplayMessageAction> displayMessagePool;
        public GameObjectPool<DisplayMessageAction> DisplayMessagePool
        {
            get { return displayMessagePool; }
        }
        
        private GameObjectPool<InputMessageAction> inputMessagePool;
        public GameObjectPool<InputMessageAction> InputMessagePool
        {
            get { return inputMessagePool; }
        }
        #endregion

        /// <summary>
        /// The size goes unchanged to each GameObjectPool constructor, and what it limits is
        /// decided by GameObjectPool. After a repeated call, the properties return the new pools,
        /// not the ones handed out earlier.
        /// </summary>
        public void Initialize(int size)
        {
            sequencePool = new GameObjectPool<ActionSequence>(size);
            concurrentPool = new GameObjectPool<ConcurrentAction>(size);
            repeatPool = new GameObjectPool<RepeatAction>(size);
            waitPool = new GameObjectPool<WaitAction>(size);
            moveToPool = new GameObjectPool<MoveToAction>(size);
            accelerateToPool = new GameObjectPool<AccelerateToAction>(size);
            rotateToPool = new GameObjectPool<RotateToAction>(size);
            killPool = new GameObjectPool<KillAction>(size);
            playerChargePool = new GameObjectPool<PlayerChargeAction>(size);
            displayMessagePool = new GameObjectPool<DisplayMessageAction>(size);
            inputMessagePool = new GameObjectPool<InputMessageAction>(size);
        }

        /// <summary>
        /// Runs in the same order the fields are declared. What Clean does to each pool's contents
        /// is decided by GameObjectPool.
        /// </summary>
        public void CleanAll()
        {
            sequencePool.Clean();
            concurrentPool.Clean();
            repeatPool.Clean();
            waitPool.Clean();
            moveToPool.Clean();
            accelerateToPool.Clean();
            rotateToPool.Clean();
            killPool.Clean();
            playerChargePool.Clean();
            displayMessagePool.Clean();
            inputMessagePool.Clean();
        }
    }
}
