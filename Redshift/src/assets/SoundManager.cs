using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Audio;

namespace Redshift.assets
{
	/// <summary>
	/// Owns the audio engine and the music and effect banks. Effects are limited to one play per
	/// sound id per frame, and that limit is reset by Update.
	/// </summary>
	public sealed class SoundManager
	{
        #region Singleton Pattern


        /// <summary>
        /// Public singleton instance accessor.
        /// </summary>
        public static SoundManager Instance
        {
            // The nested class's static constructor delays creation until first access. Initialize
            // must still be called before any playback, since the banks are loaded there.
            get { return Nested.instance; }
        }


        /// <summary>
        /// A nested class to instantiate the singleton instance.
        /// </summary>
        private sealed class Nested
        {
            static Nested() { }
            internal static readonly SoundManager instance = new SoundManager();
        }


        #endregion


        /// <summary>
        /// The audio engine.
        /// </summary>
        private AudioEngine engine;

        /// <summary>
        /// The actual BGM wave bank.
        /// </summary>
        private WaveBank bgmWaveBank;

        /// <summary>
        /// The actual BGM sound bank.
        /// </summary>
        private SoundBank bgmSoundBank;

		/// <summary>
		/// The actual SE wave bank.
		/// </summary>
		private WaveBank seWaveBank;

		/// <summary>
		/// The actual SE sound bank.
		/// </summary>
		private SoundBank seSoundBank;

        /// <summary>
        /// The most recent bgm cue, for stopping purposes.
        /// </summary>
        private Cue lastBGMCue;

		/// <summary>
		/// The last bgm sound id played;
		/// </summary>
		private SoundID lastBGMSoundID;

        /// <summary>
        /// A list of cues for sound bank pools.
        /// </summary>
        private LinkedList<Cue> soundCues;

		/// <summary>
		/// Determines whether a sound effect has been played this frrame.
		/// </summary>
		private bool[] playedThisFrame;


		/// <summary>
		/// Creates a new SoundManager instance.
		/// </summary>
		private SoundManager()
		{
            soundCues = new LinkedList<Cue>();
			// One slot per SoundID, indexed by its numeric value.
			playedThisFrame = new bool[(int)SoundID.COUNT];
		}


        /// <summary>
        /// Initializes the manager by loading sound bank files.
        /// </summary>
        public void Initialize()
        {
			engine = new AudioEngine("Content\\Sound\\Redshift.xgs");
			bgmSoundBank = new SoundBank(engine, "Content\\Sound\\BGM Sound Bank.xsb");
			// Both wave banks are loaded whole: MonoGame cannot play a streaming XACT wave bank.
			bgmWaveBank = new WaveBank(engine, "Content\\Sound\\BGM Wave Bank.xwb");
			seSoundBank = new SoundBank(engine, "Content\\Sound\\SE Sound Bank.xsb");
			seWaveBank = new WaveBank(engine, "Content\\Sound\\SE Wave Bank.xwb");
			engine.Update();
        }


		/// <summary>
		/// Changes the background music.
		/// </summary>
		/// <param name="soundID">The background music to play</param>
		public void PlayBGM(SoundID soundID)
		{
            engine.Update();
			// If the requested track is already playing, it keeps playing; otherwise the old cue
			// is stopped at once before the new one starts.
			if (lastBGMCue != null && !lastBGMCue.IsStopped && !lastBGMCue.IsStopping)
			{
				if (lastBGMSoundID == soundID)
					return;
				
				lastBGMCue.Stop(AudioStopOptions.Immediate);
				// The engine is updated so the stop takes effect before the next cue begins.
				engine.Update();
			}
			lastBGMSoundID = soundID;
			// The music cue is not added to soundCues, so it is disposed here when replaced.
			if (lastBGMCue != null) lastBGMCue.Dispose();
			lastBGMCue = bgmSoundBank.GetCue(SoundIDToCueName(soundID));
			lastBGMCue.Play();
		}


		/// <summary>
		/// Plays a sound effect with the given sound id.
		/// </summary>
		/// <param name="soundID">the sound to play</param>
		public void PlaySound(SoundID soundID)
		{
			PlaySound(soundID, 1f);
		}


