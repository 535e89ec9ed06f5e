namespace ShmupEngineLib.pooling
{
    /// <summary>
    ///  Interface to be implemented by an object that can be managed in a pool
    /// </summary>
    public interface IGameObject
    {
        /// <summary>
        ///  Whether the object is in use
        /// </summary>
        bool IsAlive { get; set; }

        /// <summary>
        ///  Updates the object by a delta, receiving excess time in the call to update.
        /// </summary>
        /// <param name="elapsed">Amount of game time travelled between frames.</param>
        /// <returns>Excess time.</returns>
        double Update(ref double elapsed);
    }
}
