using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This class if only an interface to initiate logics and progation of certain quests. 
/// It does not contain almost any main logic - makes initializations only and delegates all other tasks to:
/// QuestZoneBorder 
/// actions: * these usually contains some specific logics - controllers, managers, handlers, trackers 
/// and * common action types, such as CoverAction, CutsceneAction.cs, ElectroShockAction, QuestActions, TimeAction, UpgradeActions, ZoneAction - these should be extended from desired classes for concrete needs.
/// </summary>
public class QuestBase : MonoBehaviour, IShowVideo
{
    // LOCAL, SERIALIZED

    #region serialized

    [SerializeField]
    int _questId;

    [SerializeField]
    string _questName;

    [SerializeField]
    QuestReward _reward;

    [SerializeField]
    QuestAction[] _actionsList;

    [SerializeField]
    Transform _markerPosition;

    [SerializeField]
    QuestZoneBorder _questZoneBorder;

    [SerializeField]
    bool _isTimer;

    #endregion


    #region private local

    QuestTimer Timer
    {
        get
        {
            if (!_qTimer)
                _qTimer = GetComponent<QuestTimer>();

            return _qTimer;
        }
    }

    public int Id => _questId;
    public string Name => _questName;
    public Transform MarkerTransform => _markerPosition;

    QuestTimer _qTimer;
    GameObject _questMarkerObj; // GlobalMap Marker

    int _currentIndex;

    #endregion

    // GLOBAL

    /// <summary>
    /// Displays accept marker on the global map 
    /// </summary>
    public void ShowQuestMarker()
    {
        if (_questMarkerObj)
            return;

        // Only one start marker exists at a time; it is destroyed when the quest begins.
        _questMarkerObj = Instantiate(QuestManager.Instance.QuestStartMarkerPref);
        _questMarkerObj.transform.position = _markerPosition.position;
        _questMarkerObj.transform.eulerAngles = _markerPosition.eulerAngles;

        _questMarkerObj.GetComponent<QuestMarker>().LinkQuest(this);
    }

    /// <summary>
    /// Called on marker open - initialize the quest. 
    /// </summary>
    public void Begin()
    {
        // A quest with no actions never starts, and the zone border is not initialized.
        if (!_actionsList.Any())
            return;

        _currentIndex = 0;

        StartAction(_currentIndex);
        // The zone border is set up after the first action has begun.
        _questZoneBorder.Init(this, Linker.PlayerTransform);

        QuestManager.Instance.OnQuestStart();

        if (_questMarkerObj)
            Destroy(_questMarkerObj);
    }

    /// <summary>
    /// Initiates the action with the given index in chain 
    /// </summary>
    public void StartAction(int index)
    {
        _actionsList[index].Begin(this);

        // Quest 0 offers the armor video ad when action 1 starts, and quest 2 grants 8 ammo when
        // action 3 starts. Both depend on action order.
        if (Id == 0 && index == 1)
        {
            if (!PlayerData.ShowArmorBonus)
                UiManager.Instance.ShowVideoAdPanel(RewardPanelTypes.Armor, this);
        }

        if (Id == 2 && index == 3)
        {
            PlayerData.AmmoCount += 8;
        }

        if (_isTimer)
            Timer.OnActionStart(index);
    }

    /// <summary>
    /// Initiating play of next action in chain, if all were completet - quest ended successfuly 
    /// </summary>
    public void NextAction()
    {
        _currentIndex++;

        // After the last action the quest ends as a win.
        if (_currentIndex >= _actionsList.Length)
            StartCoroutine(End(true));
        else
            StartAction(_currentIndex);
    }

    /// <summary>
    /// Ends quest successfuly or not, depending on the input parameter 
    /// </summary>
    /// <param name="win"> Determines if quest ended successfuly or not </param>
    public virtual IEnumerator End(bool win, GameObject warningObj = null)
    {
        if (_isTimer)
            Timer.StopTimer(true);

        if (!win)
        {
            // On failure the currently running action is ended first, so a cutscene restores the
            // UI and player control.
            _actionsList[_currentIndex].End(false);
            UiManager.Instance.ShowEndPanel(EndType.MissionFailed);
        }

        // The 2 second delay lets the failed panel be seen before the quest is ended or the reward
        // shown.
        yield return new WaitForSeconds(2);

        if (win) UiManager.Instance.ShowCompletePanel(_reward);
        else QuestManager.Instance.OnQuestEnded(false);

        ClearTempStuff();

        _questZoneBorder.gameObject.SetActive(false);

        if (warningObj)
            warningObj.SetActive(false);
    }

    #region temp 

    /// <summary>
    /// Register temp object for quest - from all actions, to be able to destroy it when quest ends 
    /// </summary>
    public void AddTempStuff(GameObject tempObj)
    {
        // Duplicates are skipped so each object is destroyed once.
        if (_tempStuff.Contains(tempObj))
            return;

        _tempStuff.Add(tempObj);
    }

    List<GameObject> _tempStuff = new List<GameObject>();

    void ClearTempStuff()
    {
        foreach (var obj in _tempStuff)
        {
            Destroy(obj);
        }

        _tempStuff.Clear();
    }

    #endregion

    public void OnRewardedPanelClosed()
    {
        if (!PlayerData.ShowArmorBonus)
            return;

        Linker.PlayerTransform.GetComponent<ActivityManager>().SetArmor(true);
    }
}
