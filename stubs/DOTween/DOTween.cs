// Replacement for the DOTween library (DG.Tweening), written from the scripts' calls: tweens of
// position, local position, scale, rotation, shake and image alpha, advanced every frame by the
// engine stand-in, with OnComplete, SetEase and SetDelay.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { OutQuad, Linear }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Action begin;
        internal Action<float> apply;
        internal bool started, killed;
    }

    public class Tweener : Tween
    {
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
        public Tweener SetEase(Ease value) { ease = value; return this; }
        public Tweener SetDelay(float value) { delay = value; return this; }
    }

    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();

        internal static Tweener Add(UnityEngine.Object target, float duration, Action begin, Action<float> apply)
        {
            var tween = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
            _tweens.Add(tween);
            return tween;
        }

        public static void KillAll() { _tweens.Clear(); }

        // Advances every tween; one whose target is destroyed is dropped without completing.
        internal static void Step(float deltaTime)
        {
            foreach (var tween in _tweens.ToList())
            {
                if (tween.target == null) tween.killed = true;
                if (tween.killed) continue;
                if (tween.delay > 0f)
                {
                    tween.delay -= deltaTime;
                    if (tween.delay > 0f) continue;
                }
                if (!tween.started)
                {
                    tween.started = true;
                    tween.begin();
                }
                tween.elapsed += deltaTime;
                float t = tween.duration <= 0f ? 1f : Math.Min(1f, tween.elapsed / tween.duration);
                try
                {
                    tween.apply(t >= 1f || tween.ease == Ease.Linear ? t : t * (2f - t));
                    if (t < 1f) continue;
                    tween.killed = true;
                    if (tween.onComplete != null) tween.onComplete();
                }
                catch (Exception e)
                {
                    tween.killed = true;
                    UnityEngine.Debug.LogError(e);
                }
            }
            _tweens.RemoveAll(tween => tween.killed);
        }

        internal static Vector3 Lerp(Vector3 from, Vector3 to, float t) { return from + (to - from) * t; }
    }

    public static class ShortcutExtensions
    {
        // The start value is read when the tween starts, after its delay.
        private static Tweener Move(Transform transform, float duration, Func<Vector3> end, bool local)
        {
            Vector3 from = Vector3.zero, to = Vector3.zero;
            return DOTween.Add(transform, duration,
                () => { from = local ? transform.localPosition : transform.position; to = end(); },
                t =>
                {
                    if (local) transform.localPosition = DOTween.Lerp(from, to, t);
                    else transform.position = DOTween.Lerp(from, to, t);
                });
        }

        public static Tweener DOMove(this Transform transform, Vector3 endValue, float duration)
        {
            return Move(transform, duration, () => endValue, false);
        }

        public static Tweener DOMoveX(this Transform transform, float endValue, float duration)
        {
            return Move(transform, duration, () => new Vector3(endValue, transform.position.y, transform.position.z), false);
        }

        public static Tweener DOMoveY(this Transform transform, float endValue, float duration)
        {
            return Move(transform, duration, () => new Vector3(transform.position.x, endValue, transform.position.z), false);
        }

        public static Tweener DOLocalMoveX(this Transform transform, float endValue, float duration)
        {
            return Move(transform, duration, () => new Vector3(endValue, transform.localPosition.y, transform.localPosition.z), true);
        }

        public static Tweener DOLocalMoveY(this Transform transform, float endValue, float duration)
        {
            return Move(transform, duration, () => new Vector3(transform.localPosition.x, endValue, transform.localPosition.z), true);
        }

        public static Tweener DOScale(this Transform transform, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return DOTween.Add(transform, duration, () => from = transform.localScale, t => transform.localScale = DOTween.Lerp(from, endValue, t));
        }

        public static Tweener DOScale(this Transform transform, float endValue, float duration)
        {
            return transform.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Turns about z by the shortest way to the end angle.
        public static Tweener DORotate(this Transform transform, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            float from = 0f, delta = 0f;
            return DOTween.Add(transform, duration,
                () =>
                {
                    from = transform.eulerAngles.z;
                    delta = ((endValue.z - from) % 360f + 540f) % 360f - 180f;
                },
                t => transform.eulerAngles = new Vector3(endValue.x, endValue.y, from + delta * t));
        }

        // Jumps to random offsets within the strength, fading out, and ends where it began.
        public static Tweener DOShakePosition(this Transform transform, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f)
        {
            Vector3 from = Vector3.zero;
            return DOTween.Add(transform, duration, () => from = transform.position, t =>
            {
                float fade = 1f - t;
                transform.position = from + new Vector3(UnityEngine.Random.Range(-1f, 1f) * strength.x, UnityEngine.Random.Range(-1f, 1f) * strength.y, 0) * fade;
            });
        }

        public static Tweener DOShakePosition(this Transform transform, float duration, float strength, int vibrato = 10, float randomness = 90f)
        {
            return transform.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato, randomness);
        }

        public static Tweener DOFade(this Image image, float endValue, float duration)
        {
            float from = 0f;
            return DOTween.Add(image, duration, () => from = image.color.a, t =>
            {
                var color = image.color;
                color.a = from + (endValue - from) * t;
                image.color = color;
            });
        }
    }
}
