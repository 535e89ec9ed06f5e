/*
 * Each test hands GameRun.Play a local iterator whose steps run on the game thread, one per frame,
 * pressing the virtual pad and checking state that GameRun.Field reads out of private fields.
 * Tests whose names contain Rules call game classes directly instead of going through the pad.
 * State carries over from test to test, so their order matters: Job01 leaves the title for the
 * main menu, Job07 turns trial mode off, Job10 turns it back on, and Job12 closes the game.
 * Several tests put back what they change, such as the save bytes or the main menu, so the next
 * test starts from a known place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Redshift.actor;
using Redshift.assets;
using Redshift.levelgen;
using Redshift.levelgen.actionpattern.fire;
using Redshift.levelgen.spawn;
using Redshift.model;
using Redshift.model.menu;
using Redshift.model.stage;
using Redshift.model.stage.hud;
using ShmupEngineLib;
using ShmupEngineLib.action;
using ShmupEngineLib.action.template;
using Xunit;

namespace Redshift.Tests
{
    /// <summary>
    /// One test a job, through the game that GameRun starts as Program does and drives with its
    /// pad. The tests share the one game, so they run in the order of their names.
    /// </summary>
    [Collection("game")]
    [TestCaseOrderer("Redshift.Tests.ByName", "Redshift.Tests")]
    public class GameTests
    {
        /// <summary>
        /// The one GameRun that the "game" collection fixture hands every test, so the game thread,
        /// the pad and the game's state are shared by all of them.
        /// </summary>
        private readonly GameRun run;

        public GameTests(GameRun run) { this.run = run; }

        /// <summary>
        /// The tutorial runs as stage 0 and the first generated stage as 1, as Job03 checks.
        /// </summary>
        private static int Stage { get { return (int)GameRun.Field(GameState.Instance, "currentStage"); } }

        /// <summary>
        /// The SoundID that SoundManager recorded for the latest background music it was asked to
        /// play.
        /// </summary>
        private static SoundID Music { get { return (SoundID)GameRun.Field(SoundManager.Instance, "lastBGMSoundID"); } }

        /// <summary>
        /// Only entries 0 to numLive - 1 of the pool's liveList are live, so Job04_Rules reads the
        /// newest three bullets at the end of that range.
        /// </summary>
        private static int Bullets { get { return (int)GameRun.Field(ActorPool.Instance.EnemyBulletPool, "numLive"); } }

        /// <summary>
        /// Gives the action a ParserTests.ScriptedActor as host and activates it at time 0, so
        /// Frame can run it without any actor of a stage.
        /// </summary>
        private static AAction Start(AAction action)
        {
            action.Host = new ParserTests.ScriptedActor();
            action.Activate(0);
            return action;
        }

        /// <summary>
        /// Parses a script in Redshift's language and starts a new instance of the template it
        /// yields; the scripts here put their commands under a "main:" label.
        /// </summary>
        private static AAction Start(string script)
        {
            return Start(ParserTests.RedshiftParser().ParseString(script).GetInstance());
        }

        /// <summary>
        /// Runs the action for one standard frame and tells whether it has ended.
        /// </summary>
        private static bool Frame(AAction action)
        {
            // RunAction takes the time by reference, so each call starts from a fresh 1/60 s and
            // whatever is left in the variable afterwards is dropped.
            double elapsed = 1 / 60.0;
            return action.RunAction(ref elapsed).IsComplete;
        }

        [Fact]
        public void Job00_LoadContentGivesEverySpriteItsBoundsAndParsesTheTutorial()
        {
            // Runs on the test thread with no script, since it only reads what loading left
            // behind; GameRun's constructor returns only after the first Update, which comes after
            // LoadContent.
            for (SpriteID id = 0; id < SpriteID.NumIDs; id++)
                Assert.False(SpriteManager.Instance.GetSpriteSize(id).IsEmpty, id.ToString());
            IActionTemplate[] stages = (IActionTemplate[])GameRun.Field(GameState.Instance, "stageActionTemplates");
            // Exactly one stage template is loaded, and it has to be a sequence: the parsed
            // tutorial.
            Assert.IsType<ActionSequenceTemplate>(Assert.Single(stages));
        }

        [Fact]
        public void Job00_Rules_SaveDataRoundTripsItsLayoutAndRevertsATruncatedFile()
        {
            run.Play(Steps());

            IEnumerable<bool> Steps()
            {
                SaveData save = SaveData.Instance;
                byte[] original = save.ByteArray;
                bool tutorial = save.TutorialPlayed;
                ScoreData first = save.HighScores[0];
                save.HighScores[0] = new ScoreData(123, "Changed", 7);
                save.TutorialPlayed = !tutorial;
                // Reading the saved bytes back has to undo both edits made above, and writing them
                // out again has to give the same bytes, so layout and parsing agree.
                save.InitFromByteArray(original);
                Assert.Equal(tutorial, save.TutorialPlayed);
                Assert.Equal(first, save.HighScores[0]);
                Assert.Equal(original, save.ByteArray);

                // A file three bytes short whose first byte, the tutorial flag, is flipped; the
                // flag stays as it was, so a short file is rejected as a whole rather than read in
                // part.
                byte[] truncated = original.Take(original.Length - 3).ToArray();
                truncated[0] = (byte)(tutorial ? 0 : 1);
                save.InitFromByteArray(truncated);
                Assert.Equal(tutorial, save.TutorialPlayed);
                // Puts the real save back, so the later tests see it unchanged.
                save.InitFromByteArray(original);
                yield break;
            }
        }

        [Fact]
        public void Job00_Rules_AddScoreRipplesDownBehindTies()
        {
            run.Play(Steps());

            IEnumerable<bool> Steps()
            {
                SaveData save = SaveData.Instance;
                byte[] original = save.ByteArray;
                ScoreData[] before = save.HighScores.ToArray();
                // The tie has the same score as the second entry.
                ScoreData tie = new ScoreData(before[1].Score, "Tie", 9);
                save.AddScore(tie);
                // The tie goes in after the entry it equals, everything below moves down one place
                // and the last entry falls off; with scores 9, 8, 7, 6, 5 and a tie of 8, the
                // table becomes 9, 8, 8 (Tie), 7, 6.
                ScoreData[] expected = before.Take(2).Append(tie).Concat(before.Skip(2).Take(before.Length - 3)).ToArray();
                Assert.Equal(expected, save.HighScores);
                save.InitFromByteArray(original);
                yield break;
            }
        }

        [Fact]
        public void Job01_TitleSelectsThePlayerAndLoadsTheSave()
        {
            // The first test to use the pad; the game still shows its title, which picks the
            // player from the pad that presses a button.
            Assert.Equal("PlayerSelect", run.State);
            run.Play(Steps());

            IEnumerable<bool> Steps()
            {
                foreach (bool f in run.Tap(GameRun.Y)) yield return f;
                // The virtual pad is pad one, which is also where the GamerServices stub signs in
                // its only profile.
                Assert.Equal(PlayerIndex.One, GameState.Instance.GetAdapter().CurrentPlayer);
                foreach (bool f in run.Until(() => run.State == "MainMenu")) yield return f;
                // Once the main menu shows, no load is still waiting.
                Assert.False(SaveData.Instance.LoadRequested);
            }
        }

        [Fact]
        public void Job02_TrialMenuMovesWithTheDPadAndFiresOnRelease()
        {
            run.Play(Steps());

            IEnumerable<bool> Steps()
            {
                foreach (bool f in run.ToMainMenu()) yield return f;
                // Trial mode is on by default, so Quit builds the trial menu.
                Assert.IsType<TrialMainMenu>(GameRun.Field(GameState.Instance, "mainMenu"));
                foreach (bool f in run.Choose(4)) yield return f;
                Assert.Equal("Credits", run.State);
                // B leaves the credits, and Up then lands on the item that opens the purchase
                // splash, the same one Choose(5) reaches in Job10.
                foreach (bool f in run.Tap(GameRun.B)) yield return f;
                foreach (bool f in run.Tap(GameRun.Up)) yield return f;
                run.Button(GameRun.A, true);
                foreach (bool f in run.Frames(5)) yield return f;
                // Five frames with A held change nothing: the item fires only when A goes up.
                Assert.Equal("MainMenu", run.State);
                run.Button(GameRun.A, false);
                foreach (bool f in run.Frames(3)) yield return f;
                Assert.Equal("PurchaseSplash", run.State);
                // Items 1 to 3 of the trial menu each open the controls splash for one trial
                // stage, whose number the splash keeps in trialLevel.
                int[] stages = { 50, 100, 350 };
                for (int item = 1; item <= 3; item++)
                {
                    foreach (bool f in run.ToMainMenu()) yield return f;
                    foreach (bool f in run.Choose(item)) yield return f;
                    Assert.Equal("ControlsSplash", run.State);
                    Assert.Equal(stages[item - 1], GameRun.Field(GameRun.Field(GameState.Instance, "controlsSplashDisplay"), "trialLevel"));
                }
            }
        }

        [Fact]
        public void Job03_TutorialRunsToStageOverAndStartsStageOne()
        {
            // Four updates a frame, with a 300-second limit, because the tutorial takes long at
            // normal speed.
            run.Speed = 4;
            run.Play(Steps(), 300);

            IEnumerable<bool> Steps()
            {
                foreach (bool f in run.ToMainMenu()) yield return f;
                // Item 0 starts the tutorial, which is stage 0.
                foreach (bool f in run.Choose(0)) yield return f;
                Assert.Equal(0, Stage);
                int[] buttons = { GameRun.A, GameRun.B, GameRun.RightShoulder };
                for (int i = 0; run.State != "StageOver" && run.State != "StageTransition"; i++)
                {
                    Assert.Equal("StagePlay", run.State);
                    Assert.True(i < 20000, "the tutorial did not end");
                    // A 200-frame cycle gives each input its own window, so the tutorial's prompts
                    // all get answered: stick left for frames 0 to 19, right for 20 to 39, the
                    // right trigger for 40 to 59, then A at 60 to 79, B at 100 to 119 and the
                    // right shoulder at 140 to 159; at phase 105, for example, only B is down.
                    int phase = i % 200;
                    run.Axis(GameRun.LeftX, phase < 20 ? -1 : phase < 40 ? 1 : 0);
                    run.Axis(GameRun.RightTrigger, phase >= 40 && phase < 60 ? 1 : -1);
                    for (int b = 0; b < buttons.Length; b++)
                        run.Button(buttons[b], phase >= 60 + 40 * b && phase < 80 + 40 * b);
                    yield return true;
                }
                // After the tutorial ends, stage 1 starts with nothing held over from the input
                // cycle.
                run.Release();
                foreach (bool f in run.Until(() => run.State == "StagePlay")) yield return f;
                Assert.Equal(1, Stage);
                Assert.True(SaveData.Instance.TutorialPlayed);
                // Waits for the save to reach the file, whose first byte is the tutorial flag.
                foreach (bool f in run.Until(() => !SaveData.Instance.SaveRequested)) yield return f;
                Assert.Equal(1, File.ReadAllBytes(GameRun.SaveFile)[0]);
            }
        }

        [Fact]
        public void Job03_Rules_ScriptMessagesLiveUntilTheyEndAndChargeComesGradually()
        {
            run.Play(Steps());

            IEnumerable<bool> Steps()
            {
                // A running stage 2 gives the parsed actions a stage to run in.
                GameState.Instance.InitStage();
                GameState.Instance.StartStage(2);
                AAction shown = Start("main:\ndisplayMsg(Hello, 1);");
                // Nobody presses X, so this prompt stays alive.
                AAction asked = Start("main:\ninputMsg(Press X, X);");
                ModelSettings.Instance.PlayerCharge = 0;
                AAction charge = Start("main:\npCharge(0.6, 1);");
                for (int i = 0; i < 30; i++)
                {
                    Frame(shown);
                    Frame(asked);
                    Frame(charge);
                }
                Assert.True(shown.IsAlive && asked.IsAlive && charge.IsAlive);
                // 30 frames are half a second, and pCharge(0.6, 1) brings the charge up gradually,
                // so it stands at 0.6 × 0.5 = 0.3.
                Assert.Equal(0.3, ModelSettings.Instance.PlayerCharge, 3);
                // Up to 40 more frames, about 0.67 s, take both actions past the one-second mark,
                // where they end and the charge reaches 0.6.
                for (int i = 0; i < 40 && shown.IsAlive; i++)
                    Frame(shown);
                for (int i = 0; i < 40 && charge.IsAlive; i++)
                    Frame(charge);
                Assert.False(shown.IsAlive || charge.IsAlive);
                Assert.Equal(0.6, ModelSettings.Instance.PlayerCharge, 3);
                // Quits the stage, so it does not run on into the next test.
                foreach (bool f in run.ToMainMenu()) yield return f;
            }
        }

        [Fact]
        public void Job04_GeneratedStagePlaysToItsBossThenThePurchaseSplash()
        {
            bool enemies = false, enemyBullets = false, playerBullets = false, moved = false, redshift = false,
                bomb = false, recharged = false, scored = false;
            // Four updates a frame and a 900-second limit, since the stage runs until its boss.
            run.Speed = 4;
            run.Play(Steps(), 900);

            IEnumerable<bool> Steps()
            {
                GameState.Instance.InitStage();
                GameState.Instance.StartStage(1);
                Assert.Equal(SoundID.STAGE_1, Music);
                float startX = ModelSettings.Instance.PlayerPosition.X;
                // The charge seen on the previous frame, starting full; the checks below compare
                // against it.
                double charge = 1;
                for (int i = 0; run.State != "StageBoss"; i++)
                {
                    Assert.True(i < 20000, "the boss did not come");
                    // If the player has died, this takes a continue, or starts the stage again
                    // when none are left, so the loop can always reach the boss.
                    foreach (bool f in run.ContinueIfOver(true)) yield return f;
                    run.Button(GameRun.A, i % 30 != 0);
                    run.Steer(i);
                    // The trigger, which the checks below count as a bomb, is pulled only while no
                    // bomb has been seen and the charge was full on the previous frame.
                    run.Axis(GameRun.RightTrigger, !bomb && charge == 1 ? 1 : -1);
                    enemies |= (int)GameRun.Field(ActorPool.Instance.EnemyUnitPool, "numLive") > 0;
                    enemyBullets |= (int)GameRun.Field(ActorPool.Instance.EnemyBulletPool, "numLive") > 0;
                    playerBullets |= (int)GameRun.Field(ActorPool.Instance.PlayerBulletPool, "numLive") > 0;
                    moved |= ModelSettings.Instance.PlayerPosition.X != startX;
                    PlayerUnit player = ((StageModel)GameRun.Field(GameState.Instance, "stageModel")).Player;
                    bomb |= player.BombDeployed;
                    // Counts a redshift only when the player is in that state and the charge has
                    // dropped since the previous frame.
                    redshift |= GameRun.Field(player, "state").Equals(PlayerUnit.PlayerState.Redshift) && ModelSettings.Instance.PlayerCharge < charge;
                    // A rise in charge after a bomb shows that the meter fills again.
                    recharged |= bomb && ModelSettings.Instance.PlayerCharge > charge;
                    scored |= ModelSettings.Instance.PlayerScore > 0;
                    charge = ModelSettings.Instance.PlayerCharge;
                    yield return true;
                }
                Assert.True(enemies && enemyBullets, "enemies spawn and fire");
                Assert.True(moved && playerBullets && scored, "the player moves, shoots and scores");
                Assert.True(redshift, "the player redshifts");
                Assert.True(bomb && recharged, "the player bombs and charges");

                // The boss is reached through the life bar that shows it.
                BossLifeDisplay bar = (BossLifeDisplay)GameRun.Field(GameState.Instance, "bossLifeDisplay");
                EnemyBossUnit boss = bar.BossUnit;
                Assert.NotNull(GameRun.Field(boss, "warning"));
                Assert.Equal(SoundID.BOSS_1, Music);
                double life = boss.DamageThreshold;
                // Fires under the boss until its damage threshold first changes, which shows that
                // shots reach it.
                for (int i = 0; boss.DamageThreshold == life; i++)
                {
                    Assert.True(i < 5000, "the boss took no damage");
                    foreach (bool f in run.ContinueIfOver()) yield return f;
                    run.Button(GameRun.A, i % 30 != 0);
                    run.Steer(i, boss.Position.X);
                    yield return true;
                }

                // A steering loop can't outlast every phase of the boss, so the test leaves it its
                // last few points; the player's shots take them and the boss dies as it would.
                GameRun.SetField(boss, "stage", boss.NumStages - 1);
                // Once the stage index points at the boss's last phase and the threshold is set to
                // 3, the next shots finish the boss.
                boss.DamageThreshold = 3;
                // In trial mode a beaten stage leads to the purchase splash; on the way there only
                // the boss fight, a game over or the stage-over display may show.
                for (int i = 0; run.State != "PurchaseSplash"; i++)
                {
                    Assert.True(i < 5000, "the boss did not die");
                    Assert.Contains(run.State, new[] { "StageBoss", "GameOver", "StageOver" });
                    foreach (bool f in run.ContinueIfOver()) yield return f;
                    run.Button(GameRun.A, i % 30 != 0);
                    run.Steer(i, boss.Position.X);
                    yield return true;
                }
                run.Release();
                // Beating the boss did not move the stage number on.
                Assert.Equal(1, Stage);
                foreach (bool f in run.Tap(GameRun.B)) yield return f;
                Assert.Equal("MainMenu", run.State);
            }
        }

        [Fact]
        public void Job04_Rules_FirePatternsEndAndSpreadAroundTheirDirection()
        {
            run.Play(Steps());

            IEnumerable<bool> Steps()
            {
                GameState.Instance.InitStage();
                GameState.Instance.StartStage(2);
                // A staggered arc or a timed circle of no bullets ends at once.
                Assert.True(Frame(Start("main:\nfireArc(BULLET_SMALL, null, 0, 0, 100, 90, 10, 0, 0.1, 0);")));
                Assert.True(Frame(Start("main:\nfireCircle(BULLET_SMALL, null, 0, 0, 100, 90, 0, 0.1, 1);")));

                HardFireCircleAction circle = new HardFireCircleAction();
                // A circle of three bullets, built directly instead of parsed.
                circle.Initialize(SpriteID.BULLET_SMALL, NullActionTemplate.Instance, 0, 0, 100, 90, 3, 0.1, true);
                Start(circle);
                int before = Bullets;
                bool ended = false;
                for (int i = 0; i < 30 && !ended; i++)
                    ended = Frame(circle);
                // The circle ends within 30 frames, and it has added exactly its three bullets by
                // then.
                Assert.True(ended);
                Assert.Equal(before + 3, Bullets);

                SpraySpreadAction spread = new SpraySpreadAction();
                // Three bullets spread over 60 degrees around a direction of 90 degrees.
                spread.Initialize(1, 0, SpriteID.BULLET_SMALL, 0, 0, 100, 90, 3, 60, NullActionTemplate.Instance, false, 0);
                Start(spread);
                Frame(spread);
                Array live = (Array)GameRun.Field(ActorPool.Instance.EnemyBulletPool, "liveList");
                // The three newest live bullets, with their directions turned from radians into
                // degrees.
                float[] directions = Enumerable.Range(Bullets - 3, 3).Select(i => MathHelper.ToDegrees(((EnemyBullet)live.GetValue(i)).Direction)).ToArray();
                // Three bullets over 60 degrees are 30 degrees apart and centred on 90: 60, 90 and
                // 120.
                Assert.Equal(new[] { 60f, 90f, 120f }, directions.Select(d => (float)Math.Round(d, 3)));
                foreach (bool f in run.ToMainMenu()) yield return f;
            }
        }

        /// <summary>
        /// A spawn that needs two calls: the first gives -1 and the second hands back the time it
        /// was given; Steps counts the calls.
        /// </summary>
        private sealed class TwoStepSpawn : IDynamicSpawn
        {
            public int Steps;

            public int GetDangerLevel() { return 1; }

            public double Spawn(double elapsed) { return ++Steps < 2 ? -1 : elapsed; }
        }

        [Fact]
        public void Job04_Rules_TheLevelRunsItsLastSpawnAndCountsADeadEnemyOnce()
        {
            run.Play(Steps());

            IEnumerable<bool> Steps()
            {
                TwoStepSpawn first = new TwoStepSpawn(), last = new TwoStepSpawn();
                // The level gets two of these spawns in a queue, together with the number 10.
                DynamicLevelAction level = new DynamicLevelAction(10, new Queue<IDynamicSpawn>(new[] { first, last }));
                level.Activate(0);
                // Neither of the first two frames ends the level.
                Assert.False(Frame(level) || Frame(level));
                Assert.True(level.IsAlive);
                // The third frame ends the level, and by then the last spawn has had both its
                // calls.
                Assert.True(Frame(level));
                Assert.Equal(2, last.Steps);

                EnemyUnit enemy = new EnemyUnit();
                enemy.dangerLevel = 3;
                DynamicLevelVars.dangerLevel = 10;
                // A dead enemy with danger level 3 while the running total stands at 10.
                enemy.IsAlive = false;
                double elapsed = 1 / 60.0;
                Assert.True(enemy.Update(ref elapsed) < 0);
                // A single Update takes the enemy's level off the total once, 10 - 3 = 7, and
                // returns a negative value.
                Assert.Equal(7, DynamicLevelVars.dangerLevel);
                yield break;
            }
        }

        [Fact]
        public void Job04_Rules_HudBlinksAtFullChargeShowsLongScoresAndStopsWhenDeactivated()
        {
            run.Play(Steps());

            IEnumerable<bool> Steps()
            {
                ChargeDisplay charge = new ChargeDisplay(0, 0);
                bool fadingOut = false;
                for (int i = 0; i < 600 && !fadingOut; i++)
                {
                    // Advances the bar one second at a time, up to 600 times, until its fade turns
                    // to fading out, which is the blink of a full bar.
                    charge.Update(1.0);
                    fadingOut = !(bool)GameRun.Field(charge, "fadeIn");
                }
                Assert.True(fadingOut, "the full bar does not blink");

                ScoreDisplay score = new ScoreDisplay(0, 0);
                // The display's digit sprites, with index 0 as the ones digit.
                DisplayObject[] digits = (DisplayObject[])GameRun.Field(score, "scoreNumbers");
                score.UpdateScore(3);
                Rectangle three = digits[0].SourceRect;
                score.UpdateScore(0);
                Rectangle zero = digits[0].SourceRect;
                // 3,000,000,000 is more than an int holds; it has ten digits, so index 9 shows the
                // leading 3 and index 0 the trailing 0.
                score.UpdateScore(3000000000);
                Assert.Equal(zero, digits[0].SourceRect);
                Assert.Equal(three, digits[9].SourceRect);

                StageOverDisplay over = new StageOverDisplay();
                over.Activate();
                double elapsed = 1 / 60.0;
                over.Update(ref elapsed);
                // After Deactivate, Update returns 0.
                over.Deactivate();
                elapsed = 1 / 60.0;
                Assert.Equal(0, over.Update(ref elapsed));
                yield break;
            }
        }

        [Fact]
        public void Job05_PauseResumesTogglesTheHudAndQuits()
        {
            run.Play(Steps());

            IEnumerable<bool> Steps()
            {
                GameState.Instance.InitStage();
                GameState.Instance.StartStage(2);
                // Lets the stage run a few frames before the pause.
                foreach (bool f in run.Frames(5)) yield return f;
                foreach (bool f in run.Tap(GameRun.Start)) yield return f;
                Assert.Equal("StagePause", run.State);
                // Item 0 of the pause menu resumes the stage.
                foreach (bool f in run.Choose(0)) yield return f;
                Assert.Equal("StagePlay", run.State);

                // Back opens a menu whose item 1 flips UseSafeArea.
                foreach (bool f in run.Tap(GameRun.Back)) yield return f;
                bool safeArea = SaveData.Instance.UseSafeArea;
                object hud = GameRun.Field(GameState.Instance, "stageHUD");
                foreach (bool f in run.Choose(1)) yield return f;
                Assert.Equal(!safeArea, SaveData.Instance.UseSafeArea);
                // Flipping the flag rebuilds the stage HUD as a new object.
                Assert.NotSame(hud, GameRun.Field(GameState.Instance, "stageHUD"));
                foreach (bool f in run.Until(() => !SaveData.Instance.SaveRequested)) yield return f;
                // The second byte of the save file holds the UseSafeArea flag.
                Assert.Equal(safeArea ? 0 : 1, File.ReadAllBytes(GameRun.SaveFile)[1]);

                foreach (bool f in run.Choose(1)) yield return f;
                Assert.Equal("MainMenu", run.State);
            }
        }

        [Fact]
        public void Job06_GameOverContinuesThenQuits()
        {
            // Four updates a frame, with a 300-second limit, since the test waits for the player
            // to die twice.
            run.Speed = 4;
            run.Play(Steps(), 300);

            IEnumerable<bool> Steps()
            {
                GameState.Instance.InitStage();
                // With no input at all on stage 350, the player dies and the game ends.
                GameState.Instance.StartStage(350);
                foreach (bool f in run.Until(() => run.State == "GameOver", 20000)) yield return f;
                Assert.Equal(3, GameState.Instance.GetAdapter().Continues);
                // Item 0 takes a continue, which costs one of the three and gives the player full
                // lives.
                foreach (bool f in run.Choose(0)) yield return f;
                Assert.Equal("StagePlay", run.State);
                Assert.Equal(2, GameState.Instance.GetAdapter().Continues);
                Assert.Equal(PlayerUnit.maxLives, ModelSettings.Instance.PlayerLife);
                foreach (bool f in run.Until(() => run.State == "GameOver", 20000)) yield return f;
                // Item 1 on the game-over screen quits to the main menu.
                foreach (bool f in run.Choose(1)) yield return f;
                Assert.Equal("MainMenu", run.State);
            }
        }

        [Fact]
        public void Job07_FullMainMenuOffersPlayTutorialHighscoresCreditsAndExit()
        {
            // Set from the test thread before the script runs; the full menu stays in use until
            // Job10 turns trial mode back on.
            Guide.SimulateTrialMode = false;
            run.Play(Steps());

            IEnumerable<bool> Steps()
            {
                SaveData.Instance.TutorialPlayed = false;
                foreach (bool f in run.ToMainMenu()) yield return f;
                GameMenu menu = (GameMenu)GameRun.Field(GameState.Instance, "mainMenu");
                Assert.IsType<MainMenu>(menu);
                MenuItem[] items = (MenuItem[])GameRun.Field(menu, "menuItems");
                Assert.Equal(new[] { "Play", "Highscores", "Credits", "Exit" }, items.Select(m => m.ItemName));
                // Highscores is disabled, and the Down tap skips it, so Choose(1) ends on Credits.
                Assert.False(items[1].Enabled);
                foreach (bool f in run.Choose(1)) yield return f;
                Assert.Equal("Credits", run.State);

                foreach (bool f in run.ToMainMenu()) yield return f;
                foreach (bool f in run.Choose(0)) yield return f;
                // While the tutorial is unplayed, Play starts it as stage 0.
                Assert.Equal("StagePlay", run.State);
                Assert.Equal(0, Stage);

                SaveData.Instance.TutorialPlayed = true;
                foreach (bool f in run.ToMainMenu()) yield return f;
                items = (MenuItem[])GameRun.Field(GameRun.Field(GameState.Instance, "mainMenu"), "menuItems");
                // Once the tutorial has been played, the menu gains a Tutorial item and every item
                // below it moves down one place.
                Assert.Equal(new[] { "Play", "Tutorial", "Highscores", "Credits", "Exit" }, items.Select(m => m.ItemName));
                foreach (bool f in run.Choose(1)) yield return f;
                Assert.Equal(0, Stage);
                foreach (bool f in run.ToMainMenu()) yield return f;
                foreach (bool f in run.Choose(2)) yield return f;
                Assert.Equal("Highscores", run.State);
                foreach (bool f in run.ToMainMenu()) yield return f;
                // Now Play opens the stage select instead of starting the tutorial.
                foreach (bool f in run.Choose(0)) yield return f;
                Assert.Equal("StageSelect", run.State);
            }
        }

        [Fact]
        public void Job08_StageSelectPicksAStageAndStartsIt()
        {
            run.Play(Steps());

            IEnumerable<bool> Steps()
            {
                // The selection starts from stage 1.
                SaveData.Instance.LastSelectedStage = 1;
                GameState.Instance.StartStageSelect();
                foreach (bool f in run.Tap(GameRun.Up)) yield return f;
                run.Axis(GameRun.LeftX, -1);
                foreach (bool f in run.Frames(3)) yield return f;
                run.Axis(GameRun.LeftX, 0);
                foreach (bool f in run.Tap(GameRun.Up)) yield return f;
                foreach (bool f in run.Tap(GameRun.A)) yield return f;
                Assert.Equal("StagePlay", run.State);
                // Starting from stage 1, the taps and the push of the stick end on stage 12, which
                // A starts and the save keeps.
                Assert.Equal(12, Stage);
                Assert.Equal(12, SaveData.Instance.LastSelectedStage);

                GameState.Instance.StartStageSelect();
                // Down from 12 selects 11; B leaves without starting the stage, yet the save still
                // keeps 11.
                foreach (bool f in run.Tap(GameRun.Down)) yield return f;
                foreach (bool f in run.Tap(GameRun.B)) yield return f;
                Assert.Equal("MainMenu", run.State);
                Assert.Equal(11, SaveData.Instance.LastSelectedStage);
            }
        }

        [Fact]
        public void Job09_QuittingAStageRecordsTheScoreShownInHighscores()
        {
            run.Play(Steps());

            IEnumerable<bool> Steps()
            {
                GameState.Instance.InitStage();
                GameState.Instance.StartStage(301);
                // A score set straight into the model, for the quit to record.
                ModelSettings.Instance.PlayerScore = 70000;
                foreach (bool f in run.Tap(GameRun.Start)) yield return f;
                // Item 2 of the pause menu quits the stage.
                foreach (bool f in run.Choose(2)) yield return f;
                Assert.Equal("MainMenu", run.State);
                Assert.Equal(301, SaveData.Instance.HighestStage);
                // The new top entry carries the GamerServices profile's name "Player" and the
                // stage it was set on.
                Assert.Equal(new ScoreData(70000, "Player", 301), SaveData.Instance.HighScores[0]);
                Assert.Equal(0, ModelSettings.Instance.PlayerScore);

                // Each of these four buttons has to close the highscores and the credits.
                int[] back = { GameRun.A, GameRun.B, GameRun.Back, GameRun.Start };
                foreach (int button in back)
                {
                    GameState.Instance.StartHighscores();
                    foreach (bool f in run.Frames(2)) yield return f;
                    Assert.Equal("Highscores", run.State);
                    foreach (bool f in run.Tap(button)) yield return f;
                    Assert.Equal("MainMenu", run.State);
                    GameState.Instance.StartCredits();
                    foreach (bool f in run.Tap(button)) yield return f;
                    Assert.Equal("MainMenu", run.State);
                }
            }
        }

        [Fact]
        public void Job10_SplashesStartTheirStageAskTheMarketplaceAndLeave()
        {
            // Brings back the trial mode that Job07 turned off, for this test and the ones after
            // it.
            Guide.SimulateTrialMode = true;
            // Built on the test thread around the controller adapter in use.
            ExitRecorder recorder = new ExitRecorder(GameState.Instance.GetControllerAdapter());
            run.Play(Steps());

            IEnumerable<bool> Steps()
            {
                GameState.Instance.StartControlsSplash(100);
                foreach (bool f in run.Tap(GameRun.A)) yield return f;
                Assert.Equal("StagePlay", run.State);
                Assert.Equal(100, Stage);

                foreach (bool f in run.ToMainMenu()) yield return f;
                foreach (bool f in run.Choose(5)) yield return f;
                Assert.Equal("PurchaseSplash", run.State);
                // A calls into the marketplace, which opens nothing, so the splash stays and the
                // game stays in trial mode.
                foreach (bool f in run.Tap(GameRun.A)) yield return f;
                Assert.Equal("PurchaseSplash", run.State);
                Assert.True(Guide.IsTrialMode);
                // While the recorder is in place, the Exit that B triggers is recorded instead of
                // closing the game.
                GameState.Instance.GameControllerAdapter = recorder;
                foreach (bool f in run.Tap(GameRun.B)) yield return f;
                // The real adapter goes back at once, so that Job12 and GameRun.Dispose can close
                // the game.
                GameState.Instance.GameControllerAdapter = recorder.Game;
                Assert.True(recorder.Exited);
                foreach (bool f in run.ToMainMenu()) yield return f;
            }
        }

        [Fact]
        public void Job11_MusicFollowsMenuStageAndBoss()
        {
            run.Play(Steps());

            IEnumerable<bool> Steps()
            {
                foreach (bool f in run.ToMainMenu()) yield return f;
                Assert.Equal(SoundID.MAIN_MENU, Music);
                Cue menuMusic = (Cue)GameRun.Field(SoundManager.Instance, "lastBGMCue");
                GameState.Instance.InitStage();
                // Stage 7 plays the second stage tune.
                GameState.Instance.StartStage(7);
                Assert.Equal(SoundID.STAGE_2, Music);
                Assert.True(menuMusic.IsDisposed, "the menu music plays on under the stage's");
                foreach (bool f in run.Frames(5)) yield return f;
                // Starting a boss spawn by hand switches the state to the boss fight and its
                // music.
                GameState.Instance.GetAdapter().StartBossSpawn(SpriteID.ENEMY_HUGE, 0, 0);
                Assert.Equal("StageBoss", run.State);
                Assert.Equal(SoundID.BOSS_2, Music);
                foreach (bool f in run.ToMainMenu()) yield return f;
                Assert.Equal(SoundID.MAIN_MENU, Music);
            }
        }

        [Fact]
        public void Job11_SoundManagerSwitchesKeepsPlaysAndClears()
        {
            run.Play(Steps());

            IEnumerable<bool> Steps()
            {
                SoundManager sound = SoundManager.Instance;
                sound.PlayBGM(SoundID.STAGE_3);
                Cue music = (Cue)GameRun.Field(sound, "lastBGMCue");
                Assert.True(music.IsPlaying);
                // Asking again for the tune already playing keeps the same cue.
                sound.PlayBGM(SoundID.STAGE_3);
                Assert.Same(music, GameRun.Field(sound, "lastBGMCue"));
                // A different tune replaces the cue and stops the old one.
                sound.PlayBGM(SoundID.BOSS_3);
                Assert.NotSame(music, GameRun.Field(sound, "lastBGMCue"));
                Assert.True(music.IsStopped);

                sound.PlaySound(SoundID.SHOT);
                // PlaySound adds its cue to the end of this list.
                LinkedList<Cue> cues = (LinkedList<Cue>)GameRun.Field(sound, "soundCues");
                Cue shot = cues.Last.Value;
                Assert.Equal("shot", shot.Name);
                Assert.True(shot.IsPlaying);
                // ClearCues empties the list, and each cue it held ends stopped or disposed.
                sound.ClearCues();
                Assert.Empty(cues);
                Assert.True(shot.IsStopped || shot.IsDisposed);
                yield break;
            }
        }

        [Fact]
        public void Job12_ExitClosesTheGame()
        {
            Guide.SimulateTrialMode = false;
            run.Play(Steps());
            // Closed waits up to 30 seconds for the game thread to end; once it has ended,
            // GameRun.Dispose skips its own Exit and only deletes the save folder.
            Assert.True(run.Closed(), "the game did not close");

            IEnumerable<bool> Steps()
            {
                // With the tutorial played and trial mode off, the menu has five items, so four
                // Down taps reach Exit.
                SaveData.Instance.TutorialPlayed = true;
                foreach (bool f in run.ToMainMenu()) yield return f;
                for (int i = 0; i < 4; i++)
                    foreach (bool f in run.Tap(GameRun.Down)) yield return f;
                run.Button(GameRun.A, true);
                foreach (bool f in run.Frames(4)) yield return f;
                // The release fires Exit on the next frame, after this script has ended.
                run.Button(GameRun.A, false);
            }
        }

        /// <summary>
        /// Passes IsActive through to the adapter it wraps, but keeps Exit to itself by setting
        /// Exited, so Job10 can check that Exit was called without the game closing.
        /// </summary>
        private sealed class ExitRecorder : IGameControllerAdapter
        {
            public readonly IGameControllerAdapter Game;
            public bool Exited;

            public ExitRecorder(IGameControllerAdapter game) { Game = game; }

            public bool IsActive() { return Game.IsActive(); }

            public void Exit() { Exited = true; }
        }
    }
}
