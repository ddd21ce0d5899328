using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the alpha of the Image on its object.
/// </summary>
public class XTweenAlpha : XTween
{
    public float from;
    public float to;

    protected override void Apply(float t)
    {
        Image image = GetComponent<Image>();
        Color color = image.color;
        image.color = new Color(color.r, color.g, color.b, Mathf.Lerp(from, to, t));
    }
}
