/*
 * Lerps the local scale from "from" to "to" by fraction t.
 */
using UnityEngine;

public class XTweenScale : XTween
{
    public Vector3 from;
    public Vector3 to;

    protected override void Apply(float t)
    {
        transform.localScale = Vector3.Lerp(from, to, t);
    }
}
