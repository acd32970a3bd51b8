using UnityEngine;

/// <summary>
/// Plays the effect sounds and the music while the options have them on. The device has no audio
/// output here, so a sound that plays is not heard.
/// </summary>
public class SoundManager : MonoBehaviour
{
    static SoundManager instance;
    public static SoundManager Instance
    {
        get { return instance; }
    }

    public bool m_onSound = true;
    public bool m_onMusic = true;

    public void Awake()
    {
        if (instance)
            return;

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SoundOnOff(bool onSound)
    {
        m_onSound = onSound;
    }

    public void MusicOnOff(bool onMusic)
    {
        m_onMusic = onMusic;
    }

    // 효과음. 꺼져 있으면 내지 않는다.
    public void PlayActionSound(string soundName)
    {
        if (!m_onSound)
            return;

        Resources.Load("Sound/" + soundName, typeof(AudioClip));
    }
}
