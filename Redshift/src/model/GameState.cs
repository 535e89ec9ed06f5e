/*
 * Runs the game's top-level screen and stage flow as a single process-wide instance: Update
 * advances whichever screen the private State value selects, and Draw renders the displays for
 * that same state. Menus, splashes and the nested adapters move between screens by calling the
 * public Start and Show methods or by writing currentState directly. Stage play goes from
 * StartStage through StagePlay or StageBoss into StageOver, then StageTransition and the next
 * stage. StagePause and GameOver keep the interrupted state in pausedState so Resume and Continue
 * can return to it. A signed-out player sends the game back to player selection, and a lost
 * storage device triggers another load.
 */
using ShmupEngineLib;
using ShmupEngineLib.action;
using ShmupEngineLib.action.template;
using ShmupEngineLib.display;
using Redshift.assets;
using Redshift.model.display;
using Redshift.model.menu;
using Redshift.model.stage;
using Redshift.model.stage.hud;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

using Redshift.levelgen;
using SaveDataLib;

namespace Redshift.model
{
  public sealed class GameState
  {
    /// <summary>
    /// Number of continues set at construction and by InitStage; GameStateAdapter.Continue counts
    /// it down.
    /// </summary>
    private const int maxContinues = 3;

    private Gamer gamer;

    private StageModel stageModel;
    private IActionTemplate[] stageActionTemplates;
    private IActionTemplate[][] bossActionTemplates;

    private int currentStage;

    private StageHUD stageHUD;
    private BossLifeDisplay bossLifeDisplay;
    private StageOverlay overlay = new StageOverlay();

    private TitleDisplay titleDisplay = new TitleDisplay();
    private StartButtonDisplay startButtonDisplay = new StartButtonDisplay();

    private PauseMenu pauseMenu;
    private GameOverMenu gameOverMenu;
    private GameMenu mainMenu;
		private StageSelectMenu stageSelectMenu;
    private StageOverDisplay stageOverDisplay;

    private HighscoreDisplay highscoreDisplay;
		private CreditsDisplay creditsDisplay;
    private ControlsSplashDisplay controlsSplashDisplay;
		private PurchaseSplashDisplay purchaseSplashDisplay;

    private IGameControllerAdapter gameControllerAdapter;
		/// <summary>
		/// Must be set before stage play, because the StagePlay case calls IsActive on it every
		/// frame.
		/// </summary>
		public IGameControllerAdapter GameControllerAdapter
		{
			set
			{
				gameControllerAdapter = value;
			}
		}

    public static GameState Instance
    {
      get { return Nested.instance; }
    }

    /// <summary>
    /// The instance lives in a nested class with a static constructor, so the GameState is created
    /// on first access to Instance and not earlier; its constructor starts main-menu music.
    /// </summary>
    class Nested
    {
      static Nested() { }
      internal static readonly GameState instance = new GameState();
    }

    enum State
    {
      PlayerSelect,
      FirstLoad,
      MainMenu,
			StageSelect,
      Highscores,
			Credits,
      ControlsSplash,
			PurchaseSplash,
      StagePlay,
      StageBoss,
      StagePause,
      StageOver,
      StageTransition,
      GameOver
    }

    private State currentState;

		private PlayerIndex currentPlayer;
		private bool playerSelected = false;

    /// <summary>
    /// State that was active when pause or game over began; Resume and Continue restore it, so it
    /// may be StageBoss as well as StagePlay.
    /// </summary>
    private State pausedState;
    private int continueCount = maxContinues;

    private GameState()
    {
      currentState = State.PlayerSelect;
      SoundManager.Instance.PlayBGM(SoundID.MAIN_MENU);
    }

