using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;

namespace QuariNia
{
    /// <summary>
    /// Handles playing sounds n' stuff. You'll need to Initialize it and call Load() for each thing you want to play obvs
    /// </summary>
    public class AudioPlayer
    {
        /// <summary>
        /// Keyed by the name passed to LoadSound; a second load under the same name is ignored, so
        /// the first file wins.
        /// </summary>
        static Dictionary<string, SoundEffect> sounds;
        /// <summary>
        /// One reusable instance per sound, so PlaySoundWhenNotPlaying can restart the same voice
        /// instead of stacking copies.
        /// </summary>
        static Dictionary<string, SoundEffectInstance> soundInstances;
        /// <summary>
        /// Music is loaded as SoundEffect rather than Song so each track gets its own instance with
        /// volume and looping control.
        /// </summary>
        static Dictionary<string, SoundEffect> music;

        /// <summary>
        /// Name of the song currently playing. Only one song plays at a time,
        /// starting a new one stops whatever is playing
        /// </summary>
        static string currentSongName = "";
        /// <summary>
        /// When true, Update watches part one and swaps to part two once it stops.
        /// </summary>
        static bool playTwoPartSong = false;
        static string currentSongPart1Name = "";
        static string currentSongPart2Name = "";
        /// <summary>
        /// Set from part1Length but never read; the switch to part two is driven by the instance
        /// state, not by a timer.
        /// </summary>
        static float songPlayStep = 0;


        /// <summary>
        /// Only one music instance is kept; every Play* call stops it before replacing it.
        /// </summary>
        static SoundEffectInstance currentSong;

        /// <summary>
        /// Loads the playing system by creating the dictionaries
        /// </summary>
        public static void Initialize()
        {
            sounds = new Dictionary<string, SoundEffect>();
            soundInstances = new Dictionary<string, SoundEffectInstance>();
            music = new Dictionary<string, SoundEffect>();
        }

        /// <summary>
        /// Loads a sound file (wav) into ram for playing
        /// </summary>
        /// <param name="name">name to give this sound</param>
        /// <param name="filePath">file path (as content is in Content/Sounds, so the ~/ is excluded)</param>
        public static void LoadSound(string name, string filePath)
        {
            // Both dictionaries are filled together, so skipping here also avoids a duplicate-key
            // throw on soundInstances.
            if (sounds.ContainsKey(name)) { return; }// A sound already has that name! Dont want to overwrite it, only looses time
            SoundEffect se = GameManager.Instance.Content.Load<SoundEffect>(filePath);

            sounds.Add(name, se);
            soundInstances.Add(name, se.CreateInstance());
        }

        /// <summary>
        /// Loads a song (wma)
        /// </summary>
        /// <param name="name">name to give this song</param>
        /// <param name="filePath">file path (as content is in Content/Music, so the ~/ is excluded)</param>
        public static void LoadMusic(string name, string filePath)
        {
           // No duplicate check here, unlike LoadSound: loading the same name twice throws from
           // Dictionary.Add.
           SoundEffect se = GameManager.Instance.Content.Load<SoundEffect>(filePath);
           music.Add(name, se);
        }

        /// <summary>
        /// Play a sound (wav) that has already been loaded
        /// </summary>
        /// <param name="name">Name of the sound to play, as defined in Load()</param>
        public static void PlaySound(string name)
        {
            // Unknown names are silently ignored. Volume setting is on a 0-100 scale, so 75
            // becomes 0.75f.
            if (sounds.ContainsKey(name))
                sounds[name].Play(GameManager.Instance.GameSettings.VolumeSFX / 100f, 0.0f, 0);
        }

        /// <summary>
        /// Plays the shared instance for this name. Calling Play on an instance that is already
        /// playing does not start a second copy, which keeps rapid repeats from piling up.
        /// </summary>
        public static void PlaySoundWhenNotPlaying(string name)
        {

            // because playin 2 much of the same sound effic gets obnoxious
            if (soundInstances.ContainsKey(name))
            {
                // Volume is refreshed on every call so a settings change applies the next time the
                // sound plays.
                soundInstances[name].Volume = GameManager.Instance.GameSettings.VolumeSFX / 100f;
                soundInstances[name].Play();
            }
        }

