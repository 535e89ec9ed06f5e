/*
 * Moves the host in a straight line from where it stands at activation to a target point over a
 * duration. During the move its velocity is held at zero. Actor.Update runs the action and then
 * calls Move, so a zero velocity keeps Move from adding travel on top of the interpolation. On
 * completion the saved velocity is restored and the host is placed past the target by the overflow
 * time along its direction.
 */
using System;
using Microsoft.Xna.Framework;
using ShmupEngineLib.actor;
using ShmupEngineLib.action.parameters;

namespace ShmupEngineLib.action
{
    public sealed class MoveToAction : AAction
    {
        private Vector2 startPos;
        private Vector2 targetPos;
        private Vector2 prevPos;
        private double maxDuration;
        private double duration;
        private bool inUse;
        
        private float originalVelocity;
        private IActionParam xParam;
        private IActionParam yParam;
        private IActionParam durationParam;
        
        public override bool IsAlive
        {
            get
            {
                return (inUse);
            }
            set{}
        }
        
        public void Initialize(IActionParam xParam, IActionParam yParam, IActionParam durationParam)
        {
            this.xParam = xParam;
            this.yParam = yParam;
            this.durationParam = durationParam;
            inUse = true;
        }
        
        /// <summary>
        /// The x, y and duration parameters are evaluated against the current host and iteration
        /// before they are read. The countdown starts at minus the duration, and the host's
        /// velocity is saved before it is zeroed.
        /// </summary>
        public override void Activate(int i)
        {
            xParam.EvaluateHostParams(host);
            xParam.EvaluateIterationParams(i);
            yParam.EvaluateHostParams(host);
            yParam.EvaluateIterationParams(i);
            startPos = prevPos = host.Position;
            targetPos = new Vector2((float)xParam.EvaluateDouble(), (float)yParam.EvaluateDouble());
            durationParam.EvaluateHostParams(host);
            durationParam.EvaluateIterationParams(i);
            duration = maxDuration = -durationParam.EvaluateDouble();
            originalVelocity = host.Velocity;
            host.Velocity = 0;
        }
		
        public override ActionStatus RunAction(ref double elapsed)
        {
            // If the countdown reaches zero, the host resumes its velocity. It is placed overflow
            // × velocity beyond the target along its direction. For example, overflow 2 with
            // velocity 5 and direction 0 puts it 10 units right of the target.
            duration += elapsed;
            if (duration >= 0)
            {
                host.Velocity = originalVelocity;
                host.Position = new Vector2((float) (targetPos.X +
                                                     (duration * originalVelocity * Math.Cos(host.Direction))),
                    (float) (targetPos.Y + (duration * originalVelocity * Math.Sin(host.Direction))));
                inUse = false;
                return new ActionStatus(duration);
            }
            // The ratio falls from 1 to 0 as the countdown rises, so the position moves from start
            // to target. For example, start (0,0), target (100,0), duration 10: after 4 units the
            // ratio is -6/-10 = 0.6, giving (40,0).
            host.Position = Vector2.Lerp(targetPos, startPos, (float) (duration / maxDuration));
            // The direction faces along the last step; on the first tick that step starts at the
            // start position.
            host.Direction = (float) prevPos.AngleTo(host.Position);
            prevPos = host.Position;
            return ActionStatus.INCOMPLETE;
        }
    }
}
