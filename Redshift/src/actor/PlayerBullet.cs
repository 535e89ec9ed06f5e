/*
 * On death, emits a damage particle effect scaled to 1.25 times the draw radius and plays the hit
 * sound.
 */
#region

using Microsoft.Xna.Framework;
using Redshift.assets;
using Redshift.model.stage;
using ShmupEngineLib.actor;

#endregion

namespace Redshift.actor
{
	public sealed class PlayerBullet : Redshifter
	{
		protected override void DeathEffect()
		{
			ActorPool.Instance.ParticlePool.DamageEffect(Position, .25f, drawRadius*1.25f, 3);
			SoundManager.Instance.PlaySound(SoundID.HIT);
		}
	}
}
