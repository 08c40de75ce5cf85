/*
 * Keeps one shared game component that loads named sound effects and songs from the content
 * pipeline and plays them by alias. Initialize must run before any other static member, because
 * each one reads the single static instance and its two dictionaries. Each sound alias holds one
 * SoundEffectInstance, so repeated calls for an alias reuse that instance and keep its loop and
 * volume settings. Music goes through MediaPlayer: UpdateMusic is called repeatedly with a tier
 * number, starts that tier's song only when the tier changes, and fades the volume up from zero
 * toward a cap. Sound and music flags kept in UserData gate playback.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace BallSpill
{
    public class AudioManager : GameComponent
    {

        #region Initialization

        /// <summary>
        /// The single shared instance; it stays null until Initialize runs, so any static call
        /// before that dereferences null.
        /// </summary>
        static AudioManager audioManager = null;
        /// <summary>
        /// Cap for the music fade-in. UpdateMusic adds 0.01 per call, so starting from 0 it takes
        /// about 30 calls to reach it.
        /// </summary>
        const float maxVol = 0.3f;
        /// <summary>
        /// Maps each alias to one playable instance. Dispose releases these instances.
        /// </summary>
        Dictionary<string, SoundEffectInstance> soundBank;
        Dictionary<string, Song> musicBank;
        #endregion

        #region Properties

        /// <summary>
        /// Returns null until Initialize has been called.
        /// </summary>
        public static AudioManager Instance
        {
            get
            {
                return audioManager;
            }
        }


        #endregion

        #region Constructor

        /// <summary>
        /// Prefix for both sound and song asset names, for example "event-jump" is loaded as
        /// "Sounds/event-jump".
        /// </summary>
        private static readonly string soundAssetLocation = "Sounds/";

        /// <summary>
        /// Current music fade volume, shared by all calls. It is set back to 0 whenever UpdateMusic
        /// starts a new song.
        /// </summary>
        static float vol = 0f;

        private AudioManager(Game game)
            : base(game)
        {
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Calling this again builds a fresh instance with empty banks and also adds that one to
        /// the game's components.
        /// </summary>
        public static void Initialize(Game game)
        {
            // Create the AudioManager
            audioManager = new AudioManager(game);
            // Initialize the sound and song banks
            audioManager.soundBank =
                new Dictionary<string, SoundEffectInstance>();
            audioManager.musicBank =
                new Dictionary<string, Song>();
            // Add the component to our game
            game.Components.Add(audioManager);
        }

        /// <summary>
        /// The asset is loaded and an instance is created even when the alias is already taken. In
        /// that case the existing entry is kept and the new instance is not stored.
        /// </summary>
        public static void LoadSound(string contentName, string alias)
        {
            // Load the sound content
            SoundEffect sound = audioManager.Game.Content.Load<SoundEffect>(
                soundAssetLocation + contentName);
            // Create the effect instance
            SoundEffectInstance soundInstance = sound.CreateInstance();
            // Add the sound to our soundBank
            if (!audioManager.soundBank.ContainsKey(alias))
                audioManager.soundBank.Add(alias, soundInstance);
        }

        public static void LoadSong(string contentName, string alias)
        {
            // Load the song
            Song song = audioManager.Game.Content.Load<Song>(
                soundAssetLocation + contentName);
            // Add the song to our musicBank
            if (!audioManager.musicBank.ContainsKey(alias))
                audioManager.musicBank.Add(alias, song);
        }

        /// <summary>
        /// Aliases are ordinary dictionary keys, so PlaySound and StopSound callers must match
        /// their spelling and case exactly, for example "Trianglehit" rather than "TriangleHit".
        /// </summary>
        public static void LoadSounds()
        {
            // Load our sounds
            LoadSound("event-bounce", "Bounce");
            LoadSound("event-checkpoint", "Checkpoint");
            LoadSound("event-icebreak", "IceBreak");
            // This alias reuses the ice-break asset but gets its own instance, so it can play at
            // the same time as "IceBreak".
            LoadSound("event-icebreak", "t2breakwall");
            LoadSound("event-t1breakwall", "t1breakwall");
            LoadSound("event-t3breakwall", "t3breakwall");
            LoadSound("event-t2spikebreakoff", "t2SpikeDrop");
            LoadSound("event-fallingplatform", "Falling Platform");
            LoadSound("event-pentablast", "Penta Blast");
            LoadSound("event-pentastretch", "Pentastretch");
            LoadSound("event-jump", "Jump");
            LoadSound("event-geysir", "Geysir");
            LoadSound("event-pickup", "Pickup");
            LoadSound("event-squarejump", "SquareJump");
            LoadSound("event-triangledeath", "TriangleDeath");
            LoadSound("event-squaredeath", "SquareDeath");
            LoadSound("event-trianglehit", "Trianglehit");
            LoadSound("event-squarehit", "Squarehit");
            LoadSound("event-shieldout", "ShieldOn");
            LoadSound("event-shieldin", "ShieldOff");
            LoadSound("event-stickyon", "SpikesOn");
            LoadSound("event-stickyoff", "SpikesOff");
            LoadSound("event-shielddamage", "ShieldDamage");
            LoadSound("event-spikedeath", "SpikeDeath");
            LoadSound("event-blast", "Blast");
            LoadSound("event-lavadrop", "t3SpikeDrop");
            LoadSound("event-restart", "Restart");
            LoadSound("event-piepickup", "PiePickup");
            LoadSound("click", "MenuSound");
            LoadSound("menu2", "Menuselect");
            LoadSound("event-shieldblastspikepickup", "shieldblastspikepickup");
           
        }

        /// <summary>
        /// These aliases are the names UpdateMusic picks for tiers 1, 2 and 3.
        /// </summary>
        public static void LoadMusic()
        {
            // Load our songs
            LoadSong("rockylevels", "Stone");
            LoadSong("Icelevels", "Ice");
            LoadSong("Lavalevels", "Lava");
        }

        #endregion

        #region Indexer
        /// <summary>
        /// Returns null for an unknown alias instead of throwing. It reads through the static
        /// singleton, not through this object.
        /// </summary>
        public SoundEffectInstance this[string soundName]
        {
            get
            {
                if (audioManager.soundBank.ContainsKey(soundName))
                    return audioManager.soundBank[soundName];
                else
                    return null;
            }
        }
        #endregion

        #region Sound Utility Methods

        /// <summary>
        /// Does nothing when sound is switched off or the alias is unknown. The instance keeps
        /// whatever loop flag and volume an earlier overload gave it.
        /// </summary>
        public static void PlaySound(string soundName)
        {
            if (!UserData.Data.soundOn)
                return;

            if (audioManager.soundBank.ContainsKey(soundName))
                audioManager.soundBank[soundName].Play();
        }

        public static void PlaySound(string soundName,
                                                  bool isLooped)
        {
            if (!UserData.Data.soundOn)
                return;

            if (audioManager.soundBank.ContainsKey(soundName))
            {
                // The loop flag is written only when it changes, and it stays on the instance for
                // later plain PlaySound calls.
                if (audioManager.soundBank[soundName].IsLooped != isLooped)
                    audioManager.soundBank[soundName].IsLooped = isLooped;
                audioManager.soundBank[soundName].Play();
            }
        }

        public static void PlaySound(string soundName,
                                     bool isLooped, float volume)
        {
            if (!UserData.Data.soundOn)
                return;

            if (audioManager.soundBank.ContainsKey(soundName))
            {
                if (audioManager.soundBank[soundName].IsLooped != isLooped)
                    audioManager.soundBank[soundName].IsLooped = isLooped;
                // This volume also stays on the instance, so later calls through the one-argument
                // overload play at this level.
                audioManager.soundBank[soundName].Volume = volume;
                audioManager.soundBank[soundName].Play();
            }
        }

        /// <summary>
        /// Not gated by the sound flag, so a sound can still be stopped after sound has been
        /// switched off. Unknown aliases are ignored.
        /// </summary>
        public static void StopSound(string soundName)
        {
            if (audioManager.soundBank.ContainsKey(soundName))
                audioManager.soundBank[soundName].Stop();
        }

        public static void StopSounds()
        {
            foreach (SoundEffectInstance effectInstance in
                audioManager.soundBank.Values)
                if (effectInstance.State != SoundState.Stopped)
                    effectInstance.Stop();
        }

        /// <summary>
        /// Chooses the state to act on. Resuming touches only paused instances and pausing touches
        /// only playing ones, so stopped sounds are never started here.
        /// </summary>
        public static void PauseResumeSounds(bool resumeSounds)
        {
            SoundState soundState = resumeSounds ?
                SoundState.Paused : SoundState.Playing;

            foreach (SoundEffectInstance effectInstance in
                audioManager.soundBank.Values)
            {
                if (effectInstance.State == soundState)
                    if (resumeSounds)
                    {
                        effectInstance.Resume();
                    }
                    else
                    {
                        effectInstance.Pause();
                    }
            }
        }
        #endregion

        #region Music Utility Methods

        /// <summary>
        /// An unknown name leaves the current song running. A known name stops any current song and
        /// then plays the requested one on repeat. It does not change currentMusic or the fade
        /// volume.
        /// </summary>
        public static void PlayMusic(string musicSoundName)
        {
            if (audioManager.musicBank.ContainsKey(musicSoundName))
            {
                // If any song is currently playing, stop it.
                if (MediaPlayer.State != MediaState.Stopped)
                    MediaPlayer.Stop();

                // Play the song requested
                MediaPlayer.IsRepeating = true;
                MediaPlayer.Play(audioManager.musicBank[musicSoundName]);
            }
        }

        /// <summary>
        /// Resetting currentMusic to 0 makes the next UpdateMusic call for tier 1, 2 or 3 count as
        /// a tier change, so the song starts again.
        /// </summary>
        public static void StopMusic()
        {
            if (MediaPlayer.State != MediaState.Stopped)
            {
                currentMusic = 0;
                MediaPlayer.Stop();
            }
        }
        #endregion

        #region Pause Menu Utility Methods

        /// <summary>
        /// Only stores the flag; sounds already playing keep playing.
        /// </summary>
        public static void SoundsEnabled(bool enable)
        {
            UserData.SoundOn = enable;
        }

        /// <summary>
        /// Besides storing the flag, this mutes or unmutes MediaPlayer at once.
        /// </summary>
        public static void MusicEnabled(bool enable)
        {
            UserData.MusicOn = enable;
            MediaPlayer.IsMuted = !enable;
        }

        public static bool SoundsEnabled()
        {
            return UserData.SoundOn;
        }

        public static bool MusicEnabled()
        {
            return UserData.MusicOn;
        }
        #endregion

        /// <summary>
        /// Tier whose song was last started; 0 means none has been started since the last
        /// StopMusic.
        /// </summary>
        public static ushort currentMusic = 0;
        public static string musicName;

        /// <summary>
        /// Example: with currentMusic 1 and a call with tier 2, the volume is stepped, currentMusic
        /// becomes 2, "Ice" starts, and the volume drops to 0 so that later calls fade it back up
        /// to 0.3. Repeat calls with tier 2 only continue the fade. When music is off, any playing
        /// song is stopped and the method returns.
        /// </summary>
        public static void UpdateMusic(ushort currentTier, bool enteredMenu)
        {
            if (!UserData.MusicOn)
            {
                if (MediaPlayer.State == MediaState.Playing)
                    StopMusic();

                return;
            }

            // Fade step: 0.01 per call until the cap is reached.
            if (vol < maxVol)
            {
                vol += 0.01f;
                MediaPlayer.Volume = vol;
            }

            if (currentMusic == currentTier) //only change songs when switching to another tier
            {
                return;
            }
            // A tier other than 1, 2 or 3 leaves musicName as it was.
            currentMusic = currentTier;
            switch (currentMusic)
            {
                case 1: //stone
                    musicName = "Stone";
                    break;
                case 2: //ice
                    musicName = "Ice";
                    break;
                case 3: //lava
                    musicName = "Lava";
                    break;
            }
            PlayMusic(musicName);
            // The volume is reset after the new song starts, so each song fades in from silence.
            vol = 0f;
            MediaPlayer.Volume = vol;
        }

        #region IDispose
        /// <summary>
        /// When disposing, each sound instance is disposed and the bank is dropped. The base
        /// dispose runs in the finally block even if that throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    foreach (KeyValuePair<string, SoundEffectInstance> keyValuePair in soundBank)
                        keyValuePair.Value.Dispose();
                    soundBank.Clear();
                    soundBank = null;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
