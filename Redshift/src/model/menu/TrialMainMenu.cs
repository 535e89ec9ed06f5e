/*
 * Builds the trial-mode main menu as a fixed list of items, each of which hands control to a
 * GameState singleton method when selected. The constructor creates the items once, stores them in
 * the base class's menuItems array and asks the base to lay them out. Update passes gamepad input
 * to the base menu only while the game is still in trial mode. The item classes are private and
 * sealed, and differ only in their label and in the GameState call they make.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using ShmupEngineLib;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace Redshift.model.menu
{
    /// <summary>
    /// the trial version game menu.
    /// </summary>
    public sealed class TrialMainMenu : GameMenu
    {

        public TrialMainMenu()
            : base(new Vector2(ModelSettings.Instance.Scale * -120, ModelSettings.Instance.Scale * 10), "          TRIAL MODE")
        {
            // The order items are added here is their order in menuItems; nothing later rebuilds
            // or reorders this list.
            List<MenuItem> items = new List<MenuItem>();
            items.Add(new BeginnerStartMenuItem());
            items.Add(new VeteranStartMenuItem());
            items.Add(new ExpertStartMenuItem());
            items.Add(new HellStartMenuItem());
            items.Add(new CreditsMenuItem());
            items.Add(new ExitMenuItem(this));
            menuItems = items.ToArray();
            // Each item is built at Vector2.Zero, so positions only become meaningful once this
            // runs after menuItems is assigned.
            UpdateMenuItemPositions();
        }

        public override void Update(GamePadState gamePad)
        {
            // Once the game stops being a trial, this menu swaps itself for the full main menu.
            if (!Guide.IsTrialMode)
            {
                // In this branch base.Update is skipped, so no menu input is handled on the frame
                // the switch happens.
                GameState.Instance.ShowMainMenu();
            }
            else
            {
                base.Update(gamePad);
            }
        }

        /// <summary>
        /// The Beginner item is the only one that starts a stage directly: it calls InitStage first
        /// and then StartStage.
        /// </summary>
        private sealed class BeginnerStartMenuItem : MenuItem
        {
            public BeginnerStartMenuItem()
                : base(Vector2.Zero, "Beginner: Tutorial and Level 1")
            {
            }

            public override void SelectAction()
            {
                GameState.Instance.InitStage();
                // Stage 0 is the tutorial start.
                GameState.Instance.StartStage(0);
            }
        }

        /// <summary>
        /// Each difficulty item passes StartControlsSplash the level number its label shows, here
        /// 50; the Expert and Extreme items pass 100 and 350.
        /// </summary>
        private sealed class VeteranStartMenuItem : MenuItem
        {
            public VeteranStartMenuItem()
                : base(Vector2.Zero, "Veteran: Level 50")
            {
            }

            public override void SelectAction()
            {
                // The other difficulty levels go through the controls splash and not straight to a
                // stage.
                GameState.Instance.StartControlsSplash(50);
            }
        }

        private sealed class ExpertStartMenuItem : MenuItem
        {
            public ExpertStartMenuItem()
                : base(Vector2.Zero, "Expert: Level 100")
            {
            }

            public override void SelectAction()
            {
                GameState.Instance.StartControlsSplash(100);
            }
        }

        private sealed class HellStartMenuItem : MenuItem
        {
            public HellStartMenuItem()
                : base(Vector2.Zero, "Extreme: Level 350")
            {
            }

            public override void SelectAction()
            {
                GameState.Instance.StartControlsSplash(350);
            }
        }

        private sealed class CreditsMenuItem : MenuItem
        {
            public CreditsMenuItem()
                : base(Vector2.Zero, "Credits")
            {
            }

            public override void SelectAction()
            {
                GameState.Instance.StartCredits();
            }
        }

        /// <summary>
        /// Unlike the other items, this one takes the owning menu in its constructor and keeps it
        /// in a field.
        /// </summary>
        private sealed class ExitMenuItem : MenuItem
        {
            private TrialMainMenu trialMenu;

            public ExitMenuItem(TrialMainMenu trialMenu)
                : base(Vector2.Zero, "Quit trial")
            {
                this.trialMenu = trialMenu;
            }

            public override void SelectAction()
            {
                // Leaving the trial opens the purchase splash instead of exiting.
                GameState.Instance.StartPurchaseSplash(false);
            }
        }
    }
}
