/*
 * Maps a value from an input range to an output range through a chosen easing curve. The vector
 * form runs the scalar mapping on each axis with the same input.
 */
using UnityEngine;

public class HelpersEase : MonoBehaviour {

    public static Vector2 EaseVectorMap(float input, float inStart, float inEnd, Vector2 outStart, Vector2 outEnd, EaseType easeType, bool clamp = true) {
        Vector2 output = new Vector2();
        output.x = EaseRangeMap(input, inStart, inEnd, outStart.x, outEnd.x, easeType, clamp);
        output.y = EaseRangeMap(input, inStart, inEnd, outStart.y, outEnd.y, easeType, clamp);

        return output;
    }

    /// <summary>
    /// The input is normalized to a 0-1 ratio, shaped by the curve, then scaled to the output
    /// range. With input 5 in 0..10, SMOOTHSTART2 and output 0..100: ratio 0.5 becomes 0.25 and the
    /// result is 25. With clamp set, both the input and the result are kept inside their ranges, so
    /// ELASTIC's overshoot above 1 is cut off.
    /// </summary>
    public static float EaseRangeMap(float input, float inStart, float inEnd, float outStart, float outEnd, EaseType easeType, bool clamp = true) {
        if (clamp) {
            input = Mathf.Clamp(input, Mathf.Min(inStart, inEnd), Mathf.Max(inStart, inEnd));
        }
        float ratio = input - inStart;
        ratio /= inEnd - inStart;

        switch (easeType) {
            case EaseType.SMOOTHSTART2:
                ratio *= ratio;
                break;
            case EaseType.SMOOTHSTART3:
                ratio = ratio * ratio * ratio;
                break;
            case EaseType.SMOOTHSTART4:
                ratio = ratio * ratio * ratio * ratio;
                break;
            case EaseType.SINUSOIDAL:
                ratio = Mathf.Sin(ratio * (Mathf.PI/2f));
                break;
            case EaseType.ELASTIC:
                // A 2^(-10r) envelope times a sine with period 0.4, plus 1. The phase shift gives
                // 0 at r=0, and the value settles near 1 as r grows.
                ratio = Mathf.Pow(2, -10 * ratio) * Mathf.Sin((ratio - 0.4f / 4f) * (2 * Mathf.PI) / 0.4f) + 1;
                break;
            case EaseType.LINEAR:
                break;
        }
        ratio *= outEnd - outStart;
        ratio += outStart;
        if (clamp) {
            ratio = Mathf.Clamp(ratio, Mathf.Min(outStart, outEnd), Mathf.Max(outStart, outEnd));
        }

        return ratio;
    }
}
