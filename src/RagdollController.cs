/*
 * Switches a character from its main rigidbody and collider to a ragdoll of child bodies. Awake
 * makes every child rigidbody except the main one kinematic and disables the collider on each of
 * them. EnableRagdoll reverses that: the main body becomes kinematic with its collider off, and
 * the limbs become dynamic with colliders on. AddForceToRagdoll gives each limb the same velocity
 * change.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RagdollController : MonoBehaviour
{
    Rigidbody _mainRig;
    List<Rigidbody> _rigsArray;

    Collider _mainColl;
    List<Collider> _collsArray = new List<Collider>();
    
    


    public Rigidbody MainRig { get { if (!_mainRig) _mainRig = GetComponent<Rigidbody>(); return _mainRig; } }
    public Collider MainColl { get { return _mainColl; } }



	void Awake ()
    {
       // GetComponentsInChildren also returns this object's own Rigidbody, so it is removed here.
       _rigsArray = GetComponentsInChildren<Rigidbody>().ToList();
       _rigsArray.Remove(MainRig);

        foreach (var rig in _rigsArray)
        {
            rig.isKinematic = true;
            // The collider list matches the rigidbody list entry by entry, taking each body's
            // collider from the same object.
            _collsArray.Add(rig.GetComponent<Collider>());
        }

        _mainColl = GetComponent<Collider>();

       foreach(var coll in _collsArray)
            coll.enabled = false;
	}





    public void EnableRagdoll()
    {
        MainRig.isKinematic = true;
        _mainColl.enabled = false;

        foreach (var rig in _rigsArray)
            rig.isKinematic = false;

        foreach (var coll in _collsArray)
            coll.enabled = true;
    }

    public void AddForceToRagdoll(Vector3 force)
    {
        foreach(var rig in _rigsArray)
            rig.AddForce(force, ForceMode.VelocityChange);
    }
}