		public void Update(double elapsed)
		{
      // Reads the chosen player's pad with a circular dead zone; before selection currentPlayer
      // holds the default PlayerIndex.One.
      var pad = GamePad.GetState(currentPlayer, GamePadDeadZone.Circular);

			// While the system guide is open, the screens below see an empty pad state, so no
			// button presses get through.
			if (Guide.IsVisible)
			{
				pad = new GamePadState();
			}

      if (currentState != State.PlayerSelect)
      {
        var curGamer = Gamer.SignedInGamers[currentPlayer];

        // If the chosen player has signed out, the game drops back to player selection. The
        // overlay is told to fade over 0.01 and is stepped by 0.5, past that duration.
        // currentState then overrides the MainMenu value that ShowMainMenu set.
        if (curGamer == null)
        {
          ShowMainMenu();
          overlay.Deactivate(0.01);
          double skip = 0.5;
          overlay.Update(ref skip);
          currentState = State.PlayerSelect;
          SaveData.Instance.StorageDeviceInvalidated = true;
        }
        else SaveData.Instance.Update();
      }

      switch (currentState)
      {
        case State.PlayerSelect:
          titleDisplay.Update(ref elapsed);
          startButtonDisplay.Update(ref elapsed);
          // Polls all four pads without a dead zone; the first one pressing a face button, Start
          // or Back claims the game.
          for (int i = 0; i < 4; i++)
          {
            var state = GamePad.GetState((PlayerIndex)i);
            if (state.Buttons.A == ButtonState.Pressed || 
              state.Buttons.B == ButtonState.Pressed || 
              state.Buttons.X == ButtonState.Pressed || 
              state.Buttons.Y == ButtonState.Pressed || 
              state.Buttons.Start == ButtonState.Pressed || 
              state.Buttons.Back == ButtonState.Pressed)
            {
              gamer = Gamer.SignedInGamers[(PlayerIndex)i];
              if (gamer == null)
              {
                // No one is signed in on that pad, so the sign-in guide opens unless it is already
                // showing, and selection is tried again on later frames.
                if (!Guide.IsVisible) Guide.ShowSignIn(1, false);
              }
              else
              {
                currentPlayer = (PlayerIndex)i;
                currentState = State.FirstLoad;
                playerSelected = true;
                SaveData.Instance.LoadRequested = true;
              }
              // Returning here skips the device-disconnected check at the end of Update for this
              // frame.
              return;
            }
          }
          break;
        case State.FirstLoad:
          titleDisplay.Update(ref elapsed);
          startButtonDisplay.Update(ref elapsed);
          // Waits until LoadRequested reads false. A failed storage device choice returns to
          // player selection; otherwise the menu for trial or full mode is created.
          if (!SaveData.Instance.LoadRequested)
          {
            if (SaveData.Instance.StorageDeviceSelectFailed)
            {
              currentState = State.PlayerSelect;
              break;
            }
            mainMenu = Guide.IsTrialMode ? (GameMenu)(new TrialMainMenu()) : (GameMenu)(new MainMenu());
            currentState = State.MainMenu;
          }
          break;
        case State.MainMenu:
          titleDisplay.Update(ref elapsed);
					mainMenu.Update(pad);
          break;
				case State.StageSelect:
					titleDisplay.Update(ref elapsed);
					stageSelectMenu.Update(elapsed, pad);
          break;
        case State.Highscores:
          if (pad.Buttons.A == ButtonState.Pressed || pad.Buttons.B == ButtonState.Pressed ||
            pad.Buttons.Back == ButtonState.Pressed || pad.Buttons.Start == ButtonState.Pressed)
          {
            ShowMainMenu();
          }
          break;
				case State.Credits:
					if (pad.Buttons.A == ButtonState.Pressed || pad.Buttons.B == ButtonState.Pressed ||
						pad.Buttons.Back == ButtonState.Pressed || pad.Buttons.Start == ButtonState.Pressed)
					{
						ShowMainMenu();
					}
          break;
        case State.ControlsSplash:
          controlsSplashDisplay.Update(pad);
          break;
				case State.PurchaseSplash:
					purchaseSplashDisplay.Update(pad);
          break;
        case State.StagePlay:
          overlay.Update(ref elapsed);
          // Start, Back, a disconnected pad, the open guide, an inactive controller adapter or a
          // lost storage device all pause. The goto runs the pause menu in this same frame and
          // skips the stage update.
          if (pad.Buttons.Start == ButtonState.Pressed || pad.Buttons.Back == ButtonState.Pressed ||
            !pad.IsConnected || Guide.IsVisible || !gameControllerAdapter.IsActive() ||
            SaveData.Instance.DeviceDisconnected) 
          {
            overlay.Activate();
            pausedState = currentState;
            currentState = State.StagePause;
						pauseMenu = new PauseMenu();
						goto case State.StagePause;
          }

          var stageState = stageModel.Update(elapsed, ref pad);
          stageHUD.Update();

          // PlayerDead opens the game-over menu and records the current state for Continue.
          // StageOver starts a 0.75 overlay fade that the StageOver case waits on.
          switch (stageState)
          {
              case StageModel.StageState.PlayerDead:
                  overlay.Activate();
                  pausedState = currentState;
                  gameOverMenu = new GameOverMenu();
                  currentState = State.GameOver;
                  break;
              case StageModel.StageState.StageOver:
                  overlay.Activate(0.75);
                  currentState = State.StageOver;
                  break;
          }
          break;

        // A boss fight updates the boss life bar and then shares all StagePlay logic, so pausing
        // from here stores StageBoss in pausedState.
        case State.StageBoss:
          bossLifeDisplay.Update();
          goto case State.StagePlay;

        case State.StagePause:
          overlay.Update(ref elapsed);
					pauseMenu.Update(pad);
          break;
                    
        case State.StageOver:
          // The stage keeps running behind the fading overlay; the branch below runs only once
          // overlay.Update returns false.
          stageModel.Update(elapsed, ref pad);

          if (!overlay.Update(ref elapsed))
          {
            // && binds tighter than ||. The purchase splash therefore follows the tutorial in the
            // full game when the tutorial was already played, or any stage above 0 in trial mode.
            if (currentStage == 0 && !Guide.IsTrialMode && SaveData.Instance.TutorialPlayed || 
              Guide.IsTrialMode && currentStage > 0)
            {
              StartPurchaseSplash(true);
              overlay.Deactivate(0.001);
              overlay.Update(ref elapsed);
            }
            else if (currentStage > 999)
            {
              GetAdapter().SaveAndResetScore();
              ShowMainMenu();
              overlay.Deactivate(0.001);
              overlay.Update(ref elapsed);
            }
            else
            {
              // Otherwise a first tutorial completion is recorded, and the stage-over display
              // takes over in StageTransition.
              if (currentStage == 0) SaveData.Instance.TutorialPlayed = true;

              stageOverDisplay = new StageOverDisplay();
              stageOverDisplay.Activate();
              currentState = State.StageTransition;
            }
          }
          break;

      case State.StageTransition:
          overlay.Update(ref elapsed);
          
          // The display returns the time still remaining. At zero the next stage starts and the
          // overlay fades out over 1.75; otherwise the stage model is advanced by that remaining
          // value instead of elapsed.
          var remaining = stageOverDisplay.Update(ref elapsed);
          if (remaining == 0)
          {
              currentStage++;
              StartStage(currentStage);
              overlay.Deactivate(1.75);
          }
          else
          {
              stageModel.Update(remaining, ref pad);
          }
          break;

        case State.GameOver:
          overlay.Update(ref elapsed);
					gameOverMenu.Update(pad);
          break;
      }

			// While a player is chosen, a lost storage device requests another load on every frame
			// until DeviceDisconnected clears.
			if (playerSelected && SaveData.Instance.DeviceDisconnected)
			{
				SaveData.Instance.LoadRequested = true;
			}
		}

