/*
 * Exposes game-state controls to callers: resume, quit, continue, score saving and boss spawning,
 * plus the continue count and the current player.
 */
using Microsoft.Xna.Framework;
using Redshift.assets;

#region Using Statements
#endregion
namespace Redshift.model {
public interface IGameStateAdapter {
	void Resume();

	void Quit();
	void Continue();

	int Continues {
		get;
	}

	PlayerIndex CurrentPlayer {
		get;
	}

	void SaveAndResetScore();

	void StartBossSpawn(SpriteID sprite, double life, double score);
}
}
