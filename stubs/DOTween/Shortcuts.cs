// Stand-in for DOTween (DG.Tweening): the DO... shortcut methods the game calls on transforms and TextMeshPro texts.
// Each starts a tween at once (the start value is read when the tween begins, after its delay).
using System;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return p => target.localScale = Lerp(from, endValue, p);
            }));
        }

        /// <summary>Moves the world position's y to endValue.</summary>
        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                float from = target.position.y;
                return p =>
                {
                    Vector3 pos = target.position;
                    target.position = new Vector3(pos.x, from + (endValue - from) * p, pos.z);
                };
            }));
        }

        /// <summary>Shakes the scale by punch around its start value, vibrato swings over the duration, dying out;
        /// elasticity (0..1) is how far a swing goes back past the start. Ends at the start scale.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            Tweener tween = new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return t =>
                {
                    float wave = (float)Math.Sin(t * Math.Max(1, vibrato) * Math.PI) * (1f - t);
                    if (wave < 0f)
                    {
                        wave *= Mathf.Clamp01(elasticity);
                    }
                    target.localScale = from + punch * wave;
                };
            });
            tween.ownCurve = true;
            return DOTween.Add(tween);
        }

        /// <summary>Puts every tween of this target back at its start values and pauses it. Returns how many.</summary>
        public static int DORewind(this Transform target)
        {
            return DOTween.RewindTarget(target);
        }

        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                float from = target.color.a;
                return p =>
                {
                    Color c = target.color;
                    target.color = new Color(c.r, c.g, c.b, from + (endValue - from) * p);
                };
            }));
        }

        public static Tweener DOColor(this TMP_Text target, Color endValue, float duration)
        {
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Color from = target.color;
                return p => target.color = new Color(
                    from.r + (endValue.r - from.r) * p,
                    from.g + (endValue.g - from.g) * p,
                    from.b + (endValue.b - from.b) * p,
                    from.a + (endValue.a - from.a) * p);
            }));
        }

        /// <summary>Scales the text's transform uniformly to endValue.</summary>
        public static Tweener DOScale(this TMP_Text target, float endValue, float duration)
        {
            Transform t = target.transform;
            return DOTween.Add(new Tweener(target, duration, () =>
            {
                Vector3 from = t.localScale;
                Vector3 to = new Vector3(endValue, endValue, endValue);
                return p => t.localScale = Lerp(from, to, p);
            }));
        }

        private static Vector3 Lerp(Vector3 a, Vector3 b, float p)
        {
            return new Vector3(a.x + (b.x - a.x) * p, a.y + (b.y - a.y) * p, a.z + (b.z - a.z) * p);
        }
    }
}
