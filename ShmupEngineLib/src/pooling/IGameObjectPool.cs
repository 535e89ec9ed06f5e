using System;
using System.Linq;

namespace ShmupEngineLib.pooling
{
    /// <summary>
    ///  Provides a pool of game objects & methods to manage them
    /// </summary>
    public interface IGameObjectPool<GameObjectType>
        where GameObjectType : IGameObject
    {
        /// <summary>
        ///  Gets an object that is not currently being utilized & reinitializes it into a default state
        /// </summary>
        /// <returns>Object from the pool</returns>
        GameObjectType GetUnused();

        /// <summary>
        ///  Updates all objects in the pool
        /// </summary>
        /// <param name="elapsed">Delta since the last update</param>
        void Update(double elapsed);
    }
}
