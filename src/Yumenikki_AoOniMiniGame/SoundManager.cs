/*
 * Singleton that plays music and sound effects from two inspector arrays picked by fixed index,
 * with themes[0] as the main theme and themes[2] as the chase music. It starts the title theme on
 * Start and fades the main theme in on StageManager's ReadyToPlay if it is not already playing. It
 * counts the chasing OniAI: the first one added pauses the main theme and starts looping chase
 * music, and removing the last one stops the chase music and plays the main theme again. FadeIn
 * and FadeOut are coroutines run by the methods here, and the numbered SE helpers each play one
 * clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Yumenikki_AoOniMiniGame
{
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager instance = null;

        public AudioSource[] themes;
        public AudioSource[] SEs;

        private AudioSource curBGM;
        private List<OniAI> oniChasing = new List<OniAI>();

        private void Awake()
        {
            //싱글톤
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }

            instance = this;

            // curBGM starts as this object's own AudioSource, so PlayBGM ignores a request for
            // that source.
            curBGM = GetComponent<AudioSource>();
        }

        private void Start()
        {
            PlayTitleTheme();

            StageManager.ReadyToPlay += ReadyToPlay;
        }

        private void ReadyToPlay()
        {
            PlayMansionTheme();
        }

        /// <summary>
        /// A list is kept, not a flag. With two oni added, the first removal leaves the chase music
        /// on and the second brings back the main theme. Adding the same oni twice needs two
        /// removals, since List.Remove drops one entry.
        /// </summary>
        public void PlayOniChasingBGM(AudioSource audioSource, OniAI ai, bool bLoop = false)
        {
            if (oniChasing.Count < 1)
            {
                themes[2].Play();
                themes[2].loop = true;
                themes[0].Pause();
            }
            oniChasing.Add(ai);
        }

        public void RemoveOniChasing(OniAI ai)
        {
            if (oniChasing.Count > 0)
            {
                oniChasing.Remove(ai);
            }
            if (oniChasing.Count < 1)
            {
                if (themes[2] != null)
                {
                    themes[2].Stop();
                }
                themes[0].Play();
            }
        }

        /// <summary>
        /// Unlike RemoveOniChasing, this does not play the main theme again.
        /// </summary>
        public void CleanOniChasing()
        {
            oniChasing.Clear();
            if (themes[2] != null)
            {
                themes[2].Stop();
            }
        }

        public void PlayBGM(AudioSource audioSource, bool bLoop = false)
        {
            if (curBGM != null && curBGM == audioSource)
            {
                return;
            }

            audioSource.loop = bLoop;
            audioSource.Play();
            curBGM = audioSource;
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
        /// Each frame takes initialVolume times deltaTime over fadeTime off the volume, so it
        /// reaches zero in about fadeTime seconds. For example, 0.8 with fadeTime 1 drops 0.8 per
        /// second. The volume is restored after stopping, so the next Play is at the old level.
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
        /// The step is 0.2 times deltaTime over fadeTime, so going from 0 to 1 takes about five
        /// times fadeTime. PlayMansionTheme's fadeTime of 1 gives about 5 seconds. Looping is set
        /// only after the fade ends.
        /// </summary>
        public IEnumerator FadeIn(AudioSource audioSource, float fadeTime, bool bLoop = false)
        {
            float initialVolume = 0.2f;
            audioSource.volume = 0f;
            audioSource.Play();

            while (audioSource.volume < 1.0f)
            {
                audioSource.volume += initialVolume * Time.deltaTime / fadeTime;
                yield return null;
            }

            audioSource.volume = 1.0f;
            audioSource.loop = bLoop;
        }

        public void StopMainBGM()
        {
        }

        /// <summary>
        /// Checking isPlaying keeps the title theme from restarting when it is already playing.
        /// </summary>
        public void PlayTitleTheme()
        {
            if (themes[0].isPlaying == false)
            {
                themes[0].loop = true;
                themes[0].Play();
            }
        }

        public void PlayMansionTheme()
        {
            if (themes[0].isPlaying == false)
            {
                StartCoroutine(FadeIn(themes[0], 1f, true));
            }
        }

        public void PlayDoorSE()
        {
            SEs[0].PlayOneShot(SEs[0].clip);
        }

        public void PlayChairSE()
        {
            SEs[1].PlayOneShot(SEs[1].clip, 0.5f);
        }

        public void PlayFriendSE()
        {
            SEs[2].PlayOneShot(SEs[2].clip);
        }

        public void PlayerPickupSE()
        {
            SEs[3].PlayOneShot(SEs[3].clip);
        }

        public void PlayWinSE()
        {
            StartCoroutine(FadeOut(themes[0], 1f));
            SEs[4].PlayOneShot(SEs[4].clip);
        }

        public void PlayLoseSE()
        {
            if (curBGM != null)
            {
                StartCoroutine(FadeOut(curBGM, 1f));
            }
            StartCoroutine(FadeOut(themes[0], 1f));
            SEs[5].PlayOneShot(SEs[5].clip);
        }

        public void PlayPianoSE()
        {
            SEs[6].PlayOneShot(SEs[6].clip);
        }

        public void PlayUnlockDoorSE()
        {
            SEs[7].PlayOneShot(SEs[7].clip);
        }

        public void PlayTitleSoundSE()
        {
            SEs[8].PlayOneShot(SEs[8].clip, 0.25f);
        }

        /// <summary>
        /// playOnce plays a single one-shot with looping off. Otherwise the source plays its clip
        /// in a loop until StopHideInClosetSoundSE.
        /// </summary>
        public void PlayHideInClosetSoundSE(bool playOnce = false)
        {
            if (playOnce)
            {
                SEs[9].loop = false;
                SEs[9].PlayOneShot(SEs[9].clip);
            }
            else
            {
                SEs[9].loop = true;
                SEs[9].Play();
            }
        }

        public void StopHideInClosetSoundSE()
        {
            if (SEs[9].isPlaying)
            {
                SEs[9].Stop();
            }
        }

        public void PlayDoorLockedSE()
        {
            SEs[10].PlayOneShot(SEs[10].clip);
        }

        public void PlayFallSE()
        {
            SEs[11].PlayOneShot(SEs[11].clip);
        }
    }
}
