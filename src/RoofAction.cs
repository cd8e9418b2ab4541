/*
 * Roof cutscene step: on start it hides the player and main camera and shows a dance camera. After
 * _charDanceTime it switches to the units camera, opens the roof door and enables the unit
 * trackers one by one. Ending disables the units, closes the door and restores the main camera and
 * player before the base end runs.
 */
using System.Collections;
using UnityEngine;

public class RoofAction : CutsceneAction
{
    // SERIALIZED, LOCAL

    #region serialized

    [SerializeField]
    Animator _roofDoorAnim;

    [SerializeField]
    GameObject _danceCam;

    [SerializeField]
    GameObject _unitsCam;

    [SerializeField]
    ActorTracker[] _unitTrackers;

    [SerializeField]
    float _releaseUnitsTime;

    [SerializeField]
    float _charDanceTime;

    #endregion


    // LOCAL, SERIALIZED

    #region private props

    GameObject _mainCam;

    GameObject _player;

    #endregion


    // UNITY MESSAGES

    #region unity

    public override void StartAction(CutsceneBase cutscene)
    {
        base.StartAction(cutscene);

        // The player and main camera objects are cached here because EndAction reactivates them.
        _player = Linker.PlayerTransform.gameObject;
        _player.SetActive(false);

        _mainCam = Linker.CameraTransform.gameObject;
        _mainCam.SetActive(false);

        _danceCam.SetActive(true);

        StartCoroutine(DanceTimer());
    }

    public void ReleaseRoofUnits()
    {
        _danceCam.SetActive(false);
        _unitsCam.SetActive(true);
        _roofDoorAnim.SetTrigger("Open");

        StartCoroutine(ReleaseUnits());
    }

    IEnumerator ReleaseUnits()
    {
        // Spreads the releases over about _releaseUnitsTime, with each wait random between half
        // and one and a half times the average: with 10 seconds and 4 units, that is 1.25 to 3.75
        // seconds.
        float averageDelay = _releaseUnitsTime / _unitTrackers.Length;
        foreach (var actorTracker in _unitTrackers)
        {
            actorTracker.Enable(true);
            yield return new WaitForSeconds(
                Random.Range(averageDelay - averageDelay / 2,
                    averageDelay + averageDelay / 2));
        }
    }

    IEnumerator DanceTimer()
    {
        float timer = _charDanceTime;

        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        ReleaseRoofUnits();
    }

    protected override void EndAction()
    {
        foreach (ActorTracker tracker in _unitTrackers)
            tracker.Enable(false);

        _roofDoorAnim.SetTrigger("Close");

        _unitsCam.SetActive(false);
        _mainCam.SetActive(true);

        _player.SetActive(true);

        base.EndAction();
    }

    #endregion

}
