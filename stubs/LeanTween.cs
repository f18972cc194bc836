// Replacement of the LeanTween tween library, which can't be had here: only what the game calls.
// Tweens advance by Time.deltaTime each frame, ease from where the value stood when they started,
// land exactly on the target and then call their completion.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum LeanTweenType { linear, easeOutSine, easeInSine }

public class LTDescr
{
    internal Vector3 from, to;
    internal float time;
    private float passed;
    internal Action<Vector3> apply;
    private Action onComplete;
    private LeanTweenType ease;

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }

    internal bool Advance(float deltaTime)
    {
        passed = Math.Min(passed + deltaTime, time);
        if (passed >= time)
        {
            apply(to);
            onComplete?.Invoke();
            return true;
        }
        var ratio = passed / time;
        if (ease == LeanTweenType.easeOutSine) ratio = MathF.Sin(ratio * MathF.PI / 2f);
        if (ease == LeanTweenType.easeInSine) ratio = 1f - MathF.Cos(ratio * MathF.PI / 2f);
        apply(from + (to - from) * ratio);
        return false;
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr moveY(GameObject gameObject, float to, float time)
    {
        var from = gameObject.transform.position;
        return Add(new LTDescr { from = from, to = new Vector3(from.x, to, from.z), time = time, apply = v =>
        {
            var position = gameObject.transform.position;
            gameObject.transform.position = new Vector3(position.x, v.y, position.z);
        } });
    }

    public static LTDescr move(RectTransform rectTransform, Vector3 to, float time)
    {
        return Add(new LTDescr { from = rectTransform.anchoredPosition3D, to = to, time = time, apply = v => rectTransform.anchoredPosition3D = v });
    }

    private static LTDescr Add(LTDescr tween)
    {
        tweens.Add(tween);
        return tween;
    }

    /// <summary>Called once a frame by the engine's player loop.</summary>
    internal static void update()
    {
        foreach (var tween in tweens.ToList())
        {
            if (tween.Advance(Time.deltaTime)) tweens.Remove(tween);
        }
    }
}
