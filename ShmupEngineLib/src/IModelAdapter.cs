using Microsoft.Xna.Framework.Input;
using ShmupEngineLib.display;

namespace ShmupEngineLib
{
    /// <summary>
    ///  Interface to be satisfied by a model implementation
    /// </summary>
    public interface IModelAdapter
    {
        /// <summary>
        ///  Checks the Player(s)' input state
        /// </summary>
        /// <param name="button">The button to check</param>
        /// <returns>Whether the button is pressed</returns>
        bool IsPlayerButtonDown(Buttons button);

        /// <summary>
        /// Queues a message for the display.
        /// </summary>
        void AddDisplayMessage(DisplayMessage displayMessage);
        /// <summary>
        /// Applies the given charge amount to the player.
        /// </summary>
        void ChargePlayer(double chargeAmount);
    }
}
