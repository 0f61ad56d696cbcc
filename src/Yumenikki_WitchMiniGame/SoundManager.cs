/*
 * Singleton for music and sound effects. Start plays the title theme in bgm[0] and hooks
 * StageManager.ReadyToPlay so each round crossfades to the game theme in bgm[1]. Effects are fixed
 * slots in SEs, indexes 0 to 8, plus shootSounds 0–2 and enemydieSounds 0–3, so these arrays must
 * be at least that long.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Yumenikki_WitchMiniGame
{

    public class SoundManager : MonoBehaviour
    {
        public static SoundManager instance = null;

        public AudioClip[] shootSounds;
        public AudioClip[] enemydieSounds;
        public AudioClip enemyCollision;
        public AudioClip menuSelection;

        public AudioSource[] bgm;
        public AudioSource[] SEs;

        //cur BGM
        private AudioSource curBGM;

        private void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(this.gameObject);
                return;
            }
            instance = this;

            // Starts curBGM as the AudioSource on this object, so PlayBGM ignores a request for
            // that same source.
            curBGM = this.GetComponent<AudioSource>();
        }

        private void Start()
        {
            PlayTitleTheme();
            StageManager.ReadyToPlay += ReadyToPlay;
        }

        private void ReadyToPlay()
        {
            PlayGameTheme();
        }

        public void PlayBGM(AudioSource audioSource, bool bLoop = false)
        {

            // Calling again with the current source does nothing, so a playing track is not
            // restarted.
            if ((this.curBGM != null) && (this.curBGM == audioSource))
            {
                return;
            }

            audioSource.loop = bLoop;
            audioSource.Play();
            this.curBGM = audioSource;

            return;
        }

        public void StopBGM(AudioSource audioSource)
        {
            audioSource.Stop();
        }

        public void PlaySE(AudioSource audioSource)
        {
            if (audioSource == null)
            {
                return;
            }
            audioSource.PlayOneShot(audioSource.clip);
        }

        /// <summary>
        /// Lowers the volume by the same step each frame and stops at zero. With volume 0.8 and
        /// fadeTime 0.5 it falls 1.6 per second and ends after about 0.5 seconds. It then restores
        /// the volume so the next play starts at the original level.
        /// </summary>
        public IEnumerator FadeOut(AudioSource audioSource, float fadeTime)
        {
            float initialVolume = audioSource.volume;

            while (audioSource.volume > 0)
            {
                audioSource.volume -= initialVolume * Time.deltaTime / fadeTime;
                yield return null;
            }

            audioSource.Stop();
            audioSource.volume = initialVolume;
        }

        /// <summary>
        /// The step uses 0.2 rather than the target of 1, so the fade takes five times fadeTime:
        /// with 0.5 the volume rises 0.4 per second and reaches 1 after about 2.5 seconds. Loop is
        /// only set after the fade ends.
        /// </summary>
        public IEnumerator FadeIn(AudioSource audioSource, float fadeTime, bool bLoop = false)
        {
            float initialVolume = 0.2f;
            audioSource.volume = 0;
            audioSource.Play();
            while (audioSource.volume < 1.0f)
            {
                audioSource.volume += initialVolume * Time.deltaTime / fadeTime;
                yield return null;
            }
            audioSource.volume = 1;
            audioSource.loop = bLoop;
        }

        public void StopMainBGM()
        {

        }






        public void PlayTitleTheme()
        {
            // Restarts the title theme only when it is silent, so repeated calls do not jump back
            // to its start.
            if (!bgm[0].isPlaying)
            {
                bgm[0].loop = true;
                bgm[0].Play();
            }          
        }

        public void PlayGameTheme()
        {
            // Crossfades only when the title theme is playing; otherwise the game theme is not
            // started here.
            if (bgm[0].isPlaying)
            {
                StartCoroutine(FadeOut(bgm[0], 0.5f));
                StartCoroutine(FadeIn(bgm[1], 0.5f, true));
            }
        }

        public void ResetTitleTheme()
        {
            if (bgm[1].isPlaying)
            {
                StartCoroutine(FadeOut(bgm[1], 0.5f));
                StartCoroutine(FadeIn(bgm[0], 0.5f, true));
            }
        }

        //Sounds effects
        public void PlayBossDeathSE()
        {
            SEs[0].PlayOneShot(SEs[0].clip);
        }

        public void PlayPlayerCollisionSE()
        {
            SEs[1].PlayOneShot(SEs[1].clip);
        }

        public void PlayPlayerDeathSE()
        {
            SEs[2].PlayOneShot(SEs[2].clip);
        }

        public void PlayPickupSE()
        {
            SEs[3].PlayOneShot(SEs[3].clip);
        }

        public void PlayMenuConfirmSE()
        {
            SEs[4].PlayOneShot(SEs[4].clip);
        }

        public void FadeoutGameMusic()
        {
            StartCoroutine(FadeOut(bgm[1], 0.25f));
        }

        public void PlayMenuMoveSE()
        {
            SEs[5].PlayOneShot(SEs[5].clip);
        }

        public void PlayEnemyCollisionSE()
        {
            SEs[6].PlayOneShot(SEs[6].clip);
        }

        /// <summary>
        /// SEs[7] is shared by all three shot sounds, each passing its own clip from shootSounds.
        /// </summary>
        public void PlayPlayerShootSE()
        {
            SEs[7].PlayOneShot(shootSounds[0]);
        }

        public void PlayEnemyShootSE()
        {
            SEs[7].PlayOneShot(shootSounds[1]);
        }

        public void PlayBossShootSE()
        {
            SEs[7].PlayOneShot(shootSounds[2]);
        }

        public void PlayEnemyDeathSE()
        {
            // The integer draw gives 0–3, picking one of the first four enemy death clips.
            SEs[8].PlayOneShot(enemydieSounds[UnityEngine.Random.Range(0, 4)]);
        }

    }
}
