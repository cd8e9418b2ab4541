/*
 * Cutscene step that enables every ship tracker after the base start and disables them all before
 * the base end.
 */
using UnityEngine;

public class SpaceInvadersAction : CutsceneAction
{
    // SERIALIZED, LOCAL

    [SerializeField]
    ActorTracker[] _ships;

    // UNITY MESSAGES

    public override void StartAction(CutsceneBase cutscene)
    {
        base.StartAction(cutscene);

        foreach (var ship in _ships)
            ship.Enable(true);
    }

    protected override void EndAction()
    {
        foreach (var ship in _ships)
            ship.Enable(false);

        base.EndAction();
    }

}
