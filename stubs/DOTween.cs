// Stand-in for DOTween (DG.Tweening) and its DOTweenAnimation component: tweens advance on the
// host's frames and reach their end value at their duration, with their ease, loops and onComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }

    public class Tween
    {
        private static readonly List<Tween> Running = new List<Tween>();

        internal object Target;
        internal float Duration;
        internal int Loops = 1;
        internal Ease Easing = Ease.OutQuad;
        internal bool AutoKill = true;
        internal bool Backwards;
        internal bool Playing = true;
        internal float Elapsed;
        private readonly Action<float> _setter;

        public TweenCallback onComplete;

        internal Tween(object target, float duration, Action<float> setter)
        {
            Target = target;
            Duration = duration;
            _setter = setter;
            Running.Add(this);
        }

        private float Eased(float t) => Easing switch
        {
            Ease.Linear => t,
            Ease.InQuad => t * t,
            Ease.InOutQuad => t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t,
            _ => t * (2f - t)
        };

        internal static void UpdateAll(float deltaTime)
        {
            foreach (Tween tween in Running.ToList())
            {
                if (tween.Target is UnityEngine.Object target && !target)
                {
                    Running.Remove(tween);
                }
                else if (tween.Playing)
                {
                    tween.Step(deltaTime);
                }
            }
        }

        private void Step(float deltaTime)
        {
            float total = Loops < 0 ? float.PositiveInfinity : Duration * Loops;
            Elapsed = Math.Clamp(Elapsed + (Backwards ? -deltaTime : deltaTime), 0f, total);
            bool ended = Backwards ? Elapsed <= 0f : Elapsed >= total;
            _setter(Eased(ended ? (Backwards ? 0f : 1f) : Elapsed % Duration / Duration));
            if (!ended)
            {
                return;
            }
            Playing = false;
            if (AutoKill)
            {
                Running.Remove(this);
            }
            // This also runs when a backwards play reaches the start. DOTween calls onComplete
            // only at the end and raises OnRewind at the start.
            onComplete?.Invoke();
        }

        internal void Restart(bool backwards)
        {
            Backwards = backwards;
            Playing = true;
            if (!Running.Contains(this))
            {
                Running.Add(this);
            }
        }

        /// <summary>
        /// This removes tweens without completing them. DOKill's complete flag is ignored in this
        /// stub, while DOTween with complete set to true first sends the tweens to their end.
        /// </summary>
        internal static int Kill(object target) => Running.RemoveAll(t => t.Target == target);

        internal void Kill() => Running.Remove(this);

        internal static void KillAll() => Running.Clear();
    }

    public sealed class Tweener : Tween
    {
        internal Tweener(object target, float duration, Action<float> setter) : base(target, duration, setter)
        {
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.Easing = ease == Ease.Unset ? Ease.OutQuad : ease;
            return tween;
        }

        public static T SetAutoKill<T>(this T tween, bool autoKillOnCompletion = true) where T : Tween
        {
            tween.AutoKill = autoKillOnCompletion;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.Loops = loops;
            return tween;
        }

        /// <summary>
        /// This returns the tween unchanged, so a paused tween, such as one made by
        /// DOTweenAnimation, stays paused. DOTween's Play resumes it.
        /// </summary>
        public static T Play<T>(this T tween) where T : Tween => tween;
    }

    public static class ShortcutExtensions
    {
        private static Tweener To(object target, float duration, Action<float> setter) => new Tweener(target, duration, setter);

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = target.position;
            return To(target, duration, t => target.position = start + (endValue - start) * t);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            Vector3 start = target.localPosition;
            return To(target, duration, t => target.localPosition = new Vector3(start.x, start.y + (endValue - start.y) * t, start.z));
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion start = target.rotation;
            return To(target, duration, t => target.rotation = Quaternion.Slerp(start, endValue, t));
        }

        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration) =>
            target.DORotateQuaternion(Quaternion.LookRotation(towards - target.position), duration);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = target.alpha;
            return To(target, duration, t => target.alpha = start + (endValue - start) * t);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            Color start = target.color;
            return To(target, duration, t => target.color = new Color(start.r, start.g, start.b, start.a + (endValue - start.a) * t));
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            Color start = target.color;
            return To(target, duration, t => target.color = Color.Lerp(start, endValue, t));
        }

        /// <summary>Kills the tweens on this target; a null target kills nothing.</summary>
        public static int DOKill(this Component target, bool complete = false) => target == null ? 0 : Tween.Kill(target);
    }

    /// <summary>
    /// A tween set up in the inspector on its object: a fade of its CanvasGroup or Image, text typed
    /// into its TMP_Text, or a move of its transform. It can be played both ways.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType { Fade, Text, Move }

        public AnimationType animationType;
        public float duration = 1f;
        public int loops = 1;
        public Ease easeType = Ease.OutQuad;
        public float endValueFloat;
        public string endValueString;
        public Vector3 endValueV3;

        private Tween _tween;

        /// <summary>The same tweens the shortcuts make, held so they can be played both ways.</summary>
        private Tween Create()
        {
            _tween?.Kill();
            CanvasGroup group = GetComponent<CanvasGroup>();
            TMP_Text text = GetComponent<TMP_Text>();
            string typed = endValueString;
            Tween tween = animationType switch
            {
                AnimationType.Fade when group != null => group.DOFade(endValueFloat, duration),
                AnimationType.Fade => GetComponent<Image>().DOFade(endValueFloat, duration),
                AnimationType.Text => new Tweener(text, duration, t => text.text = typed.Substring(0, (int)Math.Round(typed.Length * t))),
                _ => transform.DOMove(endValueV3, duration)
            };
            _tween = tween.SetEase(easeType).SetLoops(loops).SetAutoKill(false);
            _tween.Playing = false;
            return _tween;
        }

        public void DOPlay() => (_tween ?? Create()).Restart(false);
        public void DOPlayForward() => DOPlay();
        public void DOPlayBackwards() => (_tween ?? Create()).Restart(true);

        public void RecreateTweenAndPlay() => Create().Restart(false);
    }
}
