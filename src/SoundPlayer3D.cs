/*
 * Plays a named clip through the AudioSource on this object, found once and then cached.
 */
using UnityEngine;
public class SoundPlayer3D : MonoBehaviour
{
    [SerializeField]
    private NamedClip[] _clips;
    private AudioSource _audio;

    AudioSource Audio
    {
        get
        {
            if(!_audio)
            {
                _audio = GetComponent<AudioSource>();
            }
            return _audio;
        }
    }
    public void PlaySound(SoundManager.SoundName sName)
    {
        AudioClip clip = null;
        // The loop does not stop at a match, so the last entry with the name wins; with no match
        // the source is left untouched.
        foreach (var c in _clips)
        {
            if (c.SoundName != sName)
                continue;
            clip = c.Clip;
        }
        if (!clip) return;
        Audio.clip = clip;
        Audio.Play();
    }
}
[System.Serializable]
public class NamedClip
{
    public AudioClip Clip;
    public SoundManager.SoundName SoundName;
}
