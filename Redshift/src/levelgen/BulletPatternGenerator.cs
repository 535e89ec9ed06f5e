/*
 * Builds one random enemy bullet pattern as an action template fired from (x, y), and scales its
 * difficulty by a danger level. A weighted selector, fed through the *Chance setters, picks a
 * PatternType. The matching case then draws counts, angles, delays and a per-bullet behaviour from
 * ranges that CurveDoubleInRange widens as danger rises, and wraps the result in one or two fire
 * templates. Besides the returned template, each call leaves an estimated length in
 * LastPatternDuration, and it may append the stop-and-go wait when AddStopAndGoDelay is set.
 * Setter values persist on the instance and are read by every later call.
 */
using System;
using ShmupEngineLib.action.template;
using Redshift.levelgen.actiongen.bullet;
using Redshift.levelgen.actiongen.fire;
using Microsoft.Xna.Framework;
using ShmupEngineLib;
using ShmupEngineLib.action;
using Redshift.assets;

namespace Redshift.levelgen {
    /// <summary>
    /// One instance keeps its configuration between calls. The fields dangerLevel, stopAndGoDelay
    /// and lastPatternDuration are rewritten by each GenerateBulletTemplate call, so the duration
    /// must be read before the next call.
    /// </summary>
    internal class BulletPatternGenerator {

        /// <summary>
        /// The member order must match the positions in the weight arrays built in each case: index
        /// 0 is None, 1 is StopAndGo and 2 is Shotgun. In every case the None branch assigns a
        /// DecelerateActionTemplate, so None means plain deceleration rather than no behaviour at
        /// all.
        /// </summary>
        public enum BulletActionType
        {
            None,
            StopAndGo,
            Shotgun,
            Count
        }

        /// <summary>
        /// Each value is an index into patternSelector.options, and NUM_TYPES sets the selector's
        /// size. Reordering the members changes which Chance setter feeds which switch case. A new
        /// member added before NUM_TYPES enlarges the selector automatically, but it needs its own
        /// setter and case.
        /// </summary>
        public enum PatternType {
            Fan,
            SpreadFan,
            AlternatingSpreadFan,
            Star,
            AlternatingStar,
            Spear,
            Splash,
            Shotgun,
            WideLash,
            CrossingWideLash,
            AlternatingWideLash,
            CircleLash,
            CrossingCircleLash,
            FanRing,
            NUM_TYPES
        }

        /// <summary>
        /// GenerateBulletTemplate declares a local with the same name, so inside that method this
        /// constant is read only through the qualified name BulletPatternGenerator.angleFactor. The
        /// result is then multiplied by angleFactorModifier.
        /// </summary>
        private const int angleFactor = 4; //one star ~4 degrees, ~90 degrees
        /// <summary>
        /// Used in place of the base slot when the wide sprite is chosen, and it is also multiplied
        /// by angleFactorModifier. Doubling the slot roughly halves the bullet counts that are
        /// bounded by 360/angleFactor or 90/angleFactor.
        /// </summary>
        private const int angleFactorWide = 8; //one star ~8 degrees, ~45 degrees

        public enum SpreadType {
            Lash,
            ArcLash,
            Spray,
            AimLash,
            Count
        }

        /// <summary>
        /// Static, so every generator instance draws from one shared sequence. The range and
        /// coin-toss helpers called on it supply all the randomness in this class.
        /// </summary>
        private static Random rnd = new Random();

        /// <summary>
        /// Written by every switch case and never reset at the start of a call. If the selected id
        /// matches no case, the value from the previous call stays. It is the product of a count
        /// and the per-step time passed to the fire template.
        /// </summary>
        private double lastPatternDuration = 0;
        public double LastPatternDuration {
            get { return lastPatternDuration;}
        }

        /// <summary>
        /// Persists across calls. The end of GenerateBulletTemplate checks it together with
        /// stopAndGoDelay, which a case sets only when it picks StopAndGo.
        /// </summary>
        private bool addStopAndGoDelay = false;
        public bool AddStopAndGoDelay {
            set { addStopAndGoDelay = value;}
        }

        /// <summary>
        /// Cleared to null at the start of each call and set only by a case whose selector picks
        /// StopAndGo. A non-null value at the end means this call created a
        /// StopAndGoActionTemplate.
        /// </summary>
        private ShmupEngineLib.action.template.WaitActionTemplate stopAndGoDelay;

        /// <summary>
        /// When true, it is ORed into every doAim draw, so those cases always take their aimed
        /// branch. Fan, Spear and Shotgun do not read it.
        /// </summary>
        private bool forceAim = false;
        public bool ForceAim {
            set { forceAim = value;}
        }
        /// <summary>
        /// Multiplies the angle slot, and the default of 1 leaves it unchanged. At 1.5 the small
        /// slot becomes 6 and the wide slot 12, which lowers ring bullet counts such as
        /// 360/angleFactor from 90 to 60.
        /// </summary>
        private double angleFactorModifier = 1;
        public double AngleFactorModifier {
            set { angleFactorModifier = value;}
        }
        /// <summary>
        /// The probability passed to CoinToss that selects the wide sprite, and with it the wider
        /// angle slot.
        /// </summary>
        private double wideBulletChance = 0;
        public double WideBulletChance {
            set { wideBulletChance = value;}
        }
        /// <summary>
        /// Each Chance setter writes one weight into patternSelector.options at the index of its
        /// PatternType, and there is one setter per type. Until a setter is called, that weight
        /// holds whatever WeightedSelector assigned at construction.
        /// </summary>
        public double FanChance {
            set { patternSelector.options[(int)PatternType.Fan] = value;}
        }
        public double StarChance {
            set { patternSelector.options[(int)PatternType.Star] = value;}
        }
        public double AlternatingStarChance {
            set { patternSelector.options[(int)PatternType.AlternatingStar] = value;}
        }
        public double SpreadFanChance {
            set { patternSelector.options[(int)PatternType.SpreadFan] = value;}
        }
        public double AlternatingSpreadFanChance {
            set { patternSelector.options[(int)PatternType.AlternatingSpreadFan] = value;}
        }
        public double SpearChance {
            set { patternSelector.options[(int)PatternType.Spear] = value;}
        }
        public double SplashChance {
            set { patternSelector.options[(int)PatternType.Splash] = value;}
        }
        public double ShotgunChance {
            set { patternSelector.options[(int)PatternType.Shotgun] = value;}
        }
        public double WideLashChance {
            set { patternSelector.options[(int)PatternType.WideLash] = value;}
        }
        public double CrossingWideLashChance {
            set { patternSelector.options[(int)PatternType.CrossingWideLash] = value;}
        }
        public double AlternatingWideLashChance {
            set { patternSelector.options[(int)PatternType.AlternatingWideLash] = value;}
        }
        public double CircleLashChance {
            set { patternSelector.options[(int)PatternType.CircleLash] = value;}
        }
        public double CrossingCircleLashChance {
            set { patternSelector.options[(int)PatternType.CrossingCircleLash] = value;}
        }
        public double FanRingChance {
            set { patternSelector.options[(int)PatternType.FanRing] = value;}
        }

        /// <summary>
        /// Sized to NUM_TYPES, so that the id returned by getNextId can be compared directly with
        /// the PatternType casts in the switch.
        /// </summary>
        private LevelGenerator.WeightedSelector patternSelector = new LevelGenerator.WeightedSelector((int)PatternType.NUM_TYPES);


        /// <summary>
        /// Set from maxDangerLevel at the start of each call and then scaled by the radius factor.
        /// Every CurveXInRange call in the cases passes this field.
        /// </summary>
        private double dangerLevel;

        /// <summary>
        /// Does nothing. All configuration comes through the setters, and each uses the field
        /// default until it is set.
        /// </summary>
        public BulletPatternGenerator() {
        }


