/*
 * Builds the level indicator at the bottom-left of the screen: a label sprite followed by one
 * sprite per decimal digit of the level number, all tinted a translucent white. The constructor
 * computes every position and scale once from the screen bounds and sprite sizes. Draw then
 * renders the prepared objects, label first.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework.Graphics;
using ShmupEngineLib.pooling;
using Redshift.assets;
using ShmupEngineLib;

namespace Redshift.model.stage.hud
{
  public sealed class LevelDisplay
  {
    private const float labelPadding = 20;
    private const float labelScale = 0.9F;
    private DisplayObject levelLabel;
    private DisplayObject[] levelDigits;

    /// <summary>
    /// Blends transparent toward white by 0.35, giving a mostly transparent white tint shared by
    /// the label and the digits.
    /// </summary>
    private readonly Microsoft.Xna.Framework.Color normalColor = Microsoft.Xna.Framework.Color.Lerp(
      Microsoft.Xna.Framework.Color.Transparent, Microsoft.Xna.Framework.Color.White, 0.35F);

    public LevelDisplay(int leftPadding, int bottomPadding, int levelID)
    {
      float scale = ModelSettings.Instance.Scale;
      // The label's bottom edge sits bottomPadding above the screen bottom, using its height
      // scaled by both the global scale and labelScale.
      var position = new Microsoft.Xna.Framework.Vector2(
        ModelSettings.Instance.ScreenBounds.Left + leftPadding,
        ModelSettings.Instance.ScreenBounds.Bottom - (bottomPadding
        + SpriteManager.Instance.GetSpriteSize(SpriteID.UI_LEVEL).Height * scale * labelScale));
      this.levelLabel = new DisplayObject(position, normalColor);
      SpriteManager.Instance.SetDrawData(SpriteID.UI_LEVEL, levelLabel);
      // Multiplies whatever scale the label has after SetDrawData.
      this.levelLabel.Scale *= labelScale;

      // Digits start after the label's source width plus labelPadding, scaled the same way as the
      // label.
      var digitPosition = new Microsoft.Xna.Framework.Vector2(position.X +
        (this.levelLabel.SourceRect.Width + labelPadding) * scale * labelScale, position.Y);

      // Digits are spaced 0.65 of a scaled digit width apart. Their scale makes a digit as tall as
      // the scaled label: for example, label height 40 and digit height 50 at scale 1 give 1 * 0.9
      // * 40 / 50 = 0.72.
      levelDigits = DigitDisplayArray(DigitArray(levelID), digitPosition,
        SpriteManager.Instance.GetSpriteSize(SpriteID.N_0).Width * 0.65F * scale,
        (scale * labelScale * SpriteManager.Instance.GetSpriteSize(SpriteID.UI_LEVEL).Height /
        SpriteManager.Instance.GetSpriteSize(SpriteID.N_0).Height));
    }

    /// <summary>
    /// Splits a number into decimal digits, most significant first: 205 yields [2, 0, 5], 0 yields
    /// [0], and a negative number yields an empty array.
    /// </summary>
    private int[] DigitArray(int number)
    {
      var digits = new LinkedList<int>();
      if (number == 0) digits.AddFirst(0);
      while (number > 0)
      {
        digits.AddFirst(number % 10);
        number = number / 10;
      }
      return digits.ToArray();
    }

    private DisplayObject[] DigitDisplayArray(int[] digits, Microsoft.Xna.Framework.Vector2 position, float xOffset, 
      float digitScale)
    {
      var dos = new DisplayObject[digits.Length];
      for (int d = 0; d < dos.Length; d++)
      {
        var digit = new DisplayObject(position, normalColor);
        digit.Scale = digitScale;
        // The digit value itself is passed as the sprite identifier.
        SpriteManager.Instance.SetDrawData(digits[d], digit);
        dos[d] = digit;
        position.X += xOffset;
      }

      return dos;
    }

    public void Draw(Microsoft.Xna.Framework.Graphics.SpriteBatch batch)
    {
      levelLabel.Draw(batch);
      foreach (var digit in levelDigits)
        digit.Draw(batch);
    }
  }
}
