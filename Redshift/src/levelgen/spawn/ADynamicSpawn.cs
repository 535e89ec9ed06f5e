#region

using System;
using Microsoft.Xna.Framework;
using Redshift.actor;
using Redshift.model.stage;
using ShmupEngineLib;
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;

#endregion

namespace Redshift.levelgen.spawn
{
	/// <summary>
	/// Spawns count copies of a template, one every delay seconds. Each copy is offset by dX stage
	/// widths and dDir in direction.
	/// </summary>
	public class ADynamicSpawn : IDynamicSpawn
	{
		private EnemyUnitTemplate template;

		//X and Y in multiples of the stage width and height
		private float iX;
		private float iY;

		//default velocity and direction at spawn
		private float iDir;
		private float iVel;

		//delta X in multiples of stage width
		private float dX;

		//delta direction
		private float dDir;

		//velocity at exit
		private float exitVel;

		private double delay;
		private readonly double maxDelay;

		private int count;
		private readonly int maxCount;

		//template for deceleration after spawn, affecting all spawned actors
		private IActionTemplate entryActionTemplate;

		//template for exit acceleration, affecting all spawned actors
		private IActionTemplate exitActionTemplate;

		#region Constructors

		public ADynamicSpawn(EnemyUnitTemplate template, float iX, float iY, float iDir, float iVel, float dX, float dDir,
		                     double delay, int count)
		{
			this.template = template;
			this.iX = iX;
			this.iY = iY;
			this.iDir = iDir;
			this.iVel = iVel;
			this.dX = dX;
			this.dDir = dDir;
			this.delay = maxDelay = delay;
			this.count = maxCount = count;
			entryActionTemplate = null;
			exitActionTemplate = null;
		}

		public ADynamicSpawn(EnemyUnitTemplate template, float iX, float iY, float iDir, float iVel, float dX, float dDir,
		                     double delay, int count, double entryTime, float exitDDir, float exitVel)
		{
			this.template = template;
			this.iX = iX;
			this.iY = iY;
			this.iDir = iDir;
			this.iVel = iVel;
			this.dX = dX;
			this.dDir = dDir;
			this.delay = maxDelay = delay;
			this.count = maxCount = count;
			this.exitVel = exitVel;

			// Decelerates from iVel to iVel/120 over entryTime. The exit turns by exitDDir and
			// accelerates to exitVel over 1.25 × entryTime.
			entryActionTemplate =
				new AccelerateToActionTemplate(new NumericParam(iVel/120f),
				                               new NumericParam(entryTime));

			var veltemp = new AccelerateToActionTemplate(new NumericParam(exitVel), new NumericParam(entryTime*1.25));
			var dirtemp = new RotateToActionTemplate(new AddParam(new DirectionParam(), new NumericParam(MathHelper.ToDegrees(exitDDir))), new NumericParam(entryTime*1.25));
			exitActionTemplate = new ConcurrentActionTemplate(veltemp, dirtemp);
		}

		#endregion

		public void SpawnSingle(int i)
		{
			var instance = template.GetInstance();

			// The template's own action is wrapped between the entry and exit actions. Each spawn
			// builds a new sequence, so spawned actors do not share action state.
			if (entryActionTemplate != null)
			{
				var sequence = new ActionSequence();
				sequence.Initialize(new AAction[] {entryActionTemplate.GetInstance(), instance.Action, exitActionTemplate.GetInstance()});
				instance.Action = sequence;
			}

			instance.SpawnPosition =
				new Vector2(
					iX*ModelSettings.Instance.StageBounds.Width + ModelSettings.Instance.StageBounds.X + dX*i*ModelSettings.Instance.StageBounds.Width,
					iY*ModelSettings.Instance.StageBounds.Height + ModelSettings.Instance.StageBounds.Y);
			instance.Velocity = iVel;
			instance.SpawnDirection = iDir + dDir*i;
			instance.SpawnDuration = 0;
			instance.IsAlive = true;
			instance.Spawn();

			instance.dangerLevel = GetDangerLevel();
			// Also adds to a running global danger total each time a unit spawns.
			DynamicLevelVars.dangerLevel += GetDangerLevel();
		}

		public int GetDangerLevel()
		{
			return template.GetDangerLevel();
		}

		/// <summary>
		/// Responsible for spawning EnemyUnits provided to it from the StageEngine.
		/// </summary>
		/// <param name="elapsed"></param>
		/// <returns> elapsed time left over once spawning is finished; -1 while spawning is not finished </returns>
		public double Spawn(double elapsed)
		{
			if (count <= 0)
			{
				return elapsed;
			}

			delay -= elapsed;
			if (delay <= 0)
			{
				// maxCount - count gives the spawn index 0, 1, 2 … used for the offsets.
				SpawnSingle(maxCount - count);
				count--;

				if (count <= 0)
				{
					// -delay is how far past the due time this spawn happened, handed back to the
					// caller as leftover time.
					return -delay;
				}

				// Recursing with -maxDelay both resets the delay and carries any overshoot into
				// it. Several spawns can happen in one frame if elapsed is long.
				return Spawn(-maxDelay);
			}
			return -1;
		}
	}
}
