/*
 * Base class for on-screen objects with a position, a scalar speed and a direction in radians.
 * Each Update activates the assigned action once and runs it until it reports completion. Update
 * then moves the actor along its direction. Update returns -1 when the actor is dead or has left
 * the screen bounds widened by its draw radius. Draw uses the same position, direction, origin and
 * scale. SetDrawData must run before bounds are meaningful, and Action must be set before the
 * first Update with positive elapsed time.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ShmupEngineLib.action;
using ShmupEngineLib.pooling;

namespace ShmupEngineLib.actor
{

    public abstract class Actor : IActor, IDrawableObject, IGameObject
    {
        private Vector2 pos;
        private float vel;
        private float dir;
        private AAction action;
        private bool isAlive;
        private Color color;
        private float scale;
        
        // Render data
        protected SpriteEffects spriteEffect;
        protected Texture2D spritesheet;
        protected Rectangle sourceRect;
        protected Vector2 orig;
        
        
        /// <summary>
        /// False until the action has been activated after the latest Action assignment.
        /// </summary>
        private bool activated;
        /// <summary>
        /// Once true, Update skips the action and only moves.
        /// </summary>
        private bool actionEnded;
        
        // Screen bounds
        private Rectangle screenDrawBounds;
        /// <summary>
        /// Half the source rectangle's diagonal times the scale, rounded up; the screen bounds are
        /// widened by this much.
        /// </summary>
        protected int drawRadius;
        
		#region IActor implementation
		
        public virtual bool TracksChildren
        {
            get
            {
                return false;
            }
        }
        public Vector2 Position {
			get {
				return pos;
			}
			set {
				pos = value;
			}
		}
		public float Velocity {
			get {
				return vel;
			}
			set {
				vel = value;
			}
		}
		/// <summary>
		/// Stored and returned wrapped into [-pi, pi], so 3pi/2 reads back as -pi/2.
		/// </summary>
		public float Direction {
			get {
				return MathHelper.WrapAngle(dir);
			}
			set {
				dir = MathHelper.WrapAngle(value);
			}
		}
		public bool IsAlive {
			get {
				return isAlive;
			}
			set {
				isAlive = value;
			}
		}

		public Color Color {
			get {
				return color;
			}
			set {
				color = value;
			}
		}
		
	    
		
		/// <summary>
		/// For example, a 30×40 source rectangle has diagonal 50, so scale 2 gives radius 25 × 2 =
		/// 50. The bounds then span -r to screen size plus r. IsOutOfBounds compares against Width
		/// and Height as maximum coordinates. On an 800×600 screen with r = 50, the actor stays in
		/// while -50 ≤ x ≤ 850 and -50 ≤ y ≤ 650.
		/// </summary>
		public float Scale {
			get {
				return scale;
			}
			set {
				scale = value;
                float width = sourceRect.Width;
                float height = sourceRect.Height;
                this.drawRadius = (int) Math.Ceiling(Math.Sqrt(width * width + height * height) * 0.5 * scale);
                screenDrawBounds = new Rectangle(-drawRadius, -drawRadius,
                    ModelSettings.Instance.ScreenBounds.Width + drawRadius,
                    ModelSettings.Instance.ScreenBounds.Height + drawRadius);
			}
		}
        
        public float DirectionDegrees
        {
            get
            {
                return MathHelper.ToDegrees(Direction);
            }
            set
            {
                Direction = MathHelper.ToRadians(value);
            }
        }
        
        public AAction Action
        {
			get
			{
				return this.action;
			}
			// Assigning an action sets this actor as its host. Resetting activated makes the next
			// Update call Activate(0) on it.
			set
			{
				this.action = value;
				this.action.Host = this;
                activated = false;
                actionEnded = true;
			}
		}
		#endregion
		
		#region IDrawableObject implementation
		public void SetDrawData (Texture2D spritesheet, Rectangle sourceRect)
		{
			this.spritesheet = spritesheet;
			this.sourceRect = sourceRect;
            // The origin is the rectangle's center relative to its own corner. For example,
            // (64,0,32,32) gives (16,16), the pivot for rotation and scaling in Draw.
            orig.X = sourceRect.Center.X - sourceRect.Location.X;
            orig.Y = sourceRect.Center.Y - sourceRect.Location.Y;
            // The Scale setter sizes the draw radius and bounds for the new source rectangle.
            this.Scale = ModelSettings.Instance.Scale;
		}
		#endregion
		
        #region IGameObject implementation
        /**
         * @param elapsed
         * @return -1 if object done being used, otherwise 0
         */
        public virtual double Update(ref double elapsed)
        {
            // Non-positive elapsed time returns 0 before any check, so such ticks change nothing.
            if (elapsed <= 0) return 0;
			if (!isAlive) return -1;
            if (IsOutOfBounds())
            {
                return -1;
            }
            // Activation happens on the first positive tick after an action is assigned, always
            // with iteration 0.
            if (!activated)
            {
                action.Activate(0);
                activated = true;
                actionEnded = false;
            }
            if (!actionEnded)
            {
                // The action runs before Move, so position, speed or direction changes it makes
                // apply to this tick's movement.
                actionEnded = action.RunAction(ref elapsed).IsComplete;
            }
            Move(ref elapsed);
            return 0;
        }
		#endregion
		
        
        #region IDrawableGameObject implementation

        public virtual void Draw(SpriteBatch batch)
        {
            batch.Draw(spritesheet, pos, sourceRect, color, dir, orig, scale, spriteEffect, 0f);
        }
		#endregion
		
        
        /// <summary>
        /// Advances by speed × elapsed along the direction. For example, speed 100 for 0.5 at
        /// direction pi/2 adds 50 to Y.
        /// </summary>
        protected void Move (ref double elapsed)
        {
            double distance = vel * elapsed;
            double xMove = Math.Cos(dir);
            double yMove = Math.Sin(dir);
            pos.X += (float)(xMove * distance);
            pos.Y += (float)(yMove * distance);
        }
        
        protected bool IsOutOfBounds()
        {
            if (screenDrawBounds.Height < Position.Y) return true;
            if (screenDrawBounds.Width < Position.X) return true;
            if (screenDrawBounds.X > Position.X) return true;
            if (screenDrawBounds.Y > Position.Y) return true;

            return false;
        }
    }
}
