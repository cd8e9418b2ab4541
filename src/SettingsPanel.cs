/*
 * Binds the sound, music and look-sensitivity controls once, on Start. The sliders set volumes
 * directly and keep the button icons in sync. The buttons toggle between volume 0 and 1 and move
 * the slider to match. Sprite 0 is the on icon and sprite 1 the off icon. Volume controls are
 * wired only when a SoundManager instance exists, but the sensitivity slider is wired in every
 * case.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour
{
    public Button SoundButton;
    public Button MusicButton;
    public Slider SoundSlider;
    public Slider MusicSlider;
    public Slider SenseSlider;

    public Sprite[] SoundButtonSprites;
    public Sprite[] MusicButtonSprites;

    /// <summary>
    /// These flags mirror whether each volume is nonzero and decide which way a button click
    /// toggles.
    /// </summary>
    private bool _isSound;
    private bool _isMusic;

    private void Start()
    {
        InitInterface();
    }

    private void InitInterface()
    {
        if (SoundManager.Instance)
        {
            _isMusic = SoundManager.Instance.MusicVolume != 0;
            _isSound = SoundManager.Instance.SoundVolume != 0;

            SoundButton.image.sprite = SoundButtonSprites[_isSound ? 0 : 1];
            MusicButton.image.sprite = MusicButtonSprites[_isMusic ? 0 : 1];

            // Slider values are set before the listeners are added, so filling them in does not
            // call back into SoundManager.
            SoundSlider.value = SoundManager.Instance.SoundVolume;
            MusicSlider.value = SoundManager.Instance.MusicVolume;

            SoundSlider.onValueChanged.AddListener(OnSoundSlider);
            MusicSlider.onValueChanged.AddListener(OnMusicSlider);
            SoundButton.onClick.AddListener(OnSound);
            MusicButton.onClick.AddListener(OnMusic);
        }
        // Every change of the sensitivity slider is written straight to PlayerData.LookSenseMulti.
        SenseSlider.value = PlayerData.LookSenseMulti;
        SenseSlider.onValueChanged.AddListener(OnSenseSlider);
    }

    private void OnMusicSlider(float volume)
    {
        if (volume > 0)
        {
            _isMusic = true;
            SoundManager.Instance.SetMusicVolume(volume);
            MusicButton.image.sprite = MusicButtonSprites[0];
        }
        else
        {
            _isMusic = false;
            SoundManager.Instance.SetMusicVolume(0);
            MusicButton.image.sprite = MusicButtonSprites[1];
        }
    }

    private void OnSoundSlider(float volume)
    {
        if (volume > 0)
        {
            _isSound = true;
            SoundManager.Instance.SetSoundVolume(volume);
            SoundButton.image.sprite = SoundButtonSprites[0];
        }
        else
        {
            _isSound = false;
            SoundManager.Instance.SetSoundVolume(0);
            SoundButton.image.sprite = SoundButtonSprites[1];
        }
    }

    private void OnSenseSlider(float value)
    {
        PlayerData.LookSenseMulti = value;
    }

    private void OnMusic()
    {
        if (_isMusic)
        {
            _isMusic = false;
            SoundManager.Instance.SetMusicVolume(0);
            MusicButton.image.sprite = MusicButtonSprites[1];
            // Setting the value raises onValueChanged when it actually changes, so the slider
            // handler also runs with 0 and repeats these updates.
            MusicSlider.value = 0;
        }
        else
        {
            _isMusic = true;
            SoundManager.Instance.SetMusicVolume(1);
            MusicButton.image.sprite = MusicButtonSprites[0];
            // Turning music back on always restores full volume 1, not the level it had before.
            MusicSlider.value = 1;
        }
    }

    private void OnSound()
    {
        if (_isSound)
        {
            _isSound = false;
            SoundManager.Instance.SetSoundVolume(0);
            SoundButton.image.sprite = SoundButtonSprites[1];
            SoundSlider.value = 0;
        }
        else
        {
            _isSound = true;
            SoundManager.Instance.SetSoundVolume(1);
            SoundButton.image.sprite = SoundButtonSprites[0];
            // As with music, switching sound back on jumps to full volume and triggers the slider
            // handler.
            SoundSlider.value = 1;
        }
    }
}
