// Stands in for the DOTween tweening plug-in (DG.Tweening): tweens run by the engine stand-in's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, OutSine, InQuad, OutQuad, InOutQuad, InOutQuart, OutQuint, InBack, OutBack, InOutBack, OutBounce }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Full3D }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public delegate void TweenCallback();

    /// <summary>One running tween. Values are float arrays read and written through the target's property.</summary>
    public class Tween
    {
        internal object id, target;
        internal float delay, duration, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, autoKill = true, captured, startFired, playing = true, complete, killed, closePath;
        internal TweenCallback onStart, onComplete;
        internal Func<float[]> get;
        internal Action<float[]> set;
        internal float[] start, end, endGiven;
        internal Func<float[], float[], float, float[]> eval = Lerp;  // (start, end, eased t) -> value
        internal Action<Tween> prepare;                              // after start/end are known
        const float Eps = 1e-4f;                                      // absorbs the sum of frame times

        internal static float[] Lerp(float[] a, float[] b, float t)
        {
            var r = new float[a.Length];
            for (int i = 0; i < a.Length; i++) r[i] = a[i] + (b[i] - a[i]) * t;
            return r;
        }

        // Start values are taken when the delay ends (From tweens take them at once).
        void Capture()
        {
            captured = true;
            start = get();
            end = (float[])endGiven.Clone();
            if (relative) for (int i = 0; i < end.Length; i++) end[i] += start[i];
            prepare?.Invoke(this);
        }

        internal void MakeFrom()
        {
            captured = true;
            end = get();
            start = (float[])endGiven.Clone();
            prepare?.Invoke(this);
            set(start);
        }

        void Apply(float f) => set(eval(start, end, EaseCurve.Eval(ease, f)));

        internal void Update(float dt)
        {
            if (killed || !playing || complete) return;
            elapsed += dt;
            if (elapsed < delay - Eps) return;
            if (!captured) Capture();
            if (!startFired)
            {
                startFired = true;
                onStart?.Invoke();
                if (killed || !playing) return;
            }
            float t = Math.Max(0, elapsed - delay);
            if (duration <= 0 || (loops >= 0 && t >= duration * loops - Eps)) { Finish(); return; }
            int n = (int)(t / duration);
            float f = t / duration - n;
            if (loopType == LoopType.Yoyo && n % 2 == 1) f = 1 - f;
            Apply(f);
        }

        void Finish()
        {
            Apply(loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0 : 1);
            complete = true;
            if (autoKill) killed = true;
            onComplete?.Invoke();
        }

        // Jumps to the end and runs OnComplete (infinite loops have no end and are left as they are).
        internal void Complete()
        {
            if (killed || complete || loops < 0) return;
            if (!captured) Capture();
            if (!startFired) { startFired = true; onStart?.Invoke(); }
            if (!killed && !complete) Finish();
        }

        internal void Rewind(bool includeDelay)
        {
            if (captured) set((float[])start.Clone());
            elapsed = includeDelay ? 0 : delay;
            startFired = false;
            playing = false;
            complete = false;
        }
    }

    public class Tweener : Tween { }

    public interface IDOTweenInit
    {
        IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity);
    }

    /// <summary>The tween manager: Engine.Step calls Tick every frame, Engine.Reset calls Clear.</summary>
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        class InitResult : IDOTweenInit
        {
            public IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity) => this;
        }

        /// <summary>
        /// Only returns an object to chain on: the recycle, safe-mode and log options, and
        /// SetCapacity's sizes, are ignored in this stub, unlike DOTween, which applies them.
        /// </summary>
        public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
            => new InitResult();

        internal static void Add(Tween t) => tweens.Add(t);

        internal static void Tick(float dt)
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.killed) continue;
                if (Destroyed(t.target)) { t.killed = true; continue; }  // dropped silently
                t.Update(dt);
            }
            tweens.RemoveAll(t => t.killed);
        }

        internal static void Clear() => tweens.Clear();

        static bool Destroyed(object target)
            => target is UnityEngine.Object o && (o == null || (o is Component c && c.gameObject == null));

        // A tween matches its id, its target, or (given a GameObject) any component of that object.
        static bool Match(Tween t, object x)
        {
            if (x == null || t.killed) return false;
            if (Equals(t.id, x) || ReferenceEquals(t.target, x)) return true;
            // The GameObject case belongs to this stub alone: DOTween's filters compare only the
            // id and the target itself, so there, killing or pausing by a GameObject leaves the
            // tweens of its components running.
            return x is GameObject go && t.target is Component c && !(c == null) && c.gameObject == go;
        }

        static int ForEach(object idOrTarget, Action<Tween> act)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (Match(t, idOrTarget)) { act(t); n++; }
            return n;
        }

        public static bool IsTweening(object idOrTarget) => tweens.Exists(t => Match(t, idOrTarget));

        public static int Kill(object idOrTarget, bool complete = false) => ForEach(idOrTarget, t =>
        {
            if (complete) t.Complete();
            t.killed = true;
        });

        public static int Rewind(object idOrTarget, bool includeDelay = true) => ForEach(idOrTarget, t => t.Rewind(includeDelay));

        public static int Restart(object idOrTarget, bool includeDelay = true) => ForEach(idOrTarget, t =>
        {
            t.Rewind(includeDelay);
            t.playing = true;
        });

        public static int Pause(object idOrTarget) => ForEach(idOrTarget, t => t.playing = false);
    }

    static class EaseCurve
    {
        const float C1 = 1.70158f, C2 = C1 * 1.525f, C3 = C1 + 1;

        internal static float Eval(Ease e, float t)
        {
            switch (e)
            {
                case Ease.InSine: return 1 - MathF.Cos(t * MathF.PI / 2);
                case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - MathF.Pow(-2 * t + 2, 2) / 2;
                case Ease.InOutQuart: return t < 0.5f ? 8 * MathF.Pow(t, 4) : 1 - MathF.Pow(-2 * t + 2, 4) / 2;
                case Ease.OutQuint: return 1 - MathF.Pow(1 - t, 5);
                case Ease.InBack: return C3 * t * t * t - C1 * t * t;
                case Ease.OutBack: return 1 + C3 * MathF.Pow(t - 1, 3) + C1 * MathF.Pow(t - 1, 2);
                case Ease.InOutBack:
                    return t < 0.5f
                        ? MathF.Pow(2 * t, 2) * ((C2 + 1) * 2 * t - C2) / 2
                        : (MathF.Pow(2 * t - 2, 2) * ((C2 + 1) * (t * 2 - 2) + C2) + 2) / 2;
                case Ease.OutBounce: return Bounce(t);
                default: return t;
            }
        }

        static float Bounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5 / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }

    /// <summary>Settings chained on a tween.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops; t.loopType = loopType; return t;
        }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill = true) where T : Tween { t.autoKill = autoKill; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        // From: the tween starts at the given value (set at once) and ends at the current one.
        public static T From<T>(this T t) where T : Tween { t.MakeFrom(); return t; }
        // For DOPath: closePath returns to the start point at the end of the path.
        public static Tweener SetOptions(this Tweener t, bool closePath) { t.closePath = closePath; return t; }
    }

    /// <summary>The shortcut methods on engine components.</summary>
    public static class ShortcutExtensions
    {
        static float[] A(Vector3 v) => new[] { v.x, v.y, v.z };
        static Vector3 V3(float[] a) => new Vector3(a[0], a[1], a[2]);
        static float[] A(Color c) => new[] { c.r, c.g, c.b, c.a };

        static Tweener Make(object target, Func<float[]> get, Action<float[]> set, float[] end, float duration)
        {
            var t = new Tweener { target = target, get = get, set = set, endGiven = end, duration = duration };
            DOTween.Add(t);
            return t;
        }

        static Tweener Make3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
            => Make(target, () => A(get()), a => set(V3(a)), A(end), duration);

        static Tweener Make1(object target, Func<float> get, Action<float> set, float end, float duration)
            => Make(target, () => new[] { get() }, a => set(a[0]), new[] { end }, duration);

        // Transform
        public static Tweener DOMove(this Transform t, Vector3 end, float duration, bool snapping = false)
            => Make3(t, () => t.position, v => t.position = v, end, duration);
        /// <summary>
        /// snapping is ignored by these moves, unlike DOTween, which rounds the tweened values to
        /// whole numbers when it is true.
        /// </summary>
        public static Tweener DOMoveX(this Transform t, float end, float duration, bool snapping = false)
            => Make1(t, () => t.position.x, x => { var p = t.position; p.x = x; t.position = p; }, end, duration);
        public static Tweener DOMoveY(this Transform t, float end, float duration, bool snapping = false)
            => Make1(t, () => t.position.y, y => { var p = t.position; p.y = y; t.position = p; }, end, duration);
        public static Tweener DOLocalMoveX(this Transform t, float end, float duration, bool snapping = false)
            => Make1(t, () => t.localPosition.x, x => { var p = t.localPosition; p.x = x; t.localPosition = p; }, end, duration);
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration, bool snapping = false)
            => Make1(t, () => t.localPosition.y, y => { var p = t.localPosition; p.y = y; t.localPosition = p; }, end, duration);
        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
            => Make3(t, () => t.localScale, v => t.localScale = v, end, duration);
        public static Tweener DOScaleX(this Transform t, float end, float duration)
            => Make1(t, () => t.localScale.x, x => { var s = t.localScale; s.x = x; t.localScale = s; }, end, duration);
        public static Tweener DOScaleY(this Transform t, float end, float duration)
            => Make1(t, () => t.localScale.y, y => { var s = t.localScale; s.y = y; t.localScale = s; }, end, duration);

        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
            => Rotation(Make3(t, () => t.eulerAngles, v => t.eulerAngles = v, end, duration), mode);
        public static Tweener DOLocalRotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
            => Rotation(Make3(t, () => t.localEulerAngles, v => t.localEulerAngles = v, end, duration), mode);

        // Angles are tweened as Euler angles: Fast takes the short way, FastBeyond360 the full
        // difference, LocalAxisAdd adds the given angles to the current ones.
        static Tweener Rotation(Tweener tw, RotateMode mode)
        {
            if (mode == RotateMode.LocalAxisAdd) tw.relative = true;
            if (mode == RotateMode.Fast)
                tw.prepare = x =>
                {
                    for (int i = 0; i < 3; i++)
                    {
                        float d = ((x.end[i] - x.start[i]) % 360 + 540) % 360 - 180;
                        x.end[i] = x.start[i] + d;
                    }
                };
            return tw;
        }

        // The scale swings around its start value `vibrato` times, fading out, and ends where it began.
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            // elasticity has no effect in this stub, unlike DOTween, where it sets how far each
            // swing goes back past the start value.
            var tw = Make3(t, () => t.localScale, v => t.localScale = v, punch, duration).SetEase(Ease.Linear);
            tw.eval = (s, p, f) =>
            {
                float k = MathF.Sin(f * MathF.PI * vibrato) * (1 - f);
                var r = new float[3];
                for (int i = 0; i < 3; i++) r[i] = s[i] + p[i] * k;
                return r;
            };
            return tw;
        }

        // The position shakes around its start with fading strength and ends where it began.
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            // randomness and snapping are ignored: the shake follows a fixed sine and cosine path
            // in x and y, where DOTween picks random directions.
            var tw = Make3(t, () => t.position, v => t.position = v, Vector3.zero, duration).SetEase(Ease.Linear);
            tw.eval = (s, e, f) =>
            {
                float k = f >= 1 ? 0 : strength * (fadeOut ? 1 - f : 1);
                float a = f * MathF.PI * 2 * vibrato;
                return new[] { s[0] + MathF.Sin(a) * k, s[1] + MathF.Cos(a * 1.3f) * k, s[2] };
            };
            return tw;
        }

        // Moves through the way points (from the current position), as a Catmull-Rom curve or straight lines.
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // resolution, pathMode and gizmoColor are ignored in this stub.
            var tw = Make3(t, () => t.position, v => t.position = v, Vector3.zero, duration);
            var pts = new List<float[]>();
            tw.prepare = x =>
            {
                pts.Clear();
                pts.Add(x.start);
                foreach (var p in path) pts.Add(A(p));
                if (x.closePath) pts.Add(x.start);
                x.end = pts[pts.Count - 1];
            };
            tw.eval = (s, e, f) =>
            {
                int n = pts.Count - 1;
                if (n < 1) return s;
                // Each segment gets an equal share of the time, whatever its length, unlike
                // DOTween, which moves along the path at an even speed; for example, with four
                // points (n = 3) and f = 0.5, seg = 1 and u = 0.5, halfway along the middle
                // segment.
                int seg = Math.Clamp((int)(f * n), 0, n - 1);
                float u = f * n - seg;
                float[] p0 = pts[Math.Max(seg - 1, 0)], p1 = pts[seg], p2 = pts[seg + 1], p3 = pts[Math.Min(seg + 2, n)];
                var r = new float[3];
                for (int i = 0; i < 3; i++)
                    r[i] = pathType == PathType.Linear
                        ? p1[i] + (p2[i] - p1[i]) * u
                        : 0.5f * (2 * p1[i] + (p2[i] - p0[i]) * u + (2 * p0[i] - 5 * p1[i] + 4 * p2[i] - p3[i]) * u * u
                                  + (3 * p1[i] - p0[i] - 3 * p2[i] + p3[i]) * u * u * u);
                return r;
            };
            return tw;
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration, bool snapping = false)
            => Make(t, () => new[] { t.anchoredPosition.x, t.anchoredPosition.y },
                a => t.anchoredPosition = new Vector2(a[0], a[1]), new[] { end.x, end.y }, duration);

        // Fades: the alpha of a colour, of a canvas group, or an audio volume.
        static Tweener Fade(object target, Func<Color> get, Action<Color> set, float end, float duration)
            => Make1(target, () => get().a, a => { var c = get(); c.a = a; set(c); }, end, duration);

        public static Tweener DOFade(this SpriteRenderer r, float end, float duration) => Fade(r, () => r.color, c => r.color = c, end, duration);
        public static Tweener DOFade(this Image r, float end, float duration) => Fade(r, () => r.color, c => r.color = c, end, duration);
        public static Tweener DOFade(this Text r, float end, float duration) => Fade(r, () => r.color, c => r.color = c, end, duration);
        public static Tweener DOFade(this CanvasGroup g, float end, float duration) => Make1(g, () => g.alpha, a => g.alpha = a, end, duration);
        public static Tweener DOFade(this AudioSource s, float end, float duration) => Make1(s, () => s.volume, v => s.volume = v, end, duration);

        public static Tweener DOColor(this Material m, Color end, float duration)
            => Make(m, () => A(m.color), a => m.color = new Color(a[0], a[1], a[2], a[3]), A(end), duration);

        public static int DOKill(this Component c, bool complete = false) => DOTween.Kill(c, complete);
        public static int DORewind(this Component c, bool includeDelay = true) => DOTween.Rewind(c, includeDelay);
    }
}
