using UnityEngine;

/// <summary>
/// The two end points of a screen's slide or a pop-up's scale.
/// </summary>
public class XTweenData : MonoBehaviour
{
    public Vector3 a0;
    public Vector3 a1;
}
