/*
 * Plays the minigame's music and effects through AudioSources added to its own GameObject: one for
 * music, one for walking, and a reusable pool for one-shot effects. Awake creates these sources
 * and fills the pool with five, so it must run before any play call. Each effect borrows a pooled
 * source, or a new one when the pool is empty, and PlaySfx returns it once playback ends. Music
 * moves from intro to loop clips by coroutines waiting on isPlaying, and PlayMusic can fade out
 * the current track and fade in the new one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

namespace Yumenikki_MiniGame
{
    public class minigame_SoundHandler : MonoBehaviour
    {
        [Header("Music-Menu")]
        public AudioClip nasuIntro;
        public AudioClip nasuLoop;

        [Header("SFX-Menu")]
        public AudioClip menuCancel;
        public AudioClip menuMove;
        public AudioClip menuSelect;

        [Header("Music-Game")]
        public AudioClip gameIntro;
        public AudioClip gameLoop;
        public AudioClip gameOver;

        [Header("SFX-Game")]
        public AudioClip bonus;
        public AudioClip hurt;
        public AudioClip die;
        public AudioClip goldenNasuGet;
        public AudioClip nasuGet;
        public AudioClip nasuHitGround;
        public AudioClip walk;
        public AudioClip shoot;
        public AudioClip eagleAppears;
        /// <summary>
        /// Bounce and HitEnemy pick a random clip from these lists, so each list needs at least one
        /// clip.
        /// </summary>
        public List<AudioClip> hitEnemy;
        public List<AudioClip> bounce;

        /// <summary>
        /// Sources free for the next effect; a source is removed while it plays and added back by
        /// PlaySfx.
        /// </summary>
        private List<AudioSource> inactiveSfxSource = new List<AudioSource>();
        private List<AudioSource> activeSfxSource = new List<AudioSource>();

        private AudioSource walkSoundSource;
        private AudioSource musicSource;

        public AudioMixerGroup musicMixerGroup;
        public AudioMixerGroup sfxMixerGroup;

        private bool playWalkSound;
        private bool isPlayingWalkSound;
        /// <summary>
        /// Volume change per second during fades: fading out from 0.8 takes about 0.53 s, and
        /// fading in from 0 to 1 about 0.67 s.
        /// </summary>
        public float musicFadeSpeed = 1.5f;
        public float MusicSourceInitialVolume = 0.8f;

        public void PlaySFX(SFX sfx)
        {
            AudioSource source = null;

            // Takes the first free source or grows the pool by one; the pool never shrinks.
            if (inactiveSfxSource.Count > 0)
            {
                source = inactiveSfxSource[0];
                inactiveSfxSource.Remove(source);
            }
            else
            {
                source = PrepareNewAudioSource();
            }

            if (sfx == SFX.Bounce)
            {
                // Random.Range with int arguments excludes the upper bound, so every index can be
                // picked.
                source.clip = bounce[Random.Range(0, bounce.Count)];
            }
            else if (sfx == SFX.HitEnemy)
            {
                source.clip = hitEnemy[Random.Range(0, hitEnemy.Count)];
            }
            else
            {
                // Effects with no case in GetSFX get a null clip.
                source.clip = GetSFX(sfx);
            }

            StartCoroutine(PlaySfx(source));
        }

        public void PlayMusic(Music music, bool fade, bool loop)
        {
            // Stops every coroutine on this component, including GameMusic, so its intro-to-loop
            // switch cannot replace the game-over track. It also stops the walk loop, and
            // isPlayingWalkSound is cleared here because PlayWalk's own reset never runs once
            // stopped.
            if (music == Music.GameOver)
            {
                StopAllCoroutines();
                isPlayingWalkSound = false;
            }
            StartCoroutine(FadeOutMusic(music, fade, loop));
        }

        public void PlayGameMusic()
        {
            StartCoroutine(GameMusic());
        }

        public void PlayWalkSound()
        {
            // A call made while a stopped loop is still in its 0.35 s wait is ignored, and
            // playWalkSound stays false.
            if (!isPlayingWalkSound)
            {
                playWalkSound = true;
                StartCoroutine(PlayWalk());
            }
        }

        public void StopWalkSound()
        {
            playWalkSound = false;
        }

        private System.Collections.IEnumerator PlayWalk()
        {
            isPlayingWalkSound = true;
            // The flag is checked only after each 0.35 s wait.
            while (playWalkSound)
            {
                walkSoundSource.Play();
                yield return new WaitForSeconds(0.35f);
            }
            isPlayingWalkSound = false;
        }

        public void PlayMenuMusic()
        {
            StartCoroutine(MainMenuMusic());
        }

        private System.Collections.IEnumerator FadeOutMusic(Music music, bool fade, bool loop)
        {
            // Without fade, the new clip starts at the current volume. With fade, volume ramps to
            // zero, the clip swaps, then volume ramps up to 1 rather than
            // MusicSourceInitialVolume.
            if (fade)
            {
                while (musicSource.volume > 0)
                {
                    musicSource.volume -= Time.deltaTime * musicFadeSpeed;
                    yield return null;
                }
            }

            musicSource.loop = loop;
            musicSource.clip = GetMusic(music);
            musicSource.Play();

            if (fade)
            {
                while (musicSource.volume < 1)
                {
                    musicSource.volume += Time.deltaTime * musicFadeSpeed;
                    yield return null;
                }
            }
        }

        private System.Collections.IEnumerator PlaySfx(AudioSource sfxSource)
        {
            sfxSource.Play();
            while (sfxSource.isPlaying)
            {
                yield return null;
            }

            activeSfxSource.Remove(sfxSource);
            inactiveSfxSource.Add(sfxSource);
        }

        private AudioClip GetSFX(SFX sfx)
        {
            switch (sfx)
            {
                case SFX.EagleAppears:
                    return eagleAppears;
                case SFX.NasuGet:
                    return nasuGet;
                case SFX.GoldenNasuGet:
                    return goldenNasuGet;
                case SFX.NasuHitGround:
                    return nasuHitGround;
                case SFX.Shoot:
                    return shoot;
                case SFX.MenuCancel:
                    return menuCancel;
                case SFX.MenuMove:
                    return menuMove;
                case SFX.MenuSelect:
                    return menuSelect;
                case SFX.Walk:
                    return walk;
                case SFX.Hurt:
                    return hurt;
                case SFX.Die:
                    return die;
            }
            // Bounce and HitEnemy are chosen from lists in PlaySFX; any value without a case here
            // yields null.
            return null;
        }

        private AudioClip GetMusic(Music music)
        {
            switch (music)
            {
                case Music.MenuIntro:
                    return nasuIntro;
                case Music.MenuLoop:
                    return nasuLoop;
                case Music.GameIntro:
                    return gameIntro;
                case Music.GameLoop:
                    return gameLoop;
                case Music.GameOver:
                    return gameOver;
            }
            return null;
        }

        private void Awake()
        {
            musicSource = gameObject.AddComponent<AudioSource>();
            musicSource.outputAudioMixerGroup = musicMixerGroup;
            walkSoundSource = gameObject.AddComponent<AudioSource>();
            walkSoundSource.outputAudioMixerGroup = sfxMixerGroup;


            // This volume holds until a faded PlayMusic call changes it.
            musicSource.volume = MusicSourceInitialVolume;

            // Set once here; PlayWalk only replays it.
            walkSoundSource.clip = GetSFX(SFX.Walk);
            for (int i = 0; i < 5; i++)
            {
                inactiveSfxSource.Add(PrepareNewAudioSource());
            }
        }

        private AudioSource PrepareNewAudioSource()
        {
            AudioSource s = gameObject.AddComponent<AudioSource>();
            s.outputAudioMixerGroup = sfxMixerGroup;
            return s;
        }

        private System.Collections.IEnumerator GameMusic()
        {
            musicSource.clip = GetMusic(Music.GameIntro);
            // The intro must not loop, or isPlaying would never turn false and the loop clip would
            // never start.
            musicSource.loop = false;
            musicSource.Play();
            while (musicSource.isPlaying)
            {
                yield return null;
            }

            musicSource.clip = GetMusic(Music.GameLoop);
            musicSource.loop = true;
            musicSource.Play();
        }

        private System.Collections.IEnumerator MainMenuMusic()
        {
            // Unlike GameMusic, loop is not set before the intro, so this relies on loop still
            // being false, as on a freshly added AudioSource.
            musicSource.clip = GetMusic(Music.MenuIntro);
            musicSource.Play();
            while (musicSource.isPlaying)
            {
                yield return null;
            }

            musicSource.clip = GetMusic(Music.MenuLoop);
            musicSource.loop = true;
            musicSource.Play();
        }
    }
}
