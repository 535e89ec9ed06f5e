/*
 * Fires n bullets fanned across an arc, each turned dDirection from the last and shifted sideways
 * by dX, either all in one frame or one every dElapsed time units. It builds on FireAction:
 * base.Activate evaluates the shared parameters, then Activate evaluates the four extra ones. It
 * also moves direction and posFromCenter back to the first bullet of the fan, so the pattern is
 * centred on the authored direction. RunAction steps these two fields after each shot and fires
 * through the inherited Fire.
 */
using System;

using Microsoft.Xna.Framework;
using Redshift.actor;
using ShmupEngineLib;
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing;

namespace Redshift.action
{
    public sealed class FireArcAction : FireAction
    {
        private float dDirection;
        private double dElapsed;
        private int n;

        private int maxN;

        private float offsetFromCenter;
        private float posFromCenter;

        private double maxDElapsed;

        private IActionParam dDirectionParam;
        private IActionParam dXParam;
        private IActionParam dElapsedParam;
        private IActionParam nParam;

        /// <summary>
        /// Stores the four extra parameters and hands the rest to the base Initialize, which also
        /// marks the action in use.
        /// </summary>
        public void Initialize( ActionTemplateParser parser, IActionParam spriteIDParam, IActionParam actionParam, 
            IActionParam xParam, IActionParam yParam, IActionParam velocityParam, IActionParam directionParam,
            IActionParam dDirectionParam, IActionParam dXParam, IActionParam dElapsedParam, IActionParam nParam )
        {
            this.dDirectionParam = dDirectionParam;
            this.dXParam = dXParam;
            this.dElapsedParam = dElapsedParam;
            this.nParam = nParam;

            Initialize( parser, spriteIDParam, actionParam, xParam, yParam, velocityParam, directionParam );
        }

        public override void Activate(int i)
        {
            base.Activate(i);

            dDirectionParam.EvaluateHostParams(host);
            dDirectionParam.EvaluateIterationParams(i);

            dXParam.EvaluateHostParams(host);
            dXParam.EvaluateIterationParams(i);

            dElapsedParam.EvaluateHostParams(host);
            dElapsedParam.EvaluateIterationParams(i);

            nParam.EvaluateHostParams(host);
            nParam.EvaluateIterationParams(i);

            dDirection = MathHelper.ToRadians( (float) dDirectionParam.EvaluateDouble() );
            // dX is scaled like the base position. The countdown starts at zero so the first
            // bullet is due on the first run.
            offsetFromCenter = (float) dXParam.EvaluateDouble() * ModelSettings.Instance.Scale;
            dElapsed = 0;
            maxDElapsed = dElapsedParam.EvaluateDouble();

            // n is floored, so a fractional count like 4.7 fires 4 bullets. A count of zero or
            // less fires nothing: it takes the instant branch.
            maxN = n = (int)Math.Floor(nParam.EvaluateDouble());
            // Centres the fan. For even n = 4 with a 10° step, the start moves back 15°, giving
            // -15°, -5°, 5° and 15°. For odd n = 3, it moves back floor(1.5) = 1 step, giving
            // -10°, 0° and 10°. The sideways offset starts back by the same number of steps.
            if ( n % 2 == 0 )
            {
                direction -= dDirection * (n - 1) * 0.5f;
                posFromCenter = -offsetFromCenter * (n - 1) * 0.5f;
            }
            else
            {
                direction -= dDirection * (float)Math.Floor( n * 0.5f );
                posFromCenter = -offsetFromCenter * (float)Math.Floor( n * 0.5f );
            }
        }

        public override ActionStatus RunAction( ref double elapsed )
        {
            // The timed branch needs n > 0. Otherwise the instant branch runs, and with n at zero
            // or below it fires nothing and ends at once.
            if ( maxDElapsed > 0 && n > 0 ) // Do iterations have different fire times?
            {
                // dElapsed is the time until the next shot, and one frame can cover several shots.
                // With a gap of 5 and a 12-unit frame it goes -12, -7, -2, firing three bullets,
                // then reaches 3 and waits. A 4-unit frame later takes it to -1 and fires the
                // fourth.
                dElapsed -= elapsed;
                while ( dElapsed <= 0 )
                {
                    float spriteDir = host.Direction - (float) Math.PI / 2;
                    var firePosition = new Vector2( host.Position.X + position.X * (float) Math.Cos(spriteDir) - position.Y * (float) Math.Sin(spriteDir),
                                                    host.Position.Y + position.X * (float) Math.Sin(spriteDir) + position.Y * (float) Math.Cos(spriteDir) );
                    // (-sin, cos) is perpendicular to the firing direction, so posFromCenter
                    // slides the muzzle sideways across the fan.
                    float xOffset = -posFromCenter * (float) Math.Sin( direction );
                    float yOffset = posFromCenter * (float) Math.Cos( direction );
                    firePosition.X += xOffset;
                    firePosition.Y += yOffset;
                    EnemyBullet bullet = Fire( firePosition, direction );
                    // A negative value is how long ago the shot was due. Advancing the bullet by
                    // that much puts it where it would be had it fired on time.
                    if ( dElapsed < 0 )
                    {
                        double rem = -dElapsed;
                        bullet.Update( ref rem );
                    }
                    
                    --n;
                    if ( n == 0 )
                    {
                        inUse = false;
                        // -dElapsed is the time past the last shot's due moment, returned as the
                        // action's status.
                        return new ActionStatus( -dElapsed );
                    }

                    direction += dDirection;
                    posFromCenter += offsetFromCenter;
                    dElapsed += maxDElapsed;
                }
                // Not every bullet is out yet, so the action stays alive for the next frame.
                return ActionStatus.INCOMPLETE;
            }

            // Fires all immediately. Identical timings.
            while ( n > 0 )
            {
                float spriteDir = host.Direction - (float)Math.PI / 2;
                var firePosition = new Vector2( host.Position.X + position.X * (float) Math.Cos(spriteDir) - position.Y * (float) Math.Sin(spriteDir),
                                                    host.Position.Y + position.X * (float) Math.Sin(spriteDir) + position.Y * (float) Math.Cos(spriteDir) );
                float xOffset = -posFromCenter * (float) Math.Sin( direction );
                float yOffset = posFromCenter * (float) Math.Cos( direction );
                firePosition.X += xOffset;
                firePosition.Y += yOffset;
                EnemyBullet bullet = Fire( firePosition, direction );
                // In this branch every bullet is advanced by the whole frame, so all of them start
                // level with each other.
                bullet.Update( ref elapsed );

                direction += dDirection;
                posFromCenter += offsetFromCenter;
                dElapsed += maxDElapsed;
                --n;
            }

            inUse = false;
            return new ActionStatus( elapsed );
        }
    }
}
