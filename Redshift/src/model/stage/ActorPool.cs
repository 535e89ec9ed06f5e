/*
 * A single shared holder for four actor pools: player bullets, enemy bullets, enemy units and
 * particles. Initialize must run before the getters or Update are used, because the pools stay
 * null until then. After that, the game updates, hit-tests and draws the pools through this class.
 */
using Redshift.actor;
using Microsoft.Xna.Framework.Graphics;

namespace Redshift.model.stage
{
	public sealed class ActorPool
	{
		public static ActorPool Instance
		{
			get
			{
				return Nested.instance;
			}
		}

		/// <summary>
		/// The nested holder class delays creating the singleton until Instance is first read.
		/// </summary>
		sealed class Nested
		{
			internal static readonly ActorPool instance = new ActorPool();
		}

		private PlayerBulletPool playerBulletPool;
		private EnemyBulletPool enemyBulletPool;
		private EnemyUnitPool enemyUnitPool;
		private ParticlePool particlePool;

		public PlayerBulletPool PlayerBulletPool
		{
			get
			{
				return playerBulletPool;
			}
		}

		public EnemyBulletPool EnemyBulletPool
		{
			get
			{
				return enemyBulletPool;
			}
		}

		public EnemyUnitPool EnemyUnitPool
		{
			get
			{
				return enemyUnitPool;
			}
		}

		public ParticlePool ParticlePool
		{
			get
			{
				return particlePool;
			}
		}

		public void Initialize(int playerBulletSize, int enemyBulletSize, int enemyUnitSize, int particleSize)
		{
			playerBulletPool = new PlayerBulletPool(playerBulletSize);
			enemyBulletPool = new EnemyBulletPool(enemyBulletSize);
			enemyUnitPool = new EnemyUnitPool(enemyUnitSize);
			particlePool = new ParticlePool(particleSize);
		}

		public void Update(double elapsed)
		{
			playerBulletPool.Update(elapsed);
			enemyBulletPool.Update(elapsed);
			enemyUnitPool.Update(elapsed);
			particlePool.Update(elapsed);
		}

		public void RunHitTests(PlayerUnit playerUnit)
		{
			playerBulletPool.HitTestEnemyUnit(enemyUnitPool);
			enemyBulletPool.HitTestPlayerBomb(playerUnit);
			enemyUnitPool.HitTestPlayerBomb(playerUnit);

			// While the player is respawning, enemy bullets and units are not tested against the
			// player, though the bomb tests above still run.
			if (!playerUnit.IsRespawning())
			{
				enemyBulletPool.HitTestPlayer(playerUnit);
				enemyUnitPool.HitTestTarget(playerUnit);
			}
		}

		/// <summary>
		/// Particles, the enemy redshift layer and all bullets are drawn in the additive batch,
		/// while the enemy base layer goes in the alpha batch through DrawAlpha.
		/// </summary>
		public void DrawAdditive(SpriteBatch batch)
		{
			particlePool.Draw(batch);
			enemyUnitPool.DrawRedshift(batch);

			playerBulletPool.Draw(batch);
			enemyBulletPool.Draw(batch);
		}

		public void DrawAlpha(SpriteBatch batch)
		{
			enemyUnitPool.DrawBase(batch);
		}
	}
}