        /// <summary>
        /// Returns odd values unchanged. An even value moves by one in the chosen direction, so 12
        /// becomes 13 if increase is true and 11 if it is false. Zero with increase false gives -1.
        /// </summary>
        private int ForceOddValue(int original, bool increase) {
            // In C#, a negative odd number gives a remainder of -1, so negative odd values also
            // pass through unchanged; -4 with increase true gives -3.
            if (original % 2 == 0)
            {
                if (increase)
                {
                    return(original+1);
                }
                else
                {
                    return(original-1);
                }
            }
            else
            {
                return(original);
            }
        }

        /// <summary>
        /// Linear interpolation between min and max driven by danger level. A level of 0 returns
        /// min, 7000 returns max, and levels above 7000 extrapolate past max.
        /// </summary>
        private double CurveDoubleInRange(double min, double max, double dangerLevel) {
            // Danger is mapped linearly onto the range, with 7000 as the level that gives max.
            // Math.Pow(linear, 0) is always 1, so curved equals linear. The result is not clamped:
            // danger 3500 on (5, 10) gives 7.5, and danger 14000 gives 15.
            double linear = (dangerLevel/(7000));
            double curved = (linear) * Math.Pow(linear,0);
            return(min + (max-min) * curved);
        }

        /// <summary>
        /// Narrows the double result to float for the float-based random helpers. At danger 3500 on
        /// (5, 10), it returns 7.5f.
        /// </summary>
        private float CurveFloatInRange(float min, float max, double dangerLevel) {
            return((float)CurveDoubleInRange(min, max, dangerLevel));
        }

        /// <summary>
        /// Math.Floor rounds down, so max is only reached when danger reaches 7000. On (5, 10) at
        /// danger 3500 the curve gives 7.5, which floors to 7.
        /// </summary>
        private int CurveIntInRange(int min, int max, double dangerLevel) {
            return((int)Math.Floor(CurveDoubleInRange(min, max, dangerLevel)));
        }

