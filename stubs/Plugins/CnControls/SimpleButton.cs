// Stand-in for CnControls' SimpleButton (an on-screen button): written from its callers in src/.
using UnityEngine;
using UnityEngine.EventSystems;

namespace CnControls
{
    /// <summary>
    /// A virtual button. A press at Time.frameCount P reads as "down" while frameCount is P + 1
    /// (the next frame); a release at R reads as "up" while frameCount is R + 1.
    /// </summary>
    public class SimpleButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public string ButtonName = "";

        private bool _isPressed;
        private int _pressFrame;
        private int _downFrame = int.MinValue;
        private int _upFrame = int.MinValue;

        internal bool IsHeld
        {
            get { return _isPressed && Time.frameCount > _pressFrame; }
        }

        internal bool IsDownThisFrame
        {
            get { return Time.frameCount == _downFrame; }
        }

        internal bool IsUpThisFrame
        {
            get { return Time.frameCount == _upFrame; }
        }

        private void OnEnable()
        {
            CnInputManager.Register(this);
        }

        private void OnDisable()
        {
            // A hidden button is let go without reporting an "up".
            _isPressed = false;
            CnInputManager.Unregister(this);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (_isPressed) return;
            _isPressed = true;
            _pressFrame = Time.frameCount;
            _downFrame = _pressFrame + 1;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!_isPressed) return;
            _isPressed = false;
            _upFrame = Time.frameCount + 1;
        }
    }
}
