// Stand-in for DOTween's shortcut extensions on Transform and UI graphics.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening {
    public static class ShortcutExtensions {
        public static Tweener DOMoveX(this Transform t, float endValue, float duration) =>
            new Tweener(t, () => new Vector3(t.position.x, 0, 0), v => { var p = t.position; p.x = v.x; t.position = p; }, new Vector3(endValue, 0, 0), duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration) =>
            new Tweener(t, () => new Vector3(t.position.y, 0, 0), v => { var p = t.position; p.y = v.x; t.position = p; }, new Vector3(endValue, 0, 0), duration);
        /// <summary>
        /// The Euler angles are interpolated component by component, so going from 350 to 10
        /// degrees turns back through 180, unlike DOTween's default rotate mode, which takes the
        /// shortest way.
        /// </summary>
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) =>
            new Tweener(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            new Tweener(t, () => new Vector3(t.localScale.y, 0, 0), v => { var s = t.localScale; s.y = v.x; t.localScale = s; }, new Vector3(endValue, 0, 0), duration);
        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            new Tweener(g, () => new Vector3(g.color.a, 0, 0), v => { var c = g.color; c.a = v.x; g.color = c; }, new Vector3(endValue, 0, 0), duration);
    }
}
