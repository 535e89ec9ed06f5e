/*
 * Keeps one process-wide set of object pools, one per action type, behind a lazily created
 * singleton. Callers must run Initialize before reading any pool property or calling CleanAll,
 * because every pool field stays null until then. CleanAll calls Clean on each of the eight pools.
 */
using ShmupEngineLib.pooling;
namespace Redshift.action {
public sealed class RedshiftActionPool {
    private GameObjectPool<FireAction> firePool;
    private GameObjectPool<FireArcAction> fireArcPool;
    private GameObjectPool<FireCircleAction> fireCirclePool;
    private GameObjectPool<SpawnAction> spawnPool;
    private GameObjectPool<SpawnBossAction> spawnBossPool;
    private GameObjectPool<WaitEnemyAction> waitEnemyPool;
    private GameObjectPool<AimAction> aimPool;
    private GameObjectPool<ConfirmationMessageAction> confirmationMessagePool;

    public static RedshiftActionPool Instance {
        get {
            return Nested.instance;
        }
    }

    public GameObjectPool<FireAction> FirePool {
        get {
            return firePool;
        }
    }
    public GameObjectPool<FireArcAction> FireArcPool {
        get {
            return fireArcPool;
        }
    }
    public GameObjectPool<FireCircleAction> FireCirclePool {
        get {
            return fireCirclePool;
        }
    }
    public GameObjectPool<SpawnAction> SpawnPool {
        get {
            return spawnPool;
        }
    }
    public GameObjectPool<SpawnBossAction> SpawnBossPool {
        get {
            return spawnBossPool;
        }
    }
    public GameObjectPool<WaitEnemyAction> WaitEnemyPool {
        get {
            return waitEnemyPool;
        }
    }
	public GameObjectPool<AimAction> AimPool {
		get {
			return aimPool;
		}
	}
	public GameObjectPool<ConfirmationMessageAction> ConfirmationMessagePool {
		get {
			return confirmationMessagePool;
		}
	}

    /// <summary>
    /// Holding the instance in a nested class with an explicit static constructor defers
    /// construction until Instance is first read, and the runtime runs that type initializer once
    /// even under concurrent access.
    /// </summary>
    private sealed class Nested {
        static Nested() {
        }

        internal static readonly RedshiftActionPool instance = new RedshiftActionPool();
    }

    /// <summary>
    /// Private so the only instance is the one Nested creates.
    /// </summary>
    private RedshiftActionPool() {
    }

    /// <summary>
    /// Every pool gets the same size. Calling this again replaces all eight pools with new ones and
    /// drops whatever the old pools held.
    /// </summary>
    public void Initialize(int size) {
        firePool = new GameObjectPool<FireAction>(size);
        fireArcPool = new GameObjectPool<FireArcAction>(size);
        fireCirclePool = new GameObjectPool<FireCircleAction>(size);
        spawnPool = new GameObjectPool<SpawnAction>(size);
        spawnBossPool = new GameObjectPool<SpawnBossAction>(size);
        waitEnemyPool = new GameObjectPool<WaitEnemyAction>(size);
        aimPool = new GameObjectPool<AimAction>(size);
        confirmationMessagePool = new GameObjectPool<ConfirmationMessageAction>(size);
    }

    public void CleanAll() {
        firePool.Clean();
        fireArcPool.Clean();
        fireCirclePool.Clean();

        spawnPool.Clean();
        spawnBossPool.Clean();

        waitEnemyPool.Clean();
		aimPool.Clean();
	    confirmationMessagePool.Clean();
    }
}
}
