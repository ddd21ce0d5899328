/*
 * Draws a minimap with one icon per snake and moves each icon to match its snake's arena position.
 * Start reads the map's real size from its RectTransform. Spawn_aMapSnake creates an icon and
 * appends it to mapSnakes. While the game runs, Update_Map rescales each snake's position into map
 * space. Icons are paired with aSnakesManager.snakes by list index, so icons must be spawned in
 * the same order as the snakes they follow.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapManager : MonoBehaviour
{
    [Header("Components")]
    public Transform map;
    public List<Transform> mapSnakes;

    [Header("Prefabs")]
    public GameObject mapSnake;

    [Header("Other Scritps")]
    public GameManager aGameManager;
    public SnakesManager aSnakesManager;
    public EnvironmentManager aEnvironmentManager;

    public float MAP_WIDTH = 135;
    public float MAP_HEIGHT = 135;

    private float mapPosX;
    private float mapPosY;

    void Start()
    {
        RectTransform mapRectTransform = map.GetComponent<RectTransform>();
        // Replaces the inspector default of 135 with the actual rect size, so icon positions fill
        // the drawn map.
        MAP_WIDTH = mapRectTransform.rect.width;
        MAP_HEIGHT = mapRectTransform.rect.height;
    }

    // Update is called once per frame
    void Update()
    {
        if (aGameManager.isGameStarted)
        {
            Update_Map();
        }
    }

    // INIT
    public void Init()
    {
        mapSnakes.Clear();
        // Replaces the list with a new empty one. Objects the old list pointed to are not
        // destroyed here; Destroy_mapSnakes does that.
        mapSnakes = new List<Transform>() { };
    }

    /// <summary>
    /// The player's icon uses the boost skin at 0.75 scale and 0.85 alpha, and is moved last among
    /// its siblings so it draws on top. Other snakes use the normal skin at 0.3 scale and 0.6
    /// alpha, and are moved first so they draw underneath.
    /// </summary>
    public Transform Spawn_aMapSnake(bool isPlayer, int _skin, int _no)
    {
        GameObject newMapSnake = Instantiate(mapSnake,map);
        newMapSnake.name = "map_snake_" + _no;
        mapSnakes.Add(newMapSnake.transform);
        newMapSnake.transform.localEulerAngles = new Vector3(0, 0, 90);

        Image headImage = newMapSnake.GetComponent<Image>();

        if (isPlayer)
        {
            headImage.sprite = aSnakesManager.HEAD_BOOST_SKINS[_skin];
            headImage.color = new Color(1,1,1,0.85f);
            newMapSnake.transform.localScale = new Vector3(0.75f * aSnakesManager.aCamManager.WIDTH_SCALE_RATIO, 0.75f* aSnakesManager.aCamManager.WIDTH_SCALE_RATIO, 0);
            newMapSnake.transform.SetAsLastSibling();
        }
        else
        {
            headImage.sprite = aSnakesManager.HEAD_NORMAL_SKINS[_skin];
            newMapSnake.transform.localScale = new Vector3(0.3f* aSnakesManager.aCamManager.WIDTH_SCALE_RATIO, 0.3f * aSnakesManager.aCamManager.WIDTH_SCALE_RATIO, 0);
            headImage.color = new Color(1, 1, 1, 0.6f);
            newMapSnake.transform.SetAsFirstSibling();
        }

        return newMapSnake.transform;
    }

    public void Destroy_mapSnakes()
    {
        for (int i=0; i<mapSnakes.Count; i++)
        {
            Destroy(mapSnakes[i].gameObject);
        }

        mapSnakes.Clear();
    }

    public void Destroy_aMapSnake(Transform map)
    {
        Destroy(map.gameObject);
        // Removing an entry shifts every later icon down one index in mapSnakes.
        mapSnakes.Remove(map);
    }

    public void Update_Map()
    {
        for (int i=0; i<mapSnakes.Count; i++)
        {
            if (mapSnakes[i] != null)
            {
                // UPDATE POSITION
                float _posX = aSnakesManager.snakes[i].localPosition.x / aEnvironmentManager.ARENA_WIDTH;
                float _posY = aSnakesManager.snakes[i].localPosition.y / aEnvironmentManager.ARENA_HEIGHT;
                mapSnakes[i].localPosition = new Vector3(_posX * MAP_WIDTH, _posY * MAP_HEIGHT, 0);
            }
        }
    }
}
