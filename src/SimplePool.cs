/*
 * A list of pooled objects set in the inspector. Get takes from the front and returns null when
 * the list is empty, Return appends to the end, and neither changes an object's active state.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class SimplePool : MonoBehaviour {
    [SerializeField]
    List<GameObject> _pool;
    public GameObject GetObjectFromPool()
    {
        if (!_pool.Any()) return null;
        var obj = _pool[0];
        _pool.Remove(obj);
        return obj;
    }
    public void ReturnObjectToPool(GameObject obj)
    {
        _pool.Add(obj);
    }

}
