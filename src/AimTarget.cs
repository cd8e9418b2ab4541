/*
 * Registers its object as an aim target through its tag and drives the lock display. StartLock
 * shows or hides the canvas and restarts the animator's base layer with Locked cleared, OnLocked
 * sets Locked, and while the display is shown the canvas copies the camera's rotation every frame.
 */
using UnityEngine;

public class AimTarget : MonoBehaviour
{
    #region Fields

    [SerializeField]
    GameObject _canvas;
    [SerializeField]
    Animator _aimAnimator;
 
    int _lockedBoolHash;

    bool _isUi;



    #endregion



    #region Properties

    /// <summary>
    /// Hashed once on first use; 0 stands for "not computed yet".
    /// </summary>
    int LockedBoolHash
    {
        get
        {
            if (_lockedBoolHash == 0)
                _lockedBoolHash = Animator.StringToHash("Locked");

            return _lockedBoolHash;
        }
    }
	
	#endregion



	void Awake()
	{
    	// Aim only accepts hits on this tag, which matches its default _aimTag.
    	gameObject.tag = "AimTarget";
	}
	
	

    
    #region Aiming

    void Update()
    {
        if (!_isUi)
            return;

        _canvas.transform.rotation = Linker.CameraTransform.rotation;
    }

    public void StartLock(bool locked)
    {
        _isUi = locked;

        _aimAnimator.SetBool(LockedBoolHash, false);
        // Replays the current state from time 0, so each call restarts the lock animation.
        int hash = _aimAnimator.GetCurrentAnimatorStateInfo(0).fullPathHash;
        _aimAnimator.Play(hash, 0, 0);


        _canvas.SetActive(locked);
    }

    public void OnLocked()
    {
        _aimAnimator.SetBool(LockedBoolHash, true);
    }
	

	#endregion

}
