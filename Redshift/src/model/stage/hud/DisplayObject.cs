/*
 * A static HUD sprite that draws one region of a spritesheet at a fixed position, rotation, color
 * and flip. It reports itself always alive, and its Update does nothing and returns 0. SetDrawData
 * must supply the spritesheet and source rectangle before Draw is called.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Redshift.assets;
using ShmupEngineLib;
using ShmupEngineLib.pooling;

namespace Redshift.model.stage.hud
{
    public class DisplayObject : IDrawableObject
    {
        private Vector2 pos;
        private float rota;
        private SpriteEffects spriteEffect;

        private Texture2D spritesheet;
        private Rectangle sourceRect;
        private Color color;

        private float scale;

        public bool IsAlive { get { return true; } set { } }

        public Color Color { get { return color; } set { color = value; } }
        public float Scale { get { return scale; } set { scale = value; } }
        public Rectangle SourceRect { get { return sourceRect; } set { sourceRect= value; } }

        public DisplayObject( Vector2 position, Color color )
            : this( position, color, 0.0f, SpriteEffects.None )
        {
        }

        public DisplayObject( Vector2 position, Color color, float rotation )
            : this( position, color, rotation, SpriteEffects.None )
        {
        }

        public DisplayObject( Vector2 position, Color color, float rotation, SpriteEffects spriteEffect )
        {
            pos = position;
            this.color = color;
            rota = rotation;
            this.spriteEffect = spriteEffect;

            // Every display object starts at the global model scale, and Scale can change it
            // afterwards.
            scale = ModelSettings.Instance.Scale;
        }

        public void SetDrawData( Texture2D spritesheet, Rectangle sourceRect )
        {
            this.spritesheet = spritesheet;
            this.sourceRect = sourceRect;
        }

        public virtual void Draw( SpriteBatch batch )
        {
            // Vector2.Zero as origin makes pos the top-left corner, and rotation turns about that
            // corner.
            batch.Draw( spritesheet, pos, sourceRect, color, rota, Vector2.Zero, scale, spriteEffect, 0.0f );
        }

        public virtual double Update( ref double elapsed ) { return 0; } // Doesn't update.
    }
}