    /// <summary>
    /// Renders the same state that Update used. Stage states draw stageModel first, then one
    /// deferred alpha-blended batch holds the HUD, boss bar, overlay and menu in that order, so
    /// later calls appear on top. The DrawContinue methods expect a batch that has already begun.
    /// </summary>
    public void Draw(SpriteBatch batch)
    {
      switch (currentState)
      {
        case State.PlayerSelect:
          titleDisplay.Draw(batch);
          startButtonDisplay.Draw(batch);
          break;
        case State.FirstLoad:
          titleDisplay.Draw(batch);
          startButtonDisplay.Draw(batch);
          break;
        case State.MainMenu:
					mainMenu.Draw(batch);
          titleDisplay.Draw(batch);
          break;
        case State.StageSelect:
					stageSelectMenu.Draw(batch);
          titleDisplay.Draw(batch);
          break;
        case State.Highscores:
          highscoreDisplay.Draw(batch);
          break;
				case State.Credits:
					creditsDisplay.Draw(batch);
          break;
        case State.ControlsSplash:
          controlsSplashDisplay.Draw(batch);
          break;
				case State.PurchaseSplash:
					purchaseSplashDisplay.Draw(batch);
          break;
        case State.StagePlay:
        case State.StageOver:
          stageModel.Draw(batch);
          batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
          stageHUD.DrawContinue(batch);
          overlay.DrawContinue(batch);
          batch.End();
          break;
        case State.StageBoss:
          stageModel.Draw(batch);
          batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
          stageHUD.DrawContinue(batch);
          bossLifeDisplay.DrawContinue(batch);
          overlay.DrawContinue(batch);
          batch.End();
          break;
        case State.StagePause:
          stageModel.Draw(batch);
          batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
          stageHUD.DrawContinue(batch);
          // Only a pause taken during a boss fight shows the boss life bar.
          if (pausedState == State.StageBoss && bossLifeDisplay != null)
            bossLifeDisplay.DrawContinue(batch);
          overlay.DrawContinue(batch);
					pauseMenu.DrawContinue(batch);
          batch.End();
          break;
        case State.StageTransition:
          stageModel.Draw(batch);
          batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
          stageHUD.DrawContinue(batch);
          overlay.DrawContinue(batch);
          batch.End();
          // Called after End, so this display gets a batch that is not inside a Begin/End pair.
          stageOverDisplay.Draw(batch);
          break;
        case State.GameOver:
          stageModel.Draw(batch);
          batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
          stageHUD.DrawContinue(batch);
          overlay.DrawContinue(batch);
					gameOverMenu.DrawContinue(batch);
          batch.End();
          break;
      }
    }

