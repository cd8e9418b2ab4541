using UnityEngine;
/// <summary>
/// While the player stands in the trigger, shows a world-space canvas and the action button.
/// </summary>
public class InteractiveEnvironment : MonoBehaviour {
    [SerializeField]
    protected Canvas UiCanvas;

    protected bool IsActive;
    
    protected virtual void Activate()
    {
        IsActive = true;
        UiCanvas.gameObject.SetActive(true);
        UiManager.Instance.EnableActionButton(true);
    }
    protected virtual void OnTriggerEnter(Collider coll)
    {
        if (!coll.CompareTag(Linker.Params.PlayerTag))
            return;
        Activate();
    }
    protected virtual void Update()
    {
        if (!IsActive)
            return;
        // The canvas copies the camera rotation, so it always faces the screen.
        UiCanvas.transform.rotation = Linker.CameraTransform.rotation;

    }
    protected virtual void OnTriggerExit(Collider coll)
    {
        if (!coll.CompareTag(Linker.Params.PlayerTag))
            return;

        Deactivate();
    }
    protected virtual void Deactivate()
    {
        IsActive = false;
        UiCanvas.gameObject.SetActive(false);
        UiManager.Instance.EnableActionButton(false);
    }
    /// <summary>
    /// Disabling the object must not leave the canvas or the action button on. An environment the
    /// player is not in leaves the shared button alone.
    /// </summary>
    void OnDisable()
    {
        if (IsActive)
            Deactivate();
    }
}
