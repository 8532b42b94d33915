// Stand-in for DOTween's shortcuts (DG.Tweening): tweens on Transform, RectTransform, AudioSource, LineRenderer and TMP text.
using System;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Vector(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 s = getter();
                return p => setter(s + (endValue - s) * p);
            });
        }

        // Fast turns each axis the short way; FastBeyond360 keeps the whole difference.
        static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 s = local ? target.localEulerAngles : target.eulerAngles;
                Vector3 c = endValue - s;
                if (mode == RotateMode.Fast) c = new Vector3(Shortest(c.x), Shortest(c.y), Shortest(c.z));
                return p =>
                {
                    Quaternion q = Quaternion.Euler(s + c * p);
                    if (local) target.localRotation = q;
                    else target.rotation = q;
                };
            });
        }

        static float Shortest(float angle)
        {
            angle %= 360;
            return angle > 180 ? angle - 360 : angle < -180 ? angle + 360 : angle;
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, false, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, true, endValue, duration, mode);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Vector(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        }

        /// <summary>Only x moves; y stays whatever it is meanwhile.</summary>
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Float(target, () => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Float(target, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);
        }

        /// <summary>
        /// The end volume is not clamped here, so values outside 0..1 are passed to the AudioSource
        /// as they are; DOTween first limits the end value of an AudioSource fade to the range
        /// 0..1.
        /// </summary>
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return DOTween.Float(target, () => target.volume, v => target.volume = v, endValue, duration);
        }

        public static Tweener DOColor(this LineRenderer target, Color2 startValue, Color2 endValue, float duration)
        {
            return new Tweener(target, duration, () => p =>
            {
                target.startColor = startValue.ca + (endValue.ca - startValue.ca) * p;
                target.endColor = startValue.cb + (endValue.cb - startValue.cb) * p;
            });
        }

        public static Tweener DOColor(this TextMeshProUGUI target, Color endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Color s = target.color;
                return p => target.color = s + (endValue - s) * p;
            });
        }

        public static Tweener DOFade(this TextMeshProUGUI target, float endValue, float duration)
        {
            return DOTween.Float(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration);
        }

        public static Tweener DOScale(this TextMeshProUGUI target, float endValue, float duration)
        {
            return target.transform.DOScale(endValue, duration);
        }
    }
}
