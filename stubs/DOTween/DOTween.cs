// Stand-in for DOTween: tweens advance with the host loop's time (a hidden MonoBehaviour updates
// them), interpolate linearly (eases are accepted and ignored), set the end value when done, then
// call OnComplete.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        OutCubic,
        OutSine,
    }

    public enum RotateMode
    {
        Fast,
    }

    public class Tween
    {
        internal object m_Target;
        internal float m_Duration;
        internal float m_Elapsed;
        internal Func<Action<float>> m_Begin;
        internal Action<float> m_Apply;
        internal TweenCallback m_OnComplete;
        internal bool m_Killed;

        public void Kill(bool complete = false)
        {
            if (m_Killed)
            {
                return;
            }
            if (complete)
            {
                Advance(float.MaxValue);
            }
            m_Killed = true;
        }

        /// <summary>
        /// Moves the tween on; true once it has reached its end and called OnComplete.
        /// </summary>
        internal virtual bool Advance(float dt)
        {
            if (m_Apply == null)
            {
                m_Apply = m_Begin();
            }
            m_Elapsed += dt;
            float p = m_Duration <= 0 ? 1 : Math.Min(1, m_Elapsed / m_Duration);
            m_Apply(p);
            if (p < 1)
            {
                return false;
            }
            m_Killed = true;
            if (m_OnComplete != null)
            {
                m_OnComplete();
            }
            return true;
        }
    }

    public class Tweener : Tween
    {
    }

    public class Sequence : Tween
    {
        readonly Queue<Tween> m_Tweens = new Queue<Tween>();

        public Sequence Append(Tween t)
        {
            DOTween.s_Active.Remove(t);
            m_Tweens.Enqueue(t);
            return this;
        }

        internal override bool Advance(float dt)
        {
            while (m_Tweens.Count > 0 && m_Tweens.Peek().Advance(dt))
            {
                m_Tweens.Dequeue();
                // Time left over after a child finishes is dropped rather than passed to the next
                // child, unlike DOTween, where a sequence runs on one timeline. So a
                // killed-with-complete sequence finishes only its first child in this stub.
                dt = 0;
            }
            if (m_Tweens.Count > 0)
            {
                return false;
            }
            m_Killed = true;
            if (m_OnComplete != null)
            {
                m_OnComplete();
            }
            return true;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_Active = new List<Tween>();
        static Updater s_Updater;

        static DOTween()
        {
            Engine.OnReset(() => s_Active.Clear());
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Play(new Tweener(), null, duration, () =>
            {
                float from = getter();
                return p => setter(from + (endValue - from) * p);
            });
        }

        public static Sequence Sequence()
        {
            return Play(new Sequence(), null, 0, null);
        }

        internal static T Play<T>(T t, object target, float duration, Func<Action<float>> begin) where T : Tween
        {
            t.m_Target = target;
            t.m_Duration = duration;
            t.m_Begin = begin;
            s_Active.Add(t);
            if (!s_Updater)
            {
                s_Updater = new GameObject("[DOTween]").AddComponent<Updater>();
            }
            return t;
        }

        class Updater : MonoBehaviour
        {
            void Update()
            {
                foreach (Tween t in s_Active.ToArray())
                {
                    if (t.m_Killed || t.Advance(Time.deltaTime))
                    {
                        s_Active.Remove(t);
                    }
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            List<Tween> tweens = DOTween.s_Active.FindAll(t => t.m_Target == target && !t.m_Killed);
            tweens.ForEach(t => t.Kill(complete));
            return tweens.Count;
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(new Tweener(), target, duration, () =>
            {
                Vector3 from = target.localScale;
                return p => target.localScale = Lerp(from, endValue, p);
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return DOTween.Play(new Tweener(), target, duration, () =>
            {
                Vector3 from = target.localEulerAngles;
                return p => target.localEulerAngles = Lerp(from, endValue, p);
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(new Tweener(), target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return p => target.localPosition = Lerp(from, endValue, p);
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Play(new Tweener(), target, duration, () =>
            {
                float from = target.localPosition.y;
                return p => target.localPosition = new Vector3(target.localPosition.x, from + (endValue - from) * p, target.localPosition.z);
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Play(new Tweener(), target, duration, () =>
            {
                float from = target.position.y;
                return p => target.position = new Vector3(target.position.x, from + (endValue - from) * p, target.position.z);
            });
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Play(new Tweener(), target, duration, () =>
            {
                Color from = target.color;
                return p => target.color = new Color(from.r + (endValue.r - from.r) * p, from.g + (endValue.g - from.g) * p,
                    from.b + (endValue.b - from.b) * p, from.a + (endValue.a - from.a) * p);
            });
        }

        static Vector3 Lerp(Vector3 from, Vector3 to, float p)
        {
            return from + (to - from) * p;
        }
    }
}
