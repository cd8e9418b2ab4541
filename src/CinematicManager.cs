/*
 * Keyboard camera switcher: keypad * hides and keypad - shows the main UI panel, and keypad 0
 * returns to the gameplay camera. Each configured key turns the gameplay camera and every listed
 * camera off, then activates its own camera.
 */
using UnityEngine;

public class CinematicManager : MonoBehaviour
{
    public CameraButton[] CamButtons;

    void Awake()
	{
        DisableCams();
	}

	void Update ()
	{
	    if (Input.GetKeyDown(KeyCode.KeypadMultiply))
	        UiManager.Instance.EnableMainPanel(false);

        else if(Input.GetKeyDown(KeyCode.KeypadMinus))
            UiManager.Instance.EnableMainPanel(true);

        // Returns early so a camera key pressed in the same frame can't override the switch back.
        if (Input.GetKeyDown(KeyCode.Keypad0))
	    {
            DisableCams();
	        Linker.CameraTransform.gameObject.SetActive(true);
	        return;
	    }

	    // Only the first matching pair in array order is used in a frame.
	    foreach (CameraButton cb in CamButtons)
	    {
	        if (Input.GetKeyDown(cb.Key))
	        {
                Linker.CameraTransform.gameObject.SetActive(false);

                DisableCams();
	            cb.Cam.SetActive(true);

	            break;
	        }
	    }
	}

    private void DisableCams()
    {
        foreach (CameraButton cb in CamButtons)
        {
            cb.Cam.SetActive(false);
        }
    }
}

/// <summary>
/// Serializable so key and camera pairs can be filled in from the inspector.
/// </summary>
[System.Serializable]
public class CameraButton
{
    public GameObject Cam;
    public KeyCode Key;
}
