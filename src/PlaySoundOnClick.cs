/*
 * Plays the click sound on pointer press rather than release, and stays silent when no
 * SoundManager exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class PlaySoundOnClick : MonoBehaviour, IPointerDownHandler {

    public void OnPointerDown(PointerEventData eventData)
    {
        if(SoundManager.Instance)
        {
            SoundManager.Instance.PlaySound(SoundManager.SoundName.Click);
        }
    }
}
