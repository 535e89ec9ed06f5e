/*
 * Pool of Redshifter objects that keeps one blur level shared by all its members and draws a
 * redshift trail at that level. Update moves the level by one step per call: up while elapsed is
 * below the standard interval, down otherwise, kept between 0 and Redshifter.maxBlurLevel. Draw
 * combines the normal pass and the trail pass. DrawBase and DrawRedshift split those passes so a
 * caller can layer them separately.
 */
using ShmupEngineLib.pooling;
using ShmupEngineLib;
using Microsoft.Xna.Framework.Graphics;

namespace Redshift.actor
{
    public class RedshifterPool<RedshifterType> : DrawablePool<RedshifterType> where RedshifterType : Redshifter, new()
    {
        private int blurLevel;

        public RedshifterPool(int size) : base(size) { }

        public override RedshifterType GetUnused()
        {
            RedshifterType redshifter = base.GetUnused();
            // Recycled objects would otherwise carry their old trail, so the blur is reset before
            // reuse.
            redshifter.ResetRedshiftBlur();
            return redshifter;
        }

        public override void Update(double elapsed)
        {
            // The level changes one step per update. Three short frames in a row raise it from 0
            // to 3 if the cap allows, and one frame at or above the interval then drops it to 2.
            if (elapsed < ModelSettings.Instance.StandardInterval && blurLevel < Redshifter.maxBlurLevel)
            {
                blurLevel++;
            }
            else if (elapsed >= ModelSettings.Instance.StandardInterval && blurLevel > 0)
            {
                blurLevel--;
            }
            base.Update(elapsed);
        }

        public override void Draw(SpriteBatch batch)
        {
            if (blurLevel > 0)
            {
                // Each object's trail is drawn right after the object itself, in live-list order.
                for (int i = 0; i < numLive; i++)
                {
                    liveList[i].Draw(batch);
                    liveList[i].DrawRedshift(batch, blurLevel);
                }
            }
            else
            {
                base.Draw(batch);
            }
        }

        public void DrawBase(SpriteBatch batch)
        {
            base.Draw(batch);
        }

        public void DrawRedshift(SpriteBatch batch)
        {
            if (blurLevel > 0)
            {
                for (int i = 0; i < numLive; i++)
                {
                    liveList[i].DrawRedshift(batch, blurLevel);
                }
            }
        }
    }
}
