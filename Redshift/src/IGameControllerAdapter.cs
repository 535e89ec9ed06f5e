/*
 * Declares the two calls that let callers check whether the game is active and exit it.
 */
using Microsoft.Xna.Framework;

namespace Redshift {
public interface IGameControllerAdapter {
	bool IsActive();
	void Exit();
}
}
