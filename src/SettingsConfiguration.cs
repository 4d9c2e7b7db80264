/*
 * Holds the player's settings. Load reads them from PlayerPrefs, and InvokeSettings applies them:
 * resolution and fullscreen on desktop, orientation otherwise, then volume and mute to
 * SoundController and language to Localization.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's settings, kept as JSON in PlayerPrefs "Settings". A new one holds the defaults of
/// a first start.
/// </summary>
[Serializable]
public class SettingsConfiguration
{
    public string language = "english";
    public bool fullscreenOn = true;
    public float musicVolume = 1f;
    public float soundVolume = 1f;
    /// <summary>
    /// The resolution defaults to the screen size at the moment the object is created.
    /// </summary>
    public int resolution_width = Screen.width;
    public int resolution_height = Screen.height;
    public ScreenOrientation orientation = ScreenOrientation.AutoRotation;
    public bool soundOn = true;
    public bool musicOn = true;

    public static SettingsConfiguration Load()
    {
        // When FromJson returns null, a new object with the defaults is used instead.
        return JsonUtility.FromJson<SettingsConfiguration>(PlayerPrefs.GetString("Settings")) ?? new SettingsConfiguration();
    }

    public void InvokeSettings()
    {
        // DeviceChange.Awake sets device before it calls Load, so the device is known by the time
        // these settings are applied.
        if (DeviceChange.device == Device.Desktop)
        {
            Screen.SetResolution(resolution_width, resolution_height, fullscreenOn);
        }
        else
        {
            Screen.orientation = orientation;
        }

        // SoundController or Localization may not exist yet, and then their part is skipped.
        if (SoundController.instance != null)
        {
            SoundController.instance.Volume_music = musicVolume;
            SoundController.instance.Volume_effects = soundVolume;
            SoundController.instance.ToggleSound(soundOn);
            SoundController.instance.ToggleMusic(musicOn);
        }

        // The language is changed only when it differs from the current one.
        if (Localization.instance != null && Localization.currentLanguage != language)
        {
            Localization.instance.ChangeLanguage(language);
        }
    }
}
