// Stand-in for CnControls' SimpleJoystick (the on-screen stick): written from its callers in src/.
using UnityEngine;
using UnityEngine.EventSystems;

namespace CnControls
{
    /// <summary>
    /// A virtual stick: the offset of the pointer from where it was pressed, divided by
    /// MovementRange and clamped to -1..1 per axis, is the value of its two axes. The look stick
    /// is the same component with the "HorizontalLook" / "VerticalLook" names.
    /// </summary>
    public class SimpleJoystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public string HorizontalAxisName = "Horizontal";
        public string VerticalAxisName = "Vertical";
        /// <summary>Pointer offset, in screen pixels, that pushes an axis fully.</summary>
        public float MovementRange = 50f;

        private bool _isPressed;
        private Vector2 _pressPosition;
        private float _horizontal;
        private float _vertical;

        private void OnEnable()
        {
            CnInputManager.Register(this);
        }

        private void OnDisable()
        {
            // A hidden stick leaves no input stuck.
            Release();
            CnInputManager.Unregister(this);
        }

        internal float GetAxisValue(string axisName)
        {
            if (axisName == HorizontalAxisName) return _horizontal;
            if (axisName == VerticalAxisName) return _vertical;
            return 0f;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (eventData == null) return;
            _isPressed = true;
            _pressPosition = eventData.position;
            SetAxes(eventData.position);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (eventData == null || !_isPressed) return;
            SetAxes(eventData.position);
        }

        /// <summary>
        /// Returns both axes to 0. Accepts null (UIManager releases the stick that way).
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            Release();
        }

        private void SetAxes(Vector2 pointerPosition)
        {
            var offset = pointerPosition - _pressPosition;
            float range = MovementRange > 0f ? MovementRange : 1f;
            _horizontal = Mathf.Clamp(offset.x / range, -1f, 1f);
            _vertical = Mathf.Clamp(offset.y / range, -1f, 1f);
        }

        private void Release()
        {
            _isPressed = false;
            _horizontal = 0f;
            _vertical = 0f;
        }
    }
}
