/*
 * A pause menu with three items: resume the game, switch between the wide and the small HUD, and
 * quit. The constructor shifts the centred layout left by 25 and up by 50 scaled units.
 */
using Microsoft.Xna.Framework;
using ShmupEngineLib;
using Redshift.assets;
using Microsoft.Xna.Framework.Input;
namespace Redshift.model.menu
{
	public sealed class PauseMenu : GameMenu
	{
		private sealed class ResumeMenuItem : MenuItem
		{
			public ResumeMenuItem()
				: base(Vector2.Zero, "Resume")
			{
			}

			public override void SelectAction()
			{
				GameState.Instance.GetAdapter().Resume();
			}
		}

		private sealed class ToggleSafeAreaMenuItem : MenuItem
		{
			public ToggleSafeAreaMenuItem()
				: base(Vector2.Zero, "Use wide HUD")
			{
				// The label is set from the saved setting so that it matches the current HUD
				// choice.
				SetTitle(SaveData.Instance.UseSafeArea);
			}

			private void SetTitle(bool useSafeArea)
			{
				if (useSafeArea)
				{
					ItemName = "Use wide HUD";
				}
				else
				{
					ItemName = "Use small HUD";
				}
			}

			public override void SelectAction()
			{
				// Flips and stores the setting, updates the label, and then rebuilds the HUD so
				// the change takes effect at once.
				bool useSafeArea = !SaveData.Instance.UseSafeArea;
				SaveData.Instance.UseSafeArea = useSafeArea;
				SetTitle(useSafeArea);
				GameState.Instance.InitHUD();
			}
		}

		private sealed class QuitMenuItem : MenuItem
		{
			public QuitMenuItem()
				: base(Vector2.Zero, "Quit")
			{
			}

			public override void SelectAction()
			{
				// The score is saved and reset before the quit call.
				GameState.Instance.GetAdapter().SaveAndResetScore();
				GameState.Instance.GetAdapter().Quit();
			}
		}

		public PauseMenu() :
			base(new Vector2(ModelSettings.Instance.Scale * -25, ModelSettings.Instance.Scale *
				-50), "Paused", new MenuItem[]{
				new ResumeMenuItem(),
				new ToggleSafeAreaMenuItem(),
				new QuitMenuItem(),
				})
		{
		}
	}
}
