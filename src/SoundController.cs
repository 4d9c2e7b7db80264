using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the music of each scene on one channel and the effects on another. Kept across scenes.
/// </summary>
public class SoundController : MonoBehaviour
{
    public enum SFX_Type { ButtonClear, ButtonUnlock };

    public AudioClip menuMusic;
    public AudioClip levelMusic;
    public AudioClip buttonClear;
    public AudioClip buttonUnlock;
    public float fadeInTime = 1f;

    public AudioSource activeMusicChannel;
    public AudioSource effectsChannel;

    public bool sound_on = true;
    public bool music_on = true;

    float volume_music = 1f;
    float volume_effects = 1f;

    public float Volume_music
    {
        get { return volume_music; }
        set { volume_music = value; activeMusicChannel.volume = value; }
    }

    public float Volume_effects
    {
        get { return volume_effects; }
        set { volume_effects = value; effectsChannel.volume = value; }
    }

    public static SoundController instance = null;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);

        activeMusicChannel = CreateChannel("Music");
        activeMusicChannel.loop = true;
        effectsChannel = CreateChannel("Effects");
    }

    private void Start()
    {
        PlayMusic(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    AudioSource CreateChannel(string channelName)
    {
        GameObject channel = new GameObject(channelName);
        channel.transform.SetParent(transform);
        return channel.AddComponent<AudioSource>();
    }

    public void ToggleSound(bool isOn)
    {
        sound_on = isOn;
        effectsChannel.mute = !isOn;
    }

    public void ToggleMusic(bool isOn)
    {
        music_on = isOn;
        activeMusicChannel.mute = !isOn;
    }

    /// <summary>
    /// A varied pitch keeps a sound that repeats often from sounding the same each time.
    /// </summary>
    public void PlaySound(SFX_Type type, bool varyPitch)
    {
        if (!sound_on)
            return;
        effectsChannel.pitch = varyPitch ? Random.Range(0.9f, 1.1f) : 1f;
        effectsChannel.PlayOneShot(type == SFX_Type.ButtonClear ? buttonClear : buttonUnlock);
    }

    /// <summary>
    /// The Level scene has its own track, every other scene the menu's; a track that is already
    /// on the channel goes on from where it was.
    /// </summary>
    public void PlayMusic(string sceneName)
    {
        AudioClip clip = sceneName == "Level" ? levelMusic : menuMusic;
        if (activeMusicChannel.clip == clip)
        {
            activeMusicChannel.UnPause();
            if (activeMusicChannel.isPlaying)
                return;
        }
        activeMusicChannel.clip = clip;
        activeMusicChannel.Play();
    }

    public void SetMusicFadeLevel(float level)
    {
        activeMusicChannel.volume = Volume_music * level;
    }

    public IEnumerator FadeIn()
    {
        float level = 0;
        while (level < 1)
        {
            SetMusicFadeLevel(level);
            level += Time.deltaTime / fadeInTime;
            yield return null;
        }
        SetMusicFadeLevel(1);
    }
}
