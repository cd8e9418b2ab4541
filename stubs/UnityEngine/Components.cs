// Unity engine stand-in: renderers, materials, textures, cameras, lights, particles, audio and the
// animator. Nothing is drawn or heard; the state that the scripts set and read is kept.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// This stub returns a new shader for any name; Unity returns null when no shader of that
        /// name is found.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; set; }
        public Texture2D texture { get; set; }
        /// <summary>Host side: a blank sprite of a size.</summary>
        public static Sprite Create(string name, float width, float height)
        {
            return new Sprite { name = name, rect = new Rect(0, 0, width, height) };
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        public Material(Shader shader) { this.shader = shader; name = ""; }
        public Material(Material source)
        {
            shader = source.shader; name = source.name; mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset; renderQueue = source.renderQueue;
            foreach (var p in source.m_Colors) m_Colors[p.Key] = p.Value;
        }
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public int renderQueue { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public Color GetColor(string name) { return m_Colors.TryGetValue(name, out var c) ? c : Color.white; }
        /// <summary>
        /// The value is dropped here; Unity stores it on the material.
        /// </summary>
        public void SetFloat(string name, float value) { }
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    /// <summary>Bounds follow the transform: a scene sets them in world space and they move with the object.</summary>
    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];
        private Vector3 m_BoundsOffset;
        private Vector3? m_BoundsSize;
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public Bounds bounds
        {
            get { return new Bounds(transform.position + m_BoundsOffset, m_BoundsSize ?? transform.lossyScale); }
            set { m_BoundsOffset = value.center - transform.position; m_BoundsSize = value.size; }
        }
        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        /// <summary>
        /// This returns the shared material itself; Unity's getter gives this renderer its own
        /// copy, so in Unity a change made here does not reach other renderers that share the
        /// material.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
        /// <summary>A copy of the array, as in Unity: assign it back to change the renderer.</summary>
        public Material[] materials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public bool autodestruct { get; set; }
        public void Clear() { }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float depth { get; set; }
        public RenderTexture targetTexture { get; set; }
        public static Camera main
        {
            get
            {
                return Engine.LiveObjects().Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
        /// <summary>
        /// This stub always gives the main camera; Unity gives the camera that is rendering at that
        /// moment.
        /// </summary>
        public static Camera current { get { return main; } }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float range { get; set; } = 10f;
    }

    /// <summary>Particles are counted by time: a system is alive while it plays within its duration plus lifetime.</summary>
    public class ParticleSystem : Component
    {
        private float m_Time;
        private bool m_Playing = true, m_Paused;
        public MainModule main { get { return new MainModule(this); } }
        public float duration { get; set; } = 1f;
        public float startLifetime { get; set; } = 1f;
        public bool loop { get; set; }
        public bool isPlaying { get { return m_Playing && !m_Paused && IsAlive(false); } }
        public float time { get { return m_Time; } set { m_Time = value; } }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { m_Playing = true; m_Paused = false; m_Time = 0f; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { m_Playing = false; }
        public void Pause() { m_Paused = true; }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { m_Time = float.MaxValue / 2; }
        public void Emit(int count) { m_Playing = true; m_Time = 0f; }
        /// <summary>Fast-forwards by t, then pauses, as in Unity.</summary>
        public void Simulate(float t, bool withChildren = true, bool restart = false)
        {
            m_Paused = true;
            if (restart) m_Time = 0f;
            m_Time += t;
        }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren)
        {
            bool self = loop && m_Playing || m_Time < duration + startLifetime;
            if (self || !withChildren) return self;
            return GetComponentsInChildren<ParticleSystem>().Any(p => p != this && p.IsAlive(false));
        }
        internal override void EngineUpdate(float dt) { if (!m_Paused && (m_Playing || m_Time < duration + startLifetime)) m_Time += dt; }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public float duration { get { return m_System.duration; } }
            public bool loop { get { return m_System.loop; } set { m_System.loop = value; } }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
        /// <summary>Host side: a silent clip of a length.</summary>
        public static AudioClip Create(string name, float length) { return new AudioClip { name = name, length = length }; }
    }


    /// <summary>Keeps the play, pause and stop state; a clip that is not looped stops after its length.</summary>
    public class AudioSource : Behaviour
    {
        private bool m_Playing, m_Paused;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float time { get; set; }
        /// <summary>How often Play was called: no sound here, so tests read this.</summary>
        public int PlayCount { get; private set; }
        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public void Play() { m_Playing = true; m_Paused = false; time = 0f; PlayCount++; }
        public void Stop() { m_Playing = false; m_Paused = false; time = 0f; }
        public void Pause() { if (m_Playing) m_Paused = true; }
        public void UnPause() { m_Paused = false; }
        internal override void EngineUpdate(float dt)
        {
            if (!isPlaying || clip == null) return;
            time += dt * pitch;
            if (time >= clip.length)
            {
                if (loop) time = clip.length > 0f ? time % clip.length : 0f;
                else { m_Playing = false; time = 0f; }
            }
        }
        internal override void OnEngineDisable() { Stop(); }
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public float normalizedTime { get; internal set; }
    }


    /// <summary>Holds the parameters by hash. There are no clips: animation events are sent by the host with SendMessage.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        private readonly Dictionary<int, float> m_FloatSpeeds = new Dictionary<int, float>();
        private readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        private readonly HashSet<int> m_Triggers = new HashSet<int>();
        private int m_State;
        /// <summary>Every trigger set, in order, by name where it was set by name.</summary>
        public readonly List<int> TriggerLog = new List<int>();
        public bool applyRootMotion { get; set; }
        public float speed { get; set; } = 1f;
        /// <summary>
        /// Always zero here; Unity gives the root motion the animator produced in its last
        /// evaluation.
        /// </summary>
        public Vector3 deltaPosition { get { return Vector3.zero; } }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { m_Floats[id] = value; m_FloatSpeeds.Remove(id); }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(StringToHash(name), value, dampTime, deltaTime); }
        /// <summary>Damped: moves toward the value as a critically damped spring over dampTime.</summary>
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(id);
            if (dampTime <= 0f) { m_Floats[id] = value; return; }
            m_FloatSpeeds.TryGetValue(id, out float v);
            m_Floats[id] = Mathf.SmoothDamp(current, value, ref v, dampTime, float.PositiveInfinity, deltaTime);
            m_FloatSpeeds[id] = v;
        }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return m_Floats.TryGetValue(id, out var v) ? v : 0f; }
        public void SetInteger(string name, int value) { m_Ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { m_Ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return m_Ints.TryGetValue(id, out var v) ? v : 0; }
        public void SetBool(string name, bool value) { m_Bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { m_Bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return m_Bools.TryGetValue(id, out var v) && v; }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { m_Triggers.Add(id); TriggerLog.Add(id); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Triggers.Remove(id); }
        /// <summary>Whether a trigger is set and not yet reset (no state machine consumes it here).</summary>
        public bool IsTriggerSet(string name) { return m_Triggers.Contains(StringToHash(name)); }
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { m_State = StringToHash(stateName); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0f) { m_State = stateNameHash; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { fullPathHash = m_State }; }
        /// <summary>
        /// Does nothing here; Unity advances the animator by deltaTime.
        /// </summary>
        public void Update(float deltaTime) { }
    }
}
