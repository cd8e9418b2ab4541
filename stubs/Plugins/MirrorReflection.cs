// Stand-in for the MirrorReflection script (Unity wiki's planar mirror): written from its callers in src/.
// Plain stand-in: it renders nothing, so the reflection texture stays null unless something sets it.
using UnityEngine;

public class MirrorReflection : MonoBehaviour
{
    public static RenderTexture m_ReflectionTexture;
}
