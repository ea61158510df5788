using System.Collections.Generic;
using UnityEngine;

namespace Naninovel.UI
{
    /// <summary>
    /// The settings page. Screen, resolution, skip mode and the defaults go through its
    /// SystemConfig; the volumes go to the audio manager, which keeps them in PlayerPrefs.
    /// </summary>
    public class OptionsUI : MonoBehaviour
    {
        private SystemConfig systemConfig;

        [SerializeField] private CustomToggle Fullscreen_Toggle;
        [SerializeField] private List<Vector2> Resolution_List;

        public void Awake()
        {
            systemConfig = new SystemConfig();
        }

        public void OnEnable()
        {
            // The toggle is on for windowed mode.
            Fullscreen_Toggle.Init(!systemConfig.fullScreen);
        }

        public void SetFullscreen(bool IsFullscreen)
        {
            systemConfig.SetFullScreen(IsFullscreen);
        }

        public void SetResolution(int Index)
        {
            systemConfig.SetResolution((int)Resolution_List[Index].x, (int)Resolution_List[Index].y);
        }

        public void SetSkipMode(int Mode)
        {
            systemConfig.SetSkipMode((PlayerSkipMode)Mode);
        }

        public void SetToDefault()
        {
            systemConfig.SetToDefault();
            Fullscreen_Toggle.Init(!systemConfig.fullScreen);
            // The config only writes the default volumes into the audio manager's fields; set them
            // through it so that they are heard and saved.
            var audio = ZalveTor.AudioManager.instance;
            SetMasterVolume(audio.masterVolume);
            SetBgmVolume(audio.bgmVolume);
            SetSfxVolume(audio.sfxVolume);
            SetVoiceVolume(audio.voiceVolume);
        }

        public void SetMasterVolume(float value)
        {
            ZalveTor.AudioManager.instance.SetMasterVolume(value);
        }

        public void SetBgmVolume(float value)
        {
            ZalveTor.AudioManager.instance.SetBgmVolume(value);
        }

        public void SetSfxVolume(float value)
        {
            ZalveTor.AudioManager.instance.SetSfxVolume(value);
        }

        public void SetVoiceVolume(float value)
        {
            ZalveTor.AudioManager.instance.SetVoiceVolume(value);
        }
    }
}
