/*
 * Sets up the XNA game window and hands each frame to the GameState singleton. The constructor
 * sizes the back buffer and publishes the screen, safe-area and stage rectangles into
 * ModelSettings before anything else runs. LoadContent loads the sprite data, sounds and font,
 * then parses the level0 text into a single stage template. After that, Update and Draw forward
 * elapsed seconds and the sprite batch to GameState. The nested adapter exposes only IsActive and
 * Exit to GameState.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using ShmupEngineLib;
using ShmupEngineLib.action.parameters;
using ShmupEngineLib.action.parsing;
using ShmupEngineLib.action.template;
using ShmupEngineLib.actor;
using TextReaderLib;
using Redshift.action;
using Redshift.action.parsing;
using Redshift.actor;
using Redshift.assets;
using Redshift.levelgen.actiongen.bullet;
using Redshift.model;
using Redshift.model.menu;
using Redshift.model.stage;
using Redshift.model.stage.hud;

namespace Redshift
{
    #region main
    public class GameController : Game
    {
        /// <summary>
        /// Public constant for sizing action pools elsewhere; nothing in this class reads it.
        /// </summary>
        public const int ActionPoolSize = 500;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        GameState gameState;

        public GameController()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            // Add a gamer services component
            Components.Add(new GamerServicesComponent(this));

            InitGraphics();
        }

        /// <summary>
        /// Runs from the constructor, so the ModelSettings rectangles are set before Initialize and
        /// LoadContent run. The width depends on the window's aspect ratio, and the height is
        /// always 720.
        /// </summary>
        private void InitGraphics()
        {
            float aspectRatio = (float)this.Window.ClientBounds.Width / this.Window.ClientBounds.Height;

            // A 16:9 window (about 1.78) gets 1280 pixels, and a 4:3 window (about 1.33) gets 960.
            if (aspectRatio > 1.7f)
                graphics.PreferredBackBufferWidth = 1280;
            else
                graphics.PreferredBackBufferWidth = 960;

            graphics.PreferredBackBufferHeight = 720;

            graphics.ApplyChanges();

            // Taken from the device viewport after the new back buffer size has been applied.
            ModelSettings.Instance.SafeAreaBounds = this.GraphicsDevice.Viewport.TitleSafeArea;

            ModelSettings.Instance.ScreenBounds = new Rectangle(0, 0, graphics.PreferredBackBufferWidth, graphics.PreferredBackBufferHeight);

            // With the height fixed at 720, this always comes out as 1.0.
            ModelSettings.Instance.Scale = graphics.PreferredBackBufferHeight / 720f;

            // Centres a playfield 30 pixels wider than it is tall. At 1280 wide, leftover is
            // (560/2)-15 = 265 and the width is 750. At 960 wide, leftover is 105 and the width is
            // still 750.
            int leftover = ((graphics.PreferredBackBufferWidth - graphics.PreferredBackBufferHeight) / 2) - 15;
            int width = graphics.PreferredBackBufferWidth - (leftover * 2);

            ModelSettings.Instance.StageBounds = new Rectangle(leftover, 0, width, graphics.PreferredBackBufferHeight);
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Kept in a field so that Update and Draw do not look the singleton up each frame. The
            // adapter is attached right away so GameState can query focus and request exit.
            this.gameState = GameState.Instance;

            this.gameState.GameControllerAdapter = new GameControllerAdapter(this);
        }

        protected override void LoadContent()
        {
            this.spriteBatch = new SpriteBatch(this.GraphicsDevice);

            SpriteManager.Instance.LoadSpriteBounds(Content.Load<TextAsset>("Textures\\spritebounds").Data);
            SpriteManager.Instance.LoadHitCircles(Content.Load<TextAsset>("Textures\\hitcircles").Data);
            SpriteManager.Instance.LoadSpriteSheet(Content.Load<Texture2D>("Textures\\spritesheet"));

            // The splash textures are loaded only in trial mode, so the SpriteManager holds them
            // only then.
            if (Guide.IsTrialMode)
            {
                SpriteManager.Instance.LoadControlsSplash(Content.Load<Texture2D>("Textures\\ControlsSplash"));
                SpriteManager.Instance.LoadPurchaseSplash(Content.Load<Texture2D>("Textures\\PurchaseSplash"));
                SpriteManager.Instance.LoadPurchaseSplashStage(Content.Load<Texture2D>("Textures\\PurchaseSplashStage"));
            }

            SpriteManager.Instance.GraphicsDevice = this.GraphicsDevice;

            SoundManager.Instance.Initialize();

            ModelSettings.Instance.StandardFont = Content.Load<SpriteFont>("Fonts\\White Rabbit");

            this.InitShmupEngineLib();

            // The parser has to include every action ID used in level0, or that text cannot be
            // turned into templates. The single parsed template becomes the only stage.
            GameState.Instance.LoadStages(new IActionTemplate[] { this.GetRedshiftParser().ParseString(Content.Load<TextAsset>("Levels\\level0").Data) });
        }

        #region action parsing
        /// <summary>
        /// Creates an ActionTemplateParser instance with parsers of all 
        /// actions defined in this game.
        /// </summary>
        /// <returns>An ActionTemplateParser with support for all actions in this game</returns>
        private ActionTemplateParser GetRedshiftParser()
        {
            // A new parser is built on each call. Each AddParser call registers one action
            // keyword, such as the "spawnBoss" ID of SpawnBossActionParser.
            ActionTemplateParser parser = new ActionTemplateParser();

            parser.AddParser(new FireActionParser());
            parser.AddParser(new FireArcActionParser());
            parser.AddParser(new FireCircleActionParser());
            parser.AddParser(new SpawnActionParser());
            parser.AddParser(new SpawnBossActionParser());
            parser.AddParser(new WaitEnemyActionParser());
            parser.AddParser(new AimActionParser());
            parser.AddParser(new ConfirmationMessageParser());

            return parser;
        }
        #endregion

        #region init shmup engine settings
        private void InitShmupEngineLib()
        {
            // One frame at 60 Hz. EnemyBulletPool treats any update shorter than this as a
            // redshifted update.
            ModelSettings.Instance.StandardInterval = 1.0 / 60.0;
        }
        #endregion

        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
            SoundManager.Instance.Update();

            // Converted to seconds as a double, which is the unit every GameState and actor update
            // uses.
            double elapsed = gameTime.ElapsedGameTime.TotalSeconds;

            gameState.Update(elapsed);

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // The screen is cleared to black each frame before GameState draws everything through
            // the shared sprite batch.
            this.GraphicsDevice.Clear(Color.Black);

            gameState.Draw(this.spriteBatch);
        }

        #region adapter
        /// <summary>
        /// Gives GameState the game's focus state and exit call without handing it the whole Game
        /// object.
        /// </summary>
        private class GameControllerAdapter : IGameControllerAdapter
        {
            private Game game;

            public GameControllerAdapter(Game game)
            {
                this.game = game;
            }

            public bool IsActive() { return this.game.IsActive; }

            public void Exit() { this.game.Exit(); }
        }
        #endregion
    }
    #endregion
}
