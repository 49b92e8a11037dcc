/*
 * Plays menu music, menu sound effects and a race-finish sound through three AudioSources on one
 * GameObject. Any call that touches a source before Start has run finds that source null. Update
 * drives two fades from flags. FadeMenuMusic lowers the music to silence and stops it, while
 * FadeToMusicVolume steps it toward a target level.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace Managers
{
    public class AudioManager : MonoBehaviour
    {

        [Header("Sound Fx"), SerializeField] private AudioClip menuClick;
        [SerializeField] private AudioClip menuChange;
        [SerializeField] private AudioClip menuBack;
        [SerializeField] private AudioClip menuLocked;
        [SerializeField] private AudioClip menuOther;
        [SerializeField] private AudioClip menuSwipe;
        [Header("Music"), SerializeField] private AudioClip menuBgMusic;
        [Header("Race Finish"), SerializeField] private AudioClip raceFinish;

        private AudioSource menuMusic;
        private AudioSource menuSoundFx;
        private AudioSource menuRaceFinish;
        /// <summary>
        /// Level captured when a fade-out begins and written back after the music stops, so the
        /// next play starts at the old volume instead of silence.
        /// </summary>
        private float fadeOutVolume;
        private bool fadeOutMusic;
        private float fadeToVolume;
        private bool fadeToMusic;
        private float raceFxVolume;


        public float MusicVolume
        { 
            get { return menuMusic.volume; }
        }

        public float RaceFxVolume
        {
            get {return raceFxVolume;}
        }

        public float SoundFxVolume
        { 
            get { return menuSoundFx.volume; }
        }

        public AudioSource MusicSource
        {
            get { return menuMusic; }
        }


        // Use this for initialization
        void Start()
        {

            // Music uses an AudioSource already on this GameObject; without one, menuMusic is null
            // and later music calls throw. The effect and finish sources are added separately, so
            // playing them doesn't interrupt the music.
            menuMusic = gameObject.GetComponent<AudioSource>();
            menuSoundFx = gameObject.AddComponent<AudioSource>();
            menuRaceFinish = gameObject.AddComponent<AudioSource>();

            menuMusic.volume = 0.4f;
            raceFxVolume = 0.5f;
            menuSoundFx.volume = 0.7f;
            menuRaceFinish.volume = 1f;
            menuRaceFinish.loop = false;
        }

        // Update is called once per frame
        void Update()
        {
            if (fadeOutMusic)
            {
                // Fade-out steps down 0.01 per frame, so from 0.4 it takes about 40 frames, and it
                // only finishes when the volume reads exactly 0.
                menuMusic.volume -= 0.01f;

                if (menuMusic.volume == 0f)
                {
                    menuMusic.Stop();
                    fadeOutMusic = false;
                    // The volume is restored after Stop, so the music is silent now but the next
                    // PlayMenuMusic starts at the level it had before the fade.
                    menuMusic.volume = fadeOutVolume;
                }
            }

            if (fadeToMusic)
            {
                // Fade-to moves 0.025 per frame up or down toward the target; going from 0.4
                // toward 0.1, it steps 0.375, 0.35 and so on.
                if (menuMusic.volume > fadeToVolume)
                {
                    menuMusic.volume -= 0.025f;
                }
                else if (menuMusic.volume < fadeToVolume)
                {
                    menuMusic.volume += 0.025f;
                }

                // The 0.1 band is wider than one step, so the fade can't jump over the target and
                // keep going; once inside the band, the volume snaps to the exact target.
                if (IsCloseEnough(menuMusic.volume, fadeToVolume, 0.1f))
                {
                    fadeToMusic = false;
                    menuMusic.volume = fadeToVolume;
                }
            }
        }

        public void SetMusicVolume(float volume)
        {
            menuMusic.volume = volume;
        }

        /// <summary>
        /// This does not clear fadeOutMusic, so if a fade-out is running, both fades change the
        /// volume on the same frames.
        /// </summary>
        public void FadeToMusicVolume(float volume)
        {
            fadeToVolume = volume;
            fadeToMusic = true;
        }

        public void SetRaceFxVolume(float volume)
        {
            raceFxVolume = volume;
        }

        public void SetSoundFxVolume(float volume)
        {
            menuSoundFx.volume = volume;
        }
			
        public void PlayMenuMusic()
        {
            // An already playing track is left alone rather than restarted, and with no clip
            // assigned nothing plays.
            if (menuMusic.isPlaying)
            { 
                return;
            }

            if(menuBgMusic)
            {
                menuMusic.loop = true;
                menuMusic.clip = menuBgMusic;
                menuMusic.Play();
            }
        }

        public void PlayMenuMusic(float delay)
        {
            if (menuMusic.isPlaying)
            { 
                return;
            }

            if(menuBgMusic)
            {
                menuMusic.loop = true;
                menuMusic.clip = menuBgMusic;
                menuMusic.PlayDelayed(delay);
            }
        }

        public void PlayMenuClick()
        {
            // PlayOneShot on the shared effects source lets overlapping clicks mix instead of
            // cutting each other off; unassigned clips are skipped.
            if (menuClick)
            {
                menuSoundFx.PlayOneShot(menuClick);
            }
        }

        public void PlayMenuChange()
        {
            if (menuChange)
            {
                menuSoundFx.PlayOneShot(menuChange);
            }
        }

        public void PlayMenuBack()
        {
            if (menuBack)
            {
                menuSoundFx.PlayOneShot(menuBack);
            }
        }

        public void PlayMenuLocked()
        {
            if (menuLocked)
            {
                menuSoundFx.PlayOneShot(menuLocked);
            }
        }

        public void PlayMenuOther()
        {
            if (menuOther)
            {
                menuSoundFx.PlayOneShot(menuOther);
            }
        }

        public void PlayMenuTabDrawer()
        {
            if (menuSwipe)
            {
                menuSoundFx.PlayOneShot(menuSwipe);
            }
        }

        public void StopMenuMusic()
        {
            if (menuMusic.isPlaying)
            {
                menuMusic.Stop();
            }
        }

        public void FadeMenuMusic()
        {
            // Captures the current volume for restoring later and cancels any running fade-to, so
            // the two fades don't fight.
            fadeOutVolume = menuMusic.volume;
            fadeToMusic = false;
            fadeOutMusic = true;
        }

        public void PlayRaceFinish()
        {
            if (raceFinish)
            {
                menuRaceFinish.PlayOneShot(raceFinish);
            }
        }

        bool IsCloseEnough(float a, float b, float range)
        {
            // Inclusive band: with b at 0.5 and range 0.1, any a from 0.4 to 0.6 counts.
            return a >= (b - range) && a <= (b + range);
        }

    }
}
