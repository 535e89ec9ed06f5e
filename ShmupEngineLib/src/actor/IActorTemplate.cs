using ShmupEngineLib.pooling;
using Microsoft.Xna.Framework;

namespace ShmupEngineLib.actor
{
    /// <summary>
    ///  Interface to be satisfied by an ActorTemplate class
    /// </summary>
    public interface IActorTemplate<ActorType> where ActorType : IActor
    {
        /// <summary>
        ///  Sets the Pool instance used by the template, who owns instances of the actor the template creates
        /// </summary>
        IGameObjectPool<ActorType> Pool { set; }

        /// <summary>
        ///  Creates an Actor instance
        /// </summary>
        ActorType GetInstance();
    }
}
