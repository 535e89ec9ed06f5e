using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using ShmupEngineLib;

namespace Redshift.model.menu
{
    /// <summary>
    /// A type of GameMenu; this menu is the main menu of the game with its options:
    /// play, tutorial, highscores, credits, and exit.
    /// </summary>
    public sealed class MainMenu : GameMenu
    {
        /// <summary>
        /// an enum detailing the state of the main menu: are we playing for the first time, 
        /// is it the first time this session, or are we continuing where we left off?
        /// </summary>
        private enum MainMenuState
        {
            FirstPlay, Normal, Load
        }

        /// <summary>
        /// the state of the main menu
        /// </summary>
        private MainMenuState lastState = MainMenuState.Load;

        /// <summary>
        /// Constructs a new Main game menu; the items
        /// will initially be constructed based on the save state, which remembers if the player
        /// has played their first game, etc.
        /// </summary>
        public MainMenu()
            : base(new Vector2(ModelSettings.Instance.Scale * -60, ModelSettings.Instance.Scale * 10), " ")
        {
            UpdateMenuState();
        }

        /// <summary>
        /// Reevaluates the state of this main menu and updates the items accordingly.
        /// For instance, if the player has played the tutorial, we show the tutorial
        /// option and enable the highscores, otherwise we leave them out.
        /// </summary>
        private void UpdateMenuState()
        {
            // determine the correct menu state
            MainMenuState state = MainMenuState.Normal;
            if (!SaveData.Instance.TutorialPlayed)
            {
                state = MainMenuState.FirstPlay;
            }
            // Items are rebuilt only when the state changes, so the ones built each frame are not
            // thrown away.
            if (state != lastState)
            {
                List<MenuItem> items = new List<MenuItem>();
                items.Add(new StartMenuItem());
                if (state == MainMenuState.Normal)
                {
                    items.Add(new TutorialMenuItem());
                }
                HighscoresMenuItem hscoreItem = new HighscoresMenuItem();
                if (state == MainMenuState.Normal)
                {
                    // Highscores are still listed on first play, just greyed out.
                    hscoreItem.Enabled = true;
                }
                else
                {
                    hscoreItem.Enabled = false;
                }
                items.Add(hscoreItem);
                items.Add(new CreditsMenuItem());
                items.Add(new ExitMenuItem());
                menuItems = items.ToArray();
                UpdateMenuItemPositions();
                // Clamp the selection, because the FirstPlay list is one item shorter.
                if (selectedItem >= menuItems.Length)
                {
                    selectedItem = menuItems.Length - 1;
                }
                lastState = state;
            }
        }

        public override void Update(GamePadState gamePad)
        {
            base.Update(gamePad);
            // Runs after base.Update so a finished tutorial shows the new items on the next frame.
            UpdateMenuState();
        }

        private sealed class StartMenuItem : MenuItem
        {
            public StartMenuItem()
                : base(Vector2.Zero, "Play") { }
            public override void SelectAction()
            {
                if (SaveData.Instance.TutorialPlayed)
                {
                    // Stage select is only offered once the tutorial has been played; the first
                    // play starts the default stage.
                    GameState.Instance.StartStageSelect();
                } else
                {
                    GameState.Instance.InitStage();
                    GameState.Instance.StartStage();
                }
            }
        }

        private sealed class TutorialMenuItem : MenuItem
        {
            public TutorialMenuItem()
                : base(Vector2.Zero, "Tutorial") { }
            public override void SelectAction()
            {
                GameState.Instance.InitStage();
                GameState.Instance.StartStage(0);
            }
        }

        private sealed class HighscoresMenuItem : MenuItem
        {
            public HighscoresMenuItem()
                : base(Vector2.Zero, "Highscores") { }
            public override void SelectAction()
            {
                GameState.Instance.StartHighscores();
            }
        }

        private sealed class CreditsMenuItem : MenuItem
        {
            public CreditsMenuItem()
                : base(Vector2.Zero, "Credits") { }
            public override void SelectAction()
            {
                GameState.Instance.StartCredits();
            }
        }

        private sealed class ExitMenuItem : MenuItem
        {
            public ExitMenuItem()
                : base(Vector2.Zero, "Exit") { }
            public override void SelectAction()
            {
                GameState.Instance.GetControllerAdapter().Exit();
            }
        }
    }
}
