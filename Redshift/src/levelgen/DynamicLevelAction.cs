using ShmupEngineLib.action;
using ShmupEngineLib;
using System;
using System.Collections.Generic;
using System.Linq;
using Redshift.levelgen.spawn;

namespace Redshift.levelgen
{
    /// <summary>
    /// A dynamic level is a level created by a designer which doesn't specify particular unit spawn positions
    /// or time order. Instead, a level simple specifies a sequence of events, and the dynamic level decides whether
    /// to obey the sequence based on the current amount of danger active in the level. If there is too much danger
    /// active, the DynamicLevelAction will wait until a sufficient amount of danger is cleared.
    /// </summary>
    public class DynamicLevelAction : AAction
    {
        /// <summary>
        /// the sequence of events. The dynamic level will spin up all the events, maintaining the queue order, except when
        /// the active danger level maintained by the <code>DynamicLevelVars</code> exceeds a certain threshold.
        /// </summary>
        private Queue<IDynamicSpawn> spawnQueue;
        /// <summary>
        /// the max danger level before the level waits until some danger has been cleared.
        /// </summary>
        private int maxDangerLevel;
        /// <summary>
        /// the current spawn we're executing to completion.
        /// </summary>
        private IDynamicSpawn currentSpawn;

        public DynamicLevelAction(int maxDangerLevel, Queue<IDynamicSpawn> spawnQueue)
        {
            this.maxDangerLevel = maxDangerLevel;
            this.spawnQueue = spawnQueue;
        }

        public override bool IsAlive
        {
            // The level stays alive while spawns are queued or one is still running.
            get { return spawnQueue.Count > 0 || currentSpawn != null; }
            set { }
        }

        public override void Activate(int i)
        {
            // Danger is a static shared counter, so each activation clears what the last level
            // left behind.
            DynamicLevelVars.dangerLevel = 0;
        }

        public override ActionStatus RunAction(ref double elapsed)
        {
            if (spawnQueue.Count <= 0 && currentSpawn == null)
            {
                return new ActionStatus(elapsed);
            }
            else
            {
                if (currentSpawn == null)
                {
                    int dangerLevel = spawnQueue.Peek().GetDangerLevel();
                    // Only the head of the queue is checked, so a high-danger spawn blocks smaller
                    // ones behind it to keep the order.
                    if (DynamicLevelVars.dangerLevel + dangerLevel <= maxDangerLevel)
                    {
                        currentSpawn = spawnQueue.Dequeue();
                        // Starts the spawn in the same frame with the full elapsed time.
                        return RunAction(ref elapsed);
                    }
                    else return ActionStatus.INCOMPLETE;
                }
                else
                {
                    double updatedElapsed = currentSpawn.Spawn(elapsed);
                    // A non-negative result is the time left over after the spawn finished; it
                    // goes on to the next spawn in this frame.
                    if (updatedElapsed >= 0)
                    {
                        currentSpawn = null;
                        elapsed = updatedElapsed;
                        return RunAction(ref elapsed);
                    }
                    else return ActionStatus.INCOMPLETE;
                }
            }
        }
    }
}
