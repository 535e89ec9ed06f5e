/*
 * The game-over menu with Continue and Quit items. Each Update relabels Continue with the
 * remaining count. With no continues left, it disables Continue and forces the selection onto
 * Quit. Both items act through the GameState adapter.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ShmupEngineLib;
using Redshift.assets;
using Redshift.model;
using Redshift.model.stage;

namespace Redshift.model.menu
{
    public sealed class GameOverMenu : GameMenu
    {
        public GameOverMenu()
            : base(new Vector2(ModelSettings.Instance.Scale * -10, ModelSettings.Instance.Scale * -50), "Game Over",
                        new ContinueMenuItem(),
                new QuitMenuItem())
        {
        }

        public override void Update(GamePadState gamePad)
        {
            base.Update(gamePad);
            // Relabelled after the base update on every frame, so the count always matches the
            // adapter.
            this.menuItems[0].ItemName = "Continue (" + GameState.Instance.GetAdapter().Continues + ")";

            // quit is initially selected if no continues left

            if (GameState.Instance.GetAdapter().Continues == 0)
            {
                this.menuItems[0].Enabled = false;
                this.menuItems[0].Selected = false;
                this.menuItems[1].Selected = true;

                // This is reapplied every frame while continues are zero, so the selection cannot
                // stay on Continue.
                this.selectedItem = 1;
            }
            else
            {
                this.menuItems[0].Enabled = true;
            }
        }

        private sealed class ContinueMenuItem : MenuItem
        {
            public ContinueMenuItem()
                : base(Vector2.Zero,
                       "Continue")
            {
            }

            public override void SelectAction()
            {
                GameState.Instance.GetAdapter().Continue();
            }
        }

        private sealed class QuitMenuItem : MenuItem
        {
            public QuitMenuItem()
                : base(Vector2.Zero,
                    "Quit")
            {
            }
            public override void SelectAction()
            {
                // The score is saved and reset before the quit request is made.
                GameState.Instance.GetAdapter().SaveAndResetScore();
                GameState.Instance.GetAdapter().Quit();
            }
        }
    }
}
