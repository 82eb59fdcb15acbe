// Stand-in for CnControls' SimpleJoystick, the on-screen stick the game's aim joysticks extend:
// its two axes follow the drag offset from the press position over MovementRange, clamped to
// [-1, 1], and return to 0 when the pointer is released.
using UnityEngine;
using UnityEngine.EventSystems;

namespace CnControls
{
    public class VirtualAxis
    {
        public float Value { get; set; }
    }

    public class SimpleJoystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        public float MovementRange = 50f;

        private VirtualAxis horizontal, vertical;
        private Vector2 pressPosition;

        public VirtualAxis HorizintalAxis { get { return horizontal ?? (horizontal = new VirtualAxis()); } }
        public VirtualAxis VerticalAxis { get { return vertical ?? (vertical = new VirtualAxis()); } }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            pressPosition = eventData.position;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            HorizintalAxis.Value = Mathf.Clamp((eventData.position.x - pressPosition.x) / MovementRange, -1f, 1f);
            VerticalAxis.Value = Mathf.Clamp((eventData.position.y - pressPosition.y) / MovementRange, -1f, 1f);
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            HorizintalAxis.Value = 0f;
            VerticalAxis.Value = 0f;
        }
    }
}
