/*
 * Lerps the local position from "from" to "to" by fraction t.
 */
using UnityEngine;

public class XTweenPosition : XTween
{
    public Vector3 from;
    public Vector3 to;

    protected override void Apply(float t)
    {
        transform.localPosition = Vector3.Lerp(from, to, t);
    }
}
