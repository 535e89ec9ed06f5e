namespace Redshift.model {

    using System;
    using System.Collections.Generic;
    using System.Text;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;

    using ShmupEngineLib;

    using SaveDataLib;

    /// <summary>
    /// Singleton holding the high-score table and options, serialized to a storage container
    /// through SaveObjectManager.
    /// </summary>
    public sealed class SaveData : SaveObject {

        // Static sizes used during reading and writing.
        private const int boolSize = 1, intSize = 4, longSize = 8, doubleSize = 8, floatSize = 4;

        // The name to use for storage containers containing data for the game
        private const string containerName = "Redshift Save Data";

        // Numbers of highscores
        private const int highScoreCount = 15;

        #region Fields

        #region Save

        // Manages container serialization and state. This object actually contains the save data below,
        // which is passed by reference for the purpose of actually writing it to the disk.
        private SaveObjectManager saveManager;

        // Indicates whether or not storage device selection failed
        private bool storageDeviceSelectFailed;

        // Indicates whether or not the storage device was disconnected
        private bool deviceDisconnected;

        // Contains the actual serialized information
        private ScoreData[] highScores;

        private bool tutorialPlayed;

        private bool useSafeArea;

        #endregion

        #region Runtime

        // Whether or not the storage device needs re-settting (ie because the user canceled it and we force them to choose
        // another or suffer the loss of the save)
        private bool storageDeviceInvalidated;

        // Temporarily holds score data until contacting live
        private static ScoreData newScore;

        #endregion

        #endregion

        #region Properties

        public static SaveData Instance { get { return Nested.instance; } }

        public bool StorageDeviceSelectFailed { get { return storageDeviceSelectFailed; } }

        public bool DeviceDisconnected { get { return deviceDisconnected; } }

        #region Serialized

        public ScoreData[] HighScores { get { return highScores; } }

        public bool TutorialPlayed {
            get {
                return tutorialPlayed;
            }
            set {
                tutorialPlayed = value;
                // Any setter that sets SaveRequested queues a write; the save manager picks it up
                // in Update.
                SaveRequested = true;
            }
        }

        public bool UseSafeArea {
            get {
                return useSafeArea;
            }
            set {
                useSafeArea = value;
                UpdateSafeArea();
                SaveRequested = true;
            }
        }

        private void UpdateSafeArea() {

            Rectangle screen = ModelSettings.Instance.ScreenBounds;
            
            if(useSafeArea) {

                // Safe area trims 10% from each edge; the non-safe layout below still trims 6%.
                int horzPadding = (int)Math.Floor(screen.Width * 0.1f);
                int vertPadding = (int)Math.Floor(screen.Height * 0.1f);
                Rectangle safeArea = new Rectangle(horzPadding, vertPadding, screen.Width - horzPadding * 2, screen.Height - vertPadding * 2);

                ModelSettings.Instance.SafeAreaBounds = safeArea;

            } else {

                int horzPadding = (int)Math.Floor(screen.Width * 0.06f);
                int vertPadding = (int)Math.Floor(screen.Height * 0.06f);
                Rectangle safeArea = new Rectangle(horzPadding, vertPadding, screen.Width - horzPadding * 2, screen.Height - vertPadding * 2);

                ModelSettings.Instance.SafeAreaBounds = safeArea;

            }
            
        }

        public int HighestStage {
            get {
                return highestStage;
            }
            set {
                highestStage = value;
                SaveRequested = true;
            }
        }

        public int LastSelectedStage {
            get {
                return lastSelectedStage;
            }
            set {
                // Clamped to 1..999 so menus never see a stage below 1.
                lastSelectedStage = Math.Min(999, Math.Max(1, value));
                SaveRequested = true;
            }
        }

        #endregion

        public bool StorageDeviceInvalidated {
            set {
                storageDeviceInvalidated = value;
            }
        }

        #endregion
        
        #region Private Data

        private int highestStage = 300, lastSelectedStage = 1;

        #endregion

        // Private constructor for singleton
        private SaveData() : base("savedata") {

            // Whether or not to use the safe area gets set as a default solely based on screen proportions
            useSafeArea = ((double)(ModelSettings.Instance.ScreenBounds.Width) / (double)(ModelSettings.Instance.ScreenBounds.Height)) < 1.7;
            // Must run before anything reads SafeAreaBounds, since HUD layout uses it in its
            // constructors.
            UpdateSafeArea(); // Sets paddings based on save setting

            // Since there is no way to technically know if the player's exited to the save menu,
            // or if they did and then changed the profile in the accesor, always use this accessor
            PlayerIndex player = GameState.Instance.GetAdapter().CurrentPlayer;

            // The manager is keyed to the current player, so the container follows whichever
            // profile is active.
            saveManager = new SaveObjectManager(containerName, player);
            saveManager.AddSaveObject(this);

            // Fills the highscores table with blanks
            highScores = new ScoreData[highScoreCount];
            for(int i = 0; i < highScoreCount; ++i) {
                // Default table: 60000, 50000 … 20000, then 10000 for every remaining slot, with
                // stages 5 down to 1.
                highScores[i] = new ScoreData(10000 * Math.Max(1, 6 - i), "Redshifter", Math.Max(1, 6 - i));
            }

        }

        // Convenience method
        private void ResetDeviceSelection() {

            // Alias, as above
            PlayerIndex player = GameState.Instance.GetAdapter().CurrentPlayer;

            saveManager = new SaveObjectManager(containerName, player);
            saveManager.AddSaveObject(this);

        }

        /// <summary>
        /// Keyboard input callback; a cancelled prompt returns null, so the default name on
        /// newScore is kept.
        /// </summary>
        private static void AsyncAddScore(IAsyncResult result) {

            string name = Guide.EndShowKeyboardInput(result);

            if(name != null) {
                newScore.Name = name;
            }

            Instance.AddScore(newScore);

        }

        /// <summary>
        /// Insertion by ripple: a higher score takes the slot and pushes the displaced entry down;
        /// the last one falls off. Ties do not displace, so earlier entries win.
        /// </summary>
        public void AddScore(ScoreData score) {

            ScoreData bufferScore = score;
            ScoreData bufferTemp;

            for(int i = 0; i < highScoreCount; ++i) {
                if(bufferScore.Score > highScores[i].Score) {
                    bufferTemp = highScores[i];
                    highScores[i] = bufferScore;
                    bufferScore = bufferTemp;
                }
            }

            SaveRequested = true;

        }

        /// <summary>
        /// Layout must mirror ByteArray exactly: two bools, two ints, then per score a long, byte
        /// length, UTF-16 name, int stage.
        /// </summary>
        public override void InitFromByteArray(byte[] byteArray) {
            
            // Initializes save data from a byte array, most likely that contained in an object on the disk

            // Values to revert to
            bool oldTutorialPlayed = tutorialPlayed, oldUseSafeArea = useSafeArea;
            int oldHighestStage = highestStage, oldLastSelectedStage = lastSelectedStage;
            // A copy, since the scores are written into the array in place below.
            ScoreData[] oldScores = (ScoreData[])highScores.Clone();

            try {

                int curByte = 0;

                tutorialPlayed = BitConverter.ToBoolean(byteArray, curByte); ++curByte;
                // Recomputes the safe area immediately so the loaded setting takes effect.
                useSafeArea = BitConverter.ToBoolean(byteArray, curByte); UpdateSafeArea(); ++curByte;

                highestStage = BitConverter.ToInt32(byteArray, curByte); curByte += intSize;
                lastSelectedStage = BitConverter.ToInt32(byteArray, curByte); curByte += intSize;

                UnicodeEncoding e = new UnicodeEncoding();

                for(int i = 0; i < highScoreCount; ++i) {

                    highScores[i].Score = BitConverter.ToInt64(byteArray, curByte); curByte += longSize;
                    int strSize = BitConverter.ToInt32(byteArray, curByte); curByte += intSize;
                    highScores[i].Name = e.GetString(byteArray, curByte, strSize); curByte += strSize;
                    highScores[i].Stage = BitConverter.ToInt32(byteArray, curByte); curByte += intSize;

                }

            } catch(Exception E) {
                // Truncated or malformed data surfaces as these argument exceptions; anything else
                // propagates.
                if(E is ArgumentOutOfRangeException || E is ArgumentException) {
                    // Indicates deserialization error, revert to previous values
                    tutorialPlayed = oldTutorialPlayed;
                    useSafeArea = oldUseSafeArea; UpdateSafeArea();
                    highestStage = oldHighestStage;
                    lastSelectedStage = oldLastSelectedStage;
                    highScores = oldScores;
                } else {
                    throw;
                }
            }


        }

        public override byte[] ByteArray {
            get {
                
                List<byte> byteArray = new List<byte>();

                byteArray.AddRange(BitConverter.GetBytes(tutorialPlayed));
                byteArray.AddRange(BitConverter.GetBytes(useSafeArea));
                byteArray.AddRange(BitConverter.GetBytes(highestStage));
                byteArray.AddRange(BitConverter.GetBytes(lastSelectedStage));

                UnicodeEncoding e = new UnicodeEncoding();

                for(int i = 0; i < highScoreCount; ++i) {
                    ScoreData s = highScores[i];
                    byteArray.AddRange(BitConverter.GetBytes(s.Score));
                    // Length is written in bytes, not characters, because reads use it as a byte
                    // count.
                    byteArray.AddRange(BitConverter.GetBytes(e.GetByteCount(s.Name)));
                    byteArray.AddRange(e.GetBytes(s.Name));
                    byteArray.AddRange(BitConverter.GetBytes(s.Stage));
                }

                return byteArray.ToArray();

            }
        }

        /// <summary>
        /// Call every frame; re-creates the manager when the device was invalidated, then refreshes
        /// the device status flags.
        /// </summary>
        public void Update() {

            if(storageDeviceInvalidated) {
                ResetDeviceSelection();
                storageDeviceInvalidated = false;
            }

            saveManager.Update();

            storageDeviceSelectFailed = saveManager.DeviceSelectFailed;
            deviceDisconnected = saveManager.DeviceDisconnected;

        }



        /// <summary>
        /// Nested holder gives lazy, thread-safe construction on first Instance access.
        /// </summary>
        private sealed class Nested {

            internal static readonly SaveData instance = new SaveData();

        }

    }
}
