using UnityEngine;

/// <summary>
/// Holds x and y values for inspection only; it has no behaviour.
/// </summary>
public class debugger : MonoBehaviour
{
    public float x;
    public float y;
    // Start is called before the first frame update
    void Start()
    {
        
    }

}
