/*
 * Extends the simple joystick. While dragging, it reshapes each axis through a sensitivity curve
 * and reports a normalised aim angle through a bound callback. On release it fires a shoot
 * callback. Both callbacks must be bound through the bind methods before input arrives.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CnControls {
    public class AimedCooldownJoystick : SimpleJoystick {

        private Action onShootOnce;
        private Action<float> onChangeAim;

        /// <summary>
        /// The default curve is linear from 0 to 1, which leaves axis values unchanged.
        /// </summary>
        public AnimationCurve SensitivityCurve = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));

        public override void OnDrag(PointerEventData eventData) {
            base.OnDrag(eventData);
            var h = HorizintalAxis.Value;
            var v = VerticalAxis.Value;
            // The curve is applied to each axis's magnitude and the sign is put back, so negative
            // values map symmetrically.
            var hs = Mathf.Sign(h);
            var vs = Mathf.Sign(v);
            HorizintalAxis.Value = hs  * SensitivityCurve.Evaluate(hs * h);
            VerticalAxis.Value = vs  * SensitivityCurve.Evaluate(vs * v);
            onChangeAim(getAimingAngle(HorizintalAxis.Value, VerticalAxis.Value));
        }

        private float getAimingAngle(float x, float y) {
            // 57.29578 converts radians to degrees. The result runs from 1 straight up to 0
            // straight down. For example, x=0, y=1 gives |0-180|/180 = 1, and x=1, y=0 gives
            // |90-180|/180 = 0.5. The sign of x then marks left as negative.
            float angle = Mathf.Abs(Mathf.Abs(Mathf.Atan2(x, y)*57.29578f) - 180)/180;
            return x < 0 ? -angle : angle;
        }

        

        public override void OnPointerDown(PointerEventData eventData) {
            base.OnPointerDown(eventData);
        }

        public override void OnPointerUp(PointerEventData eventData) {
            base.OnPointerUp(eventData);
            onShootOnce();
        }

        public void bindOnShootOnce(Action onShootOnce) {
            this.onShootOnce = onShootOnce;
        }

        public void bindOnChangeAim(Action<float> onChangeAim) {
            this.onChangeAim = onChangeAim;
        }
    }
}
