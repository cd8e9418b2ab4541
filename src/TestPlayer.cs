/*
 * Moves and turns the player from keyboard input, and on H shows an attack object for _hitDelay
 * seconds. The _isHit flag ignores further H presses until the coroutine hides the object again.
 */
using System.Collections;
using UnityEngine;

public class TestPlayer : MonoBehaviour
{
    [SerializeField] private GameObject _hitObject;
    [SerializeField] private float _hitDelay;
    [SerializeField] private float _moveSpeed;
    [SerializeField] private float _rotationSpeed;
    private bool _isHit;
    
    private void Update()
    {
        float h = Input.GetAxisRaw("Horizontal");
        float v = Input.GetAxisRaw("Vertical");
        
        Move(h, v);

        if (Input.GetKey(KeyCode.E))
        {
            Rotate(true);
        }

        if (Input.GetKey(KeyCode.Q))
        {
            Rotate(false);
        }

        if (Input.GetKeyDown(KeyCode.H))
        {
            Hit();
        }
    }

    private void Move(float h, float v)
    {
        var pos = transform.position;
        pos += transform.right * h * _moveSpeed * Time.deltaTime;
        pos += transform.forward * v * _moveSpeed * Time.deltaTime;
        transform.position = pos;
    }

    private void Rotate(bool clockwise)
    {
        var rot = transform.eulerAngles;
        // E turns clockwise and Q the other way, scaled by _rotationSpeed degrees per second.
        rot.y += _rotationSpeed * Time.deltaTime * (clockwise ? 1 : -1);
        transform.eulerAngles = rot;
    }

    private void Hit()
    {
        if (_isHit) {return;}
        
        // Activating the object opens the attack window; HitDelay closes it.
        _hitObject.SetActive(true);
        _isHit = true;
        StartCoroutine(HitDelay());
    }

    private IEnumerator HitDelay()
    {
        // Once the delay passes, both the flag and the object are reset, so H works again.
        yield return new WaitForSeconds(_hitDelay);
        _isHit = false;
        _hitObject.SetActive(false);
    }
}
