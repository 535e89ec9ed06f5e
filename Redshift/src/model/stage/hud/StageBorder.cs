/*
 * Builds two translucent vertical bars that frame the play area and draws them left then right. It
 * chooses the wider HD bar sprite on screens wider than 4:3.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Redshift.actor;
using Redshift.assets;
using ShmupEngineLib;
using ShmupEngineLib.pooling;

namespace Redshift.model.stage.hud
{
    public sealed class StageBorder
    {
        private DisplayObject leftBorder;
        private DisplayObject rightBorder;

        /// <summary>
        /// 80% of the way from transparent to white.
        /// </summary>
        private readonly Color borderColor = Color.Lerp( Color.Transparent, Color.White, 0.8f );

        public StageBorder()
        {
            float scale = ModelSettings.Instance.Scale;
            float borderWidth = SpriteManager.Instance.GetSpriteSize( SpriteID.UI_BAR_SD ).Width * scale;
            SpriteID borderID = SpriteID.UI_BAR_SD;

            var ratio = (float) ModelSettings.Instance.ScreenBounds.Width /
                (float) ModelSettings.Instance.ScreenBounds.Height;

            // 1024×768 gives 1.333 and keeps the SD bar. 1280×720 gives 1.78 and switches to HD,
            // whose width then replaces borderWidth.
            if ( ratio > 1.34 )
            {
                borderID = SpriteID.UI_BAR_HD;
                borderWidth = SpriteManager.Instance.GetSpriteSize( SpriteID.UI_BAR_HD ).Width * scale;
            }

            // The left bar's right edge sits 15 units inside the stage's left bound. The right bar
            // starts 15 units inside the right bound and is flipped to mirror the left.
            leftBorder = new DisplayObject( new Vector2( ModelSettings.Instance.StageBounds.Left + 15 - borderWidth, 
                0 ), borderColor, 0 );
            rightBorder = new DisplayObject( new Vector2( ModelSettings.Instance.StageBounds.Right - 15,
                0 ), borderColor, 0, SpriteEffects.FlipHorizontally );

            // Both bars share the chosen sprite, whose width was used for placement above.
            SpriteManager.Instance.SetDrawData( borderID, leftBorder );
            SpriteManager.Instance.SetDrawData( borderID, rightBorder );
        }

        public void Draw( SpriteBatch batch )
        {
            leftBorder.Draw( batch );
            rightBorder.Draw( batch );
        }
    }
}
