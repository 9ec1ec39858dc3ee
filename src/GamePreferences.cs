/*
 * Keeps game options in static fields and mirrors each change to PlayerPrefs: each property setter
 * goes through a Set method that applies the value to the screen, quality settings, audio
 * listener, mixer or localization and stores it at once. Load reads saved values back through
 * those same setters, so it both restores and reapplies them; SoundManager.masterMixer and the
 * LocalizationManager language list must be ready before it runs.
 */
using UnityEngine;

/// <summary>
/// Static class for saving Game options (Preferences)
/// </summary>
public static class GamePreferences
{
    static int _details; //0 Low - 1 Medium - 2 High
    static float _masterVolume;
    static float _effectsVolume;
    static float _musicVolume;
    static string _language;

    const string kVSync = "vSync";
    const string kDetails = "Details";
    const string kmasterVolume = "MasterVolume";
    const string keffectsVolume = "EffectsVolume";
    const string kmusicVolume = "MusicVolume";
    const string klanguage = "Language";

    public static int screenWidht { get { return Screen.width; } }
    public static int screenHeight { get { return Screen.height; } }

    //FullScreen
    public static bool fullScreen
    {
        get
        {
            return Screen.fullScreen;
        }
        // Only Screen is changed; full screen is not written to PlayerPrefs here.
        set
        {
            Screen.fullScreen = value;
        }
    }

    //VSync
    public static int vSync
    {
        get
        {
            return QualitySettings.vSyncCount;
        }
        set
        {
            SetVSync(value);
        }
    }

    //Details
    public static int details
    {
        get
        {
            return _details;
        }
        set
        {
            SetDetails(value);
        }
    }

    //Volumes
    public static float masterVolume
    {
        get
        {
            return _masterVolume;
        }
        set
        {
            SetMasterVolume(value);
        }
    }

    public static float effectsVolume
    {
        get
        {
            return _effectsVolume;
        }
        set
        {
            SetEffectsVolume(value);
        }
    }

    public static float musicVolume
    {
        get
        {
            return _musicVolume;
        }
        set
        {
            SetMusicVolume(value);
        }
    }

    //Language
    public static string language
    {
        get
        {
            return _language;
        }
        set
        {
            SetLanguage(value);
        }
    }
    
    
    //Carregar prefer?ncias
    public static void Load()
    {
        // Defaults apply when a key was never saved: vSync 0, details 2, every volume 1.
        vSync = PlayerPrefs.GetInt(kVSync, 0);
        details = PlayerPrefs.GetInt(kDetails, 2);

        masterVolume = PlayerPrefs.GetFloat(kmasterVolume, 1f);
        effectsVolume = PlayerPrefs.GetFloat(keffectsVolume, 1f);
        musicVolume = PlayerPrefs.GetFloat(kmusicVolume, 1f);
       
        // The default is the SystemLanguage enum name; SetLanguage may settle on another language
        // if that name is not configured.
        language = PlayerPrefs.GetString(klanguage, Application.systemLanguage.ToString());
       
    }

    public static void SetResolution(Resolution r)
    {
        // Keeps the current full-screen state while changing size.
        Screen.SetResolution(r.width, r.height, fullScreen);
    }

    static void SetVSync(int v)
    {
        QualitySettings.vSyncCount = v;
        PlayerPrefs.SetInt(kVSync, v);
    }
    static void SetDetails(int v)
    {
        _details = v;
        PlayerPrefs.SetInt(kDetails, v);
    }
    static void SetMasterVolume(float v)
    {
        // Volumes are clamped to 0..1 before being applied and saved.
        v = Mathf.Clamp01(v);
        AudioListener.volume = v;
        _masterVolume = v;
        PlayerPrefs.SetFloat(kmasterVolume, v);
    }
    static void SetEffectsVolume(float v)
    {
        v = Mathf.Clamp01(v);
        _effectsVolume = v;
        SoundManager.masterMixer.SetFloat("SFXVol", (SoundValueToAttenuation(v)));
        SoundManager.masterMixer.SetFloat("SFX_UnscaledVol", (SoundValueToAttenuation(v)));
        PlayerPrefs.SetFloat(keffectsVolume, v);
    }

    static void SetMusicVolume(float v)
    {
        v = Mathf.Clamp01(v);
        _musicVolume = v;
        SoundManager.masterMixer.SetFloat("BGMVol", (SoundValueToAttenuation(v)));
        PlayerPrefs.SetFloat(kmusicVolume, v);
    }

    static void SetLanguage(string lang)
    {
        LocalizationManager.LoadLanguage(lang);
        // Stores the language the manager actually loaded, which after a fallback differs from
        // lang, and saves that instead.
        _language = LocalizationManager.currentLanguage;
        PlayerPrefs.SetString(klanguage, _language);
    }

    /// <summary>
    /// Converts a 0..1 volume to decibels as 20 * log10(v): 1 gives 0 dB and 0.5 about -6 dB. Zero
    /// maps to -80 because log10(0) is negative infinity.
    /// </summary>
    static float SoundValueToAttenuation(float v)
    {
        if (v == 0f)
            return -80f;

        return Mathf.Log10(v) * 20;
    }
}
