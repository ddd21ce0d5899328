/*
 * Spawns and respawns collectable snacks: randomly placed lays at the start, and remains dropped
 * by dead snakes. Init places MAX_COUNT lays at random polar positions inside the arena ring. Each
 * lay goes through Spawn_aLays, which instantiates the prefab and gives its snack script a
 * back-reference here, so a picked lay can later relocate itself using these settings. Remains go
 * under a separate parent, so the two counts refreshed each frame in Update stay apart. Instance
 * is set in Awake.
 */
using UnityEngine;

public class SnacksManager : MonoBehaviour
{
    [Header("Stats")]
    public int snackNo = 0;

    public int maxSnacks = 0;
    public int snacksCount;
    public int remainsCount;


    //Constants
    [Header("CONSTANTS")]
    public int MAX_COUNT = 300;
    [ShowOnly] public float LAYS_MIN_SCALE = 0.5f;
    [ShowOnly] public float LAYS_PICK_VALUE = 1;
    [ShowOnly] public float REMAIN_CONVERSION = 0.5f;
    public float spawnInnerGap = 5f;
    public float spawnOuterGap = 5f;

    [Header("Components")]
    public GameObject aSnack;
    public GameObject aRemain;
    public Transform snackParent;
    public Transform remainParent;
    public Sprite[] SNACK_SKINS;
    public Sprite[] REMAINS;

    [Header("Other Scritps")]
    public EnvironmentManager aEnvironmentManager;

    public static SnacksManager Instance
    {
        get; private set;
    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // maxSnacks records the number of skins, not a count of spawned snacks.
        maxSnacks = SNACK_SKINS.Length;
    }

    // Update is called once per frame
    void Update()
    {
        snacksCount = snackParent.childCount;
        remainsCount = remainParent.childCount;
    }

    //INITIALIZER
    public void Init()
    {
        snackNo = 0;
        while (snackNo < MAX_COUNT)
        {
            float angle = Random.Range(0, 360f);
            // Distance is drawn between spawnInnerGap and half the arena width minus
            // spawnOuterGap, so with a width of 100 and both gaps at 5, lays land 5 to 45 units
            // from the centre.
            float distance = Random.Range(spawnInnerGap, aEnvironmentManager.ARENA_WIDTH * 0.5f - spawnOuterGap);
            int skin =  Random.Range(0, SNACK_SKINS.Length);
            Vector3 spawnPos = new Vector3(distance * Mathf.Cos(angle * Mathf.Deg2Rad), distance * Mathf.Sin(angle * Mathf.Deg2Rad), 0);
            Spawn_aLays(spawnPos, skin);
            // snackNo is read inside Spawn_aLays for the object name, so it is incremented only
            // after the call.
            snackNo++;
        }
    }

    public void Spawn_aLays(Vector3 _spawnPos, int _skin)
    {
        GameObject aObj = Instantiate(aSnack, snackParent);
        aObj.name = "snack_" + snackNo;
        aObj.transform.localPosition = _spawnPos;

        snack aScript = aObj.GetComponent<snack>();
        aScript.aSnacksManager = this;
        SpriteRenderer sr = aScript.snackTransform.GetComponent<SpriteRenderer>();
        sr.sprite = SNACK_SKINS[_skin];
        // Random.Range with integers excludes the upper bound, so the scale is 0.5 to 1.0 in steps
        // of 0.1.
        aScript.scale = LAYS_MIN_SCALE + Random.Range(0, 6) * 0.1f;
        // Starting at a fifth of the target lets snack.Update grow it up to scale; for scale 0.8
        // it starts at 0.16.
        aScript.snackTransform.localScale = new Vector3(aScript.scale * 0.2f, aScript.scale * 0.2f, aScript.scale);
        aScript.value = LAYS_PICK_VALUE;
        aScript.aSeq = 1;
        aScript.isLays = true;
        aScript.isActive = true;

    }

    // If lays destroyed by player or some other snaek; it will regenerate at some other location within arena
    public void Reborn_aNewLays()
    {
        float angle = Random.Range(0, 360f);
        float distance = Random.Range(spawnInnerGap, aEnvironmentManager.ARENA_WIDTH * 0.5f - spawnOuterGap);
        int skin = Random.Range(0, SNACK_SKINS.Length);
        Vector3 spawnPos = new Vector3(distance * Mathf.Cos(angle * Mathf.Deg2Rad), distance * Mathf.Sin(angle * Mathf.Deg2Rad), 0);
        Spawn_aLays(spawnPos, skin);
        snackNo++;
    }

    // Dead snakes body parts can be collected for values
    public void Spawn_aDeadRemain(float _value, Vector3 _pos, float _scale, string _name)
    {
        GameObject aObj = Instantiate(aRemain, remainParent);
        aObj.name = _name;
        aObj.transform.localPosition = _pos;

        snack aScript = aObj.GetComponent<snack>();
        aScript.aSnacksManager = this;

        CircleCollider2D collider = aObj.GetComponent<CircleCollider2D>();
        collider.radius = _scale;
        SpriteRenderer sr = aScript.snackTransform.GetComponent<SpriteRenderer>();
        sr.sprite = REMAINS[Random.Range(0, REMAINS.Length)];
        // The snack grows or pulses around scale, while the sprite starts at 0.75 of _scale; with
        // _scale 0.6 the target is 0.3 and the start 0.45, so the first Update already passes it
        // and goes straight to pulsing.
        aScript.scale = _scale * REMAIN_CONVERSION;
        aScript.snackTransform.localScale = new Vector3(_scale * 0.75f, _scale * 0.75f, _scale * 0.75f);
        aScript.value = _value;
        aScript.aSeq = 1;
        aScript.isLays = false;
        aScript.isActive = true;

    }

    public void Kill_allSnacks()
    {
        GameObject[] snacks;
        // Collects every active object tagged snack and destroys each one.
        snacks = GameObject.FindGameObjectsWithTag("snack");
        for (int i = 0; i < snacks.Length; i++)
        {
            Destroy(snacks[i]);
        }
    }
}
