using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class, defining a cutscene action, controlled by CutsceneSample 
/// </summary>
public class CutsceneAction : MonoBehaviour
{
    // SERIALIZED

    #region serialized props

    [SerializeField]
    protected ActorTracker Actor; // ActorTracker to move on cutscene  

    [SerializeField]
    protected CameraTracker Cam; // CameraTracker to move on cutscene

    [SerializeField]
    protected GameObject ObjectsHolder; // Gameobject which holds all objects present in action, and moves from action to action to keep the scene clean and prepared

    [SerializeField]
    protected string DialogTextName; // Text string, which will be proceeded to the Localization Manager to show appropriate dialog 

    [SerializeField]
    protected Sprite DialogCharacterIcon; // Sprites of the story teller should be assigned there 

    [SerializeField]
    protected string DialogEndEvent; // Will be called after player pressess "skip" button from dialog menu

    [SerializeField]
    protected string EndEventName; // Event to finish this action 

    #endregion

    // LOCAL

    #region local props

    protected CutsceneBase Cutscene;

    #endregion


    // UNITY MESSAGES

    #region unity 

    /// <summary>
    /// Cutscene action initiator: enables all required components and  modules, and shows dialog if needed 
    /// </summary>
    /// <param name="cutscene"> Cutscene hook - needed for OnActionEnd communication method </param>
    public virtual void StartAction(CutsceneBase cutscene)
    {
        Cutscene = cutscene;

        // Subscribing here is balanced by EndAction and OnDisable. Starting the same action twice
        // without either would subscribe it twice.
        EventsManager.EventOccured += OnEventOccured;

        if (Actor)
            Actor.Enable(true);

        if (Cam)
            Cam.Enable(true);

        if (ObjectsHolder)
            ObjectsHolder.SetActive(true);

        // DialogTextName must not be null; an empty string means no dialog.
        if (DialogTextName.Length > 0)
            UiManager.Instance.ShowCutsceneDialog(LocalizationManager.GetText(DialogTextName), DialogCharacterIcon, DialogEndEvent);

        if (SoundManager.Instance)
            SoundManager.Instance.PlayFightMusic(false);
    }

    protected virtual void OnEventOccured(string eventName)
    {
        if (eventName != EndEventName)
            return;

        // Only EndEventName ends the action; all other events are ignored.
        EndAction();
    }

    protected virtual void EndAction()
    {
        // unregistering event listeners 
        EventsManager.EventOccured -= OnEventOccured;

        // turning off components 
        if (Actor)
            Actor.Enable(false);

        if (Cam)
            Cam.Enable(false);

        if (ObjectsHolder)
            ObjectsHolder.SetActive(false);

        // ending cutscene action  
        Cutscene.OnActionEnd();
    }

    void OnDisable()
    {
        EventsManager.EventOccured -= OnEventOccured;
    }
}
#endregion
