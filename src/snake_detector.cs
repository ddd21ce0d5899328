/*
 * Forwards trigger contacts from a sensing collider to its snake_controller. Snacks and snake
 * bodies that enter are added to the controller's AI scan lists, and those that leave are removed.
 * Nothing is forwarded while no controller is assigned or while it is not ready.
 */
using UnityEngine;

public class snake_detector : MonoBehaviour
{
    public snake_controller aSnakeController;

    // Context
    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.gameObject.tag == "snack")
        {
            if (this.aSnakeController == null)
            {
                return;
            }

            if (this.aSnakeController.isReady)
            {
                this.aSnakeController.AI_Add_This_Snack(collider.transform);
            }
        }

        if (collider.gameObject.tag == "snake_body")
        {
            if (this.aSnakeController == null)
            {
                return;
            }

            if (this.aSnakeController.isReady)
            {
                this.aSnakeController.AI_Add_This_Body(collider.transform);
            }
        }
    }

    // Context
    void OnTriggerExit2D(Collider2D collider)
    {
        // Exits are checked against the same tags and the same ready flag as entries, so an object
        // entered before isReady became set is not removed here.
        if (collider.gameObject.tag == "snack")
        {
            if (this.aSnakeController == null)
            {
                return;
            }

            if (this.aSnakeController.isReady)
            {
                this.aSnakeController.AI_Remove_This_Snack(collider.transform);
            }
        }

        if (collider.gameObject.tag == "snake_body")
        {
            if (this.aSnakeController == null)
            {
                return;
            }

            if (this.aSnakeController.isReady)
            {
                this.aSnakeController.AI_Remove_This_Body(collider.transform);
            }
        }
    }

}
