/*
 * Flies the object freely with keyboard axes and mouse look, moving at 10 units per second or 40
 * while Left Shift is held. A left click fires a sphere prefab forward.
 */
using UnityEngine;

public class FreeCamera : MonoBehaviour
{
    float horizontal;
    float vertical;
    float up;
    float speed;

    float noramlSpeed = 10f;
    float fastSpeed = 40f;

    float sensitivity = 5f;
    Vector2 currentRotation;


    public GameObject sphere;

    void Update()
    {
        vertical = Input.GetAxis("Vertical");
        horizontal = Input.GetAxis("Horizontal");
        up = Input.GetAxis("Jump");

        if (Input.GetKey(KeyCode.LeftShift))
        {
            speed = fastSpeed;
        }
        else
        {
            speed = noramlSpeed;
        }

        // Packs the forward, sideways and vertical speeds into x, y and z; the next line maps them
        // onto the object's forward, right and up axes.
        Vector3 translation = new Vector3(vertical * speed, horizontal * speed, up * speed);
        transform.position += transform.forward * translation.x * Time.deltaTime + transform.right * translation.y * Time.deltaTime + transform.up * translation.z * Time.deltaTime;

        // Yaw and pitch add up across frames rather than resetting; for example, a Mouse X of 0.2
        // adds 1 degree at sensitivity 5.
        currentRotation.x += Input.GetAxis("Mouse X") * sensitivity;
        currentRotation.y -= Input.GetAxis("Mouse Y") * sensitivity;

        transform.rotation = Quaternion.Euler(currentRotation.y, currentRotation.x, 0);


        if (Input.GetMouseButtonDown(0))
        {
            GameObject clone = Instantiate(sphere, transform.position, transform.rotation);
            // The sphere prefab needs a Rigidbody here; an impulse of 100 along the view direction
            // launches the clone.
            clone.GetComponent<Rigidbody>().AddForce(transform.forward * 100, ForceMode.Impulse);
        }
    }
}