        /// <summary>
        /// Reads every configuration field set so far. The radius is drawn first, then danger is
        /// scaled by it, then the sprite and angle slot are picked, and only then is the pattern
        /// chosen. Each case reads those locals, so this order matters. The result is
        /// NullActionTemplate.Instance when the selected id has no case.
        /// </summary>
        public IActionTemplate GenerateBulletTemplate(double maxDangerLevel, float x, float y) {
            // Overwrites the previous call's value. The radius scaling a few lines below works on
            // this field, not on the parameter.
            dangerLevel = maxDangerLevel;
            // Cleared so that a stop-and-go wait from the previous call is not appended to this
            // pattern.
            stopAndGoDelay = null;
            // choose bullet from predefined set
            float radius = rnd.FloatInRange(250, 270) * ModelSettings.Instance.Scale;

            // Scales the danger cap by (260 / radius)^0.4, so a smaller radius raises it and a
            // larger one lowers it; at radius 260 the factor is 1. The pattern cases read the field.
            dangerLevel *= Math.Pow(260 / radius, 0.4);

            // Small bullets are the default, and a single coin toss below can switch both the
            // sprite and the slot size.
            SpriteID bulletSprite = SpriteID.BULLET_SMALL;
            // This local is changed by the Alternating cases, multiplied by 1.5, without touching
            // the class constant. With modifier 1 it is 4 for small bullets and 8 for wide ones.
            double angleFactor = BulletPatternGenerator.angleFactor * angleFactorModifier;
            // A single toss switches both the sprite and the angle slot, so wide bullets always
            // get wider spacing.
            if (rnd.CoinToss(wideBulletChance)) {
                bulletSprite = SpriteID.BULLET_WIDE;
                angleFactor = angleFactorWide * angleFactorModifier;
            }


            // generate bullet action
            IActionTemplate bulletTempl = NullActionTemplate.Instance;

            //choose pattern
            int patternID = patternSelector.getNextId();

            // There is no default branch. An unmatched id leaves bulletTempl as NullActionTemplate
            // and lastPatternDuration unchanged. Each case is a braced block, so the cases can
            // each declare their own actionTemplate and numBullets.
            switch (patternID) {
                // A single aimed burst repeated repeatNumber times. At danger 3500 the repeat
                // range is floor(7.5) = 7 to floor(10.5) = 10. The selection switch is not used,
                // so this case never sets stopAndGoDelay.
                case (int)(PatternType.Fan) : {
                    // Half of fans use decelerating bullets and half use plain ones.
                    IActionTemplate actionTemplate = rnd.CoinToss() ? (IActionTemplate)new Redshift.levelgen.actiongen.bullet.DecelerateActionTemplate() : NullActionTemplate.Instance;

                    //generate valid parameter set
                        int repeatNumber = rnd.IntInRange(CurveIntInRange(5, 10, dangerLevel), CurveIntInRange(8, 13, dangerLevel));
                        // In 60% of fans this is zero. Otherwise it is drawn from 5 to 10 at
                        // danger 0, rising to 10 to 25 at danger 7000.
                        float changeSpeed = rnd.CoinToss(0.6f) ? 0 : (rnd.FloatInRange(CurveFloatInRange(5,10, dangerLevel), CurveFloatInRange(10,25,dangerLevel)));
                        // Scales with radius, so at radius 260 the delay between volleys is 0.65
                        // to 1.04.
                        double delayTime = (rnd.DoubleInRange(0.25, 0.40) * (radius/100));
                        // The count is forced odd, rounding up, so the fan has a centre bullet. At
                        // danger 0 the range is 10 to 12, and at danger 7000 it is 32 to 45.
                        int numBullets = ForceOddValue(rnd.IntInRange(CurveIntInRange(10, 32, dangerLevel), CurveIntInRange(12, 45, dangerLevel)), true); //maximum number of bullets is 45; dangerLevel starts as smaller number and increases to the larger
                        // The lower bound is the bullet count itself, so the spread is at least
                        // about one degree per bullet. The upper bound is angleFactor * 45.
                        double bulletAngleStep = rnd.DoubleInRange(numBullets, angleFactor * 45);
                        // AimingLashSpreadTemplate takes no aim flag, so forceAim and doAim are
                        // not consulted here. The last argument carries changeSpeed.
                        bulletTempl =
                        new Redshift.levelgen.actiongen.fire.AimingLashSpreadTemplate(repeatNumber,
                                                               delayTime,
                                                               bulletSprite, x, y,
                                                               radius,
                                                               numBullets,
                                                               bulletAngleStep,
                                                               actionTemplate,
                                                               changeSpeed);

                    // Duration is the number of volleys times the delay between them.
                    lastPatternDuration = repeatNumber * delayTime;
                    break;
                }
                // Several volleys of a ring or partial ring. The angle step is snapped to slots.
                // Optionally the volleys swing inward, and in that case they do not rotate.
                case (int)(PatternType.Star) : {
                    IActionTemplate actionTemplate = NullActionTemplate.Instance;
                    // Rises from 0 to 0.25 with danger and moves weight from the third slot to
                    // StopAndGo. The three weights always sum to 1.
                    double level = CurveDoubleInRange(0, 0.25, dangerLevel);
                    // The weights are indexed by BulletActionType: None 0.5, StopAndGo level, and
                    // Shotgun 0.5 - level. This switch has no Shotgun case, so that share keeps
                    // NullActionTemplate. At danger 7000, level is 0.25, which gives 0.5 / 0.25 /
                    // 0.25.
                    LevelGenerator.WeightedSelector bulletActionTypeSelector = new LevelGenerator.WeightedSelector(new double[] {0.5, level, 0.5-level});
                    // Only StopAndGo and None have branches. Any other index keeps
                    // NullActionTemplate.Instance, so those bullets get no extra behaviour.
                    switch (bulletActionTypeSelector.getNextId()) {
                        case (int)BulletActionType.StopAndGo:
                            // The cast on the following line relies on this assignment having just
                            // made actionTemplate a StopAndGoActionTemplate.
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.StopAndGoActionTemplate();
                            // Keeps the bullet's own wait template so that it can be appended
                            // after the pattern when AddStopAndGoDelay is set.
                            stopAndGoDelay = ((StopAndGoActionTemplate)actionTemplate).DelayActionTemplate;
                            break;
                        case (int)BulletActionType.None:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.DecelerateActionTemplate();
                            break;
                    }

                    //generate valid parameter set
                        int repeatNumber = rnd.WeighedIntInRange(CurveIntInRange(3, 8, dangerLevel), CurveIntInRange(6, 11, dangerLevel));
                        // Rounds down to odd. The upper curve end is capped near 360/angleFactor
                        // bullets, so a full ring cannot use more slots than there are.
                        int numBullets = ForceOddValue(rnd.IntInRange(CurveIntInRange(6, 32, dangerLevel), CurveIntInRange(12, (int)Math.Ceiling((double)360/angleFactor), dangerLevel)), false);
                        // The step is snapped to whole multiples of angleFactor. Its lower bound
                        // is at least numBullets slots and at least 120 degrees.
                        double bulletAngleStep = Math.Round(rnd.WeighedDoubleInRange(Math.Max(numBullets, (int)(120/angleFactor)), 360/angleFactor)) * angleFactor;
                        // Stays fixed at 90, the same value the non-aimed lash cases pass in this
                        // slot.
                        double fansAngle = 90;
                        // Zero unless the swing branch below fires, and the template receives it
                        // as the last argument.
                        float swing = 0;
                        // The per-volley rotation is zero 30% of the time. Otherwise it is a small
                        // offset plus one to four bullet gaps, with a random sign.
                        double interAngle = rnd.CoinToss(0.3) ? 0 : (rnd.CoinTossInversion() * (rnd.IntInRange(1, (int)Math.Round((double)angleFactor/2)) + rnd.WeighedIntInRange(1, 4)*(bulletAngleStep/numBullets)));
                        // At radius 260 this is 0.26 to 0.52 per volley.
                        double speed = rnd.DoubleInRange(0.1,0.2) * (radius/100);// a lot faster than fan
                        // In 60% of stars the volleys swing inward. The radius is then enlarged;
                        // for example, a swing of -10 over 6 volleys adds 60.
                        if (rnd.CoinToss(0.6)) {
                            swing = -1 * rnd.FloatInRange(8,15);
                            // A negative swing is subtracted per volley, so the radius grows by
                            // |swing| * repeatNumber. This keeps the shrinking volleys from
                            // collapsing below the starting radius.
                            radius -= swing * repeatNumber;
                            // Zeroed so that swinging volleys keep one orientation instead of also
                            // rotating.
                            interAngle = 0;
                            // This speed is not multiplied by radius/100, unlike the non-swing
                            // branch.
                            speed = rnd.DoubleInRange(0.1,0.15);
                        }

                        // A 25% chance of aiming unless forceAim is set.
                        bool doAim = forceAim || rnd.CoinToss(0.25);
                        bulletTempl =
                        new Redshift.levelgen.actiongen.fire.LashSpreadTemplate(repeatNumber,
                                                               speed,
                                                               bulletSprite, x, y,
                                                               radius,
                                                               fansAngle,
                                                               numBullets,
                                                               bulletAngleStep,
                                                               actionTemplate,
                                                               doAim,
                                                               interAngle,
                                                               swing);
                    // In this call, speed is passed as the per-volley time, so duration is volleys
                    // times that time.
                    lastPatternDuration = repeatNumber * speed;
                    break;
                }
                // Same shape as Star, but each volley is offset by half a bullet gap instead of by
                // a random rotation, and the swing is always zero.
                case (int)(PatternType.AlternatingStar) : {
                    // Alternating variants use coarser steps, 1.5 times angleFactor, so the
                    // half-step offsets stay visible.
                    angleFactor *= 1.5;
                    IActionTemplate actionTemplate = NullActionTemplate.Instance;
                    double level = CurveDoubleInRange(0, 0.25, dangerLevel);
                    // Same three weights as Star: None 0.5, StopAndGo level, and 0.5 - level for
                    // the index this inner switch leaves unhandled.
                    LevelGenerator.WeightedSelector bulletActionTypeSelector = new LevelGenerator.WeightedSelector(new double[] {0.5, level, 0.5-level});
                    switch (bulletActionTypeSelector.getNextId()) {
                        case (int)BulletActionType.StopAndGo:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.StopAndGoActionTemplate();
                            stopAndGoDelay = ((StopAndGoActionTemplate)actionTemplate).DelayActionTemplate;
                            break;
                        case (int)BulletActionType.None:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.DecelerateActionTemplate();
                            break;
                    }

                    //generate valid parameter set
                        float swing = 0;
                        // Scaled by radius, so at radius 260 this is 0.13 to 0.182 per volley.
                        double speed = rnd.DoubleInRange(0.05,0.07) * (radius/100);// a lot faster than fan
                        // Drawn weighted, from 5 to 8 at danger 0 up to 8 to 11 at danger 7000.
                        int repeatNumber = rnd.WeighedIntInRange(CurveIntInRange(5, 8, dangerLevel), CurveIntInRange(8, 11, dangerLevel));
                        // Not forced odd, unlike Star. With the scaled factor of 6, the high end
                        // at danger 7000 is floor(360/6) = 60.
                        int numBullets = rnd.IntInRange(CurveIntInRange(8, 32, dangerLevel), CurveIntInRange(12, (int)Math.Floor((double)360/angleFactor), dangerLevel));
                        // With factor 6, the step spans max(numBullets, 20) to 60 slots of 6
                        // degrees. For example, 40 slots over 40 bullets gives a 240-degree step,
                        // a 6-degree gap and a half-gap offset of plus or minus 3.
                        double bulletAngleStep = Math.Round(rnd.WeighedDoubleInRange(Math.Max(numBullets, (int)(120/angleFactor)), 360/angleFactor)) * angleFactor;

                        // Each volley is offset by half the gap between bullets, so consecutive
                        // volleys interleave.
                        double interAngle = rnd.CoinTossInversion() * ((double)bulletAngleStep/numBullets / 2);
                        // Stays fixed at 90, as in Star.
                        double fansAngle = 90;

                        // A 25% chance of aiming unless forceAim is set.
                        bool doAim = forceAim || rnd.CoinToss(0.25);
                        bulletTempl =
                        new Redshift.levelgen.actiongen.fire.LashSpreadTemplate(repeatNumber,
                                                               speed,
                                                               bulletSprite, x, y,
                                                               radius,
                                                               fansAngle,
                                                               numBullets,
                                                               bulletAngleStep,
                                                               actionTemplate,
                                                               doAim,
                                                               interAngle,
                                                               swing);
                    // Multiplies the volley count by the per-volley time in the speed slot.
                    lastPatternDuration = repeatNumber * speed;
                    break;
                }
                // Narrow fans bounded by 90 degrees rather than full rings. With probability 0.65
                // the volleys swing inward, and then both rotation and speed are redrawn.
                case (int)(PatternType.SpreadFan) : {
                    IActionTemplate actionTemplate = NullActionTemplate.Instance;
                    // Moves weight from the third slot to StopAndGo as danger rises, so the three
                    // weights always sum to 1.
                    double level = CurveDoubleInRange(0, 0.25, dangerLevel);
                    LevelGenerator.WeightedSelector bulletActionTypeSelector = new LevelGenerator.WeightedSelector(new double[] {0.5, level, 0.5-level});
                    switch (bulletActionTypeSelector.getNextId()) {
                        case (int)BulletActionType.StopAndGo:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.StopAndGoActionTemplate();
                            stopAndGoDelay = ((StopAndGoActionTemplate)actionTemplate).DelayActionTemplate;
                            break;
                        case (int)BulletActionType.None:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.DecelerateActionTemplate();
                            break;
                    }

                    //generate valid parameter set
                        int repeatNumber = rnd.WeighedIntInRange(CurveIntInRange(3, 5, dangerLevel), CurveIntInRange(5, 8, dangerLevel));
                        // Rounding up can go one past the curved upper end. At danger 7000 the
                        // range is 16 to 22, and a draw of 22 becomes 23.
                        int numBullets = ForceOddValue(rnd.IntInRange(CurveIntInRange(4, 16, dangerLevel), CurveIntInRange(8, (int)Math.Floor((double)90/angleFactor), dangerLevel)), true);
                        // A whole number of angleFactor slots, with at least one slot per bullet
                        // and at most 90 degrees in total.
                        double bulletAngleStep = rnd.WeighedIntInRange(numBullets, (double)90/angleFactor) * angleFactor;
                        // Stays fixed at 90.
                        double fansAngle = 90;
                        // Zero unless the swing branch below fires.
                        float swing = 0;

                        // The fixed part is 1 to 4 degrees, independent of angleFactor, which is
                        // unlike Star. A 30% toss zeroes the whole rotation.
                        double interAngle = rnd.CoinToss(0.3) ? 0 : (rnd.CoinTossInversion() * (rnd.IntInRange(1, 4) + rnd.WeighedIntInRange(1, 4)*(bulletAngleStep/numBullets)));
                        // At radius 260 this is 0.052 to 0.065 per volley.
                        double speed = rnd.DoubleInRange(0.02,0.025) * (radius/100);
                        // In 65% of spread fans the volleys swing inward.
                        if (rnd.CoinToss(0.65)) {
                            swing = -1 * rnd.FloatInRange(8,15);
                            // As in Star, the radius is enlarged to offset the per-volley inward
                            // swing.
                            radius -= swing * repeatNumber;
                            // Redrawn without the fixed 1 to 4 degree term, so a swinging fan
                            // rotates only by whole bullet gaps, or not at all.
                            interAngle = rnd.CoinToss(0.3) ? 0 : (rnd.CoinTossInversion() * (rnd.WeighedIntInRange(1, 4)*(bulletAngleStep/numBullets)));
                            // Computed after the radius was enlarged, so it uses the new radius.
                            // Radius 260, swing -10 and 5 volleys give 310, and so 0.031 to
                            // 0.0465.
                            speed = rnd.DoubleInRange(0.01,0.015) * (radius/100);
                        }

                        // A 25% chance of aiming unless forceAim is set.
                        bool doAim = forceAim || rnd.CoinToss(0.25);
                        bulletTempl =
                        new Redshift.levelgen.actiongen.fire.LashSpreadTemplate(repeatNumber,
                                                               speed,
                                                               bulletSprite, x, y,
                                                               radius,
                                                               fansAngle,
                                                               numBullets,
                                                               bulletAngleStep,
                                                               actionTemplate,
                                                               doAim,
                                                               interAngle,
                                                               swing);
                    // Uses the recomputed speed when the swing branch ran.
                    lastPatternDuration = repeatNumber * speed;
                    break;
                }
                case (int)(PatternType.AlternatingSpreadFan) : {
                    // Unlike AlternatingStar, the scaled factor is rounded to an integer. For
                    // example, 4 becomes 6.
                    angleFactor = (int)Math.Round((double)angleFactor * 1.5);
                    // Starts as NullActionTemplate, and the switch below replaces it only for
                    // StopAndGo or None.
                    IActionTemplate actionTemplate = NullActionTemplate.Instance;
                    double level = CurveDoubleInRange(0, 0.25, dangerLevel);
                    // Three weights: None 0.5, StopAndGo level, and 0.5 - level for the index this
                    // inner switch leaves unhandled.
                    LevelGenerator.WeightedSelector bulletActionTypeSelector = new LevelGenerator.WeightedSelector(new double[] {0.5, level, 0.5-level});
                    switch (bulletActionTypeSelector.getNextId()) {
                        case (int)BulletActionType.StopAndGo:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.StopAndGoActionTemplate();
                            stopAndGoDelay = ((StopAndGoActionTemplate)actionTemplate).DelayActionTemplate;
                            break;
                        case (int)BulletActionType.None:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.DecelerateActionTemplate();
                            break;
                    }

                    //generate valid parameter set
                        float swing = 0;
                        // Not recomputed later, because this case never swings. At radius 260 it
                        // is 0.13 to 0.182.
                        double speed = rnd.DoubleInRange(0.05,0.07) * (radius/100);
                        // Drawn weighted, from 3 to 5 at danger 0 up to 5 to 8 at danger 7000.
                        int repeatNumber = rnd.WeighedIntInRange(CurveIntInRange(3, 5, dangerLevel), CurveIntInRange(5, 8, dangerLevel));
                        // Not forced odd. With the factor rounded to 6, the upper curve end at
                        // danger 7000 is Math.Round(15) = 15.
                        int numBullets = rnd.IntInRange(CurveIntInRange(4, 16, dangerLevel), CurveIntInRange(8, (int)Math.Round((double)90/angleFactor), dangerLevel));
                        // A whole number of slots, starting at one per bullet. For example, 10
                        // bullets give 10 to 15 slots, which is 60 to 90 degrees.
                        double fansAngle = rnd.WeighedIntInRange(numBullets, (int)Math.Round((double)90/angleFactor)) * angleFactor;
                        // Clamp first, then widen if bullets would sit closer than angleFactor. If
                        // widening reaches a full circle, the count is reduced to fit. At
                        // angleFactor 6 that means 60 bullets over 360 degrees.
                        if (fansAngle > 360) {
                            fansAngle = 360;
                        }
                        // For example, 60 degrees over 12 bullets gives 5, which is below 6, so
                        // the fan widens to 72.
                        if (fansAngle / numBullets < angleFactor) {
                            fansAngle = numBullets * angleFactor;
                            if (fansAngle >= 360) {
                                // Flooring keeps numBullets times angleFactor at or below 360.
                                // With a factor of 6, 70 bullets become 60.
                                numBullets = (int)Math.Floor((double)360/angleFactor);
                                fansAngle = numBullets * angleFactor;
                            }
                        }
                        // The per-bullet gap, used only to derive interAngle below. For example,
                        // 72 degrees over 12 bullets gives 6.
                        double bulletAngleStep = (double)fansAngle / numBullets;
                        // Half a gap with a random sign, so a 6-degree gap gives an offset of plus
                        // or minus 3 per volley.
                        double interAngle = rnd.CoinTossInversion() * ((double)bulletAngleStep / 2);
                        double swingAngle = 90;

                        // A 25% chance of aiming unless forceAim is set.
                        bool doAim = forceAim || rnd.CoinToss(0.25);
                        // Argument order differs from the other cases: 90 goes in the fans-angle
                        // slot, and fansAngle (the total width) goes in the step slot.
                        bulletTempl =
                        new Redshift.levelgen.actiongen.fire.LashSpreadTemplate(repeatNumber,
                                                               speed,
                                                               bulletSprite, x, y,
                                                               radius,
                                                               swingAngle,
                                                               numBullets,
                                                               fansAngle,
                                                               actionTemplate,
                                                               doAim,
                                                               interAngle,
                                                               swing);
                    // Multiplies the volley count by the per-volley time in the speed slot.
                    lastPatternDuration = repeatNumber * speed;
                    break;
                }
                // Narrow streams of fast bullets. The lash branch, taken at 65%, passes true for
                // aim and a small rotation. The other branch uses AimingLashSpreadTemplate.
                // Neither reads forceAim, and neither sets stopAndGoDelay.
                case (int)(PatternType.Spear) : {
                    //generate valid parameter set
                        //shared
                    IActionTemplate actionTemplate = rnd.CoinToss() ? (IActionTemplate)new Redshift.levelgen.actiongen.bullet.DecelerateActionTemplate() : NullActionTemplate.Instance;
                        // At radius 260 this is 20.8 to 39. Both branches pass it in their last
                        // argument.
                        float spearSpeed = rnd.FloatInRange(8,15) * (radius/100);
                        // Not scaled by radius, unlike most per-step times.
                        double spreadDelay = rnd.DoubleInRange(0, 0.15);
                        // Half the spears are short, 3 to 10 volleys, and half are long, 8 to 35
                        // volleys. Here a repeat is the length of the spear.
                        int repeatNumber = rnd.CoinToss() ? (rnd.IntInRange(CurveIntInRange(3, 6, dangerLevel), CurveIntInRange(6, 10, dangerLevel))) : (rnd.IntInRange(CurveIntInRange(8, 13, dangerLevel), CurveIntInRange(15, 35, dangerLevel)));// spearLength
                        // Drawn weighted, from 1 up to a curved upper end of 3 at danger 0 and 6
                        // at danger 7000.
                        int numBullets = rnd.WeighedIntInRange(1, CurveIntInRange(3, 6, dangerLevel)); // breadth
                        // Fifteen to fifteen times breadth degrees in total, so parallel spears
                        // are at least about 15 degrees apart.
                        double bulletAngleStep = rnd.IntInRange(15, 15*numBullets);

                        // In 65% of spears the LashSpreadTemplate form is used.
                        if (rnd.CoinToss(0.65)) {
                            // The spear variant always aims (true). The swing slot carries
                            // spearSpeed.
                            double interAngle = rnd.CoinToss(0.65) ? 0 : (rnd.CoinTossInversion() * rnd.IntInRange(1, (int)Math.Round((double)angleFactor/2)));

                            // The fixed 90 in the angle slot is the same value as in Star.
                            bulletTempl =
                            new Redshift.levelgen.actiongen.fire.LashSpreadTemplate(repeatNumber,
                                                                   spreadDelay,
                                                                   bulletSprite, x, y,
                                                                   radius,
                                                                   90,
                                                                   numBullets,
                                                                   bulletAngleStep,
                                                                   actionTemplate,
                                                                   true,
                                                                   interAngle,
                                                                   spearSpeed);
                        } else {
                            // Same constructor as Fan, with spearSpeed in the slot where Fan
                            // passes changeSpeed.
                            bulletTempl =
                            new Redshift.levelgen.actiongen.fire.AimingLashSpreadTemplate(repeatNumber,
                                                                   spreadDelay,
                                                                   bulletSprite, x, y,
                                                                   radius,
                                                                   numBullets,
                                                                   bulletAngleStep,
                                                                   actionTemplate,
                                                                   spearSpeed);
                        }
                    // spreadDelay can be 0, and then the reported duration is 0.
                    lastPatternDuration = repeatNumber * spreadDelay;
                    break;
                }
                // Short or long runs of small clusters. In 40% of splashes the bullets are shotgun
                // lashes; otherwise a SpraySpreadTemplate uses the selected bullet behaviour.
                case (int)(PatternType.Splash) : {
                    IActionTemplate actionTemplate = NullActionTemplate.Instance;
                    double level = CurveDoubleInRange(0, 0.25, dangerLevel);
                    // stopAndGoDelay is set during this selection, before the branch below is
                    // chosen. It is therefore set even when the lash branch builds its own
                    // ShotgunActionTemplate and discards actionTemplate.
                    LevelGenerator.WeightedSelector bulletActionTypeSelector = new LevelGenerator.WeightedSelector(new double[] {0.5, level, 0.5-level});
                    switch (bulletActionTypeSelector.getNextId()) {
                        case (int)BulletActionType.StopAndGo:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.StopAndGoActionTemplate();
                            stopAndGoDelay = ((StopAndGoActionTemplate)actionTemplate).DelayActionTemplate;
                            break;
                        case (int)BulletActionType.None:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.DecelerateActionTemplate();
                            break;
                    }

                    //generate valid parameter set
                        int repeatNumber = rnd.CoinToss() ? (rnd.IntInRange(CurveIntInRange(2, 4, dangerLevel), CurveIntInRange(5, 6, dangerLevel))) : (rnd.IntInRange(CurveIntInRange(5, 10, dangerLevel), CurveIntInRange(8, 13, dangerLevel)));
                        // Always nonzero: 1 to 4 degrees with a random sign.
                        double interAngle = rnd.CoinTossInversion() * rnd.IntInRange(1, 4);
                        double fansAngle = 90;
                        // Can be 0, which makes the reported duration 0.
                        double spreadDelay = rnd.DoubleInRange(0, 0.15);
                        // A 50% chance of aiming unless forceAim is set, higher than the 25% in
                        // the ring cases.
                        bool doAim = forceAim || rnd.CoinToss();

                        // 40% take the shotgun lash path.
                        if (rnd.CoinToss(0.4)) {
                            // The bullet count is drawn inline from 1 up to 4 to 6. The final 8 to
                            // 15 fills the swing slot with a positive value.
                            bulletTempl =
                            new Redshift.levelgen.actiongen.fire.LashSpreadTemplate(repeatNumber,
                                                                   spreadDelay,
                                                                   bulletSprite, x, y,
                                                                   radius,
                                                                   fansAngle,
                                                                   rnd.WeighedIntInRange(1, CurveIntInRange(4, 6, dangerLevel)), // spray
                                                                   0, // no gap between fans
                                                                   new Redshift.levelgen.actiongen.bullet.ShotgunActionTemplate(),
                                                                   doAim,
                                                                   interAngle,
                                                                   rnd.FloatInRange(8,15));
                        } else {
                            // SpraySpreadTemplate takes no swing argument. It ends with the aim
                            // flag and interAngle.
                            bulletTempl =
                            new Redshift.levelgen.actiongen.fire.SpraySpreadTemplate(repeatNumber,
                                                                   spreadDelay,
                                                                   bulletSprite, x, y,
                                                                   radius,
                                                                   fansAngle,
                                                                   rnd.WeighedIntInRange(1, CurveIntInRange(4, 6, dangerLevel)), // spear width
                                                                   0, // no gap between fans
                                                                   actionTemplate,
                                                                   doAim,
                                                                   interAngle);
                        }
                    // Zero whenever spreadDelay was drawn as 0.
                    lastPatternDuration = repeatNumber * spreadDelay;
                    break;
                }
                // Rapid aimed single sprays with a zero delay, so the whole burst fires at once as
                // far as the delay argument goes. It never reads forceAim and never sets
                // stopAndGoDelay.
                case (int)(PatternType.Shotgun) : {
                    // The shotgun behaviour is always present.
                    IActionTemplate actionTemplate =  new Redshift.levelgen.actiongen.bullet.ShotgunActionTemplate();
                    // Half the time, the shotgun behaviour is paired with deceleration in a
                    // ConcurrentActionTemplate.
                    if (rnd.CoinToss()) {
                        actionTemplate = new ConcurrentActionTemplate(actionTemplate, new Redshift.levelgen.actiongen.bullet.DecelerateActionTemplate());
                    }

                    //generate valid parameter set
                        int repeatNumber = rnd.CoinToss() ? (rnd.IntInRange(CurveIntInRange(5, 15, dangerLevel), CurveIntInRange(15, 25, dangerLevel))) : (rnd.IntInRange(CurveIntInRange(5, 10, dangerLevel), CurveIntInRange(8, 13, dangerLevel)));
                        // Always positive, 2 to 6 degrees. The Shotgun case applies no
                        // CoinTossInversion to it, unlike the other cases.
                        double interAngle = rnd.IntInRange(2, 6);
                    
                    // aimed single spray
                    bulletTempl =
                        new Redshift.levelgen.actiongen.fire.SpraySpreadTemplate(repeatNumber,
                                                               0,
                                                               bulletSprite, x, y,
                                                               radius,
                                                               90, // shotgun shoots spray down
                                                               1, // one spray
                                                               0, // no gap between fans
                                                               actionTemplate,
                                                               true,
                                                               interAngle);
                    // The delay between shots is 0, so a nominal 0.01 per shot is reported as the
                    // duration.
                    lastPatternDuration = repeatNumber * 0.01;
                    // Ends the Shotgun case. The duration set just above relies on the nominal
                    // 0.01 rather than the zero delay passed to the template.
                    break;
                }
                // A sweep that fires numFans-wide clusters one step at a time. The first
                // constructor argument is the bullet count, not a volley count.
                case (int)(PatternType.WideLash) : {
                    IActionTemplate actionTemplate = NullActionTemplate.Instance;
                    // Rises from 0 to 0.25 with danger. Index 1 gains level, and indexes 2 and 3
                    // each lose half of it.
                    double level = CurveDoubleInRange(0, 0.25, dangerLevel);
                    // Four weights, and only indexes 0 to 2 map to BulletActionType. Index 3,
                    // weighted 0.225 - level/2, falls through the switch and keeps
                    // NullActionTemplate. The weights always sum to 1: 0.5 + level + 0.5 - level.
                    LevelGenerator.WeightedSelector bulletActionTypeSelector = new LevelGenerator.WeightedSelector(new double[] {0.5, level, 0.275-level/2, 0.225-level/2});
                    // Unlike the earlier cases, this switch also handles Shotgun at index 2.
                    switch (bulletActionTypeSelector.getNextId()) {
                        case (int)BulletActionType.StopAndGo:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.StopAndGoActionTemplate();
                            stopAndGoDelay = ((StopAndGoActionTemplate)actionTemplate).DelayActionTemplate;
                            break;
                        case (int)BulletActionType.None:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.DecelerateActionTemplate();
                            break;

                        // A ShotgunActionTemplate for each bullet. The selector lands here with
                        // weight 0.275 - level/2.
                        case (int)BulletActionType.Shotgun:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.ShotgunActionTemplate();
                            break;
                    }
                    //generate valid parameter set
                    
                        int numBullets = ForceOddValue(rnd.WeighedIntInRange(CurveIntInRange(6, 25, dangerLevel), CurveIntInRange(15, 35, dangerLevel)), true);
                        // 60% use one fan. Otherwise there are 5 up to 5 to 8 fans.
                        int numFans = rnd.CoinToss(0.6) ? 1 : (rnd.IntInRange(5, CurveIntInRange(5, 8, dangerLevel)));
                        // Integer division spreads the bullet total across fans, so oddness is
                        // lost when numFans is greater than 1. For example, 25 bullets over 5 fans
                        // gives 5 per fan.
                        numBullets /= numFans;
                        // The fan count doubles as the angle value, so 5 fans give 5 degrees.
                        double fansAngle = numFans;
                        // 70% have no swing. Otherwise it is 5 to 10 with a random sign.
                        float swing = rnd.CoinToss(0.7) ? 0 : (rnd.CoinTossInversion() * rnd.FloatInRange(5,10));
                        // Each step advances by the fan's own width plus angleFactor, so fans
                        // never overlap. The sign picks the sweep direction.
                        double bulletAngleStep = rnd.CoinTossInversion() * (fansAngle+angleFactor);

                        // Time per bullet grows with numFans, so that multi-fan sweeps take
                        // longer.
                        double speed = rnd.DoubleInRange(0.005,0.02) * (radius/100)  * numFans;

                        // Aim probability rises with danger, from 25% to 75%.
                        bool doAim = forceAim || rnd.CoinToss(CurveDoubleInRange(0.25,0.75,dangerLevel));
                        // The aim chance comes from the danger-curved toss just above, unless
                        // forceAim is set.
                        if (doAim) {
                            // This overload takes a number in the position where other calls pass
                            // the aim flag. The start is -(n*step/2), so 25 bullets with a step of
                            // 5 start at -62.5 and the sweep is centred.
                            bulletTempl =
                            new Redshift.levelgen.actiongen.fire.LashSpreadTemplate(numBullets,
                                                                   speed,
                                                                   bulletSprite, x, y,
                                                                   radius,
                                                                   0,
                                                                   numFans,
                                                                   fansAngle,
                                                                   actionTemplate,
                                                                   -(numBullets*bulletAngleStep/2),
                                                                   bulletAngleStep,
                                                                   swing);
                        } else {
                            // 90 in the angle slot and false for aim, with bulletAngleStep as the
                            // signed per-step advance.
                            bulletTempl =
                            new Redshift.levelgen.actiongen.fire.LashSpreadTemplate(numBullets,
                                                                   speed,
                                                                   bulletSprite, x, y,
                                                                   radius,
                                                                   90,
                                                                   numFans,
                                                                   fansAngle,
                                                                   actionTemplate,
                                                                   false,
                                                                   bulletAngleStep,
                                                                   swing);
                        }
                    // numBullets holds the per-fan count after the division.
                    lastPatternDuration = numBullets*speed;
                    break;
                }
                // Both labels share one block, so CrossingWideLash and AlternatingWideLash produce
                // the same kind of template.
                case (int)PatternType.CrossingWideLash:
                // Two sweeps across the same arc, the second running in the opposite direction
                // after the first.
                case (int)PatternType.AlternatingWideLash: {
                    IActionTemplate actionTemplate = NullActionTemplate.Instance;
                    double level = CurveDoubleInRange(0, 0.25, dangerLevel);
                    // The same four weights as WideLash, with index 3 falling through to
                    // NullActionTemplate.
                    LevelGenerator.WeightedSelector bulletActionTypeSelector = new LevelGenerator.WeightedSelector(new double[] {0.5, level, 0.275-level/2, 0.225-level/2});
                    switch (bulletActionTypeSelector.getNextId()) {
                        case (int)BulletActionType.StopAndGo:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.StopAndGoActionTemplate();
                            stopAndGoDelay = ((StopAndGoActionTemplate)actionTemplate).DelayActionTemplate;
                            break;
                        case (int)BulletActionType.None:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.DecelerateActionTemplate();
                            break;

                        case (int)BulletActionType.Shotgun:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.ShotgunActionTemplate();
                            break;
                    }
                    //generate valid parameter set
                        int numBullets = ForceOddValue(rnd.WeighedIntInRange(CurveIntInRange(10, 25, dangerLevel), CurveIntInRange(20, 45, dangerLevel)), true);
                        int numFans = rnd.CoinToss(0.6) ? 1 : (rnd.IntInRange(5, CurveIntInRange(5, 8, dangerLevel)));
                        // Integer division, as in WideLash. For example, 41 bullets over 6 fans
                        // gives 6.
                        numBullets /= numFans;
                        double fansAngle = numFans;
                        float swing = rnd.CoinToss(0.7) ? 0 : (rnd.CoinTossInversion() * rnd.FloatInRange(5,10));
                        // Each step advances by the fan width plus angleFactor, with a random
                        // sign.
                        double bulletAngleStep = rnd.CoinTossInversion() * (fansAngle+angleFactor);

                        // Half of WideLash's per-bullet time, because two sweeps run one after
                        // another.
                        double speed = rnd.DoubleInRange(0.0025,0.01) * (radius/100)  * numFans;

                        // The aim chance rises from 25% to 75% with danger, unless forceAim is
                        // set.
                        bool doAim = forceAim || rnd.CoinToss(CurveDoubleInRange(0.25,0.75,dangerLevel));
                        //both directions
                        if (doAim) {
                            // The first sweep starts at -(n*step/2) and steps by +step. The second
                            // starts at +(n*step/2) and steps by -step. With 21 bullets and a step
                            // of 5, both cover -52.5 to 52.5, in opposite directions.
                            bulletTempl =
                            new ShmupEngineLib.action.ActionSequenceTemplate(                                
                            new Redshift.levelgen.actiongen.fire.LashSpreadTemplate(numBullets,
                                                                   speed,
                                                                   bulletSprite, x, y,
                                                                   radius,
                                                                   0,
                                                                   numFans,
                                                                   fansAngle,
                                                                   actionTemplate,
                                                                   -(numBullets*bulletAngleStep/2),
                                                                   bulletAngleStep,
                                                                   swing),
                            new Redshift.levelgen.actiongen.fire.LashSpreadTemplate(numBullets,
                                                                   speed,
                                                                   bulletSprite, x, y,
                                                                   radius,
                                                                   0,
                                                                   numFans,
                                                                   fansAngle,
                                                                   actionTemplate,
                                                                   (numBullets*bulletAngleStep/2),
                                                                   -bulletAngleStep,
                                                                   swing));
                        } else {
                            // The start angles are 90 minus and 90 plus the half-span. With a
                            // half-span of 52.5 that gives 37.5 and 142.5, each sweeping toward
                            // the other.
                            bulletTempl =
                            new ShmupEngineLib.action.ActionSequenceTemplate(
                            new Redshift.levelgen.actiongen.fire.LashSpreadTemplate(numBullets,
                                                                   speed,
                                                                   bulletSprite, x, y,
                                                                   radius,
                                                                   (90 - (numBullets*bulletAngleStep/2)),
                                                                   numFans,
                                                                   fansAngle,
                                                                   actionTemplate,
                                                                   false,
                                                                   bulletAngleStep,
                                                                   swing),
                            new Redshift.levelgen.actiongen.fire.LashSpreadTemplate(numBullets,
                                                                   speed,
                                                                   bulletSprite, x, y,
                                                                   radius,
                                                                   (90 + (numBullets*bulletAngleStep/2)),
                                                                   numFans,
                                                                   fansAngle,
                                                                   actionTemplate,
                                                                   false,
                                                                   -bulletAngleStep,
                                                                   swing)); // opposite directions
                        }
                    // Duration doubles because the two sweeps run in sequence.
                    lastPatternDuration = 2*numBullets*speed;
                    // Ends the shared block for both crossing and alternating wide lashes.
                    break;
                }
                // One sweep around a full circle, stepping 360/numBullets each time, optionally
                // with several fans per step.
                case (int)(PatternType.CircleLash) : {
                    IActionTemplate actionTemplate = NullActionTemplate.Instance;
                    double level = CurveDoubleInRange(0, 0.25, dangerLevel);
                    // The same four weights as WideLash, with index 3 keeping NullActionTemplate.
                    LevelGenerator.WeightedSelector bulletActionTypeSelector = new LevelGenerator.WeightedSelector(new double[] {0.5, level, 0.275-level/2, 0.225-level/2});
                    switch (bulletActionTypeSelector.getNextId()) {
                        case (int)BulletActionType.StopAndGo:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.StopAndGoActionTemplate();
                            stopAndGoDelay = ((StopAndGoActionTemplate)actionTemplate).DelayActionTemplate;
                            break;
                        case (int)BulletActionType.None:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.DecelerateActionTemplate();
                            break;

                        case (int)BulletActionType.Shotgun:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.ShotgunActionTemplate();
                            break;
                    }
                    //generate valid parameter set
                    
                        int numBullets = ForceOddValue(rnd.WeighedIntInRange(CurveIntInRange(20, 40, dangerLevel), CurveIntInRange(30, (int)Math.Floor((double)360/angleFactor), dangerLevel)), false);
                        // 60% use one fan. Otherwise there are 5 up to 5 to 8 fans.
                        int numFans = rnd.CoinToss(0.6) ? 1 : (rnd.IntInRange(5, CurveIntInRange(5, 8, dangerLevel)));
                        double fansAngle = numFans;
                        // The count is reduced until bullets plus gaps fit within 390 degrees,
                        // which allows a slight overlap past one full circle.
                        while (numBullets * (fansAngle + angleFactor) > 390) {
                            numBullets--;
                        }
                        // 70% have no swing. Otherwise it is 5 to 10 with a random sign.
                        float swing = rnd.CoinToss(0.7) ? 0 : (rnd.CoinTossInversion() * rnd.FloatInRange(5,10));
                        // The step spreads the bullets evenly around a full circle, so the lash
                        // closes on itself.
                        double bulletAngleStep = rnd.CoinTossInversion() * 360 / numBullets;

                        // Time per bullet scales with numFans/3, so a single fan runs three times
                        // faster than the base rate.
                        double speed = rnd.DoubleInRange(0.0035,0.015) * (radius/100) * ((double)numFans/3);
                        // Starts roughly opposite downward, at 270 plus or minus 15 to 25 degrees.
                        int circleAngle = 90+rnd.CoinTossInversion()*rnd.IntInRange(15,25)+180;

                        // The aim chance rises with danger, unless forceAim is set.
                        bool doAim = forceAim || rnd.CoinToss(CurveDoubleInRange(0.25,0.75,dangerLevel));

                        if (doAim) {
                            // The aimed start offset is drawn inline, plus or minus 10 to 25. The
                            // step is 360/n, so 35 bullets step by about 10.29.
                            bulletTempl =
                            new Redshift.levelgen.actiongen.fire.LashSpreadTemplate(numBullets,
                                                                   speed,
                                                                   bulletSprite, x, y,
                                                                   radius,
                                                                   0,
                                                                   numFans,
                                                                   fansAngle,
                                                                   actionTemplate,
                                                                   rnd.CoinTossInversion()*rnd.IntInRange(10,25),
                                                                   bulletAngleStep,
                                                                   swing);
                        } else {
                            // The non-aimed form starts at circleAngle, which is 245 to 255 or 285
                            // to 295, and passes false for aim.
                            bulletTempl =
                            new Redshift.levelgen.actiongen.fire.LashSpreadTemplate(numBullets,
                                                                   speed,
                                                                   bulletSprite, x, y,
                                                                   radius,
                                                                   circleAngle,
                                                                   numFans,
                                                                   fansAngle,
                                                                   actionTemplate,
                                                                   false,
                                                                   bulletAngleStep,
                                                                   swing);
                        }
                    // At radius 260 with one fan, speed is about 0.003 to 0.013 per bullet.
                    lastPatternDuration = numBullets*speed;
                    break;
                }
                // Two full-circle sweeps in sequence, mirrored in both start angle and direction.
                case (int)(PatternType.CrossingCircleLash) : {
                    IActionTemplate actionTemplate = NullActionTemplate.Instance;
                    double level = CurveDoubleInRange(0, 0.25, dangerLevel);
                    // The same four weights as CircleLash.
                    LevelGenerator.WeightedSelector bulletActionTypeSelector = new LevelGenerator.WeightedSelector(new double[] {0.5, level, 0.275-level/2, 0.225-level/2});
                    switch (bulletActionTypeSelector.getNextId()) {
                        case (int)BulletActionType.StopAndGo:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.StopAndGoActionTemplate();
                            stopAndGoDelay = ((StopAndGoActionTemplate)actionTemplate).DelayActionTemplate;
                            break;
                        case (int)BulletActionType.None:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.DecelerateActionTemplate();
                            break;

                        case (int)BulletActionType.Shotgun:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.ShotgunActionTemplate();
                            break;
                    }
                    //generate valid parameter set
                    
                        int numBullets = ForceOddValue(rnd.WeighedIntInRange(CurveIntInRange(20, 40, dangerLevel), CurveIntInRange(30, (int)Math.Floor((double)360/angleFactor), dangerLevel)), false);
                        int numFans = rnd.CoinToss(0.6) ? 1 : (rnd.IntInRange(5, CurveIntInRange(5, 8, dangerLevel)));
                        double fansAngle = numFans;
                        // Trims the count by the same 390-degree rule as CircleLash, which can
                        // leave an even number.
                        while (numBullets * (fansAngle + angleFactor) > 390) {
                            numBullets--;
                        }
                        float swing = rnd.CoinToss(0.7) ? 0 : (rnd.CoinTossInversion() * rnd.FloatInRange(5,10));
                        // One full turn divided by the bullet count, with a random sign.
                        double bulletAngleStep = rnd.CoinTossInversion() * 360 / numBullets;

                        // Scales with radius and with numFans/3, as in CircleLash.
                        double speed = rnd.DoubleInRange(0.0035,0.015) * (radius/100) * ((double)numFans/3);
                        // A signed offset around 180. Passing it and its negation gives mirrored
                        // start angles for the two sweeps.
                        int circleAngle = rnd.CoinTossInversion()*rnd.IntInRange(15,25)+180;

                        // The aim chance rises with danger, unless forceAim is set.
                        bool doAim = forceAim || rnd.CoinToss(CurveDoubleInRange(0.25,0.75,dangerLevel));
                        //both directions
                        if (doAim) {
                            // Aimed offsets are circleAngle and -circleAngle. For example, 200 and
                            // -200, with steps of opposite sign.
                            bulletTempl =
                            new ShmupEngineLib.action.ActionSequenceTemplate(                                
                            new Redshift.levelgen.actiongen.fire.LashSpreadTemplate(numBullets,
                                                                   speed,
                                                                   bulletSprite, x, y,
                                                                   radius,
                                                                   0,
                                                                   numFans,
                                                                   fansAngle,
                                                                   actionTemplate,
                                                                   circleAngle,
                                                                   bulletAngleStep,
                                                                   swing),
                            new Redshift.levelgen.actiongen.fire.LashSpreadTemplate(numBullets,
                                                                   speed,
                                                                   bulletSprite, x, y,
                                                                   radius,
                                                                   0,
                                                                   numFans,
                                                                   fansAngle,
                                                                   actionTemplate,
                                                                   -circleAngle,
                                                                   -bulletAngleStep,
                                                                   swing));
                        } else {
                            // For circleAngle 200 the start angles are -110 and 290, and the two
                            // sweeps turn in opposite directions.
                            bulletTempl =
                            new ShmupEngineLib.action.ActionSequenceTemplate(
                            new Redshift.levelgen.actiongen.fire.LashSpreadTemplate(numBullets,
                                                                   speed,
                                                                   bulletSprite, x, y,
                                                                   radius,
                                                                   (90 - circleAngle),
                                                                   numFans,
                                                                   fansAngle,
                                                                   actionTemplate,
                                                                   false,
                                                                   bulletAngleStep,
                                                                   swing),
                            new Redshift.levelgen.actiongen.fire.LashSpreadTemplate(numBullets,
                                                                   speed,
                                                                   bulletSprite, x, y,
                                                                   radius,
                                                                   (90 + circleAngle),
                                                                   numFans,
                                                                   fansAngle,
                                                                   actionTemplate,
                                                                   false,
                                                                   -bulletAngleStep,
                                                                   swing)); // opposite directions
                        }
                    // The duration covers both sweeps.
                    lastPatternDuration = 2*numBullets*speed;
                    break;
                }
                // Rotating rings, with speed tied to the rotation so that successive volleys
                // spread evenly. The swing radius adjustment happens after speed is computed.
                case (int)(PatternType.FanRing) : {
                    IActionTemplate actionTemplate = NullActionTemplate.Instance;
                    double level = CurveDoubleInRange(0, 0.25, dangerLevel);
                    // Three weights, as in Star, so only None and StopAndGo get a behaviour.
                    LevelGenerator.WeightedSelector bulletActionTypeSelector = new LevelGenerator.WeightedSelector(new double[] {0.5, level, 0.5-level});
                    switch (bulletActionTypeSelector.getNextId()) {
                        case (int)BulletActionType.StopAndGo:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.StopAndGoActionTemplate();
                            stopAndGoDelay = ((StopAndGoActionTemplate)actionTemplate).DelayActionTemplate;
                            break;
                        case (int)BulletActionType.None:
                            actionTemplate = new Redshift.levelgen.actiongen.bullet.DecelerateActionTemplate();
                            break;
                    }

                    //generate valid parameter set
                        int repeatNumber = rnd.IntInRange(CurveIntInRange(3, 5, dangerLevel), CurveIntInRange(6, 8, dangerLevel));
                        // Not forced odd. With angleFactor 4 the upper curve end at danger 7000 is
                        // 90.
                        int numBullets = rnd.IntInRange(CurveIntInRange(8, 32, dangerLevel), CurveIntInRange(12, (int)Math.Floor((double)360/angleFactor), dangerLevel));
                        // Step in whole angleFactor slots, at least 120 degrees and at least one
                        // slot per bullet, up to a full ring.
                        double bulletAngleStep = rnd.WeighedIntInRange(Math.Max(numBullets, (int)Math.Floor((double)120/angleFactor)), (int)Math.Floor((double)360/angleFactor)) * angleFactor;
                        // Stays fixed at 90.
                        double fansAngle = 90;
                        // Zero unless the swing branch below fires.
                        float swing = 0;
                        
                        // The rotation is at least one bullet gap in either direction, plus 0.75
                        // to 1 angleFactor, so it is never zero while the step is positive.
                        double interAngle = (rnd.CoinTossInversion() * bulletAngleStep / numBullets) + rnd.WeighedDoubleInRange((double)angleFactor*0.75, (double)angleFactor);// offset at least once then sinusoidal 
                        // Time per volley is inversely proportional to the rotation and capped at
                        // 0.15. For example, radius 260, rotation 5 and a 10-degree gap give 26,
                        // which is capped to 0.15.
                        double speed = Math.Min(0.15, 0.05 * radius * (1/Math.Abs(interAngle)) * (bulletAngleStep/numBullets));//distribute bullets nicely
                        // Speed was computed above from the pre-swing radius, so enlarging the
                        // radius here does not change it.
                        if (rnd.CoinToss(0.6)) {
                            swing = -1 * rnd.FloatInRange(8,15);
                            radius -= swing * repeatNumber;
                        }
                        // A 25% chance of aiming unless forceAim is set.
                        bool doAim = forceAim || rnd.CoinToss(0.25);
                        bulletTempl =
                        new Redshift.levelgen.actiongen.fire.LashSpreadTemplate(repeatNumber,
                                                               speed,
                                                               bulletSprite, x, y,
                                                               radius,
                                                               fansAngle,
                                                               numBullets,
                                                               bulletAngleStep,
                                                               actionTemplate,
                                                               doAim,
                                                               interAngle,
                                                               swing);
                    // Uses the capped speed, so the duration is at most 0.15 per volley.
                    lastPatternDuration = repeatNumber * speed;
                    break;
                }
            }

            // The stop-and-go wait is appended after the whole pattern only when the caller asked
            // for it and this pattern created a stop-and-go bullet.
            if (addStopAndGoDelay && stopAndGoDelay != null) {
                // The wait runs after the whole pattern, not after each bullet.
                bulletTempl = new ActionSequenceTemplate(bulletTempl, stopAndGoDelay);
            }

            // NullActionTemplate.Instance if no case ran; otherwise the pattern template, possibly
            // followed by the stop-and-go wait.
            return bulletTempl;
        }


    }
}
