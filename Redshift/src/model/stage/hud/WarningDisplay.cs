/*
 * Shows the warning sprite in white, centred on the screen. On a 1280-wide screen with a 400-unit
 * scaled sprite, x = (1280 - 400) × 0.5 = 440.
 */
using Microsoft.Xna.Framework;
using Redshift.assets;
using ShmupEngineLib;

namespace Redshift.model.stage.hud
{
    public sealed class WarningDisplay : DisplayObject
    {
        public WarningDisplay()
            : base( new Vector2( 
                  ( ModelSettings.Instance.ScreenBounds.Width - SpriteManager.Instance.GetSpriteSize( SpriteID.WARNING ).Width * ModelSettings.Instance.Scale ) * 0.5f,
                    ( ModelSettings.Instance.ScreenBounds.Height - SpriteManager.Instance.GetSpriteSize( SpriteID.WARNING ).Height * ModelSettings.Instance.Scale ) * 0.5f ), 
                    Color.White )
        {
            SpriteManager.Instance.SetDrawData( SpriteID.WARNING, this );
        }
    }
}
