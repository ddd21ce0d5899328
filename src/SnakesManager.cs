/*
 * Builds, reskins and removes snakes, both for a round and for the skin selection screen. Init
 * spawns MAX_COUNT snakes with the player first, and every snake goes through Spawn_aSnake. That
 * method assembles a root object holding the head, name label, detector and body parts, fills in
 * the head's snake_controller and registers a map marker. The snakes list holds head transforms,
 * and the selection code treats index 0 as the selection snake. Kill_aSnake turns a snake's body
 * into remains through SnacksManager, then either schedules an AI respawn or ends the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SnakesManager : MonoBehaviour
{
    [ShowOnly] public float SCALE_FACTOR;

    [Header("Stats")]
    public int snakeNo = 0;

    //Skins 
    [Header("Skins")]
    public Sprite[] HEAD_NORMAL_SKINS;
    public Sprite[] HEAD_BOOST_SKINS;
    public Sprite[] BODY_NORMAL_SKINS;
    public Sprite[] BODY_BOOST_SKINS;


    //Materials
    [Header("Materials")]
    public Material MAT_DEFAULT;
    public Material MAT_ADDITIVE;

    [Header("CONSTANTS")]
    public int MAX_SKINS = 17;
    public int MAX_COUNT = 10;
    [ShowOnly] public float MAX_SCALE = 1;
    [ShowOnly] public float MIN_SCALE = 0.35f;
    [ShowOnly] public int MIN_CHILDS = 10;
    [ShowOnly] public int MAX_CHILDS = 80;
    [ShowOnly] public float BODY_GRADUAL_SCALE = 0.3f;
    [ShowOnly] public float BODY_GAP = 0.2f;
    public int COLLIDER_BASE_GAP = 1; //formula = 1 + delta_C * pram, colliderGap = Min(15, formula)
    public float COLLIDER_DELTA_GAP = 0.25f;

    [Header("Limitations")]
    public int SNACK_SCAN_LIM = 20;
    public int SNAKES_SCAN_LIM = 20;

    [Header("Objects")]
    public Transform snakesParent;
    public List<Transform> snakes;

    [Header("Prefabs")]
    public GameObject aSnake;
    public GameObject aSnakeHead;
    public GameObject aSnakeBody;
    public GameObject aSnakeName;
    public GameObject aSnakeDetector;
    public GameObject aSnakeActivator;

    [Header("Other Scirpts")]
    public GameManager aGameManager;
    public CamManager aCamManager;
    public MapManager aMapManager;
    public SnacksManager aSnacksManager;
    public EnvironmentManager aEnvironmentManager;
    public FileManager aFilesManager;
    public PlayerManager aPlayerManager;
    public UIManager aUIManager;

    private float spawnInnerGap = 5f;
    private float spawnOuterGap = 5f;

    void Start()
    {
        // With the defaults, (1 - 0.35) / (80 - 10) is about 0.0093 per part, so 45 parts give a
        // scale of about 0.35 + 35 * 0.0093 = 0.675; spawning relies on this having run.
        SCALE_FACTOR = ((MAX_SCALE - MIN_SCALE) / (MAX_CHILDS - MIN_CHILDS));
        // MAX_SKINS follows the head skin count, and the other skin arrays are indexed with the
        // same number, so they need at least as many entries.
        MAX_SKINS = HEAD_NORMAL_SKINS.Length;
    }

    // Update is called once per frame
    void Update()
    {

    }

    //Initializer here
    public void Init()
    {
        snakeNo = 0;

        //Snake create here:-
        snakes.Clear();
        snakes = new List<Transform>();

        // With MAX_COUNT at 10 this is 6, so snakes 7, 8 and 9 are spawned with the flag set.
        int aiSpawnGap = (int)(MAX_COUNT * 0.6f);
        for (int i = 0; i < MAX_COUNT; i++)
        {
            float angle = Random.Range(0, 360f);
            float distance = Random.Range(spawnInnerGap, aEnvironmentManager.ARENA_WIDTH * 0.5f - spawnOuterGap);
            // Integer Random.Range excludes the max, which gives 10 to 79 parts by default.
            int childs = Random.Range(MIN_CHILDS, MAX_CHILDS);
            Vector3 spawnPos = new Vector3(distance * Mathf.Cos(angle * Mathf.Deg2Rad), distance * Mathf.Sin(angle * Mathf.Deg2Rad), 0);

            if (i == 0)
            {                
                int startSize = MIN_CHILDS;
                if (aPlayerManager.isBigStart)
                {
                    // A big start gives 50 parts with the default MIN_CHILDS.
                    startSize = MIN_CHILDS * 5;
                }
                Spawn_aSnake(true, aPlayerManager.mySnakeSkin, snakeNo, spawnPos, startSize, aPlayerManager.myName, false, false);
            }
            else
            {
                bool isAggressed = false;
                if (i > aiSpawnGap)
                {
                    isAggressed = true;
                }
                // isAggressed is passed as _isFixedLengthSnake, so these snakes are cut to
                // MIN_CHILDS parts in Spawn_aSnake.
                Spawn_aSnake(false, Random.Range(0, MAX_SKINS), snakeNo, spawnPos, childs, aFilesManager.Get_aRandomName() + " " + aFilesManager.Get_aRandomName(), isAggressed, false);
            }
            snakeNo++;
        }
    }

    //When the game is restarted SNAKES are killed(Destroyed!)
    public void Kill_allSnakes()
    {
        GameObject[] snakes;
        // The local array hides the snakes field, which is why the list is reached through
        // this.snakes below.
        snakes = GameObject.FindGameObjectsWithTag("snake");
        for (int i = 0; i < snakes.Length; i++)
        {
            Destroy(snakes[i]);
        }
        this.snakes.Clear();
    }

    public void Reborn_aSelectionSnake()
    {
        Kill_aSelectionSnake();
        Spawn_aSelectionSnake(aUIManager.selectedSnake);
    }

    public void Kill_aSelectionSnake()
    {
        // Requires the list to hold the selection snake at index 0.
        snake_controller aSnakeController = snakes[0].GetComponent<snake_controller>();
        // The head's parent is the root made by Spawn_aSnake, so destroying it removes the head,
        // label, detector and body together.
        Destroy(aSnakeController.transform.parent.gameObject);       
        aMapManager.Destroy_aMapSnake(aSnakeController.map);
        snakes.Clear();
        snakes = new List<Transform>();
    }

    public void Spawn_aSelectionSnake(int skinNo)
    {        
        // With no snake yet, one is spawned; otherwise the existing one is reskinned in place
        // instead of being rebuilt.
        if (snakes.Count <= 0)
        {
            //SPAWN A NEW SELECTED SNAKE
            float angle = 180;
            // At 180 degrees the cosine is -1 and the sine 0, so the snake sits on the negative x
            // axis 25 units inside half the arena width; the same value becomes its xRightEdge.
            float distance = aEnvironmentManager.ARENA_WIDTH * 0.5f - spawnOuterGap - 20;
            int childs = 30;
            Vector3 spawnPos = new Vector3(distance * Mathf.Cos(angle * Mathf.Deg2Rad), distance * Mathf.Sin(angle * Mathf.Deg2Rad), 0);
            // _isPlayer is false and the number is 0; isSelectionSnake keeps the controller from
            // being an AI and hands it to the camera.
            Spawn_aSnake(false, skinNo, 0, spawnPos, childs, aPlayerManager.myName, false, true);
        }
        else
        {
            //UPDATE THE CURRENT SELECTED SNAKES GRAPHICS
            snake_controller aSnakeController = snakes[0].GetComponent<snake_controller>();
            // The head and body normal sprites are swapped directly on their renderers.
            SpriteRenderer sr = aSnakeController.transform.GetComponent<SpriteRenderer>();
            sr.sprite = HEAD_NORMAL_SKINS[skinNo];
            for (int i = 0; i < aSnakeController.childs.Count; i++)
            {
                sr = aSnakeController.childs[i].GetComponent<SpriteRenderer>();
                sr.sprite = BODY_NORMAL_SKINS[skinNo];
            }

        }
    }

    // DESTROY EXISTING SNAKE:- AND RESPAWN IN SOME WHTRE IN THE ARENA
    IEnumerator Reborn_aSnake(bool isFixedLength)
    {
        //reSpawn here
        yield return new WaitForSeconds(1.5f);
        // This is checked after the 1.5 second wait, so no snake respawns if the round ended
        // meanwhile.
        if (aGameManager.isGameStarted)
        {
            float angle = Random.Range(0, 360f);
            float distance = Random.Range(spawnInnerGap, aEnvironmentManager.ARENA_WIDTH * 0.5f - spawnOuterGap);
            // Respawned snakes start small, with 10 to 19 parts by default, and keep the dead
            // snake's fixed-length flag.
            int childs = Random.Range(MIN_CHILDS, MIN_CHILDS * 2);
            Vector3 spawnPos = new Vector3(distance * Mathf.Cos(angle * Mathf.Deg2Rad), distance * Mathf.Sin(angle * Mathf.Deg2Rad), 0);
            Spawn_aSnake(false, Random.Range(0, MAX_SKINS), snakeNo, spawnPos, childs, aFilesManager.Get_aRandomName() + " " + aFilesManager.Get_aRandomName(), isFixedLength, false);
            snakeNo++;
        }
    }

    //SPAWN SINGLE SNAKE
    public void Spawn_aSnake(bool _isPlayer, int _skin, int _no, Vector3 _spawnPos, int _childs, string _name, bool _isFixedLengthSnake, bool isSelectionSnake)
    {
        // Fixed-length snakes always start at MIN_CHILDS, whatever count was asked for.
        if (_isFixedLengthSnake)
        {
            _childs = MIN_CHILDS;
        }
        // The clamp keeps the scale between MIN_SCALE and MAX_SCALE when the count falls outside
        // MIN_CHILDS to MAX_CHILDS; 100 parts would give about 1.19, which is cut to 1.
        float scale = MIN_SCALE + ((_childs - MIN_CHILDS) * SCALE_FACTOR);
        scale = Mathf.Clamp(scale, MIN_SCALE, MAX_SCALE);

        GameObject aObj = Instantiate(aSnake, snakesParent);
        aObj.name = "snake_" + _no;
        // The root stays at the parent's origin, while the head and parts carry the real positions
        // in the same local space.
        aObj.transform.localPosition = Vector3.zero;

        //Spawn head
        GameObject aHeadObj = Instantiate(aSnakeHead, aObj.transform);
        aHeadObj.transform.localPosition = _spawnPos;
        aHeadObj.transform.localScale = new Vector3(scale, scale, 0);
        aHeadObj.name = "head";
        snakes.Add(aHeadObj.transform);

        //Spawn name
        GameObject aNameObj = Instantiate(aSnakeName, aObj.transform);
        TextMesh txtName = aNameObj.transform.GetComponent<TextMesh>();
        txtName.text = _name;
        MeshRenderer mr = txtName.GetComponent<MeshRenderer>();
        mr.sortingOrder = 2;

        //Spawn detector
        GameObject aSnakeDetectorObj = Instantiate(aSnakeDetector, aObj.transform);
        snake_detector aSnakeDetectorScript = aSnakeDetectorObj.GetComponent<snake_detector>();

        SpriteRenderer aHSR = aHeadObj.GetComponent<SpriteRenderer>();
        aHSR.sprite = HEAD_NORMAL_SKINS[_skin];
        // Head order 1000 draws above every body part, since each part uses 999 minus its index.
        aHSR.sortingOrder = 1000;

        snake_controller aSnakeController = aHeadObj.GetComponent<snake_controller>();
        aSnakeController.isPlayer = _isPlayer;
        aSnakeController.skin = _skin;
        aSnakeController.no = _no;
        aSnakeController.name = _name;
        aSnakeController.strength = _childs;
        aSnakeController.bodyGap = BODY_GAP;
        aSnakeController.scale = scale;
        aSnakeController.isFixedLengthSnake = _isFixedLengthSnake;
        aSnakeController.snakeDetector = aSnakeDetectorObj.transform;
        aSnakeController.snakeName = aNameObj.transform;
        aSnakeDetectorScript.aSnakeController = aSnakeController;
        aSnakeController.HEAD_boostFrame = HEAD_BOOST_SKINS[_skin];
        aSnakeController.HEAD_normalFrame = HEAD_NORMAL_SKINS[_skin];
        aSnakeController.BODY_normalFrame = BODY_NORMAL_SKINS[_skin];
        aSnakeController.BODY_boostFrame = BODY_BOOST_SKINS[_skin];
        aSnakeController.matDefault = MAT_DEFAULT;
        aSnakeController.matAdditive = MAT_ADDITIVE;

        //NO_OF_COLLIDERS+(SNAKE_SIZE*PARAM)
        aSnakeController.colliderGap = COLLIDER_BASE_GAP + (int)(COLLIDER_DELTA_GAP * _childs);
        // The clamp keeps the value at least 1, so the modulo below does not divide by zero. For 40
        // parts it is 1 + 10 = 11.
        aSnakeController.colliderGap = Mathf.Clamp(aSnakeController.colliderGap, 1, 15);

        // The player's head becomes the camera target, and its part count becomes the player's
        // mass.
        if (_isPlayer)
        {
            aCamManager.Init(aHeadObj.transform);
            aPlayerManager.Update_Player_Mass(_childs);
            aPlayerManager.mySnakeController = aSnakeController;
            aCamManager.aSnakeController = aSnakeController;
        }

        if (!_isPlayer)
        {
            // A non-player snake is either the selection snake, which the camera follows, or an
            // AI.
            if (isSelectionSnake)
            {                
                aSnakeController.isSelectionSnake = true;
                aCamManager.Init(aHeadObj.transform);
                aCamManager.aSnakeController = aSnakeController;
                aSnakeController.xRightEdge = aEnvironmentManager.ARENA_WIDTH * 0.5f - spawnOuterGap - 20;
            }
            else
            {
                aSnakeController.isAI = true;
            }
        }


        //COVER BODY CHILD
        for (int j = 0; j < _childs; j++)
        {
            // Parts shrink linearly toward the tail, the last one at about 70 percent of the head;
            // with scale 0.675 and 45 parts, part 44 gets 0.675 - 0.015 * 44 * 0.3, about 0.477.
            float bodyScale = scale - ((scale / _childs) * j * BODY_GRADUAL_SCALE);

            GameObject aBodyObj = Instantiate(aSnakeBody, aObj.transform);
            snake_body aSnakeBodyScript = aBodyObj.GetComponent<snake_body>();
            aSnakeBodyScript.snakeNo = _no;
            aSnakeBodyScript.blockNo = j;

            CircleCollider2D aBCollider = aBodyObj.GetComponent<CircleCollider2D>();
            // Enables the collider on every colliderGap-th part, starting at part 0; with a gap of
            // 11 and 40 parts, that is parts 0, 11, 22 and 33.
            if (j % aSnakeController.colliderGap == 0)
            {
                aBCollider.enabled = true;
            }

            aSnakeController.childs.Add(aBodyObj.transform);
            // Parts start in a straight line trailing along negative x from the head, BODY_GAP
            // apart.
            aBodyObj.transform.localPosition = new Vector3(_spawnPos.x - (BODY_GAP * j), _spawnPos.y, 0);
            aBodyObj.transform.localScale = new Vector3(bodyScale, bodyScale, 0);
            aBodyObj.name = "body_" + j;

            SpriteRenderer aBSR = aBodyObj.GetComponent<SpriteRenderer>();
            aBSR.sprite = BODY_NORMAL_SKINS[_skin];
            aBSR.sortingOrder = 999 - j;
        }

        aSnakeController.aCamManager = aCamManager;
        aSnakeController.aPlayerManager = aPlayerManager;
        aSnakeController.aSnakesManager = this;

        //Spawn map representative
        aSnakeController.map = aMapManager.Spawn_aMapSnake(_isPlayer, _skin, _no);

        // isReady is set last, after the parts, references and map marker are all in place.
        aSnakeController.isReady = true;
    }


    public void Kill_aSnake(Transform snakeTransform)
    {
        snake_controller aSnakeController = snakeTransform.GetComponent<snake_controller>();
        // The isDead guard makes repeated kills of the same snake do nothing.
        if (!aSnakeController.isDead)
        {
            aSnakeController.isDead = true;
            snakes.Remove(snakeTransform);
            aMapManager.Destroy_aMapSnake(aSnakeController.map);

            //each body part leaves a collectable remain
            for (int i = 0; i < aSnakeController.childs.Count; i++)
            {
                snake_body aS = aSnakeController.childs[i].GetComponent<snake_body>();
                aS.isDead = true;
                // Each remain gets value 0.5, 1.5 times the part's x scale, the part's position,
                // and a name built from the snake and block numbers.
                aSnacksManager.Spawn_aDeadRemain(0.5f, aSnakeController.childs[i].localPosition, aSnakeController.childs[i].localScale.x * 1.5f, "s_" + aS.snakeNo + "_" + aS.blockNo);
            }
            // The parts were flagged dead so they fade out on their own, and the list is emptied
            // so the controller no longer holds them.
            aSnakeController.childs.Clear();

            // AI snakes respawn after a delay through the coroutine, while the player's death ends
            // the game.
            if (!aSnakeController.isPlayer)
            {
                StartCoroutine(Reborn_aSnake(aSnakeController.isFixedLengthSnake));
            }
            else
            {
                aGameManager.GameOver();
            }
        }
    }
}
