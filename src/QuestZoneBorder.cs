/*
 * Shows the boundary of a quest area. Awake gives the renderer its own copy of the material in
 * slot 0 and takes half the mesh bounds' z size as the radius. Each frame it scrolls the texture
 * and tells the UI whether the player is at or beyond the radius, so Init must set the player
 * before the first Update.
 */
using UnityEngine;

public class QuestZoneBorder : MonoBehaviour
{

    QuestBase _linkedQuest;
    Transform _player;

    Transform _trns;
    MeshRenderer _mesh;
    Material _mat;
    float _borderRadius;

    [SerializeField]
    float _offsetAnimSpeed = 0.5f;

    void Awake()
    {
        _trns = transform;
        _mesh = GetComponent<MeshRenderer>();
        // A copy, so scrolling the offset changes only this border and not the shared material.
        _mat = new Material(_mesh.material);

        Material[] mats = _mesh.materials;
        mats[0] = _mat;
        _mesh.materials = mats;

        // Renderer bounds are in world space: a border 40 units deep gives a radius of 20. The
        // distance is checked in 3D, so height also counts.
        _borderRadius = _mesh.bounds.size.z / 2;
    }

    public void Init(QuestBase linkedQuest, Transform player)
    {
        _linkedQuest = linkedQuest;
        _player = player;

        gameObject.SetActive(true);

    }


    void Update()
    {
        //Move offset for anim
        Vector2 offset = _mat.mainTextureOffset;
        // Scrolls the texture along V by 0.5 units per second with the default speed.
        offset.y += _offsetAnimSpeed * Time.deltaTime;
        _mat.mainTextureOffset = offset;


        //Check player distance from marker transform===================
        float distance = Vector3.Distance(_trns.position, _player.position);

        // The UI is called every frame with either the warning or its removal.
        if(distance >= _borderRadius)
        {
            UiManager.Instance.ShowQuestBorderWarning(true, _linkedQuest);
        }
        else
        {
            UiManager.Instance.ShowQuestBorderWarning(false, null);
        }
    }
}