        /// <summary>
        /// Play a song (wma) that has already been loaded
        /// </summary>
        /// <param name="name">Name of the song to play, as defined in Load()</param>
        /// <param name="loop">Is the song to loop?</param>
        public static void PlayMusic(string name, bool loop = true)
        {
            // Cleared first so a plain song request cancels any pending switch to a second part,
            // including the one Update makes itself.
            playTwoPartSong = false;

            // A song is currently playing? Stop it silly
            if (currentSong != null) { currentSong.Stop(); }

            // Play the new song!
            if (music.ContainsKey(name))
            {
                // A fresh instance each time; the old one was already stopped above.
                currentSong = music[name].CreateInstance();
                currentSong.Volume = GameManager.Instance.GameSettings.VolumeMusic / 100f;
                currentSong.IsLooped = loop;
                currentSong.Play();
                // An unknown name leaves currentSongName empty, so IsSongPlaying for that name
                // returns false.
                currentSongName = name;
            }
            else { currentSongName = ""; }
        }

        /// <summary>
        /// Play a two part song that has already been loaded: part one once, then part two looped
        /// </summary>
        /// <param name="name1">Name of the first part, as defined in Load()</param>
        /// <param name="name2">Name of the second part, as defined in Load()</param>
        /// <param name="part1Length">Length of the first part</param>
        public static void PlayMusicTwoParts(string name1, string name2, float part1Length)
        {
            // part1Length is stored but has no effect on when part two starts.
            songPlayStep = part1Length;
            currentSongPart1Name = name1;
            currentSongPart2Name = name2;

            // A song is currently playing? Stop it silly
            if (currentSong != null) { currentSong.Stop(); }

            // Play the new song!
            if (music.ContainsKey(name1))
            {
                // Only armed when part one exists; if it is missing, playTwoPartSong keeps its
                // previous value while the old song has been stopped.
                playTwoPartSong = true;

                currentSong = music[name1].CreateInstance();
                currentSong.Volume = GameManager.Instance.GameSettings.VolumeMusic / 100f;
                // Part one must not loop, otherwise its state never leaves Playing and part two
                // never starts.
                currentSong.IsLooped = false;
                currentSong.Play();
                // Reports part one's name while it plays, and part two's name after the switch.
                currentSongName = name1;
            }
            else { currentSongName = ""; }
        }

        /// <summary>
        /// Compares names only, not the instance state, so it stays true after a song ends or
        /// StopMusic is called.
        /// </summary>
        public static bool IsSongPlaying(string name)
        {
            return name.Equals(currentSongName);
        }

        /// <summary>
        /// Must be called every frame for two-part songs to advance; deltaTime is not used.
        /// </summary>
        public static void Update(float deltaTime)
        {
            if (playTwoPartSong)
            {
                // start part two once part one is over
                if (!IsMusicPlaying())
                {
                    // PlayMusic clears playTwoPartSong, so this switch happens once. Pausing part
                    // one from outside would also trigger it, since only Playing counts.
                    PlayMusic(currentSongPart2Name, true);
                }
            }
        }

        /// <summary>
        /// Stop the current song! Useful if you switch scenes adn dont want old music hanging around
        /// </summary>
        public static void StopMusic()
        {
            // Clearing the flag first stops Update from immediately starting part two after the
            // stop.
            playTwoPartSong = false;
            if (currentSong != null)
                currentSong.Stop();
        }

        public static bool IsMusicPlaying()
        {
            if (currentSong != null)
            {
                if (currentSong.State == SoundState.Playing)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Call after changing the music setting; playing sound effects keep their old volume until
        /// they are played again.
        /// </summary>
        public static void RefreshMusicVolume()
        {
            if (currentSong != null)
                currentSong.Volume = GameManager.Instance.GameSettings.VolumeMusic / 100f;
        }
    }
}
