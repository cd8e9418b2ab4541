/*
 * Base for audio components that follow the global SoundManager. Awake gets the AudioSource, and
 * Start sets the initial volume and, if a manager exists, subscribes to its pause and resume
 * events. Subclasses extend Subscribe, Unsubscribe and InitVolume. OnDestroy unsubscribes only
 * when subscribed and the manager still exists.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class MAudioSource : MonoBehaviour
{
    protected AudioSource audioSource;
    
    /// <summary>
    /// Shares its name with the type; C# resolves SoundManager.Instance in Start to the static
    /// member of the type.
    /// </summary>
    protected SoundManager SoundManager;

    protected bool isPaused;
    protected bool isSubscribed;

    protected virtual void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    protected virtual void Start()
    {
        SoundManager = SoundManager.Instance;

        InitVolume();

        if(SoundManager)
            Subscribe();
    }

    protected virtual void Subscribe()
    {
        isSubscribed = true;

        SoundManager.AudioPause += Pause;
        SoundManager.AudioResume += Resume;
    }

    protected virtual void Unsubscribe()
    {
        isSubscribed = false;

        SoundManager.AudioPause -= Pause;
        SoundManager.AudioResume -= Resume;
    }

    protected virtual void InitVolume()
    {

    }

    protected virtual void SetVolume(float volume)
    {
        audioSource.volume = volume;
    }

    protected virtual void Pause()
    {
        audioSource.Pause();
        isPaused = true;
    }

    /// <summary>
    /// Unpauses only after a Pause from this component, so sources left alone stay as they are.
    /// </summary>
    protected virtual void Resume()
    {
        if (isPaused)
        {
            isPaused = false;
            audioSource.UnPause();
        }
    }

    protected virtual void OnDestroy()
    {
        // The manager check avoids touching a destroyed SoundManager when removing handlers.
        if(isSubscribed && SoundManager)
            Unsubscribe();
    }
}