    /// <summary>
    /// StartStage reads only index 0 of these templates, for the tutorial; other stages come from
    /// LevelGenerator.
    /// </summary>
    public void LoadStages(params IActionTemplate[] stageActionTemplates)
    {
        this.stageActionTemplates = stageActionTemplates;
    }

    public void LoadBossStages(params IActionTemplate[][] bossActionTemplates)
    {
        this.bossActionTemplates = bossActionTemplates;
    }

    /// <summary>
    /// Starts the tutorial (stage 0) until SaveData records it as played, otherwise stage 1.
    /// </summary>
    public void StartStage()
    {
        if (!SaveData.Instance.TutorialPlayed) 
        { 
          StartStage(0); 
        }
        else
        { 
          StartStage(1);
        }
    }

    public void StartStage(int stageNum)
    {
        currentStage = stageNum;
      
        // Each stage begins at full charge; ModelAdapter.ChargePlayer keeps the value between 0
        // and 1.
        ModelSettings.Instance.PlayerCharge = 1;

        AAction demo;

        if (stageNum == 0)
        {
          demo = stageActionTemplates[stageNum].GetInstance();
        }
        else
        {
          demo = LevelGenerator.GenerateStageAction(stageNum);
        }
        
        // After InitStage the model is null and a fresh StageModel is built; otherwise the new
        // model is built from the previous one.
        if (stageModel == null) { stageModel = new StageModel(demo); }
        else { stageModel = new StageModel(demo, stageModel); }

        // The model adapter is replaced so that it refers to the new stage model.
        ModelSettings.Instance.ModelAdapter = new ModelAdapter(stageModel, this);
        stageModel.Activate();

        stageHUD = new StageHUD(stageNum);

        SoundManager.Instance.ClearCues();
        // Cycles through five stage tracks. Stage 1 maps to SoundID value 1, stage 5 to 5, and
        // stage 6 back to 1. For the tutorial, the C# remainder -1 % 5 is -1, so the value is 0.
        SoundManager.Instance.PlayBGM((SoundID)(1 + ((stageNum - 1) % 5)));

        currentState = State.StagePlay;

        var curGamer = Gamer.SignedInGamers[currentPlayer];

        if (curGamer != null)
        {
          if (stageNum == 0)
          {
            curGamer.Presence.PresenceMode = GamerPresenceMode.TutorialMode;
          }
          else
          {
            curGamer.Presence.PresenceMode = GamerPresenceMode.Stage;
            curGamer.Presence.PresenceValue = currentStage;
          }
        }
    }

