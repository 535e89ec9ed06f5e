/*
 * Lets callers read and set background particle speed and scale, add or remove display objects on
 * the stage, and hand a boss unit to it.
 */
using Microsoft.Xna.Framework;
using Redshift.actor;
using Redshift.model.stage.hud;

namespace Redshift.model.stage {
public interface IStageAdapter {
    float BackParticleSpeed {
        get;
        set;
    }

    float BackParticleScale {
        get;
        set;
    }

    void AddDisplayObject(DisplayObject displayObject);

    void RemoveDisplayObject(DisplayObject displayObject);

    void SpawnBoss(EnemyBossUnit boss);
}
}
