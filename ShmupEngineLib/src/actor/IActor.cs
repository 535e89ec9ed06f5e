using System;
using ShmupEngineLib.pooling;
using Microsoft.Xna.Framework;
using ShmupEngineLib.action;

namespace ShmupEngineLib.actor
{
    /// <summary>
    ///  Interface to be satisfied by an actor instance
    /// </summary>
    public interface IActor : IDrawableObject
    {
        /// <summary>
        ///  Returns whether the actor should track children during collision checking
        /// </summary>
        bool TracksChildren { get; }

        /// <summary>
        ///  The position of the actor in world space.
        /// </summary>
        Vector2 Position { get; set; }

        /// <summary>
        ///  The velocity in pixels per second of the actor
        /// </summary>
        float Velocity { get; set; }

        /// <summary>
        ///  The direction in radians of the actor's velocity vector
        /// </summary>
        float Direction { get; set; }

        /// <summary>
        ///  Sets the actor's current action.
        /// </summary>
        AAction Action { set; }
    }
}
