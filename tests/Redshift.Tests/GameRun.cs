using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Redshift.assets;
using Redshift.model;
using Redshift.model.stage;
using ShmupEngineLib;
using Xunit;

namespace Redshift.Tests
{
    /// <summary>
    /// Runs one GameController with Run(), as Program does, on a thread of its own, with an SDL
    /// virtual game controller on pad one. A test hands it a script that runs on the game thread,
    /// one step a frame; the game runs on between scripts.
    /// </summary>
    public sealed class GameRun : IDisposable
    {
        public const int A = 0, B = 1, X = 2, Y = 3, Back = 4, Start = 6, RightShoulder = 10, Up = 11, Down = 12;
        public const int LeftX = 0, RightTrigger = 5;

        public static readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "redshift-tests-" + Environment.ProcessId);

        private readonly Thread thread;
        private readonly ManualResetEventSlim ready = new ManualResetEventSlim();
        private GameController game;
        private IntPtr joystick;
        private IEnumerator<bool> script;
        private ManualResetEventSlim scriptDone;
        private Exception failure;
        private Exception scriptFailure;

        public GameRun()
        {
            // Saves go to a folder of the test run, not the user's own.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", SaveFolder);
            thread = new Thread(Run);
            thread.Start();
            if (!ready.Wait(TimeSpan.FromMinutes(2)) || failure != null)
                throw new InvalidOperationException("the game did not start", failure);
        }

        private void Run()
        {
            try
            {
                game = new GameController();
                Sdl.SDL_SetHint("SDL_JOYSTICK_ALLOW_BACKGROUND_EVENTS", "1");
                Sdl.VirtualJoystickDesc desc = new Sdl.VirtualJoystickDesc { version = 1, type = 1, naxes = 6, nbuttons = 15, button_mask = 0x7FFF, axis_mask = 0x3F };
                joystick = Sdl.SDL_JoystickOpen(Sdl.SDL_JoystickAttachVirtualEx(ref desc));
                Axis(RightTrigger, -1);
                game.Components.Add(new Driver(this));
                game.Run();
            }
            catch (Exception e)
            {
                failure = e;
                ready.Set();
                if (scriptDone != null) scriptDone.Set();
            }
        }

