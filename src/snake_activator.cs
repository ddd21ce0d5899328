/*
 * Reacts to colliders tagged snake_head entering or leaving its trigger, and looks up the
 * snake_controller on each such head.
 */
using UnityEngine;

public class snake_activator : MonoBehaviour
{
    public SnakesManager aSnakesManager;

    // Detector trigger start
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "snake_head")
        {
            snake_controller aSnakeController = collider.gameObject.GetComponent<snake_controller>();
        }
    }

    // Detector trigger end
    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "snake_head")
        {
            snake_controller aSnakeController = collider.gameObject.GetComponent<snake_controller>();
        }
    }
}
