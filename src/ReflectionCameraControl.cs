/*
 * Reverses backface culling while this camera renders, and restores it after rendering and on
 * destroy. After each render it retargets the camera to MirrorReflection's texture.
 */
using UnityEngine;

public class ReflectionCameraControl : MonoBehaviour
{
    void OnPreRender()
    {
        GL.SetRevertBackfacing(true);
    }

    void OnPostRender()
    {
        GetComponent<Camera>().targetTexture = MirrorReflection.m_ReflectionTexture;
        GL.SetRevertBackfacing(false);
    }

    void OnDestroy()
    {
        GL.SetRevertBackfacing(false);
    }
}
