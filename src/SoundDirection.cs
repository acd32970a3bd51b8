/*
 * Plays a named action sound through SoundManager when the cue plays. The cue reports itself
 * finished on its first tick, without waiting for the sound to finish.
 */
using UnityEngine;

public class SoundDirection : DirectionBasic
{
    public string m_soundName;

    public void SetSoundDirection( string soundName )
    {
        m_soundName = soundName;
    }

    public override void ShowInfo()
    {
        Debug.Log(string.Format("Sound Name : {0}", m_soundName));
    }

    public override void Play()
    {
        SoundManager.Instance.PlayActionSound(m_soundName);
    }

    public override void ProcessPlay(float value)
    {
        if (m_end)
        {
            return;
        }

        m_end = true;
    }
}
