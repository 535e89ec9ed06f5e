/*
 * Tests for the level-script parser, which is obtained the same way the game gets it and checked
 * by running parsed scripts against a bare actor. RedshiftParser pulls the parser out of an
 * unconstructed GameController. Run parses a script, binds its action to a new actor and advances
 * it in quarter-second steps. Each test then reads the actor's position, or the parser's result,
 * at chosen times.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Redshift;
using ShmupEngineLib.action;
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.actor;
using Xunit;

namespace Redshift.Tests
{
    /// <summary>
    /// The script engine, through the parser that GameController builds for the level script.
    /// </summary>
    public class ParserTests
    {
        /// <summary>
        /// A bare Actor subclass, so a script has a host whose position can be read back.
        /// </summary>
        internal sealed class ScriptedActor : Actor { }

        internal static ActionTemplateParser RedshiftParser()
        {
            // No constructor runs here, so a GameController exists without any game having
            // started.
            object game = RuntimeHelpers.GetUninitializedObject(typeof(GameController));
            // Game's finalizer would dispose what the running game shares, so this shell has none.
            GC.SuppressFinalize(game);
            // The parser factory is private, so it is found and invoked through reflection.
            MethodInfo method = typeof(GameController).GetMethod("GetRedshiftParser", BindingFlags.NonPublic | BindingFlags.Instance);
            return (ActionTemplateParser)method.Invoke(game, null);
        }

        /// <summary>
        /// Each call builds a new parser and a new actor, so runs share no state.
        /// </summary>
        private static ScriptedActor Run(string script, double seconds)
        {
            ScriptedActor actor = new ScriptedActor();
            AAction action = RedshiftParser().ParseString(script).GetInstance();
            action.Host = actor;
            action.Activate(0);
            // The small tolerance keeps the step count at seconds / 0.25: 1 gives four steps, and
            // 1.5 gives six.
            for (double t = 0; t < seconds - 1e-9; t += 0.25)
            {
                // A fresh 0.25 is passed each time because RunAction takes the step by reference.
                double step = 0.25;
                action.RunAction(ref step);
            }
            return actor;
        }

        [Fact]
        public void MainBlockWaitsThenMovesTheActor()
        {
            string script = "main:\nsequence;\nwait(1);\nmoveTo(100, 200, 1);";

            // After 1 s the wait has just ended and nothing has moved yet. At 1.5 s the move is
            // half done, giving (50, 100).
            Assert.Equal(Vector2.Zero, Run(script, 1).Position);
            Assert.Equal(new Vector2(50, 100), Run(script, 1.5).Position);
            Assert.Equal(new Vector2(100, 200), Run(script, 2).Position);
        }

        [Fact]
        public void RepeatAndNamedBlockCallsRunWithTheirArguments()
        {
            string script = "step(dx):\nmoveTo(x + dx, y, 0.5);\nmain:\nrepeat(3);\nstep(10);";

            // Each call moves x by 10 over 0.5 s, so 1.5 s finishes all three (30) and 1 s
            // finishes two (20).
            Assert.Equal(new Vector2(30, 0), Run(script, 1.5).Position);
            Assert.Equal(new Vector2(20, 0), Run(script, 1).Position);
        }

        [Fact]
        public void LastBlockBeforeTrailingCommentsIsParsed()
        {
            Assert.NotNull(RedshiftParser().ParseString("main:\nwait(1);\n// end"));
            Assert.Equal(2, RedshiftParser().ParseBossString("stage1:\nwait(1);\nstage2:\nwait(2);\n\n// end").Length);
        }

        [Fact]
        public void MinusWithNoLeftOperandNegates()
        {
            // 5 - -5 gives 10 and 2*-(1+2) gives -6. The move lasts 1 s, so it is complete.
            Assert.Equal(new Vector2(10, -6), Run("main:\nmoveTo(5 - -5, 2*-(1+2), 1);", 1).Position);
        }
    }
}
