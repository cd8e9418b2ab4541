using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Enabling it puts the lighter material in the building's first material slot, keeping a copy of
/// the previous array, and pulses the emission's green channel with two coroutines that start each
/// other in turn. Disabling stops the pulse and puts the saved array back.
/// </summary>
public class QuestBuildingLighter : QuestElement
{
    [SerializeField]
    MeshRenderer _buildingMesh;
    [SerializeField]
    Material _lighterMat;
    [SerializeField]
    float _animationTime = 0.75f;

    Material[] _commonMatsArray;

    public QuestBuildingLighter()
    {

    }

    /// <summary>
    /// Left empty, so unlike the base class the component is not disabled when the manager loads
    /// it.
    /// </summary>
    public override void OnLoadedToList()
    {

    }

    public override void Enable(bool enable)
    {
        if (enable)
        {
            SetLighterMat();
        }
        else
        {
            SetCommonMat();
        }
    }

    void SetLighterMat()
    {
        Material[] mats = _buildingMesh.materials;
        // The copy is taken before slot 0 is replaced, and SetCommonMat puts this array back.
        _commonMatsArray = mats.Clone() as Material[];

        mats[0] = _lighterMat;

        _buildingMesh.materials = mats;

        StartCoroutine(ToGreen());
    }

    void SetCommonMat()
    {
        StopAllCoroutines();

        _buildingMesh.materials = _commonMatsArray;
    }

    IEnumerator ToGreen()
    {
        Color color = Color.green;
        // Green starts at _animationTime and drops by deltaTime each frame, so with the default it
        // fades from 0.75 to about 0 over 0.75 s.
        color.g = _animationTime;

        float timer = _animationTime;

        while (timer > 0)
        {
            timer -= Time.deltaTime;

            _lighterMat.SetColor("_EmissionColor", color);

            color.g -= Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        // ToBlack raises green from 0 at the same rate, and each coroutine starts the other, so
        // the cycle runs until SetCommonMat calls StopAllCoroutines.
        StartCoroutine(ToBlack());
    }

    IEnumerator ToBlack()
    {
        Color color = Color.black;

        float timer = _animationTime;

        while (timer > 0)
        {
            timer -= Time.deltaTime;

            _lighterMat.SetColor("_EmissionColor", color);

            color.g += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        StartCoroutine(ToGreen());
    }
}
