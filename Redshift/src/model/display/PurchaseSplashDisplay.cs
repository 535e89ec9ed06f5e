/*
 * Runs the trial-mode purchase screen. It draws an 800×600 image, scaled and centred. A starts a
 * purchase and B leaves. When no guide overlay is showing, the purchase opens the marketplace for
 * a signed-in player who may buy, or the sign-in screen otherwise. Leaving returns to the main
 * menu or exits, depending on exitToMenu.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Redshift.model.menu;
using Microsoft.Xna.Framework.GamerServices;
using Redshift.assets;

namespace Redshift.model.display
{
    public class PurchaseSplashDisplay
    {
        private bool buying = false;
        private bool exiting = false;
        private bool exitToMenu;
        private Texture2D sprite;
        private readonly Vector2 basePosition;
        private readonly Rectangle sourceRect;

        public PurchaseSplashDisplay(bool exitToMenu)
        {
            this.exitToMenu = exitToMenu;
            // The exitToMenu choice also picks which splash image is shown.
            if (exitToMenu)
            {
                sprite = SpriteManager.Instance.PurchaseSplashStage;
            }
            else
            {
                sprite = SpriteManager.Instance.PurchaseSplash;
            }

            buying = false;
            exiting = false;
            // For example, a 1280-pixel-wide screen at scale 1 gives x = (1280 − 800) / 2 = 240.
            this.basePosition = new Vector2((ShmupEngineLib.ModelSettings.Instance.ScreenBounds.Width - 800 * ShmupEngineLib.ModelSettings.Instance.Scale) / 2,
                (ShmupEngineLib.ModelSettings.Instance.ScreenBounds.Height - 600 * ShmupEngineLib.ModelSettings.Instance.Scale) / 2);
            this.sourceRect = new Rectangle(0, 0, 800, 600);
        }

        public void Update(GamePadState gamePad)
        {
            // Once trial mode ends, this requests the main menu; the button checks below still run
            // in the same call.
            if (!Guide.IsTrialMode)
            {//we have instantly unlocked the game
                GameState.Instance.ShowMainMenu();
            }
            // A wins over B. While either button is held, the buying and exiting branches wait, so
            // they act on the first update after the button is released.
            if (gamePad.Buttons.A == ButtonState.Pressed)
            {
                buying = true;
                exiting = false;
            }
            else if (gamePad.Buttons.B == ButtonState.Pressed)
            {
                buying = false;
                exiting = true;
            }
            else if (buying)
            {
                // Nothing opens while another guide screen is visible; buying stays set and the
                // check repeats each update.
                if (!Guide.IsVisible)
                {
                    PlayerIndex player = GameState.Instance.GetAdapter().CurrentPlayer;
                    var playerGamer = Gamer.SignedInGamers[player];
                    if ((playerGamer != null)
                         && playerGamer.Privileges.AllowPurchaseContent)
                    {
                        // If the guide appears in the meantime, the method returns with buying
                        // still set, so the next update tries again.
                        try{ Guide.ShowMarketplace(player);}
                        catch (GuideAlreadyVisibleException){ return; }
                    }
                    else
                    {
                        // One sign-in pane, limited to online profiles.
                        try { Guide.ShowSignIn(1, true); }
                        catch (GuideAlreadyVisibleException){ return; }
                    }
                    // Both flags clear after a guide screen opens, so it is shown only once per
                    // press.
                    buying = false;
                    exiting = false;
                }
            }
            else if (exiting)
            {
                if (exitToMenu)
                {
                    GameState.Instance.ShowMainMenu();
                }
                else
                {
                    GameState.Instance.GetControllerAdapter().Exit();
                }
            }
        }

        public void Draw(SpriteBatch batch)
        {
            // This begins and ends its own batch, so it must not be called inside another
            // Begin/End pair.
            batch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            batch.Draw(sprite, basePosition, sourceRect, Color.White, 0, Vector2.Zero, ShmupEngineLib.ModelSettings.Instance.Scale, SpriteEffects.None, 0);
            batch.End();
        }
    }
}
