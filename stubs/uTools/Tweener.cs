// Stand-in for the uTools tween library: interpolates each frame after the delay. Once ends on "to", disables
// itself and then fires onFinished; Loop starts over; PingPong goes back and forth.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace uTools
{
    public abstract class Tweener : MonoBehaviour
    {
        public enum Style
        {
            Once,
            Loop,
            PingPong
        }

        public Style style = Style.Once;
        public float duration = 1f;
        public float delay;
        public UnityEvent onFinished = new UnityEvent();

        float _elapsed;
        bool _forward = true;

        public void ResetToBeginning()
        {
            _elapsed = 0;
            Sample(0);
        }

        public void Play() => Play(true);

        public void Play(bool forward)
        {
            _forward = forward;
            enabled = true;
        }

        void Update()
        {
            _elapsed += Time.deltaTime;
            var factor = (_elapsed - delay) / duration;
            if (factor < 0) return;
            if (style == Style.Once && factor >= 1)
            {
                Sample(1);
                enabled = false;
                onFinished.Invoke();
                return;
            }
            if (style == Style.Loop) factor %= 1;
            if (style == Style.PingPong) factor = factor % 2 <= 1 ? factor % 2 : 2 - factor % 2;
            Sample(factor);
        }

        void Sample(float factor) => Apply(_forward ? factor : 1 - factor);

        protected abstract void Apply(float factor);
    }

    // Alpha of the object's Graphic.
    public class TweenAlpha : Tweener
    {
        public float from = 1f;
        public float to = 1f;

        protected override void Apply(float factor)
        {
            var graphic = GetComponent<Graphic>();
            var color = graphic.color;
            color.a = from + (to - from) * factor;
            graphic.color = color;
        }
    }

    public class TweenScale : Tweener
    {
        public Vector3 from = new Vector3(1, 1, 1);
        public Vector3 to = new Vector3(1, 1, 1);

        protected override void Apply(float factor) => transform.localScale = Vector3.Lerp(from, to, factor);
    }

    public class TweenPosition : Tweener
    {
        public Vector3 from;
        public Vector3 to;

        protected override void Apply(float factor) => transform.localPosition = Vector3.Lerp(from, to, factor);
    }
}