        /// <summary>
        /// Runs the script on the game thread, a step each frame, until it ends.
        /// </summary>
        public void Play(IEnumerable<bool> steps, int timeoutSeconds = 120)
        {
            if (failure != null) throw new InvalidOperationException("the game stopped", failure);
            Assert.True(thread.IsAlive, "the game has closed");
            ManualResetEventSlim done = new ManualResetEventSlim();
            scriptDone = done;
            scriptFailure = null;
            script = steps.GetEnumerator();
            bool finished = done.Wait(TimeSpan.FromSeconds(timeoutSeconds));
            if (failure != null) throw new InvalidOperationException("the game stopped", failure);
            if (scriptFailure != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(scriptFailure);
            Assert.True(finished, (thread.IsAlive ? "the script timed out in state " : "the game closed in state ") + State);
        }

        public void Button(int button, bool down)
        {
            Sdl.SDL_JoystickSetVirtualButton(joystick, button, (byte)(down ? 1 : 0));
            Sdl.SDL_JoystickUpdate();
        }

        /// <summary>
        /// Sets an axis from -1 to 1.
        /// </summary>
        public void Axis(int axis, float value)
        {
            Sdl.SDL_JoystickSetVirtualAxis(joystick, axis, (short)Math.Clamp(value * 32767, -32768, 32767));
            Sdl.SDL_JoystickUpdate();
        }

        /// <summary>
        /// Presses a button for a few frames, then releases it for a few.
        /// </summary>
        public IEnumerable<bool> Tap(int button)
        {
            // A menu that has just opened ignores a press it has not seen released first.
            for (int i = 0; i < 2; i++) yield return true;
            Button(button, true);
            for (int i = 0; i < 4; i++) yield return true;
            Button(button, false);
            for (int i = 0; i < 4; i++) yield return true;
        }

        public IEnumerable<bool> Frames(int count)
        {
            for (int i = 0; i < count; i++) yield return true;
        }

        /// <summary>
        /// Waits until the condition holds, for at most the given frames.
        /// </summary>
        public IEnumerable<bool> Until(Func<bool> condition, int frames = 3600)
        {
            for (int i = 0; i < frames && !condition(); i++) yield return true;
            Assert.True(condition(), "condition not met in state " + State);
        }

        /// <summary>
        /// Game updates a frame: above 1, the driver runs GameController.Update's own work again
        /// after each frame, so long stages pass sooner.
        /// </summary>
        public int Speed { get; set; } = 1;

        /// <summary>
        /// Moves the selection down by the given items, then fires it with a release of A.
        /// </summary>
        public IEnumerable<bool> Choose(int item)
        {
            for (int i = 0; i < item; i++)
                foreach (bool f in Tap(Down)) yield return f;
            foreach (bool f in Tap(A)) yield return f;
        }

        /// <summary>
        /// Steers the ship as a player would: away from the nearest enemy or bullet coming down on
        /// it, redshifting while the meter lasts, else towards a point that sweeps across the
        /// stage, or towards the given x.
        /// </summary>
        public void Steer(int frame, float x = 0)
        {
            Vector2 ship = ModelSettings.Instance.PlayerPosition;
            Rectangle stage = ModelSettings.Instance.StageBounds;
            float target = x != 0 ? x : stage.X + stage.Width * ((frame / 90) % 2 == 0 ? 0.35f : 0.65f);
            float threat = float.MaxValue;
            foreach (object pool in new object[] { ActorPool.Instance.EnemyBulletPool, ActorPool.Instance.EnemyUnitPool })
            {
                Array live = (Array)Field(pool, "liveList");
                for (int i = 0; i < (int)Field(pool, "numLive"); i++)
                {
                    Vector2 p = ((ShmupEngineLib.actor.IActor)live.GetValue(i)).Position;
                    if (p.Y > ship.Y - 160 && p.Y < ship.Y + 30 && Math.Abs(p.X - ship.X) < 60 && Math.Abs(p.X - ship.X) < Math.Abs(threat - ship.X))
                        threat = p.X;
                }
            }
            Button(RightShoulder, threat != float.MaxValue && ModelSettings.Instance.PlayerCharge > 0.3);
            if (threat != float.MaxValue)
            {
                float away = ship.X >= threat ? 1 : -1;
                if (ship.X + away * 60 < stage.Left + 30 || ship.X + away * 60 > stage.Right - 30) away = -away;
                Axis(LeftX, away);
            }
            else
                Axis(LeftX, Math.Abs(target - ship.X) < 10 ? 0 : Math.Sign(target - ship.X) * 0.6f);
        }

        /// <summary>
        /// Goes back to the main menu the way Quit does.
        /// </summary>
        public IEnumerable<bool> ToMainMenu()
        {
            GameState.Instance.GetAdapter().Quit();
            return Frames(10);
        }

        /// <summary>
        /// GameState's private state, read for the tests' checks.
        /// </summary>
        public string State { get { return Field(GameState.Instance, "currentState").ToString(); } }

        public static object Field(object target, string name)
        {
            return FieldInfo(target, name).GetValue(target);
        }

        public static void SetField(object target, string name, object value)
        {
            FieldInfo(target, name).SetValue(target, value);
        }

        private static FieldInfo FieldInfo(object target, string name)
        {
            return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        public static string SaveFile { get { return Path.Combine(SaveFolder, "Redshift Save Data", "savedata"); } }

        /// <summary>
        /// Lets go of every button and stick.
        /// </summary>
        public void Release()
        {
            foreach (int button in new[] { A, B, X, Y, Back, Start, RightShoulder, Up, Down })
                Button(button, false);
            Axis(LeftX, 0);
            Axis(RightTrigger, -1);
        }

        /// <summary>
        /// Takes a continue when the game is over; with none left, starts the stage again if asked.
        /// </summary>
        public IEnumerable<bool> ContinueIfOver(bool restart = false)
        {
            if (State != "GameOver") yield break;
            Release();
            if (restart && GameState.Instance.GetAdapter().Continues == 0)
            {
                GameState.Instance.InitStage();
                GameState.Instance.StartStage((int)Field(GameState.Instance, "currentStage"));
                yield break;
            }
            foreach (bool f in Tap(A)) yield return f;
        }

        /// <summary>
        /// Whether the game has closed, waiting a little for it.
        /// </summary>
        public bool Closed()
        {
            return thread.Join(TimeSpan.FromSeconds(30));
        }

        public void Dispose()
        {
            if (thread.IsAlive && failure == null)
            {
                Play(Exit());
                thread.Join(TimeSpan.FromSeconds(30));
            }
            Directory.Delete(SaveFolder, true);
        }

        private IEnumerable<bool> Exit()
        {
            game.Exit();
            yield break;
        }

        private sealed class Driver : GameComponent
        {
            private readonly GameRun run;

            public Driver(GameRun run) : base(run.game) { this.run = run; }

            public override void Update(GameTime gameTime)
            {
                run.ready.Set();
                for (int i = 1; i < run.Speed; i++)
                {
                    SoundManager.Instance.Update();
                    GameState.Instance.Update(gameTime.ElapsedGameTime.TotalSeconds);
                }
                if (run.script == null) return;
                bool more;
                try { more = run.script.MoveNext(); }
                catch (Exception e) { run.scriptFailure = e; more = false; }
                if (!more)
                {
                    run.script = null;
                    run.Speed = 1;
                    run.Release();
                    run.scriptDone.Set();
                }
            }
        }

        private static class Sdl
        {
            private const string lib = "libSDL2-2.0.so.0";

            [StructLayout(LayoutKind.Sequential)]
            public struct VirtualJoystickDesc
            {
                public ushort version, type, naxes, nbuttons, nhats, vendor_id, product_id, padding;
                public uint button_mask, axis_mask;
                public IntPtr name, userdata, update, setPlayerIndex, rumble, rumbleTriggers, setLED, sendEffect;
            }

            [DllImport(lib)] public static extern int SDL_JoystickAttachVirtualEx(ref VirtualJoystickDesc desc);
            [DllImport(lib)] public static extern IntPtr SDL_JoystickOpen(int index);
            [DllImport(lib)] public static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
            [DllImport(lib)] public static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
            [DllImport(lib)] public static extern void SDL_JoystickUpdate();
            [DllImport(lib)] public static extern int SDL_SetHint(string name, string value);
        }
    }

    [CollectionDefinition("game")]
    public sealed class GameCollection : ICollectionFixture<GameRun> { }
}
