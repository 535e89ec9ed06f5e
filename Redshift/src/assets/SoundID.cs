/*
 * Lists sound identifiers: stage and boss tracks, menu music and effect sounds.
 */
namespace Redshift.assets {
public enum SoundID {
    STAGE_0,
    STAGE_1,
    STAGE_2,
    STAGE_3,
    STAGE_4,
    STAGE_5,
    BOSS_1,
    BOSS_2,
    BOSS_3,
    BOSS_4,
    BOSS_5,
    MAIN_MENU,
    SHOT,
    ALT_SHOT,
    HIT,
    ALT_HIT,
    BOMB,
    CHANGE,
    CHARGE,
    DAMAGE,
    DAMAGE_B,
    SELECT,
    /// <summary>
    /// Equals 22, the number of sounds listed above it.
    /// </summary>
    COUNT
}
}
