/*
 * Keeps a single SoundManager in the static instance, destroying the GameObject of any later
 * duplicate. It plays background themes and indexed one-shot effects from serialized AudioSource
 * arrays. Start begins the looping title theme, and the Kalimba theme pauses it and fades in theme
 * 1. The fade coroutines change volume by frame delta and must be run through StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

namespace Yumenikki_TheRoom
{
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager instance = null;

        [SerializeField] public AudioSource[] themes;
        [SerializeField] public AudioSource[] SEs;
        /// <summary>
        /// The last source started through PlayBGM; Awake sets it to this object's own AudioSource.
        /// </summary>
        AudioSource curBGM;
        void Awake()
        {
			if ( instance != null && instance != this )
			{
				Destroy ( this.gameObject ); // 重複を許さない唯一のInstance
				return;
			}
			instance = this;
			curBGM = GetComponent < AudioSource > ();
		}
		// Start is called before the first frame update
		void Start()
        {
            PlayTitleTheme();
        }

        void ReadyToPlay ()
        {
            PlayKalimbaTheme ();
        }

        public void PlayBGM (AudioSource audioSource, bool bLoop = false)
        {
            // Returns early when the source is already the current one, so repeated calls neither
            // restart it nor change its loop flag. The previous source is not stopped.
            if ( curBGM != null )
            {
                if ( curBGM == audioSource )
                {
                    return;
                }
            }
            audioSource.loop = bLoop;
            audioSource.Play ();
            curBGM = audioSource;

        }

        public void StopBGM (AudioSource audioSource)
        {
            audioSource.Stop ();
        }
        public void PlaySE (AudioSource audioSource)
        {
            if (audioSource == null ) { return; }
            audioSource.PlayOneShot (audioSource.clip);
        }



        /// <summary>
        /// Lowers volume each frame by the starting volume times frame delta over fadeTime, so it
        /// reaches zero in about fadeTime seconds. It then stops the source and restores the
        /// starting volume, or sets finalVol when that is non-zero.
        /// </summary>
        public IEnumerator FadeOut (AudioSource audioSource, float fadeTime, float finalVol = 0.0f)
        {
            float initialVolume = audioSource.volume;
            while (audioSource.volume > 0)
            {
                audioSource.volume -= initialVolume * Time.deltaTime / fadeTime;
                if ( audioSource.volume == 0 ) { break; }
                yield return null;
            }
            audioSource.Stop ();
            audioSource.volume = initialVolume;
            if  ( finalVol != 0.0f ) { audioSource.volume = finalVol; }
        }

        /// <summary>
        /// Starts from silence and adds 0.2 times frame delta over fadeTime each frame, so reaching
        /// volume 1 takes about five times fadeTime; fadeTime 1 gives about 5 s. Loop is set only
        /// after the fade completes.
        /// </summary>
        public IEnumerator FadeIn (AudioSource audioSource, float fadeTime, bool bLoop = false)
        {
            float initialVolume = 0.2f;
            audioSource.volume = 0.0f;
            audioSource.Play ();
            while (audioSource.volume < 1.0f)
            {
                audioSource.volume += initialVolume * Time.deltaTime / fadeTime;
                yield return null;
            }
            audioSource.volume = 1;
            audioSource.loop = bLoop;
        }


        public void StopMainBGM ()
        {
        }

        public void PlayTitleTheme ()
        {
            if ( !themes[0].isPlaying) {
                themes[0].loop = true;
                themes[0].Play();

            }
        }

        public void PlayKalimbaTheme ()
        {
            if ( themes[0].isPlaying) {
                themes [0].Pause();
            }
            StartCoroutine ( FadeIn ( themes[1], 1.0f, true ) );

        }

        public void FadeOutKalimbaTheme ()
        {
            // Fades theme 1 out over about a second, stops it, and leaves its volume at 1 for the
            // next play.
            StartCoroutine ( FadeOut ( themes[1], 1.0f, 1.0f ) );
        }



        public void PlayDoorCloseSE()
        {
            // The effect methods use fixed slots in SEs, so the array order set in the inspector
            // must match each method's index.
            SEs[0].PlayOneShot (SEs[0].clip);
        }

        public void PlayChairActivateSE ()
        {
            // Slot 1 plays at half volume scale, and slot 8 below plays at a quarter.
            SEs [1].PlayOneShot(SEs[1].clip, 0.5f);
        }

        public void PlayTurnTVOnSE ()
        {
            SEs [2].PlayOneShot(SEs[2].clip);
        }

        public void PlayTurnTVOffSE ()
        {
            SEs [3].PlayOneShot(SEs[3].clip);
        }

        public void PlayFootstepSE ()
        {
            SEs [4].PlayOneShot(SEs[4].clip);
        }
        public void PlayCarpetSE ()
        {
            SEs[5].PlayOneShot(SEs[5].clip);
        }
        public void PlayBedSE ()
        {
            SEs[6].PlayOneShot(SEs[6].clip);
        }

        public void PlayUnlockDoorSE ()
        {
            SEs[7].PlayOneShot(SEs[7].clip);
        }

        public void PlayTitleSoundSE ()
        {
            SEs[8].PlayOneShot(SEs[8].clip, 0.25f);
        }
    }
}
