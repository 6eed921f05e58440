// A small working replacement for DOTween (DG.Tweening), written from PPAP's calls only: eased tweens of transforms
// and colours, and sequences that play them on a timeline as frames pass. The tweens advance every frame from a
// component on a hidden GameObject that DOTween creates itself.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum LogBehaviour
    {
        Default,
        Verbose,
        ErrorsOnly,
    }

    /// <summary>
    /// Only these three eases exist here; DOTween has many more.
    /// </summary>
    public enum Ease
    {
        OutQuad,
        InBack,
        OutBack,
    }

    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal TweenCallback onKill;

        float m_elapsed;
        int m_loops_done;
        bool m_killed;

        // Puts the target where it is at this time of one loop.
        internal abstract void Goto(float time);

        internal virtual void Restart()
        {
        }

        internal void Advance(float deltaTime)
        {
            m_elapsed += deltaTime;
            while (duration > 0 && m_elapsed >= duration && (loops < 0 || m_loops_done < loops - 1))
            {
                Goto(duration);
                Restart();
                m_elapsed -= duration;
                m_loops_done++;
            }
            Goto(Math.Min(m_elapsed, duration));
            if (m_elapsed >= duration)
                Kill();
        }

        public bool IsPlaying()
        {
            return !m_killed;
        }

        // A tween that finishes is killed too; OnKill runs once.
        public void Kill(bool complete = false)
        {
            if (m_killed)
                return;
            m_killed = true;
            DOTween.Remove(this);
            if (complete)
                Goto(duration);
            if (onKill != null)
                onKill();
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> m_begin;
        Action<float> m_set;

        // begin takes the start value when the tween starts and gives back how to set the value at an eased progress.
        Tweener(float duration, Func<Action<float>> begin)
        {
            this.duration = duration;
            m_begin = begin;
        }

        internal static Tweener Create<T>(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            Tweener tweener = new Tweener(duration, () => {
                T from = getter();
                return progress => setter(lerp(from, endValue, progress));
            });
            DOTween.Add(tweener);
            return tweener;
        }

        internal override void Goto(float time)
        {
            if (m_set == null)
                m_set = m_begin();
            m_set(Eased(duration > 0 ? Math.Min(time / duration, 1) : 1));
        }

        float Eased(float t)
        {
            const float c1 = 1.70158f, c3 = c1 + 1;
            switch (ease)
            {
                case Ease.InBack:
                    return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack:
                    return 1 + c3 * (t - 1) * (t - 1) * (t - 1) + c1 * (t - 1) * (t - 1);
                default:
                    return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Sequence : Tween
    {
        class Item
        {
            public float start;
            public Tween tween;
            public bool done;
        }

        readonly List<Item> m_items = new List<Item>();
        float m_last_start;

        public Sequence Append(Tween tween)
        {
            return Insert(duration, tween);
        }

        public Sequence Join(Tween tween)
        {
            return Insert(m_last_start, tween);
        }

        public Sequence Insert(float atPosition, Tween tween)
        {
            DOTween.Remove(tween);
            m_items.Add(new Item { start = atPosition, tween = tween });
            m_last_start = atPosition;
            duration = Math.Max(duration, atPosition + tween.duration);
            return this;
        }

        internal override void Goto(float time)
        {
            foreach (Item item in m_items)
            {
                if (item.done || time < item.start)
                    continue;
                item.tween.Goto(Math.Min(time - item.start, item.tween.duration));
                item.done = time - item.start >= item.tween.duration;
            }
        }

        internal override void Restart()
        {
            foreach (Item item in m_items)
                item.done = false;
        }
    }

    public static class DOTween
    {
        class DOTweenComponent : MonoBehaviour
        {
            void Update()
            {
                Step(Time.deltaTime);
            }
        }

        static readonly List<Tween> s_tweens = new List<Tween>();
        static DOTweenComponent s_runner;

        /// <summary>
        /// Its three arguments are ignored and nothing is returned, where DOTween applies them and
        /// returns a settings object; here Init only empties the list of running tweens and makes a
        /// new hidden runner object.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            s_tweens.Clear();
            GameObject go = new GameObject("[DOTween]");
            s_runner = go.AddComponent<DOTweenComponent>();
        }

        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            Add(sequence);
            return sequence;
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Tweener.Create(() => getter(), value => setter(value), endValue, duration,
                (a, b, p) => new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p));
        }

        internal static void Add(Tween tween)
        {
            if (s_runner == null)
                Init();
            s_tweens.Add(tween);
        }

        internal static void Remove(Tween tween)
        {
            s_tweens.Remove(tween);
        }

        static void Step(float deltaTime)
        {
            foreach (Tween tween in s_tweens.ToArray())
            {
                if (tween.IsPlaying())
                    tween.Advance(deltaTime);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        // -1 loops forever.
        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            // Only restart looping is done: each loop replays from the start value a Tweener took
            // when it first ran, with no loop type such as the yoyo that DOTween's SetLoops also
            // takes.
            tween.loops = loops;
            return tween;
        }

        public static T OnKill<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onKill = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return Tweener.Create(getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p);
        }

        static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Tweener.Create(getter, setter, endValue, duration, (a, b, p) => a + (b - a) * p);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return To(() => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return To(() => target.localScale.x, x => target.localScale = new Vector3(x, target.localScale.y, target.localScale.z), endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return To(() => target.localScale.y, y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z), endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(() => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(() => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            // Euler angles are lerped component by component from the start angles, so no shortest
            // path is chosen as in DOTween's default rotate mode; a turn from 350 to 10 degrees on
            // an axis sweeps back through 340 degrees.
            return To(() => target.localRotation.eulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration);
        }
    }
}
