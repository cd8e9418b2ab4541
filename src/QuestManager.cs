/*
 * A singleton that tracks quest progress. Awake collects the QuestBase of each direct child in
 * order and every QuestElement in the scene, then hides them. The current quest index is stored in
 * PlayerPrefs under "CurQuest" and rises by one on each win, so CurrentQuest indexes the child
 * list. Quests report to OnQuestStart and OnQuestEnded, which raise QuestStart with true or false
 * and show or hide the home button.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


public class QuestManager : MonoBehaviour
{
    public static QuestManager Instance;

    public delegate void QuestEventContainer(bool quest);
    public event QuestEventContainer QuestStart;
    


    public GameObject QuestStartMarkerPref;

    bool _isQuestActive;

    [SerializeField]
    float _newQuestNoticeDelay = 10f;


    List<QuestBase> _questsList = new List<QuestBase>();
    List<QuestElement> _questElementsList = new List<QuestElement>();



    public bool IsQuestActive { get { return _isQuestActive; } }


    /// <summary>
    /// A one-based number for display: a stored index of 0 shows as 1.
    /// </summary>
    public static int QuestNumber { get { return CurrentQuestId + 1; } }
    static int CurrentQuestId
    {
        get { return PlayerPrefs.GetInt("CurQuest", 0); }
        // Saved on every set so progress survives a restart of the app.
        set { PlayerPrefs.SetInt("CurQuest", value); PlayerPrefs.Save(); }
    }
    /// <summary>
    /// Valid only while the stored index is below the quest count; after the last quest is won the
    /// List indexer throws.
    /// </summary>
    public QuestBase CurrentQuest { get { return _questsList[CurrentQuestId]; } }


    void Awake()
    {
        Instance = this;

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);

            QuestBase quest = child.GetComponent<QuestBase>();

            // Child order sets quest order, and Contains stops a quest from being listed twice.
            if (quest && !_questsList.Contains(quest))
                _questsList.Add(quest);
        }


        // FindObjectsOfType skips inactive objects, so an element must be active when this Awake
        // runs to be registered.
        _questElementsList = FindObjectsOfType<QuestElement>().ToList();

        foreach (var element in _questElementsList)
            element.OnLoadedToList();
    }


    void Start()
    {
        // Restart path: put the player at the quest marker, refresh the camera, begin the quest
        // and clear the flag so the restart happens only once.
        if (PlayerData.RestartQuest)
        {
            Linker.PlayerTransform.position = CurrentQuest.MarkerTransform.position;
            Linker.CameraTransform.GetComponent<ThirdPersonOrbitCam>().UpdatePosition();

            CurrentQuest.Begin();

            PlayerData.RestartQuest = false;
        }
        else
        {
            if (CurrentQuestId < _questsList.Count && !_isQuestActive)
                Invoke("ShowNewQuestsNotice", _newQuestNoticeDelay);
        }
    }

    void ShowNewQuestsNotice()
    {
        UiManager.Instance.ShowTextWindow(LocalizationManager.GetText("NewMissionNoticeTitle"), LocalizationManager.GetText("NewMissionNotice"));

        CurrentQuest.ShowQuestMarker();
    }

    public void OnQuestStart()
    {
        if (QuestStart != null)
            QuestStart(true);

        _isQuestActive = true;

        UiManager.Instance.ShowHomeButton(false);
    }

    

    public void OnQuestEnded(bool win)
    {   
        if (QuestStart != null)
            QuestStart(false);

 
        _isQuestActive = false;

        


        UiManager.Instance.ShowHomeButton(true);

        // The rating check runs before the index is increased, so it refers to the quest just won:
        // winning quest 0 or quest 2 can show the prompt.
        if (win)
        {
            //App rating
            if(CurrentQuestId == 0 || CurrentQuestId == 2)
                if(!PlayerData.AppRated)
                     UiManager.Instance.ShowPopupPanel("Rate");
                   

            CurrentQuestId++;

            if (AdsManager.Instance)
                AdsManager.Instance.ShowInterstitial();
        }
            

        // After the last win the index equals the count and no notice is scheduled; after a loss
        // the index is unchanged, so the same quest is offered again.
        if (CurrentQuestId < _questsList.Count)
            Invoke("ShowNewQuestsNotice", _newQuestNoticeDelay);
    }


    public string GetCurrentQuestName()
    {
        return CurrentQuest.Name;
    }


    public void ShowQuestElement(int questId, int stageId, bool enable)
    {
        // Every matching element is toggled, so one stage can drive several of them.
        foreach (var element in _questElementsList)
            if (element.IsMatch(questId, stageId))
                element.Enable(enable);
    }
}