    /// <summary>
    /// Rebuilds the HUD for the current stage, and builds a new boss bar for the same boss unit if
    /// one exists.
    /// </summary>
    public void InitHUD()
    {
      stageHUD = new StageHUD(currentStage);
      if (bossLifeDisplay != null) 
        bossLifeDisplay = new BossLifeDisplay(bossLifeDisplay.BossUnit);
    }

    /// <summary>
    /// Prepares a new run: clearing stageModel makes the next StartStage build a fresh model, and
    /// score and continues are reset.
    /// </summary>
    public void InitStage()
    {
      stageModel = null;
      ModelSettings.Instance.PlayerScore = 0;
      continueCount = maxContinues;
    }

    /// <summary>
    /// A new menu object is created on every call, so menu state does not carry over.
    /// </summary>
    public void ShowMainMenu()
    {
			currentState = State.MainMenu;
			mainMenu = Guide.IsTrialMode ? (GameMenu)(new TrialMainMenu()) : (GameMenu)(new MainMenu());
      SoundManager.Instance.PlayBGM(SoundID.MAIN_MENU);

      var curGamer = Gamer.SignedInGamers[currentPlayer];
      if (curGamer != null)
      {
				curGamer.Presence.PresenceMode = (GamerPresenceMode)46;
      }
    }

    public void StartStageSelect()
    {
			stageSelectMenu = new StageSelectMenu();
      currentState = State.StageSelect;
    }

    public void StartHighscores()
    {
      highscoreDisplay = new HighscoreDisplay();
      currentState = State.Highscores;
    }

		public void StartCredits()
		{
			creditsDisplay = new CreditsDisplay();
			currentState = State.Credits;
		}

    public void StartControlsSplash(int stageNum)
    {
      controlsSplashDisplay = new ControlsSplashDisplay(stageNum);
      currentState = State.ControlsSplash;
    }

		public void StartPurchaseSplash(bool exitToMenu)
		{
			purchaseSplashDisplay = new PurchaseSplashDisplay(exitToMenu);
			currentState = State.PurchaseSplash;
		}

		/// <summary>
		/// Each call returns a new adapter, but all of them act on this same GameState.
		/// </summary>
		public IGameStateAdapter GetAdapter()
    {
      return new GameStateAdapter(this);
    }

		public IGameControllerAdapter GetControllerAdapter()
		{
			return gameControllerAdapter;
		}

    /// <summary>
    /// Works only after a stage has started, because stageModel is dereferenced.
    /// </summary>
    public IStageAdapter GetStageAdapter()
    {
      return stageModel.GetAdapter();
    }

