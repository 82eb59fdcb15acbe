/*
 * Reshapes joystick drag input per axis through SensitivityCurve and reports it as an aim value,
 * while pointer down and up report the start and stop of shooting. Handlers must be bound through
 * bindOnShoot and bindOnChangeAim before any input arrives.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

namespace CnControls
{
    public class AimedJoystick : SimpleJoystick
    {
        Action<bool> onShoot;
        Action<float> onChangeAim;
        public AnimationCurve SensitivityCurve = new AnimationCurve(new[]{new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1)});

        public override void OnDrag(PointerEventData eventData)
        {
            base.OnDrag(eventData);
            float x = HorizintalAxis.Value;
            float y = VerticalAxis.Value;

            float xSign = Mathf.Sign(x);
            float ySign = Mathf.Sign(y);
            // The curve is evaluated on the magnitude and the sign is then restored, so negative
            // axes are shaped the same way; the default linear curve leaves values unchanged.
            HorizintalAxis.Value = xSign*SensitivityCurve.Evaluate(xSign*x);
            VerticalAxis.Value = ySign * SensitivityCurve.Evaluate(ySign*y);

            onChangeAim.Invoke(getAimingAngle(HorizintalAxis.Value, VerticalAxis.Value));
        }

        private float getAimingAngle(float x, float y)
        {
            // Atan2(x, y) measures from straight up, so up maps to 1, down to 0 and sideways to
            // 0.5, and a leftward stick gives the negative value, e.g. -0.5.
            float ang = Mathf.Abs(Mathf.Abs(Mathf.Atan2(x, y) * Mathf.Rad2Deg) - 180)/180f;
            return x < 0 ? -ang : ang;
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            onShoot.Invoke(true);
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            onShoot.Invoke(false);
        }

        public void bindOnShoot(Action<bool> onShoot)
        {
            this.onShoot += onShoot;
        }

        public void bindOnChangeAim(Action<float> onChangeAim)
        {
            this.onChangeAim += onChangeAim;
        }
    }
}
