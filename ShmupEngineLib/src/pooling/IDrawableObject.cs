/*
 * Extends pooled game objects with a sprite-sheet region, a tint, a scale and drawing through a
 * SpriteBatch.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace ShmupEngineLib.pooling
{
    public interface IDrawableObject : IGameObject
    {
        void SetDrawData(Texture2D spritesheet, Rectangle sourceRect);
        Color Color { set; }
        float Scale { set; }
        void Draw(SpriteBatch batch);
    }
}
