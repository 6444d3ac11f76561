// Stand-in for LeanTween: the quartic ease-out function and a canvas-group fade that runs over
// time in the engine's frame loop, with cubic ease-in.
using System;
using UnityEngine;

public class LTDescr
{
    internal Func<float, float> ease = t => t;
    public LTDescr setEaseInCubic() { ease = t => t * t * t; return this; }
}

public static class LeanTween
{
    public static float easeOutQuart(float start, float end, float val)
    {
        val--;
        end -= start;
        return -end * (val * val * val * val - 1) + start;
    }

    public static LTDescr alphaCanvas(CanvasGroup group, float to, float time)
    {
        var descr = new LTDescr();
        float from = group.alpha, elapsed = 0f;
        Engine.AddTicker(() =>
        {
            elapsed += Time.deltaTime;
            float t = time <= 0 ? 1f : Mathf.Clamp01(elapsed / time);
            if (group) group.alpha = from + (to - from) * descr.ease(t);
            return t < 1f && group;
        });
        return descr;
    }
}
