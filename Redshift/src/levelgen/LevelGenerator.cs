/*
 * Builds procedurally generated stage content from a stage level number. GenerateStageAction turns
 * the level into a danger budget and prepares several small, wide and large enemy templates. It
 * then picks sizes and templates through self-rebalancing WeightedSelectors and queues dynamic
 * spawns until the budget is spent. The result is a sequence that runs those spawns, waits for
 * enemies, and then spawns a boss. GenerateStageBoss builds a boss whose layered action templates
 * come from BulletPatternGenerator instances configured through their chance fields. Danger values
 * are scaled through CurveDoubleInRange, and every random draw uses the shared static rnd.
 */
using Microsoft.Xna.Framework;
using Redshift.action;
using Redshift.actor;
using Redshift.assets;
using Redshift.levelgen.spawn;
using ShmupEngineLib;
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Redshift.levelgen {
    public class LevelGenerator {
        /// <summary>
        /// Danger grows linearly with the stage: stage 3 gives 300.
        /// </summary>
        private static int GetStageDangerLevel(int stageLevel) {
            return stageLevel * 100;
        }

        public static EnemyBossUnit GenerateStageBoss(int stageLevel) {
            const int dangerUndecrement = 10;

            int dangerLevel = GetStageDangerLevel(stageLevel);
            double dangerDecrement = rnd.DoubleInRange(0.1, 0.3);
            // Integer division happens first, then a 10–30% cut. Stage 5 gives 500 / 10 = 50, and
            // a decrement of 0.2 gives floor(50 * 0.8) = 40.
            int subBossDangerLevel = (int)Math.Floor((dangerLevel / dangerUndecrement) * (1 - dangerDecrement));

            // The curve gives 2 + 6 * 40 / 7000 ≈ 2.03 at danger 40, which floors to 2. The cap of
            // 4 only applies from a sub-boss danger of about 2334 upward.
            int numSubBossActions = (int)Math.Floor(Math.Min(4, CurveDoubleInRange(2, 8, subBossDangerLevel)));

            // One more action template than the computed count, so danger 40 yields 3 templates.
            var initialParams = GenerateBossActions(subBossDangerLevel, numSubBossActions + 1);

            // The second number lies between 2550 and 2650, following the decrement. The third is
            // lerped by stageLevel / 5000, so stage 5 gives 5000 + 0.001 * 14995000 = 19995.
            return new EnemyBossUnit(
                SpriteID.ENEMY_HUGE,
                2500 + 500 * dangerDecrement,
                MathHelper.Lerp(5000, 15000000, stageLevel / 5000f),
                initialParams
            );
        }

        #region Boss generation
        /// <summary>
        /// Each slot gets its own independently randomized boss action.
        /// </summary>
        private static IActionTemplate[] GenerateBossActions(int dangerLevel, int count) {
            var result = new IActionTemplate[count];

            for(int i = 0; i < count; i++) {
                result[i] = GenerateBossAction(dangerLevel);
            }
            return result;
        }

        private static IActionTemplate GenerateBossAction(int dangerLevel) {
            // The sub-action count is drawn by rnd.WeighedIntInRange(2, 4).
            var bossActions = new IActionTemplate[rnd.WeighedIntInRange(2, 4)];

            for(int i = 0; i < bossActions.Length; i++) {
                // The chance of the multi-position branch rises slowly with danger: at danger 40
                // it is 0.1 + 0.65 * 40 / 7000 ≈ 0.104.
                var innerPatternChance = CurveDoubleInRange(0.1, 0.75, dangerLevel);

                // This branch repeats a single aimed pattern at the boss origin a few times, each
                // followed by a short wait.
                if(rnd.CoinToss(1 - innerPatternChance)) {
                    bossActions[i] =
                        new RepeatActionTemplate(new NumericParam(rnd.WeighedIntInRange(2, 4)),
                        new ActionSequenceTemplate(GenerateBossActionSingle(dangerLevel, 0, 0),
                                new WaitActionTemplate(new NumericParam(rnd.DoubleInRange(0.2, 0.5)))
                            ));
                } else {
                    // The switch handles only 2 and 3; any other value leaves this slot null.
                    int numPositions = rnd.IntInRange(2, 3);

                    switch(numPositions) {
                        case 2:
                            // Two emitters at mirrored offsets fire at the same time, and the pair
                            // is repeated.
                            bossActions[i] =
                                new RepeatActionTemplate(new NumericParam(rnd.WeighedIntInRange(1, 3)),
                                new ConcurrentActionTemplate(
                                    GenerateBossActionMultiple(dangerLevel, numPositions,
                                        new Vector2(75, -15), new Vector2(-75, -15))));
                            break;
                        case 3:
                            // Adds a third emitter at the boss origin to the mirrored pair.
                            bossActions[i] =
                                new RepeatActionTemplate(new NumericParam(rnd.WeighedIntInRange(1, 3)),
                                new ConcurrentActionTemplate(
                                    GenerateBossActionMultiple(dangerLevel, numPositions,
                                        new Vector2(75, -25), new Vector2(-75, -25), new Vector2(0, 0))));
                            break;
                    }
                }
            }

            IActionTemplate loopingActions =
                new ActionSequenceTemplate(bossActions);
            // Opens with one short wait, then loops the sub-actions plus a longer pause 99999
            // times, which keeps the boss attacking for the rest of the fight.
            IActionTemplate result =
                new ActionSequenceTemplate(
                    new WaitActionTemplate(new NumericParam(rnd.DoubleInRange(0.5, 0.75))),
                    new RepeatActionTemplate(new NumericParam(99999),
                        new ActionSequenceTemplate(
                            loopingActions,
                            new WaitActionTemplate(new NumericParam(rnd.DoubleInRange(1, 1.5)))
                        )
                    )
                );

            return result;
        }

        /// <summary>
        /// Generates one pattern per offset, and each offset rolls its own pattern family. Shorter
        /// patterns are then repeated so they fill roughly the time of the longest. position needs
        /// at least numActions entries.
        /// </summary>
        private static IActionTemplate[] GenerateBossActionMultiple(int dangerLevel, int numActions, params Vector2[] position) {
            double subBossDuration = numActions * 0.1;

            // For 2 positions, subBossDuration is 0.2 and the lower bound is 1 / sqrt(0.2) ≈ 2.24.
            // The modifier starts near 2.24 at low danger and reaches 1 at danger 7000.
            double angleModifier = CurveDoubleInRange(1 / Math.Sqrt(subBossDuration), 1, dangerLevel);

            var barrageChance = CurveDoubleInRange(0, 0.65, dangerLevel);
            int barrageDanger;

            var actionArray = new IActionTemplate[numActions];
            var patternDurations = new double[numActions];
            double barrageDuration = 0;

            // The barrage branch draws from three pattern families per position; the other branch
            // leaves out the fan and circle-lash family.
            if(rnd.CoinToss(barrageChance)) {
                for(int i = 0; i < numActions; i++) {
                    BulletPatternGenerator bpg = new BulletPatternGenerator();
                    bpg.WideBulletChance = 0.25;
                    bpg.AddStopAndGoDelay = true;
                    bpg.AngleFactorModifier = angleModifier;

                    // Danger is split across positions and shrunk further. Danger 40 with 2
                    // positions gives 20 * 0.5^0.7 ≈ 12.3, which floors to 12.
                    barrageDanger = (int)Math.Floor((dangerLevel / (double)numActions) * Math.Pow(1.0 / numActions, 0.7));

                    if(rnd.CoinToss(0.5)) {
                        bpg.FanChance = 0.3;
                        bpg.CircleLashChance = 0.35;
                        bpg.CrossingCircleLashChance = 0.35;
                    } else if(rnd.CoinToss(0.5)) {
                        bpg.SpreadFanChance = 0.3;
                        bpg.AlternatingSpreadFanChance = 0.25;
                        bpg.StarChance = 0.25;
                        bpg.ShotgunChance = 0.2;
                    } else {
                        // The spear and wide-lash family receives 1.5 times the danger, so 12
                        // becomes 18.
                        barrageDanger += barrageDanger / 2;
                        bpg.SpearChance = 0.5;
                        bpg.WideLashChance = 0.2;
                        bpg.CrossingWideLashChance = 0.15;
                        bpg.AlternatingWideLashChance = 0.15;
                    }

                    actionArray[i] = bpg.GenerateBulletTemplate(barrageDanger, position[i].X, position[i].Y);

                    // LastPatternDuration must be read right after its GenerateBulletTemplate
                    // call; barrageDuration keeps the longest one.
                    patternDurations[i] = bpg.LastPatternDuration;
                    barrageDuration = Math.Max(barrageDuration, patternDurations[i]);
                }
            } else {
                for(int i = 0; i < numActions; i++) {
                    BulletPatternGenerator bpg = new BulletPatternGenerator();
                    bpg.WideBulletChance = 0.25;
                    bpg.AddStopAndGoDelay = true;
                    bpg.AngleFactorModifier = angleModifier;

                    barrageDanger = (int)Math.Floor((dangerLevel / (double)numActions) * Math.Pow(1.0 / numActions, 0.7));

                    if(rnd.CoinToss(0.5)) {
                        bpg.SpreadFanChance = 0.3;
                        bpg.AlternatingSpreadFanChance = 0.25;
                        bpg.StarChance = 0.25;
                        bpg.ShotgunChance = 0.2;
                    } else {
                        // Same 1.5 times danger boost for the spear and wide-lash family as in the
                        // barrage branch.
                        barrageDanger += barrageDanger / 2;
                        bpg.SpearChance = 0.5;
                        bpg.WideLashChance = 0.2;
                        bpg.CrossingWideLashChance = 0.15;
                        bpg.AlternatingWideLashChance = 0.15;
                    }

                    actionArray[i] = bpg.GenerateBulletTemplate(barrageDanger, position[i].X, position[i].Y);

                    patternDurations[i] = bpg.LastPatternDuration;
                    barrageDuration = Math.Max(barrageDuration, patternDurations[i]);
                }
            }

            for(int i = 0; i < numActions; i++) {
                // Long patterns get a shorter pause (0.5–0.7) than short ones (0.8–1.0).
                double pauseDuration = patternDurations[i] > 0.5 ? rnd.DoubleInRange(0.5, 0.7) : rnd.DoubleInRange(0.8, 1.0);
                // Counts how many pattern-plus-pause cycles fit into the longest pattern. With
                // barrageDuration 3, a 0.4 pattern and a 0.9 pause give floor(3 / 1.3) = 2, so
                // that pattern is wrapped in a repeat. The longest pattern itself always gives 0
                // and stays unwrapped.
                int numLoops = (int)Math.Floor(barrageDuration / (patternDurations[i] + pauseDuration));
                if(numLoops > 1) {
                    actionArray[i] =
                        new RepeatActionTemplate(
                            new NumericParam(numLoops), 
                            new ActionSequenceTemplate(
                                actionArray[i], 
                                new WaitActionTemplate(new NumericParam(pauseDuration))
                            ));
                }
            }

            return actionArray;
        }

        /// <summary>
        /// Builds one aimed pattern at the given offset, using the full danger level and a fixed
        /// mix of ring, star, fan and lash chances.
        /// </summary>
        private static IActionTemplate GenerateBossActionSingle(int dangerLevel, float x, float y) {
            double radialPatternCap = Math.Pow(dangerLevel, 0.5);
            double crossingPatternCap = Math.Pow(dangerLevel * 2, 0.3);

            double varianceMod = rnd.WeighedDoubleInRange(0.75, 1.0);
            radialPatternCap *= varianceMod;
            crossingPatternCap /= varianceMod;

            BulletPatternGenerator bpg = new BulletPatternGenerator();
            bpg.WideBulletChance = 0.25;
            bpg.AddStopAndGoDelay = true;

            bpg.SpreadFanChance = 0.1;
            bpg.AlternatingSpreadFanChance = 0.1;
            bpg.FanRingChance = 0.35;
            bpg.AlternatingStarChance = 0.3;
            bpg.CircleLashChance = 0.1;
            bpg.CrossingCircleLashChance = 0.1;
            bpg.ForceAim = true;

            return bpg.GenerateBulletTemplate(dangerLevel, x, y);
        }
        #endregion

        #region Stage enemy generation
        /// <summary>
        /// Builds a large enemy's template. Its health is 100 * healthFactor * danger^0.02, so
        /// danger 30 with factor 1 gives about 107, and danger 0 gives 0.
        /// </summary>
        private static EnemyUnitTemplate GenerateLargeTemplate(int dangerLevel, int curvedDangerLevel) {
            double healthFactor = rnd.DoubleInRange(0.85, 1.0);

            double largeEnemyHealth = 100 * healthFactor * Math.Pow(dangerLevel, 0.02);

            // Dividing by the health factor gives weaker units harder patterns: danger 30 with
            // factor 0.85 becomes 35.
            int barrageDanger = (int)Math.Floor(dangerLevel / healthFactor);

            BulletPatternGenerator bpg = new BulletPatternGenerator();

            IActionTemplate largePattern = null;

            double multiFanChance = CurveDoubleInRange(0, 0.75, dangerLevel);

            // Half the time one pattern is centred on the unit. Otherwise two patterns at ±75 run
            // together, each at 0.6 of the danger.
            if(rnd.CoinToss()) {
                if(rnd.CoinToss(0.65)) {
                    bpg.FanChance = 0.1;
                    bpg.SpreadFanChance = 0.1;
                    bpg.AlternatingSpreadFanChance = 0.1;
                    bpg.StarChance = 0.2;
                    bpg.AlternatingStarChance = 0.15;
                    bpg.ShotgunChance = 0.1;
                    bpg.CircleLashChance = 0.1;
                    bpg.CrossingCircleLashChance = 0.1;
                    bpg.FanRingChance = 0.1;
                } else {
                    // The spear and wide-lash family again gets 1.5 times the danger.
                    barrageDanger += barrageDanger / 2;
                    bpg.SpearChance = 0.5;
                    bpg.WideLashChance = 0.2;
                    bpg.CrossingWideLashChance = 0.15;
                    bpg.AlternatingWideLashChance = 0.15;
                }
                largePattern = bpg.GenerateBulletTemplate(barrageDanger, 0, 0);
            } else {
                bpg.SpreadFanChance = 0.2;
                bpg.AlternatingSpreadFanChance = 0.15;
                bpg.SpearChance = 0.15;
                bpg.WideLashChance = 0.2;
                bpg.CrossingWideLashChance = 0.15;
                bpg.AlternatingWideLashChance = 0.15;
                largePattern = new ConcurrentActionTemplate(
                    bpg.GenerateBulletTemplate(barrageDanger * 0.6, 75, 0),
                    bpg.GenerateBulletTemplate(barrageDanger * 0.6, -75, 0)
                );
            }

            bpg.WideBulletChance = 0.2;

            int numActions = rnd.WeighedIntInRange(4, 8);

            // Whichever pattern was chosen repeats a drawn number of times, with a 1.5–2.0 wait
            // after each run.
            largePattern = new RepeatActionTemplate(
                new NumericParam(numActions),
                new ActionSequenceTemplate(largePattern,
                    new WaitActionTemplate(new NumericParam(rnd.DoubleInRange(1.5, 2.0)))));

            // The first argument is the passed value halved by integer division; wide units use a
            // fifth and small units the full value.
            return new EnemyUnitTemplate(
                curvedDangerLevel / 2,
                SpriteID.ENEMY_BIG,
                largeEnemyHealth,
                largePattern
            );
        }

        /// <summary>
        /// Builds a wide enemy's template. It has the same health formula on a base of 20, with a
        /// health factor from 0.75 to 1.0.
        /// </summary>
        private static EnemyUnitTemplate GenerateWideTemplate(int dangerLevel, int curvedDangerLevel) {
            double healthFactor = rnd.DoubleInRange(0.75, 1.0);

            double wideEnemyHealth = 20 * healthFactor * Math.Pow(dangerLevel, 0.02);

            int barrageDanger = (int)Math.Floor(dangerLevel / healthFactor);

            BulletPatternGenerator bpg = new BulletPatternGenerator();
            
            if(rnd.CoinToss()) {
                // The spread and star family has its danger scaled by 0.45 up to 1.0 with danger;
                // at danger 30 the factor is about 0.452.
                barrageDanger = (int)Math.Floor(barrageDanger * CurveDoubleInRange(0.45, 1.0, dangerLevel));
                bpg.SpreadFanChance = 0.3;
                bpg.AlternatingSpreadFanChance = 0.25;
                bpg.StarChance = 0.1;
                bpg.AlternatingStarChance = 0.1;
                bpg.AlternatingWideLashChance = 0.25;
            } else {
                bpg.SpearChance = 0.5;
                bpg.ShotgunChance = 0.1;
                bpg.WideLashChance = 0.45;
            }

            IActionTemplate widePattern = bpg.GenerateBulletTemplate(barrageDanger, 0, 0);

            // Only units whose health factor exceeds 0.85 repeat their pattern, with waits between
            // runs; the others fire it once.
            if(healthFactor > 0.85) {
                int numActions = rnd.IntInRange(2, 4);

                widePattern = new RepeatActionTemplate(
                    new NumericParam(numActions),
                    new ActionSequenceTemplate(widePattern,
                        new WaitActionTemplate(new NumericParam(rnd.DoubleInRange(1.5, 2.0)))));
            }

            return new EnemyUnitTemplate(
                curvedDangerLevel / 5,
                SpriteID.ENEMY_WIDE,
                wideEnemyHealth,
                widePattern
            );
        }

        /// <summary>
        /// Builds a small enemy's template on a health base of 7, with the health factor drawn by
        /// the weighted helper.
        /// </summary>
        private static EnemyUnitTemplate GenerateSmallTemplate(int dangerLevel, int curvedDangerLevel) {
            double healthFactor = rnd.WeighedDoubleInRange(0.75, 1.0);

            double smallEnemyHealth = 7 * healthFactor * Math.Pow(dangerLevel, 0.02);

            int barrageDanger = (int)Math.Floor(dangerLevel / healthFactor);

            BulletPatternGenerator bpg = new BulletPatternGenerator();

            // A new selector is made on each call, so the 0.5 / 0.4 / 0.1 odds never shift between
            // calls.
            WeightedSelector ws = new WeightedSelector(0.5, 0.4, 0.1);
            switch(ws.getNextId()) {
                case 0:
                    // Spear-only units get their danger scaled down to 0.3–0.6 of the base.
                    barrageDanger = (int)Math.Floor(barrageDanger * CurveDoubleInRange(0.3, 0.6, dangerLevel));
                    bpg.SpearChance = 1.0;
                    break;

                case 1:
                    bpg.SplashChance = 0.6;
                    bpg.ShotgunChance = 0.4;
                    break;

                case 2:
                    // The rare lash and star case is cut hardest, to 0.1–0.2 of the base danger.
                    barrageDanger = (int)Math.Floor(barrageDanger * CurveDoubleInRange(0.1, 0.2, dangerLevel));
                    bpg.WideLashChance = 0.6;
                    bpg.StarChance = 0.4;
                    break;
            }

            IActionTemplate smallPattern = bpg.GenerateBulletTemplate(barrageDanger, 0, 0);

            return new EnemyUnitTemplate(
                curvedDangerLevel,
                SpriteID.ENEMY_SMALL,
                smallEnemyHealth,
                smallPattern
            );
        }
        #endregion

        /// <summary>
        /// Maps danger linearly onto min..max, reaching max at danger 7000. Math.Pow(factor, 0) is
        /// 1, so the multiplication leaves factor unchanged. The result is not clamped: (2, 8,
        /// 3500) gives 5, and (2, 8, 14000) gives 14. Callers that need a ceiling apply Math.Min
        /// themselves.
        /// </summary>
        private static double CurveDoubleInRange(double min, double max, double dangerLevel) {
            double factor = dangerLevel / 7000;
            factor *= Math.Pow(factor, 0);
            return min + (max - min) * factor;
        }

        private static float CurveFloatInRange(float min, float max, double dangerLevel) {
            return (float)CurveDoubleInRange(min, max, dangerLevel);
        }

        /// <summary>
        /// Floors the curved value: (3, 5, 100) gives floor(3.03) = 3.
        /// </summary>
        private static int CurveIntInRange(int min, int max, double dangerLevel) {
            return (int)Math.Floor(CurveDoubleInRange(min, max, dangerLevel));
        }

        /// <summary>
        /// Generates the level action for a stage of the game.
        /// </summary>
        public static AAction GenerateStageAction(int stageLevel) {
            // Stage 5 gives a stage danger of 500.
            int stageDangerLevel = GetStageDangerLevel(stageLevel);
            // Integer division by a weighted draw from 12 to 16: 500 / 14 = 35.
            int curvedDangerLevel = stageDangerLevel / rnd.WeighedIntInRange(12, 16);

            // The ratio grows from 1 and is capped at 2, which it reaches near curved danger 778.
            // At 35 it is about 1.045, so the sub-barrage danger is floor(35 / 1.045) = 33.
            double barrageRatio = Math.Min(2, CurveDoubleInRange(1, 10, curvedDangerLevel));
            int subBarrageDangerLevel = (int)Math.Floor(curvedDangerLevel / barrageRatio);

            // The template count per size is 2 at low danger, 3 from about 1167 and 4 from about
            // 2334.
            int subBarrageMaxCount = (int)Math.Floor(Math.Min(4, CurveDoubleInRange(2, 8, curvedDangerLevel)));

            var smallTypeTemplate = new EnemyUnitTemplate[subBarrageMaxCount];
            var wideTypeTemplate = new EnemyUnitTemplate[subBarrageMaxCount];
            var largeTypeTemplate = new EnemyUnitTemplate[subBarrageMaxCount];

            // The curved danger goes into each generator's dangerLevel parameter, and the
            // sub-barrage danger goes into its curvedDangerLevel parameter.
            for(int i = 0; i < subBarrageMaxCount; i++) {
                smallTypeTemplate[i] = GenerateSmallTemplate(curvedDangerLevel, subBarrageDangerLevel);
                wideTypeTemplate[i] = GenerateWideTemplate(curvedDangerLevel, subBarrageDangerLevel);
                largeTypeTemplate[i] = GenerateLargeTemplate(curvedDangerLevel, subBarrageDangerLevel);
            }

            var actionQueue = new Queue<IDynamicSpawn>();

            // The spawn budget scales with the template count: 500 * (2 / 2.0) = 500.
            int effectiveStageDanger = (int)Math.Round(stageDangerLevel * (subBarrageMaxCount / 2.0));

            // Spawn ratios
            double smallRatio = 0.6, wideRatio = 0.3, largeRatio = 0.1;

            // Index 0, 1 or 2 is cast to EnemySize in declaration order; this three-weight
            // selector never yields Count.
            var weightedSelector =
                new WeightedSelector(smallRatio, wideRatio, largeRatio);
            // Each size starts with uniform odds over its templates. These selectors live across
            // the whole loop, so each pick makes that template less likely next time.
            var smallSelector = new WeightedSelector(subBarrageMaxCount, 1.0 / subBarrageMaxCount);
            var wideSelector = new WeightedSelector(subBarrageMaxCount, 1.0 / subBarrageMaxCount);
            var largeSelector = new WeightedSelector(subBarrageMaxCount, 1.0 / subBarrageMaxCount);

            while(effectiveStageDanger > 0)
            {
                // Handle enemy unit selection
                EnemySize enemySize = (EnemySize)weightedSelector.getNextId();

                EnemyUnitTemplate enemyTemplate = null;
                int packSize = 0;
                double movementSpeedFactor = 0.0;

                switch(enemySize) {
                    case EnemySize.Small:
                        // At low danger the pack-size bounds curve to about 3 and 5; both bounds
                        // rise with danger.
                        enemyTemplate = smallTypeTemplate[smallSelector.getNextId()];
                        packSize = rnd.IntInRange(
                            CurveIntInRange(3, 5, curvedDangerLevel),
                            CurveIntInRange(5, 10, curvedDangerLevel)
                        );

                        movementSpeedFactor = rnd.DoubleInRange(0.3, 0.5);
                        break;

                    case EnemySize.Wide:
                        enemyTemplate = wideTypeTemplate[wideSelector.getNextId()];
                        packSize = (int)Math.Floor(rnd.DoubleInRange(1, 3));
                        movementSpeedFactor = rnd.DoubleInRange(0.5, 0.7);
                        break;

                    case EnemySize.Large:
                        enemyTemplate = largeTypeTemplate[largeSelector.getNextId()];
                        packSize = (int)Math.Floor(rnd.DoubleInRange(1, 2));
                        movementSpeedFactor = rnd.DoubleInRange(0.9, 1.1);
                        break;
                }

                IDynamicSpawn unitAction = null;

                const float maxYDeviation = 0.02f;

                float startHorizontal = 0;
                float startHorizontalDeviation = 0;

                switch(enemySize) {
                    case EnemySize.Small:
                        startHorizontalDeviation = rnd.FloatInRange(0.05f, 0.1f);
                        // The start is chosen so the pack's spread fits on the right. A spacing of
                        // 0.1 with a pack of 5 caps the start at 0.48.
                        startHorizontal = rnd.FloatInRange(0.02f, 0.98f - startHorizontalDeviation * packSize);
                        break;

                    case EnemySize.Wide:
                        startHorizontalDeviation = rnd.FloatInRange(0.2f, 0.5f);
                        startHorizontal = rnd.FloatInRange(0.03f, 0.97f - startHorizontalDeviation * packSize);
                        break;

                    case EnemySize.Large:
                        startHorizontalDeviation = rnd.FloatInRange(0.25f, 0.4f);
                        startHorizontal = rnd.FloatInRange(0.1f, 0.9f - startHorizontalDeviation * packSize);
                        break;
                }
                // Half the time the spacing is negated so the pack extends leftwards. The start is
                // then drawn so the pack's left edge stays above 0.02.
                if(rnd.CoinToss()) {
                    startHorizontalDeviation *= -1;
                    startHorizontal = rnd.FloatInRange(0.02f - startHorizontalDeviation * packSize, 0.98f);
                }

                float startHorizontalTweak = 0;
                float startUnitDirection = MathHelper.PiOver2;
                // Only small units get a tilted heading, and the tilt depends on which half of the
                // screen they start in; other sizes keep PiOver2.
                if(enemySize == EnemySize.Small) {
                    if(startHorizontal > 0.5f) {
                        startUnitDirection = rnd.FloatInRange(MathHelper.PiOver2, MathHelper.PiOver2 + MathHelper.PiOver4);
                    } else {
                        startUnitDirection = rnd.FloatInRange(MathHelper.PiOver2 - MathHelper.PiOver4, MathHelper.PiOver2);
                    }
                }

                // Determine movement speed
                float baseUnitVelocity = 0;
                double deviationAmount = 0;
                float movementSpeedVariance = 0;
                switch(enemySize) {
                    case EnemySize.Small:
                        // Base speeds are multiplied by the ModelSettings scale, and the variance
                        // is a fixed multiple of each size's base speed.
                        baseUnitVelocity = rnd.FloatInRange(500, 550) * ModelSettings.Instance.Scale;
                        movementSpeedVariance = baseUnitVelocity * 1.25f;
                        deviationAmount = rnd.FloatInRange(0.3f, 0.5f);
                        break;

                    case EnemySize.Wide:
                        baseUnitVelocity = rnd.FloatInRange(450, 500) * ModelSettings.Instance.Scale;
                        movementSpeedVariance = baseUnitVelocity * 1.75f;
                        deviationAmount = rnd.FloatInRange(0.5f, 0.7f);
                        break;

                    case EnemySize.Large:
                        baseUnitVelocity = rnd.FloatInRange(700, 800) * ModelSettings.Instance.Scale;
                        movementSpeedVariance = baseUnitVelocity * 1.5f;
                        deviationAmount = rnd.DoubleInRange(0.6f, 0.75);
                        break;
                }

                // Determine enemy movement pattern
                float horizontalDeviation = 0;
                // Small units get a deviation whose sign opposes their tilt: negative when the
                // heading exceeds PiOver2, positive otherwise.
                if(enemySize == EnemySize.Small) {
                    if(startUnitDirection > MathHelper.PiOver2) {
                        horizontalDeviation = rnd.FloatInRange(-MathHelper.PiOver4, 0);
                    } else {
                        horizontalDeviation = rnd.FloatInRange(0, MathHelper.PiOver4);
                    }
                }

                // The horizontal tweak and the argument after the spacing are both 0 for every
                // spawn.
                unitAction = new ADynamicSpawn(
                    enemyTemplate,
                    startHorizontal, startHorizontalTweak, startUnitDirection,
                    baseUnitVelocity, startHorizontalDeviation, 0,
                    movementSpeedFactor, packSize, deviationAmount,
                    horizontalDeviation, movementSpeedVariance
                );

                actionQueue.Enqueue(unitAction);

                // Calculate remaining danger
                effectiveStageDanger -= unitAction.GetDangerLevel();
            }

            // Construct action in stage
            var stageAction = new DynamicLevelAction(curvedDangerLevel, actionQueue);
            // The boss is requested by its sprite name, with two numeric zeros.
            var bossAction = new SpawnBossAction();
            bossAction.Initialize(
                new StringParam("ENEMY_HUGE"),
                new NumericParam(0),
                new NumericParam(0)
            );

            // The order matters: the queued spawns play out first, then the sequence waits for
            // enemies, and only then does the boss appear.
            ActionSequence result = new ActionSequence();
            result.Initialize(
                stageAction,
                new WaitEnemyAction(),
                bossAction
            );

            return result;
        }

        // Shared random number generator
        private static Random rnd = new Random();
        /// <summary>
        /// Picks an index by subtracting weights from one uniform draw, so weights are meant to sum
        /// to 1. After each pick a third of the chosen weight is shared evenly among the others,
        /// which keeps the total unchanged. Example: 0.6, 0.3, 0.1 with index 0 picked become 0.4,
        /// 0.4, 0.2.
        /// </summary>
        public class WeightedSelector {
            public double[] options;

            /// <summary>
            /// All weights start at zero, so getNextId almost always falls through to the last
            /// index.
            /// </summary>
            public WeightedSelector(int numOptions) {
                options = new double[numOptions];
            }

            public WeightedSelector(int numOptions, double initialChance) {
                options = new double[numOptions];

                for(int i = 0; i < numOptions; i++) {
                    options[i] = initialChance;
                }
            }

            /// <summary>
            /// Keeps the given array itself, so rebalancing changes the caller's array in place
            /// when one is passed directly.
            /// </summary>
            public WeightedSelector(params double[] options) {
                this.options = options;
            }

            public int getNextId() {
                double next = rnd.NextDouble();
                for(int i = 0; i < options.Length; i++) {
                    next -= options[i];
                    if(next <= 0) {
                        reduceChance(i, options[i] / 3);
                        return i;
                    }
                }
                // Reached when the weights sum to less than the draw; this pick does not reduce
                // the last option's chance.
                return options.Length - 1; // Favor last option if nothing else was selected
            }

            /// <summary>
            /// With a single option the divisor is zero, but no other entry receives the share, so
            /// only the chosen weight changes.
            /// </summary>
            private void reduceChance(int id, double amount) {
                options[id] -= amount;

                double addAmount = amount / (options.Length - 1);
                for(int i = 0; i < options.Length; i++) {
                    if(i != id) {
                        options[i] += addAmount;
                    }
                }
            }
        }

        /// <summary>
        /// Size indices match the stage selector's weight order: small, wide, large.
        /// </summary>
        enum EnemySize { Small, Wide, Large, Count }
    }
}
