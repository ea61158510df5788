/*
 * Wraps the Naninovel audio service in a scene singleton that restores four volume levels from
 * PlayerPrefs and passes sound, voice and background-music requests on to it. Start waits for
 * ManagerGroup to report loaded, fetches the IAudioManager service, applies saved volumes or a 0.5
 * default, and only then sets IsLoaded. The playback methods return early until IsLoaded is true.
 * SetBGM keeps the current track name in CurBGM, so asking for the same name again does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Naninovel;

namespace ZalveTor
{
    public class AudioManager : MonoBehaviour
    {
        private static AudioManager s_Instance = null;

        private IAudioManager audioManager;

        public bool IsLoaded;

        /// <summary>
        /// On first access, finds an AudioManager in the scene and caches it; if none exists it
        /// logs, returns null and searches again on the next call.
        /// </summary>
        public static AudioManager instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
                    if (s_Instance == null)
                        Debug.Log("Could not locate a AudioManager object. \n You have to have exactly one AudioManager in the scene.");
                }
                return s_Instance;
            }
        }
        public string CurBGM;

        public float masterVolume;
        public float bgmVolume;
        public float sfxVolume;
        public float voiceVolume;

        IEnumerator Start()
        {
            // The service is looked up only after ManagerGroup reports loaded.
            yield return new WaitUntil(() => ManagerGroup.instance.IsLoaded);
            audioManager = Engine.GetService<IAudioManager>();

            // Each volume is written both to its field and to the service; a missing key falls
            // back to 0.5.
            if (PlayerPrefs.HasKey("MasterVolume"))
            {
                audioManager.MasterVolume = masterVolume = PlayerPrefs.GetFloat("MasterVolume");
            }
            else
            {
                audioManager.MasterVolume = masterVolume = 0.5f;
            }

            if (PlayerPrefs.HasKey("BgmVolume"))
            {
                audioManager.BgmVolume = bgmVolume = PlayerPrefs.GetFloat("BgmVolume");
            }
            else
            {
                audioManager.BgmVolume = bgmVolume = 0.5f;
            }

            if (PlayerPrefs.HasKey("SfxVolume"))
            {
                audioManager.SfxVolume = sfxVolume = PlayerPrefs.GetFloat("SfxVolume");
            }
            else
            {
                audioManager.SfxVolume = sfxVolume = 0.5f;
            }

            if (PlayerPrefs.HasKey("VoiceVolume"))
            {
                audioManager.VoiceVolume = voiceVolume = PlayerPrefs.GetFloat("VoiceVolume");
            }
            else
            {
                audioManager.VoiceVolume = voiceVolume = 0.5f;
            }

            // Set last, so playback calls are ignored until all four volumes are applied.
            IsLoaded = true;
        }

        /// <summary>
        /// Saves to PlayerPrefs, then updates the field and the service; relies on Start having
        /// assigned audioManager.
        /// </summary>
        public void SetMasterVolume(float value)
        {
            PlayerPrefs.SetFloat("MasterVolume", value);
            masterVolume = value;
            audioManager.MasterVolume = value;
        }

        public void SetBgmVolume(float value)
        {
            PlayerPrefs.SetFloat("BgmVolume", value);
            bgmVolume = value;
            audioManager.BgmVolume = bgmVolume;
        }

        public void SetSfxVolume(float value)
        {
            PlayerPrefs.SetFloat("SfxVolume", value);
            sfxVolume = value;
            audioManager.SfxVolume = sfxVolume;
        }

        public void SetVoiceVolume(float value)
        {
            PlayerPrefs.SetFloat("VoiceVolume", value);
            voiceVolume = value;
            audioManager.VoiceVolume = voiceVolume;
        }

        public void PlaySE(string SE)
        {
            if (!IsLoaded) return;
            // The returned task is not awaited.
            audioManager.PlaySfxAsync(SE, 1, 0);
        }

        public void PlayVoice(string Voice)
        {
            if (!IsLoaded) return;
            audioManager.PlayVoiceAsync(Voice, 1);
        }

        public void SetBGM(string BGM)
        {
            if (!IsLoaded)  //尚未載入完成  
            {
                print("音效管理尚未載入完成:" + BGM);
                return;
            }
            print("設置背景音樂:" + BGM);
            print("當前背景音樂：" + CurBGM);
            // A name equal to CurBGM skips the restart; otherwise StopBGM clears CurBGM and stops
            // all BGM, and then the new name is recorded before playback.
            if (!CurBGM.Equals(BGM))
            {
                StopBGM();
                CurBGM = BGM;
                audioManager.PlayBgmAsync(BGM, 1, 0);
                print("播放背景音樂:" + BGM);
            }
            else
            {
                print("相同的背景音 不處理");
            }

        }

        public void StopBGM()
        {
            print("停止背景音樂");
            // The log above prints even when not loaded; clearing CurBGM lets the next SetBGM call
            // play any name.
            if (!IsLoaded) return;
            CurBGM = "";
            audioManager.StopAllBgmAsync();
        }
    }
}
