// A plain stand-in for DOTween (DG.Tweening): the Transform shortcuts the project calls. Each tween moves its
// transform over its duration on the Engine's game clock and ends on its end value.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tweener
    {
        readonly Transform target;
        readonly Func<Vector3> get;
        readonly Action<Vector3> set;
        readonly float duration;
        readonly Vector3 shake;
        Vector3 from;
        Vector3 to;
        float elapsed;
        TweenCallback onUpdate;

        internal Tweener(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration, Vector3 shake = default)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.to = to;
            this.duration = duration;
            this.shake = shake;
            from = get();
            if (shake != Vector3.zero) this.to = from;
            Engine.tweens.Add(this);
        }

        // Plays from the given value back to the current one.
        public Tweener From()
        {
            Vector3 current = get();
            from = to;
            to = current;
            set(from);
            return this;
        }

        public Tweener OnUpdate(TweenCallback callback)
        {
            onUpdate = callback;
            return this;
        }

        // Returns true once the tween is over.
        internal bool Advance(float deltaTime)
        {
            if (target == null) return true;
            elapsed += deltaTime;
            // Plain linear interpolation; real DOTween uses Ease.OutQuad by default, so the timing
            // here differs.
            float t = duration <= 0 ? 1 : Mathf.Clamp(elapsed / duration, 0f, 1f);
            Vector3 value = Vector3.Lerp(from, to, t);
            if (shake != Vector3.zero && t < 1)
            {
                value += new Vector3(shake.x * UnityEngine.Random.Range(-1f, 1f), shake.y * UnityEngine.Random.Range(-1f, 1f), shake.z * UnityEngine.Random.Range(-1f, 1f)) * (1 - t);
            }
            set(value);
            onUpdate?.Invoke();
            return t >= 1;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform transform, Vector3 endValue, float duration)
        {
            return new Tweener(transform, () => transform.position, v => transform.position = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform transform, float endValue, float duration)
        {
            Vector3 end = transform.localPosition;
            end.x = endValue;
            return new Tweener(transform, () => transform.localPosition, v => transform.localPosition = new Vector3(v.x, transform.localPosition.y, transform.localPosition.z), end, duration);
        }

        public static Tweener DOScale(this Transform transform, Vector3 endValue, float duration)
        {
            return new Tweener(transform, () => transform.localScale, v => transform.localScale = v, endValue, duration);
        }

        public static Tweener DORotate(this Transform transform, Vector3 endValue, float duration)
        {
            return new Tweener(transform, () => transform.eulerAngles, v => transform.eulerAngles = v, endValue, duration);
        }

        public static Tweener DOShakePosition(this Transform transform, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false)
        {
            // This stub ignores vibrato, randomness and snapping: it adds a random offset every
            // frame, scaled by strength and fading as the tween ends. Real DOTween uses these
            // arguments to shape the shake.
            return new Tweener(transform, () => transform.localPosition, v => transform.localPosition = v, transform.localPosition, duration, strength);
        }
    }
}