    private class ModelAdapter : IModelAdapter
    {
      private readonly StageModel stageModel;
      private readonly GameState gameState;
      
      public ModelAdapter(StageModel stageModel, GameState gameState)
      {
        this.stageModel = stageModel;
        this.gameState = gameState;
      }

      /// <summary>
      /// Reads the current player's pad through the singleton, without the dead zone that Update
      /// uses.
      /// </summary>
      public bool IsPlayerButtonDown(Microsoft.Xna.Framework.Input.Buttons button)
      {
        var pad = GamePad.GetState(Instance.currentPlayer);
       
        bool down = pad.IsButtonDown(button);
        if (down) return true;

        return down;
      }

      public void AddDisplayMessage(DisplayMessage drawable)
      {
        drawable.SetDrawData(SpriteManager.Instance.GraphicsDevice);
        stageModel.DisplayMessage = drawable;
      }

      /// <summary>
      /// Adds the amount and clamps the charge to 0..1; for example, 0.8 + 0.5 gives 1 and 0.2 -
      /// 0.5 gives 0.
      /// </summary>
      public void ChargePlayer(double chargeAmount)
      {
        ModelSettings.Instance.PlayerCharge += chargeAmount;
        if (ModelSettings.Instance.PlayerCharge > 1)
          ModelSettings.Instance.PlayerCharge = 1;
        else if (ModelSettings.Instance.PlayerCharge < 0)
          ModelSettings.Instance.PlayerCharge = 0;
      }
    }

    private class GameStateAdapter : IGameStateAdapter
    {
      private GameState state;

      public int Continues
      {
        get { return state.continueCount; }
      }

			public Microsoft.Xna.Framework.PlayerIndex CurrentPlayer
			{
				get { return state.currentPlayer; }
			}

      internal GameStateAdapter(GameState state)
      {
        this.state = state;
      }

			/// <summary>
			/// Fades the overlay out over 0.1 and returns to the state saved when the pause began.
			/// </summary>
			public void Resume()
			{
        state.overlay.Deactivate(0.1);
				state.currentState = state.pausedState;
			}

			public void Quit()
			{
        state.overlay.Deactivate(0.001);
				state.ShowMainMenu();
			}

			/// <summary>
			/// In the full game, raises the highest reached stage if needed and records the score
			/// with the gamer's tag and stage. The score is reset in both modes.
			/// </summary>
			public void SaveAndResetScore()
			{
        if (!Guide.IsTrialMode)
        {
          if (state.currentStage > SaveData.Instance.HighestStage)
            SaveData.Instance.HighestStage = state.currentStage;
          SaveData.Instance.AddScore(new ScoreData(
            ModelSettings.Instance.PlayerScore, state.gamer.Gamertag, state.currentStage));
        }

        ModelSettings.Instance.PlayerScore = 0;
			}

			/// <summary>
			/// Clears the score, respawns the player and spends one continue, then returns to the
			/// state saved at game over.
			/// </summary>
			public void Continue()
			{
        state.overlay.Deactivate();

        ModelSettings.Instance.PlayerScore = 0;

        state.stageModel.Player.ContinueSpawn();
        state.continueCount--;

        state.currentState = state.pausedState;
			}

      /// <summary>
      /// The boss is generated from the current stage number. Boss music uses the same five-step
      /// cycle offset by 5: stage 1 gives SoundID value 6, and stage 7 gives 7.
      /// </summary>
      public void StartBossSpawn(Redshift.assets.SpriteID sprite, double life, double score)
      {
        var bossUnit = LevelGenerator.GenerateStageBoss(state.currentStage);

        state.stageModel.GetAdapter().SpawnBoss(bossUnit);
        state.currentState = State.StageBoss;
        state.bossLifeDisplay = new BossLifeDisplay(bossUnit);
        SoundManager.Instance.PlayBGM((SoundID)(6 + ((state.currentStage - 1) % 5)));
      }
		}
  }
}
