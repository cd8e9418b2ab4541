/*
 * Persistent audio hub: the first instance survives scene loads and later copies destroy
 * themselves. It plays nothing itself; it raises events that subscribed SoundBase and
 * MusicBaseScript components react to, stores volumes in PlayerPrefs, and runs the fight music
 * sequence as a coroutine.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour
{

	public static SoundManager Instance;

    public delegate void MethodContainer();
    public delegate void PlayContainer(SoundName sName);
    public delegate void PlayMusicContainer(MusicName mName);
    public delegate void VolumeMethodContainer(float volume);

    public event PlayContainer Play;
    public event PlayContainer Stop;
    public event PlayMusicContainer PlayMusic;
    public event VolumeMethodContainer SoundVolumeChange;
    public event VolumeMethodContainer MusicVolumeChange;
    public event MethodContainer AudioPause;
    public event MethodContainer AudioResume;

    private Coroutine _fightMusic;

    /// <summary>
    /// SoundBase matches these against its inspector field; Unity serializes enums as integers, so
    /// inserting or reordering entries shifts the sounds already assigned.
    /// </summary>
    public enum SoundName
    {
        Click,
        EntityDie,
        Punch1,
        Punch2,
        Punch3,
        EnemyDead,
        Rope,
        Wings,
        PlayerHit,
        Aid,
        HiddenObject,
        LevelUp,
        Cash,
        ArmorBonus,
        Air,
        Beep,
        CarExplosion,
        JetEngine,
        Jump,
        Landing,
        LaserRifleShot,
        AimLocked,
        MissileExplosion,
        MissileLaunch,
        Applause,
        Success,
        Custom,

        SliderFill,

        PanicScream,
        FightStart,
        FightLoop,
        FightEnd,
        CavePlaceClick
    };

    /// <summary>
    /// MusicBaseScript indexes its clip array by this value, so the order must match the clips.
    /// </summary>
    public enum MusicName
    {
        MainMenu,
        Game,
        Cave
    };

    public float MusicVolume
    {
        // Defaults to 1 when nothing has been saved; each write is saved to disk at once.
        get { return PlayerPrefs.GetFloat("MusicVolume", 1f); }
        private set
        {
            PlayerPrefs.SetFloat("MusicVolume", value);
            PlayerPrefs.Save();
        }
    }

    public float SoundVolume
    {
        get { return PlayerPrefs.GetFloat("SoundVolume", 1f); }
        private set
        {
            PlayerPrefs.SetFloat("SoundVolume", value);
            PlayerPrefs.Save();
        }
    }

    public void SwitchMusic(MusicName mName)
    {
        // Raising an event with no handlers would throw NullReferenceException, which the null
        // checks here and below prevent.
        if(PlayMusic == null)
            return;

        PlayMusic(mName);
    }

    public void PlaySound(SoundName sName)
    {
        if (Play == null)
            return;
        Play(sName);
    }

    public void StopSound(SoundName sName)
    {
        if (Stop == null)
            return;
        Stop(sName);
    }

    public void ResumePauseAudio()
    {
        if (AudioResume == null)
			return;
        AudioResume();
    }

    public void PasueAllAudio()
    {
		if (AudioPause == null)
			return;
        AudioPause();
    }

    public void SetSoundVolume(float volume)
    {
        // With no subscribers the call returns early and the new value is not stored.
        if (SoundVolumeChange == null)
            return;

        SoundVolume = volume;
        SoundVolumeChange(volume);      
    }

    public void SetMusicVolume(float volume)
    {
        if (MusicVolumeChange == null)
            return;

        MusicVolume = volume;
        MusicVolumeChange(volume);      
    }

    /// <summary>
    /// With play true, any running sequence restarts from the start sound. With play false, a
    /// tracked sequence is cancelled and FightEnd plays, then the loop stops. _fightMusic stays set
    /// after the coroutine finishes, so FightEnd also plays once the loop has begun.
    /// </summary>
    public void PlayFightMusic(bool play)
    {
        if (play)
        {
            if (_fightMusic != null)
            {
                StopCoroutine(_fightMusic);
                _fightMusic = null;
            }

            _fightMusic = StartCoroutine(FightMusic());
        }
        else
        {
            if (_fightMusic != null)
            {
                StopCoroutine(_fightMusic);
                _fightMusic = null;

                PlaySound(SoundName.FightEnd);
            }

            StopSound(SoundName.FightLoop);
        }
    }

    IEnumerator FightMusic()
    {
        PlaySound(SoundName.FightStart);

        // The loop starts after a fixed 3.03 second wait.
        yield return new WaitForSeconds(3.03f);

        PlaySound(SoundName.FightLoop);
    }

    /// <summary>
    /// Keeps one SoundManager across scenes; a second instance destroys its own GameObject.
    /// </summary>
    void Awake()
    {
        if (!Instance)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        else if (Instance != this)
            Destroy(gameObject);
    }
}
