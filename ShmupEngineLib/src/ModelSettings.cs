/*
 * A single shared instance holds the settings and player state that actions, actors and extensions
 * read. These include screen, stage and safe-area rectangles, the draw scale, the model adapter,
 * the standard tick interval and font, and player score, life and charge. Every property is a
 * plain field with no checks, so consumers see whatever was last assigned. Some readers capture
 * values when they run rather than on every use. Actor's Scale setter copies ScreenBounds, and
 * DisplayMessageAction reads StandardInterval in its field initializer. Those settings must
 * therefore be assigned before such objects are built or scaled.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ShmupEngineLib
{
    public class ModelSettings
    {
        private Rectangle screenBounds;
		private Rectangle stageBounds;
		private Rectangle safeAreaBounds;
		private float scale;
		private IModelAdapter modelAdapter;
		private Vector2 playerPosition;
        /// <summary>
        /// The length of one standard tick. PlayerChargeAction divides durations by it, and
        /// DisplayMessageAction multiplies it by -60 to get its fade length.
        /// </summary>
        private double standardInterval;
        private SpriteFont standardFont;
        private long playerScore;
        private int playerLife;
        private int playerLifeMax;
        private double playerCharge;

        /// <summary>
        /// Every call returns the same object, created the first time this property is read.
        /// </summary>
        public static ModelSettings Instance {
			get { return Nested.instance; }
		}
		
        public Rectangle ScreenBounds
		{
			get
			{
				return this.screenBounds;
			}
			set
			{
				this.screenBounds = value;
			}
		}
		
		public Rectangle StageBounds
		{
			get
			{
				return this.stageBounds;
			}
			set
			{
				this.stageBounds = value;
			}
		}
		
		public Rectangle SafeAreaBounds
		{
			get
			{
				return this.safeAreaBounds;
			}
			set
			{
				this.safeAreaBounds = value;
			}
		}
		
		/// <summary>
		/// The draw scale. It multiplies font measurements, actor draw sizes, hit-circle offsets
		/// and radii. Changing it does not rescale existing actors until their Scale or SetDrawData
		/// is called again.
		/// </summary>
		public float Scale
		{
			get
			{
				return this.scale;
			}
			set
			{
				this.scale = value;
			}
		}
		
		public IModelAdapter ModelAdapter
		{
			get
			{
				return modelAdapter;
			}
			set
			{
				modelAdapter = value;
			}
		}
		
		public Vector2 PlayerPosition
        {
            get
            {
                return playerPosition;
            }
            set
            {
                this.playerPosition = value;
            }
        }
        public double StandardInterval
        {
            get
            {
                return this.standardInterval;
            }
            set
            {
                this.standardInterval = value;
            }
        }
        
        public SpriteFont StandardFont
        {
            get
            {
                return standardFont;
            }
            set
            {
                standardFont = value;
            }
        }

        public long PlayerScore
        {
            get
            {
                return playerScore;
            }
            set
            {
                playerScore = value;
            }
        }

        public int PlayerLifeMax
        {
            get
            {
                return playerLifeMax;
            }
            set
            {
                playerLifeMax = value;
            }
        }

        public int PlayerLife
        {
            get
            {
                return playerLife;
            }
            set
            {
                playerLife = value;
            }
        }

        public double PlayerCharge
        {
            get
            {
                return playerCharge;
            }
            set
            {
                playerCharge = value;
            }
        }

        /// <summary>
        /// The explicit static constructor stops the type from being marked beforefieldinit. The
        /// instance is therefore built on the first read of Instance, not earlier.
        /// </summary>
        private sealed class Nested {
			static Nested() {}
			internal static readonly ModelSettings instance = new ModelSettings();
		}
    }
}
