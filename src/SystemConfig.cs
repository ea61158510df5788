/*
 * Holds the display, skip-mode and audio settings used by an options screen. The constructor
 * snapshots the current screen mode, size and refresh rate, the Naninovel script player's skip
 * mode and the Naninovel audio manager, so Engine services must be ready before it is created.
 * Each setter applies its change to Unity or Naninovel and then mirrors it into the matching
 * field. The volume properties read live from audioManager instead of storing values.
 */
using UnityEngine;
using Naninovel;
using UnityEngine.Events;
[System.Serializable]
public class BoolEvent : UnityEvent<bool> { }

public class SystemConfig
{

    public bool fullScreen;

    public Resolution screenResolusion;

    public PlayerSkipMode skipMode;


    public IAudioManager audioManager;
    public float MasterVolume => audioManager.MasterVolume;   // 主聲量
    public float BGMVolume => audioManager.BgmVolume;  // 音樂聲量
    public float SFXVolume => audioManager.SfxVolume;// 音效聲量
    public float VoiceVolume => audioManager.VoiceVolume;// 語音聲量


    public SystemConfig()
    {

        fullScreen = Screen.fullScreen;
        screenResolusion = new Resolution();
        screenResolusion.width = Screen.width;
        screenResolusion.height = Screen.height;
        screenResolusion.refreshRate = Screen.currentResolution.refreshRate;
        skipMode = Engine.GetService<IScriptPlayer>().SkipMode;





        audioManager = Engine.GetService<IAudioManager>();


    }

    /// <summary>
    /// Restores full screen at the display's native size, sets the four volumes to 0.5, stores and
    /// selects the zh-TW locale, then asks the state manager to save settings. Full screen is set
    /// first so that SetResolution passes the updated fullScreen flag.
    /// </summary>
    public async void SetToDefault()
    {
        //螢幕全屏
        SetFullScreen(true);
        //螢幕解析度
        SetResolution(Display.main.systemWidth, Display.main.systemHeight);

        //聲量

        ZalveTor.AudioManager.instance.masterVolume = 0.5f;
        // Defaults are written to ZalveTor.AudioManager, not to the Naninovel audioManager
        // the getters read from.
        ZalveTor.AudioManager.instance.bgmVolume = 0.5f;
        ZalveTor.AudioManager.instance.sfxVolume = 0.5f;
        ZalveTor.AudioManager.instance.voiceVolume = 0.5f;
        //語言




        
        var locale = "zh-TW";
        PlayerPrefs.SetString("locale", locale);
        await Engine.GetService<ILocalizationManager>().SelectLocaleAsync(locale);
        

        Engine.GetService<IStateManager>().SaveSettingsAsync();
    }

    /// <summary>
    /// 設定螢幕全屏(true or false)
    /// </summary>
    /// <param name="fullscreen">全屏化的bool值</param>
    public void SetFullScreen(bool fullscreen)
    {

        Debug.Log("fullscreen:" + fullscreen);
        Screen.fullScreen = fullscreen;

        fullScreen = fullscreen;


    }

    /// <summary>
    /// 設定螢幕解析度
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    public void SetResolution(int width, int height)
    {

        // Uses the stored fullScreen flag, so when both change, SetFullScreen should be called
        // first.
        Screen.SetResolution(width, height, fullScreen);

        screenResolusion.width = width;
        screenResolusion.height = height;


    }

    public void SetSkipMode(PlayerSkipMode mode)
    {
        Engine.GetService<IScriptPlayer>().SkipMode = mode;

        // The field is updated only after the script player accepts the new mode.
        skipMode = mode;
    }

    public enum VolumeType
    {
        Master,
        BGM,
        SFX,
        Voice
    }
}
