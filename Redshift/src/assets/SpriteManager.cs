/*
 * Loads sprite layout data from plain text into tables indexed by the integer value of SpriteID,
 * and hands a shared sprite sheet plus one source rectangle to drawables, or a set of hit circles
 * to destructibles. LoadSpriteBounds fills the rectangle table and LoadHitCircles fills the circle
 * table, each by walking whitespace-split words with a counter that cycles through a fixed record
 * length. The rectangle table must be loaded, and the sprite sheet given, before either
 * SetDrawData overload or GetSpriteSize is used; SetHitCircles needs LoadHitCircles to have run
 * first. The splash textures are only stored and returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Redshift.actor;
using ShmupEngineLib;
using ShmupEngineLib.actor;
using ShmupEngineLib.pooling;

namespace Redshift.assets
{
    /// <summary>
    /// Singleton that holds the sprite sheet, per-sprite source rectangles and hit circles, all
    /// indexed by the integer value of SpriteID.
    /// </summary>
    public sealed class SpriteManager
    {
        /// <summary>
        /// One texture holds every sprite; a sprite is drawn by pairing it with that sprite's
        /// rectangle from sourceRects.
        /// </summary>
        private Texture2D spriteSheet;
        private Texture2D controlsSplash;
        private Texture2D purchaseSplash;
        private Texture2D purchaseSplashStage;

        /// <summary>
        /// Null until LoadSpriteBounds runs; afterwards it has exactly NumIDs entries.
        /// </summary>
        private Rectangle[] sourceRects;
        /// <summary>
        /// Jagged table with one array per SpriteID, so a sprite can have any number of circles.
        /// </summary>
        private HitCircle[][] hitCircles;

        /// <summary>
        /// Only stored and returned here; nothing in this class reads it.
        /// </summary>
        private GraphicsDevice graphicsDevice;

        public static SpriteManager Instance { get { return Nested.instance; } }

        public Texture2D ControlsSplash { get { return controlsSplash; } }
        public Texture2D PurchaseSplash { get { return purchaseSplash; } }
        public Texture2D PurchaseSplashStage { get { return purchaseSplashStage; } }

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDevice; }
            set { graphicsDevice = value; }
        }

        private SpriteManager()
        {

        }

        /// <summary>
        /// The input is whitespace-separated records of six words: name, an ignored word, x, y,
        /// width and height. Every SpriteID name must appear, or the dictionary lookup below
        /// throws.
        /// </summary>
        public void LoadSpriteBounds( string boundsInfo )
        {
            var namedBounds = new Dictionary<string, Rectangle>();
            var charSeparators = new[] { ' ', '\n' };
            string[] substring = boundsInfo.Split( charSeparators );
            // Position within the current record, from 0 to 5. Position 1 has no case, so that
            // word is read but never used.
            int word = 0;
            string name = "";
            // Each value is overwritten by its own record. For example, the words "N_0 a 4 8 16
            // 24" give N_0 the rectangle at (4, 8) with width 16 and height 24.
            int x = 0, y = 0, w = 0, h = 0;
            // Every split piece counts as one word, so two separators in a row yield an empty
            // piece that takes a slot; the input must use single separators.
            for ( int i = 0; i < substring.Length; i++ )
            {
                switch ( word )
                {
                case 0: name = substring[i]; break;
                case 2: x = int.Parse( substring[i], CultureInfo.InvariantCulture ); break;
                case 3: y = int.Parse( substring[i], CultureInfo.InvariantCulture ); break;
                case 4: w = int.Parse( substring[i], CultureInfo.InvariantCulture ); break;
                case 5: h = int.Parse( substring[i], CultureInfo.InvariantCulture ); break;
                }
                ++word;
                // A repeated name makes Add throw. A trailing partial record is dropped.
                if ( word > 5 )
                {
                    word = 0;
                    namedBounds.Add( name, new Rectangle( x, y, w, h ) );
                }
            }

            // The table covers every SpriteID below NumIDs.
            int enumLength = (int)SpriteID.NumIDs;

            sourceRects = new Rectangle[enumLength];
            for ( int i = 0; i < enumLength; i++ )
            {
                SpriteID spriteID = (SpriteID)i;
                // ToString gives the enum member's name, and the dictionary lookup matches it
                // case-sensitively against the first word of a record.
                sourceRects[i] = namedBounds[spriteID.ToString()];
            }

        }

        /// <summary>
        /// Records are five words: name, an ignored word, x, y and radius. One sprite may list
        /// several circles, which are kept in input order.
        /// </summary>
        public void LoadHitCircles( string hitCircleInfo )
        {
            // Each sprite name collects its circles in a linked list until all input is read.
            Dictionary<string, LinkedList<HitCircle>> namedHitCircles = new Dictionary<string, LinkedList<HitCircle>>();
            var charSeparators = new[] { ' ', '\n' };
            string[] substring = hitCircleInfo.Split( charSeparators );
            int wordNum = 0;
            string name = "";
            float x = 0, y = 0;
            double r = 0;
            for ( int i = 0; i < substring.Length; i++ )
            {
                switch ( wordNum )
                {
                case 0: name = substring[i]; break;
                case 2: x = float.Parse( substring[i], CultureInfo.InvariantCulture ); break;
                case 3: y = float.Parse( substring[i], CultureInfo.InvariantCulture ); break;
                case 4: r = double.Parse( substring[i], CultureInfo.InvariantCulture ); break;
                }
                ++wordNum;
                // After the fifth word (position 4), the record is complete and is stored under
                // its name.
                if ( wordNum > 4 )
                {
                    wordNum = 0;
                    if ( !namedHitCircles.ContainsKey(name) )
                    {
                        namedHitCircles.Add( name, new LinkedList<HitCircle>() );
                    }
                    namedHitCircles[name].AddLast( new HitCircle( x, y, r ) );
                }
            }

            int enumLength = (int)SpriteID.NumIDs;
            // Entries for sprites without circles are left null.
            hitCircles = new HitCircle[enumLength][];
            for ( int i = 0; i < enumLength; i++ )
            {
                name = ((SpriteID)i).ToString();
                // Sprites without circles keep a null entry in the table.
                if ( namedHitCircles.ContainsKey( name ) )
                {
                    // ToArray copies the circles into a fixed array in input order.
                    hitCircles[i] = namedHitCircles[name].ToArray();
                }
            }
        }

        /// <summary>
        /// A linear search over enum names. An unknown name throws InvalidCastException.
        /// </summary>
        public SpriteID StringToSpriteID( string spriteIDString )
        {
            int enumLength = (int)SpriteID.NumIDs;
            for ( int i = 0; i < enumLength; ++i )
            {
                // Case-sensitive comparison, so the string must match the enum name exactly.
                if ( spriteIDString == ((SpriteID)i).ToString() )
                {
                    return (SpriteID)i;
                }
            }
            throw new InvalidCastException();
        }

        public void LoadSpriteSheet( Texture2D spriteSheet )
        {
            this.spriteSheet = spriteSheet;
        }

        public void LoadControlsSplash( Texture2D controlsSplash )
        {
            this.controlsSplash = controlsSplash;
        }

        public void LoadPurchaseSplash( Texture2D purchaseSplash )
        {
            this.purchaseSplash = purchaseSplash;
        }

        public void LoadPurchaseSplashStage( Texture2D purchaseSplashStage )
        {
            this.purchaseSplashStage = purchaseSplashStage;
        }

        public Texture2D GetSpriteSheet()
        {
            return spriteSheet;
        }

        public Rectangle GetSpriteSize( SpriteID spriteID )
        {
            // Returns the whole source rectangle, including its position on the sheet, not only
            // its width and height.
            return sourceRects[(int)spriteID];
        }

        /* Sets the Sprite bounds within the sprite sheet.
         */

        public void SetDrawData( int number, IDrawableObject drawable )
        {
            // Maps a digit to its N_ sprite through an explicit switch, so it does not depend on
            // how the enum members are numbered. For example, 7 selects N_7; anything outside 0 to
            // 9 throws NotSupportedException.
            SpriteID spriteID = SpriteID.N_0;
            switch ( number )
            {
            case 0: spriteID = SpriteID.N_0; break;
            case 1: spriteID = SpriteID.N_1; break;
            case 2: spriteID = SpriteID.N_2; break;
            case 3: spriteID = SpriteID.N_3; break;
            case 4: spriteID = SpriteID.N_4; break;
            case 5: spriteID = SpriteID.N_5; break;
            case 6: spriteID = SpriteID.N_6; break;
            case 7: spriteID = SpriteID.N_7; break;
            case 8: spriteID = SpriteID.N_8; break;
            case 9: spriteID = SpriteID.N_9; break;
            default: throw new NotSupportedException();
            };
            // Uses whatever sheet LoadSpriteSheet last stored, so that call must come first.
            drawable.SetDrawData( spriteSheet, sourceRects[(int)spriteID] );
        }

        public void SetDrawData( SpriteID spriteID, IDrawableObject drawable )
        {
            // The cast indexes sourceRects directly, so the table must already be filled by
            // LoadSpriteBounds.
            drawable.SetDrawData( spriteSheet, sourceRects[(int)spriteID] );
        }

        public void SetHitCircles( SpriteID spriteID, Destructible destructible )
        {
            // Passes the table entry through as is, which is null for a sprite that had no circle
            // records.
            destructible.SetHitCircles( hitCircles[(int)spriteID] );
        }

        /// <summary>
        /// The nested holder class is initialized lazily on first access to Instance.
        /// </summary>
        private sealed class Nested
        {
            /// <summary>
            /// Every caller of Instance shares this one object, so whatever the Load methods store
            /// is visible everywhere.
            /// </summary>
            internal static readonly SpriteManager instance = new SpriteManager();
        }
    }
}
