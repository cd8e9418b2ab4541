using System;
using UnityEngine;

/// <summary>
/// Orbits the camera around the player each LateUpdate, pulling it toward the pivot when geometry
/// blocks the line of sight.
/// </summary>
public class ThirdPersonOrbitCam : MonoBehaviour
{

    public Transform Player
    {
        get { return Linker.PlayerTransform; }
    }


    public Vector3 pivotOffset = new Vector3(0.0f, 1.0f, 0.0f);
    // The offset of the camera pivot point from the target.
    // This moves the camera up/down relative to the player.
    public Vector3 camOffset = new Vector3(0.0f, 0.7f, -3.0f);
    // The offset of the camera from the camera pivot. 
    // Mostly used to place the camera behind the player.
    public float smooth = 10f;
    // The speed at which the camera moves when not aiming.
    public Vector3 aimPivotOffset = new Vector3(0.0f, 1.7f, -0.3f);
    public Vector3 aimCamOffset = new Vector3(0.8f, 0.0f, -1.0f);


    public float horizontalAimingSpeed = 100f;
    // The speed at which the camera rotates left/right.
    public float verticalAimingSpeed = 100f;
    // The speed at which the camera rotates up/down.
    public float maxVerticalAngle = 30f;
    /// <summary>
    /// Upper vertical limit used instead of maxVerticalAngle while flying.
    /// </summary>
    public float flyMaxVerticalAngle = 60f;
    // The maximum angle
    public float minVerticalAngle = -60f;
    // The minimum angle. The angle cannot go below this value.
    public float mouseSensitivity=0.3f;




    private float angleH = 0.0f;
    // The rotation on the horizontal axis. (Camera move left/right)
    private float angleV = 0.0f;
    // The rotation on the vertical axis. (Camera rotate up/down)
    private Transform cam; // Shortcut for camera's transform.
    // Shortcut for camera's Camera component.
    private Camera _camComponent;
    /// <summary>
    /// Measured once in Awake, so the collision ray length stays fixed at the starting distance
    /// minus 0.5.
    /// </summary>
    private Vector3 relCameraPos;
    // The relative position of the camera from the player.
    private float relCameraPosMag;
    // The distance of the camera to the player.
    private Vector3 smoothPivotOffset;
    // The current pivot offset on the Y axis. Changes when aiming.
    private Vector3 smoothCamOffset;
    // The current cam offset. Changes depending on if the player is aiming or not.
    private Vector3 targetPivotOffset;
    // The regular pivot offset. This is the value that the code smoothly 
    // interpolates to.
    private Vector3 targetCamOffset;
    // The regular cam offset. This is the value that the code smoothly
    // interpolates to.
    private float defaultFOV;
    // The FOV that the camera starts with. Is modified when aiming.
    private float targetFOV;
    // The FOV that the camera changes to when the player aims.


    public Texture2D crosshair;
    // A crosshair matching the style of the game.

    private bool _fly;
    private bool _sprint;
    private bool _aim;





    // Initialization
    void Awake()
    {
        // Reference to the camera's transform. 
        cam = transform;

        // Reference to the camera's Camera component.
        _camComponent = GetComponent<Camera>();

        // Get initial relative camera position by subtracting the player's position.
        relCameraPos = transform.position - Player.position;

        // Get the magnitude of the initial relative camera position.
        // -0.5f to provide some coliision margin.
        relCameraPosMag = relCameraPos.magnitude - 0.5f;

        // Set up the starting values of the offsets and pivot.
        smoothPivotOffset = pivotOffset;
        smoothCamOffset = camOffset;
        defaultFOV = cam.GetComponent<Camera>().fieldOfView;

    }

    /// <summary>
    /// Lets other scripts force a camera update outside the normal LateUpdate timing.
    /// </summary>
    public void UpdatePosition()
    {
        LateUpdate();
    }


