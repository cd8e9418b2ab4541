// Unity engine stand-in: UI widgets, events, the event system's pointer data, navigation agents and
// Unity Ads. Plain state, no drawing; agents walk straight; no ad is ready unless a test makes one so.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> m_Listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_Listeners.Add(call); }
        public void RemoveListener(UnityAction call) { m_Listeners.Remove(call); }
        public void RemoveAllListeners() { m_Listeners.Clear(); }
        public void Invoke() { foreach (var l in m_Listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> m_Listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { m_Listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { m_Listeners.Remove(call); }
        public void RemoveAllListeners() { m_Listeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (var l in m_Listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
    }
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        /// <summary>Host side: a press on an object, as the event system delivers it to its handlers.</summary>
        public static void PointerDown(GameObject target, Vector2 position = default(Vector2))
        {
            var data = new PointerEventData(current) { position = position, pressPosition = position };
            foreach (var h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        }
        public static void PointerUp(GameObject target, Vector2 position = default(Vector2))
        {
            var data = new PointerEventData(current) { position = position };
            foreach (var h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
        }
        /// <summary>Press, release and click, as a tap on a button.</summary>
        public static void Click(GameObject target)
        {
            PointerDown(target);
            PointerUp(target);
            var data = new PointerEventData(current);
            foreach (var h in target.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }
    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Image : MaskableGraphic
    {
        private float m_FillAmount = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public void SetNativeSize()
        {
            if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }


    public class Mask : Behaviour { }

    public class Selectable : Behaviour
    {
        public bool interactable { get; set; } = true;
        public Graphic targetGraphic { get; set; }
        public Image image { get { return targetGraphic as Image ?? GetComponent<Image>(); } set { targetGraphic = value; } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    /// <summary>The value stays within its range; onValueChanged fires when it changes.</summary>
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        private float m_Value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

}

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public int sortingOrder { get; set; }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Walks straight to its destination at its speed and stops within the stopping distance.</summary>
    public class NavMeshAgent : Behaviour
    {
        // Within this of its stopping point an agent has arrived.
        private const float k_Arrival = 1e-3f;
        private Vector3 m_Destination;
        private bool m_HasPath;
        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool updateRotation { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool isStopped { get; set; }
        /// <summary>
        /// Always false in this stub. In Unity it can be true for a time after SetDestination,
        /// while the path is still being computed.
        /// </summary>
        public bool pathPending { get { return false; } }
        public bool hasPath { get { return m_HasPath; } }
        /// <summary>
        /// Here any active, enabled agent counts as on a NavMesh. Unity's isOnNavMesh is false for
        /// an agent that has not been placed on a baked NavMesh.
        /// </summary>
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }
        public Vector3 velocity { get; set; }
        public Vector3 destination { get { return m_Destination; } set { SetDestination(value); } }
        public float remainingDistance { get { float d = m_HasPath ? Vector3.Distance(Flat(transform.position), Flat(m_Destination)) : 0f; return d - stoppingDistance <= k_Arrival ? Mathf.Min(d, stoppingDistance) : d; } }

        private static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0f, v.z); }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
            m_Destination = target;
            m_HasPath = true;
            return true;
        }
        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }

        /// <summary>
        /// Moves only in the horizontal plane, straight at the destination and at full speed from
        /// the first frame, and leaves the height as it is. Unity's agent follows a NavMesh path,
        /// with acceleration, turning speed and avoidance.
        /// </summary>
        internal override void EngineUpdate(float dt)
        {
            velocity = Vector3.zero;
            if (!m_HasPath || isStopped || dt <= 0f) return;
            var to = Flat(m_Destination) - Flat(transform.position);
            float dist = to.magnitude;
            if (dist - stoppingDistance <= k_Arrival) return;
            float step = Mathf.Min(speed * dt, dist - stoppingDistance);
            if (step <= 0f) return;
            var dir = to / dist;
            velocity = dir * speed;
            // A step that ends within the arrival tolerance of the stopping point lands on it.
            var stop = new Vector3(m_Destination.x, transform.position.y, m_Destination.z) - dir * stoppingDistance;
            if (updatePosition) transform.position = dist - stoppingDistance - step > k_Arrival ? transform.position + dir * step : stop;
            if (updateRotation) transform.rotation = Quaternion.LookRotation(dir);
        }
        internal override void OnEngineDisable() { m_HasPath = false; velocity = Vector3.zero; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
    }

}

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }
    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>Unity Ads stand-in: initializes when asked, but no ad is ever ready unless a test's own call makes one ready.</summary>
    public static class Advertisement
    {
        private static readonly Dictionary<string, ShowResult> s_Ready = new Dictionary<string, ShowResult>();
        /// <summary>
        /// Always true in this stub. Unity reports false on platforms that Unity Ads does not
        /// support.
        /// </summary>
        public static bool isSupported { get { return true; } }
        public static bool isInitialized { get; private set; }
        public static string GameId { get; private set; }
        public static void Initialize(string gameId, bool testMode = false)
        {
            GameId = gameId;
            isInitialized = true;
            Debug.Log("UnityAds: initialize " + gameId + (testMode ? " (test mode)" : ""));
        }
        public static bool IsReady() { return s_Ready.Count > 0; }
        public static bool IsReady(string placementId) { return s_Ready.ContainsKey(placementId ?? ""); }
        public static void Show() { Show(s_Ready.Keys.FirstOrDefault(), null); }
        public static void Show(string placementId) { Show(placementId, null); }
        public static void Show(string placementId, ShowOptions options)
        {
            if (placementId == null || !s_Ready.TryGetValue(placementId, out var result)) return;
            s_Ready.Remove(placementId);
            Debug.Log("UnityAds: show " + placementId + " -> " + result);
            options?.resultCallback?.Invoke(result);
        }

        /// <summary>Test side: makes a placement ready, and says how its video will end when shown.</summary>
        public static void MakeReadyForTest(string placementId, ShowResult result)
        {
            s_Ready[placementId] = result;
        }
        internal static void Reset() { s_Ready.Clear(); isInitialized = false; GameId = null; }
    }
}
