// Stand-in for the MirrorReflection script (Unity wiki's planar mirror): written from its callers in src/.
// Plain stand-in: it renders nothing; as the original, it makes its reflection texture when a camera is about to render it.
using UnityEngine;

public class MirrorReflection : MonoBehaviour
{
    public int m_TextureSize = 256;
    public static RenderTexture m_ReflectionTexture;

    void OnWillRenderObject()
    {
        if (!m_ReflectionTexture) m_ReflectionTexture = new RenderTexture(m_TextureSize, m_TextureSize, 16);
    }
}