    void LateUpdate()
    {
        // On devices the look axes come from CN Controls and are scaled by the player's
        // sensitivity; in the editor the mouse is used only while the right button is held.
        if (!Application.isEditor)
        {
            angleH += Mathf.Clamp(CnControls.CnInputManager.GetAxis("HorizontalLook"), -1, 1) * horizontalAimingSpeed * PlayerData.LookSenseMulti * Time.deltaTime;
            angleV += Mathf.Clamp(CnControls.CnInputManager.GetAxis("VerticalLook"), -1, 1) * verticalAimingSpeed * PlayerData.LookSenseMulti * Time.deltaTime;
        }
        else if (Input.GetMouseButton(1))
        {
            angleH += Mathf.Clamp(Input.GetAxis("Mouse X"), -1, 1) * horizontalAimingSpeed * Time.deltaTime;
            angleV += Mathf.Clamp(Input.GetAxis("Mouse Y"), -1, 1) * verticalAimingSpeed * Time.deltaTime;
        }

        // The upper limit depends on the fly state, so leaving flight clamps the angle back to
        // maxVerticalAngle on the next frame.
        angleV = Mathf.Clamp(angleV, minVerticalAngle, _fly ? flyMaxVerticalAngle : maxVerticalAngle);

       
        // Camera rotation
        Quaternion camRotation = Quaternion.Euler(-angleV, angleH, 0);
        // Yaw-only rotation so the pivot offset follows the player's heading but does not tilt
        // with the camera pitch.
        Quaternion twoDCamRot = Quaternion.Euler(0, angleH, 0);

        cam.rotation = camRotation;
        // Set the camera's rotation to that of camRotation.   
        #region AimControl
        // Aiming
        if (!_aim)
        {
            targetPivotOffset = pivotOffset;
            // The current target pivot offset becomes the pivot offset.
            targetCamOffset = camOffset;
            // The current target cam offset becomes the cam offset.
        }
        else
        {
            targetPivotOffset = aimPivotOffset;
            // The current target pivot offset becomes the aim pivot offset.
            targetCamOffset = aimCamOffset;
            // The cam offset becomes the aim cam offset.
        }


        // Lerp factor is Time.deltaTime alone, so the FOV eases slowly toward the target and never
        // snaps.
        targetFOV = _sprint ? sprintFOV : defaultFOV;
        _camComponent.fieldOfView = Mathf.Lerp(_camComponent.fieldOfView, targetFOV, Time.deltaTime);
        #endregion

        #region Wall protection
        // Calculate desired pivot position.
        Vector3 worldPivotPos = Player.position + twoDCamRot * targetPivotOffset;

        // Temp camera target offset.
        Vector3 tempCamPos = targetCamOffset;
        // Double viewing position check. Iterate through until the desired position for the camera.
        for (float zOffset = targetCamOffset.z; zOffset < 0f; zOffset += 0.5f)
        {
            // Steps from the full distance toward the pivot in 0.5 steps; with z = -3 it tries -3,
            // -2.5, -2 and so on, stopping at the first clear spot. If none is clear the offset
            // keeps its full z.
            tempCamPos.z = zOffset;

            // If there is no collision 
            if (DoubleViewingPosCheck(worldPivotPos + camRotation * tempCamPos))
            {
                targetCamOffset.z = tempCamPos.z;
                break;
            }
        }


        if (_fly)
        {
            // Flying drops the vertical cam offset so the camera sits level with the pivot.
            targetCamOffset.y = 0f;
        }


        // Repostion Camera.
        smoothPivotOffset = Vector3.Lerp(smoothPivotOffset, targetPivotOffset, smooth * Time.deltaTime);
        // Position is smoothed, so a wall hit moves the camera in over a few frames rather than at
        // once.
        smoothCamOffset = Vector3.Lerp(smoothCamOffset, targetCamOffset, smooth * Time.deltaTime);

        // Set the position of the camera on it's x, y, and z coordinates.
        cam.position = Player.position + twoDCamRot * smoothPivotOffset + camRotation * smoothCamOffset;
        #endregion
    }

    // Uses line of sight to check if a position is visable.
    // Taking the camera's view, the player, and potential object to block the view into account.
    bool DoubleViewingPosCheck(Vector3 checkPos)
    {
        // Both directions must be clear: the ray from the camera may ignore the player and
        // triggers, the ray from the player may not hit anything.
        return ViewingPosCheck(checkPos) && ReverseViewingPosCheck(checkPos);
    }

    // First check if the line of sight hits the player.
    bool ViewingPosCheck(Vector3 checkPos)
    {
        RaycastHit hit;

        // Cast the line of sight and set boolean accordingly.
        // If hit successfull AND the object hit is not the player, and the collider is not a trigger, return false.
        if (Physics.Raycast(checkPos, Player.position - checkPos, out hit, relCameraPosMag))
        {
            // Triggers and the player's own collider do not count as blockers.
            if (hit.transform != Player && hit.collider.isTrigger == false)
            {
                return false;
            }
        }

        return true;
    }

    // Check if the line of sight from the player hits the camera.
    bool ReverseViewingPosCheck(Vector3 checkPos)
    {
        RaycastHit hit;

        // Any hit fails here, triggers included, since no collider is filtered.
        if (Physics.Raycast(Player.position, checkPos - Player.position, out hit, relCameraPosMag))
        {
            return false;
        }

        return true;
    }

    public void SetFly(bool fly)
    {
        _fly = fly;
    }
    public void SetSprint(bool sprint)
    {
        _sprint = sprint;
    }
    public void SetAim(bool aim)
    {
        _aim = aim;
    }


    public float sprintFOV = 100f;
}
