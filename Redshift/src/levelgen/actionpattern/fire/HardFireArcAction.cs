/*
 * Fires an arc of bullets like FireArcAction, but from fixed numbers given at Initialize rather
 * than parameters evaluated per activation. Initialize passes the shared values to the
 * HardFireAction base, converts the degree step to radians and scales dX. It then backs direction
 * and posFromCenter off to the first bullet of the fan. RunAction fires either all bullets at once
 * or one per maxDElapsed, stepping those fields after each shot.
 */
using System;
using Microsoft.Xna.Framework;
using Redshift.action;
using Redshift.actor;
using Redshift.assets;
using Redshift.model.stage;
using ShmupEngineLib;
using ShmupEngineLib.action;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.template;

namespace Redshift.levelgen.actionpattern.fire
{
    public sealed class HardFireArcAction : HardFireAction
    {
        private float dDirection;
        private double dElapsed;
        private int n;

        private int maxN;

        private float offsetFromCenter;
        private float posFromCenter;

        private double maxDElapsed;

        /// <summary>
        /// direction and dDirection are whole degrees, and dX is scaled by
        /// ModelSettings.Instance.Scale as in FireArcAction.
        /// </summary>
        public void Initialize(SpriteID spriteID, IActionTemplate actionTemplate, float x, float y, float velocity, int direction, int dDirection, float dX, double dElapsed, int n)
        {
            Initialize(spriteID, actionTemplate, x, y, velocity, direction);

            this.dDirection = MathHelper.ToRadians( dDirection );
            offsetFromCenter = dX * ModelSettings.Instance.Scale;
            this.dElapsed = 0;
            maxDElapsed = dElapsed;

            maxN = this.n = n;
            // Uses the same centring as FireArcAction. With n = 5 and a 12° step, it starts
            // floor(2.5) = 2 steps back, giving -24°, -12°, 0°, 12° and 24°.
            if ( n % 2 == 0 )
            {
                this.direction -= this.dDirection * (n - 1) * 0.5f;
                posFromCenter = -offsetFromCenter * (n - 1) * 0.5f;
            }
            else
            {
                this.direction -= this.dDirection * (float)Math.Floor( n * 0.5f );
                posFromCenter = -offsetFromCenter * (float)Math.Floor( n * 0.5f );
            }
        }

        public override ActionStatus RunAction( ref double elapsed )
        {
            if ( maxDElapsed > 0 ) // Do iterations have different fire times?
            {
                // The countdown starts at zero, so the first shot is due on the first frame.
                // Leftover negative time is applied to each bullet below.
                dElapsed -= elapsed;
                while ( dElapsed <= 0 )
                {
                    // GetAdjustedFirePos is given the host's direction less a quarter turn, the
                    // same angle FireAction rotates its offset by.
                    var firePosition = GetAdjustedFirePos( host.Direction - (float)Math.PI/2 );
                    float xOffset = -posFromCenter * (float) Math.Sin( direction );
                    float yOffset = posFromCenter * (float) Math.Cos( direction );
                    firePosition.X += xOffset;
                    firePosition.Y += yOffset;
                    EnemyBullet bullet = Fire( firePosition, direction );
                    if ( dElapsed < 0 )
                    {
                        double rem = -dElapsed;
                        bullet.Update( ref rem );
                    }
                    
                    --n;
                    if ( n == 0 )
                    {
                        inUse = false;
                        // -dElapsed is the time past the last shot's due moment.
                        return new ActionStatus( -dElapsed );
                    }

                    direction += dDirection;
                    posFromCenter += offsetFromCenter;
                    dElapsed += maxDElapsed;
                }
                return ActionStatus.INCOMPLETE;
            }

            // Fires all immediately. Identical timings.
            while ( n > 0 )
            {
                var firePosition = GetAdjustedFirePos( host.Direction - (float)Math.PI/2 );
                float xOffset = -posFromCenter * (float) Math.Sin( direction );
                float yOffset = posFromCenter * (float) Math.Cos( direction );
                firePosition.X += xOffset;
                firePosition.Y += yOffset;
                EnemyBullet bullet = Fire( firePosition, direction );
                // All bullets share one moment here, so each is advanced by the full frame.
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
