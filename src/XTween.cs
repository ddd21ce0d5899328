using UnityEngine;

/// <summary>
/// Base of the tweens: while enabled it runs from the start over duration seconds of scaled time,
/// then holds its end value.
/// </summary>
public abstract class XTween : MonoBehaviour
{
    public float duration;

    float elapsed;

    void Update()
    {
        if (elapsed >= duration)
        {
            return;
        }
        elapsed += Time.deltaTime;
        Apply(Mathf.Clamp(elapsed / duration, 0, 1));
    }

    public void ResetToBegin()
    {
        elapsed = 0;
    }

    public void Play()
    {
        enabled = true;
    }

    protected abstract void Apply(float t);
}
