using Microsoft.Xna.Framework.Graphics;

namespace ShmupEngineLib.pooling
{
    /// <summary>
    ///  Provides a pool of drawable actors & methods to manage them
    /// </summary>
    public interface IDrawablePool<DrawableType> : IGameObjectPool<DrawableType> where DrawableType : IDrawableObject, new()
    {
        /// <summary>
        /// Draws the objects held by the pool with the given sprite batch.
        /// </summary>
        void Draw(SpriteBatch batch);
    }
}
