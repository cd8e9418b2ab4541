/*
 * A selectable spot in the cave with a name, a camera point and its own UI canvas; arrival of the
 * camera shows the lock icon.
 */
using UnityEngine;

public class CavePlace : MonoBehaviour
{
    [SerializeField]
    private string _placeName;
    public string Name
    {
        get { return _placeName; }
    }

    [SerializeField]
    private Transform _camPoint;
    public Transform CamPoint
    {
        get { return _camPoint; }
    }

    [SerializeField]
    private GameObject _canvas;

    public virtual void OnCamArrived()
    {
        CaveMenu.Instance.ShowLockIcon(true);
    }

    public void ShowUI(bool show)
    {
        _canvas.SetActive(show);
        // Hiding a place's UI also hides the shared lock icon that arrival showed.
        if (!show)
        {
            CaveMenu.Instance.ShowLockIcon(false);
        }
    }
}
