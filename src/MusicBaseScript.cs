/*
 * Music player driven by SoundManager: it starts at the saved music volume, follows volume
 * changes, and on PlayMusic plays the clip whose array index equals the MusicName value.
 */
using UnityEngine;

public class MusicBaseScript : MAudioSource
{
    [SerializeField]
    private AudioClip[] _musicClips;

    protected override void InitVolume()
    {
        base.InitVolume();

        if(SoundManager)
            audioSource.volume = SoundManager.MusicVolume;
    }

    protected override void Subscribe()
    {
        base.Subscribe();

        SoundManager.MusicVolumeChange += SetVolume;
        SoundManager.PlayMusic += PlayMusicClip;
    }

    protected override void Unsubscribe()
    {
        base.Unsubscribe();

        SoundManager.MusicVolumeChange -= SetVolume;
        SoundManager.PlayMusic -= PlayMusicClip;
    }

    protected virtual void PlayMusicClip(SoundManager.MusicName musicClipName)
    {
        // The enum order maps to clips (MainMenu 0, Game 1, Cave 2); a name past the end of the
        // array is ignored.
        int index = (int) musicClipName;

        if (index >= _musicClips.Length)
            return;

        audioSource.clip = _musicClips[index];
        audioSource.Play();
    }
}