        /// <summary>
        /// Plays a sound using a cue with a volume parameter (unused). If the actual sound
        /// cue has already been played this frame, it does not play it.
        /// </summary>
        /// <param name="soundID">the sound id to play</param>
        /// <param name="volume">the volume to play it at</param>
		public void PlaySound(SoundID soundID, float volume)
        {
			// A second request for the same sound in one frame is dropped. The volume argument
			// does not affect playback.
			if (playedThisFrame[(int)soundID])
				return;
			playedThisFrame[(int)soundID] = true;
            Cue cue = seSoundBank.GetCue(SoundIDToCueName(soundID));
            // Cues are kept so they can be disposed once finished, or stopped by ClearCues.
            soundCues.AddLast(cue);
            cue.Play();
        }


        /// <summary>
        /// Removes non-existent cues.
        /// </summary>
        private void CleanCueList()
        {
            LinkedListNode<Cue> currentNode = soundCues.First;
            while (currentNode != null)
            {
                LinkedListNode<Cue> oldNode = currentNode;
                currentNode = currentNode.Next;
                // The scan stops at the first cue still playing. A finished cue queued behind it
                // waits until the cues in front of it end.
                if (oldNode.Value.IsStopped || oldNode.Value.IsStopping)
                {
                    oldNode.Value.Dispose();
                    soundCues.Remove(oldNode);
                }
                else
                    break;
            }
        }


        /// <summary>
        /// Stops all sound cues.
        /// </summary>
        public void ClearCues()
        {
            foreach (Cue cue in soundCues)
            {
                if (!cue.IsStopped && !cue.IsStopping)
                    cue.Stop(AudioStopOptions.Immediate);
                cue.Dispose();
            }
            soundCues.Clear();

            // The music is stopped and forgotten too, so the next PlayBGM starts a fresh cue even
            // for the same id.
            if (lastBGMCue != null)
            {
                lastBGMCue.Stop(AudioStopOptions.Immediate);
                lastBGMCue.Dispose();
            }
            lastBGMCue = null;
        }


        /// <summary>
        /// Updates the audio engine that drives our sounds. Necessary for some kind of callbacks.
        /// </summary>
        public void Update()
        {
            engine.Update();
			// Clearing here opens a new one-play-per-frame window, so this must run once per game
			// frame.
			Array.Clear(playedThisFrame, 0, playedThisFrame.Length);
            CleanCueList();
        }


        /// <summary>
        /// Converts our sound id to usable cue names.
        /// </summary>
        /// <param name="soundID">The id to convert</param>
        /// <returns>The cue name</returns>
        private string SoundIDToCueName(SoundID soundID)
        {
            switch (soundID)
            {
                case SoundID.MAIN_MENU:
                    return "Main Menu";
                case SoundID.STAGE_0:
                    return "Stage 0";
                case SoundID.STAGE_1:
                    return "Stage 1";
                case SoundID.STAGE_2:
                    return "Stage 2";
                case SoundID.STAGE_3:
                    return "Stage 3";
                case SoundID.STAGE_4:
                    return "Stage 4";
                case SoundID.STAGE_5:
                    return "Stage 5";
                case SoundID.BOSS_1:
                    return "Boss 1";
                case SoundID.BOSS_2:
                    return "Boss 2";
                case SoundID.BOSS_3:
                    return "Boss 3";
                case SoundID.BOSS_4:
                    return "Boss 4";
                case SoundID.BOSS_5:
                    return "Boss 5";

                case SoundID.SHOT:
                    return "shot";
                case SoundID.ALT_SHOT:
                    return "alt shot";
                case SoundID.HIT:
                    return "hit";
                case SoundID.ALT_HIT:
                    return "alt hit";
                case SoundID.BOMB:
                    return "bomb";
                case SoundID.CHANGE:
                    return "change";
                case SoundID.CHARGE:
                    return "charge";
                case SoundID.DAMAGE:
                    return "damage";
                case SoundID.DAMAGE_B:
                    return "damage b";
                case SoundID.SELECT:
                    return "select";
                default:
                    // A SoundID with no cue name mapped here throws.
                    throw new NotImplementedException();
            }
        }
    }
}
