using UnityEngine;

public class snake_body : MonoBehaviour
{
    public int blockNo = -1;
    public int snakeNo = -1;

    public bool isDead = false;
    SpriteRenderer snakeBodySR;

    // Start is called before the first frame update
    void Start()
    {
        snakeBodySR = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Fades by 2 alpha per second, so a part at full alpha is destroyed after about half a
        // second.
        if (isDead)
        {            
            Color tempC = snakeBodySR.color;
            snakeBodySR.color = new Color(tempC.r, tempC.g, tempC.b, tempC.a-2 * Time.deltaTime);
            if (snakeBodySR.color.a <= 0)
            {
                Destroy(gameObject);
            }
        }
    }
}
