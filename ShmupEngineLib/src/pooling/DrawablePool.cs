using Microsoft.Xna.Framework.Graphics;

namespace ShmupEngineLib.pooling
{
    /// <summary>
    /// A pool of drawable objects.
    /// </summary>
    public class DrawablePool<DrawableType> : GameObjectPool<DrawableType>, IDrawablePool<DrawableType> where DrawableType : IDrawableObject, new()
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="size">The number of objects in this pool.</param>
        public DrawablePool(int size) : base(size) { }

        /// <summary>
        /// Draws all drawable object in this pool.
        /// </summary>
        public virtual void Draw(SpriteBatch batch)
        {
            // Only the live prefix of the array is drawn.
            for (var i = 0; i < numLive; i++)
            {
                liveList[i].Draw(batch);
            }
        }
    }
}
