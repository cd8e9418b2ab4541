/*
 * Audio source bound to one SoundName set in the inspector: it plays or stops when SoundManager
 * raises Play or Stop for that name and follows sound volume changes.
 */
using UnityEngine;

public class SoundBase : MAudioSource
{
    [SerializeField]
    protected SoundManager.SoundName SoundName;
    
    protected override void InitVolume()
    {
        base.InitVolume();

        if(SoundManager)
            audioSource.volume = SoundManager.SoundVolume;
    }

    protected override void Subscribe()
    {
        base.Subscribe();

        SoundManager.SoundVolumeChange += SetVolume;
        SoundManager.Play += OnPlayEvent;
        SoundManager.Stop += StopEvent;
    }

    protected override void Unsubscribe()
    {
        base.Unsubscribe();

        SoundManager.SoundVolumeChange -= SetVolume;
        SoundManager.Play -= OnPlayEvent;
        SoundManager.Stop -= StopEvent;
    }

    protected virtual void OnPlayEvent(SoundManager.SoundName sName)
    {
        // Ignores a play request while already playing, so repeated calls don't restart the clip.
        if(SoundName == sName && !audioSource.isPlaying)
            audioSource.Play();
    }

    protected virtual void StopEvent(SoundManager.SoundName sName)
    {
        // A paused source reports isPlaying as false, so it isn't stopped here.
        if(SoundName == sName && audioSource.isPlaying)
            audioSource.Stop();
    }
}
