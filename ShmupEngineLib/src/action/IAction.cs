using System;
using ShmupEngineLib.actor;
using ShmupEngineLib.pooling;

namespace ShmupEngineLib.action
{
    /// <summary>
    ///  Interface to be satisfied by an action instance.
    /// </summary>
    public interface IAction : IGameObject
    {
        /// <summary>
        ///  Sets the parent actor of the Action
        /// </summary>
        IActor Host { set; }

        /// <summary>
        ///  Activates the action for the given iteration index.
        /// </summary>
        void Activate(int i);
    }
}
