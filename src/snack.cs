/*
 * Animates one collectable: it grows from its spawn size up to scale, pulses around it until
 * picked, then shrinks away. aSeq picks the phase while isActive is set, with 1 for growing and 2
 * for pulsing, and Pick_This_Snack switches to shrinking. When it has shrunk to zero, a lays is
 * moved and reset using its manager's settings instead of being destroyed, so lays objects are
 * reused. Remains are destroyed.
 */
using UnityEngine;

public class snack : MonoBehaviour
{
    public bool isLays;
    public bool canBePicked = false;
    public bool isPicked = false;
    public bool isDupleted = false;
    public float scale;
    public float value;
    public Transform snackTransform;

    [Header("Animation Params")]
    public bool isActive = false;
    public int aSeq = 0;
    public float aDt = 0;
    float aMag = 1f;
    float aCycleTime = 0;
    float sineValue = 0;
    Vector3 snackScale;
    float aCycleUTime;
    float currentScale;

    public SnacksManager aSnacksManager;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        //SCALE_SCALE
        //SEQ 1
        if (isActive)
        {
            snackScale = snackTransform.localScale;
            if (aSeq == 1)
            {
                // Grows by aMag, 1 unit per second; growing from 0.16 to a target of 0.8 takes
                // about 0.64 seconds.
                snackTransform.localScale = new Vector3(snackScale.x + aMag * Time.deltaTime,
                                    snackScale.y + aMag * Time.deltaTime, 0);
                if (snackTransform.localScale.x >= scale)
                {
                    aSeq = 2;
                    // Integer Random.Range gives 0 to 11, so a pulse cycle lasts 1.5 to 2.6
                    // seconds and varies between snacks.
                    aCycleTime = 1.5f + Random.Range(0, 12) * 0.1f;
                    aCycleUTime = 1 / aCycleTime;
                    // Picking is allowed once growth has finished.
                    canBePicked = true;
                }
            }

            if (aSeq == 2)
            {
                aDt += Time.deltaTime;
                // aDt wraps within one cycle, so the sine phase stays small.
                if (aDt >= aCycleTime) { aDt -= aCycleTime; }

                sineValue = Mathf.Sin(aDt * aCycleUTime * 2 * Mathf.PI);
                // The scale swings 20 percent either side of scale; for scale 1 it ranges from 0.8
                // to 1.2.
                currentScale = scale + scale * 0.2f * sineValue;
                snackTransform.localScale = new Vector3(currentScale, currentScale, 0);
            }
        }

        //POINT PICKED SCALE_SCALE
        if (isPicked)
        {
            snackScale = snackTransform.localScale;
            // Shrinks by 3 units per second, so a 0.9 snack vanishes in about 0.3 seconds.
            snackTransform.localScale = new Vector3(snackScale.x - 3 * Time.deltaTime, snackScale.y - 3 * Time.deltaTime, 0);
            if (snackTransform.localScale.x <= 0)
            {
                if (isLays)
                {
                    ReLocate_This_Snack();
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }
    }

    public void Pick_This_Snack()
    {
        // The guard ignores repeated picks, and clearing isActive stops growing and pulsing so
        // that only the shrink runs.
        if (!isPicked)
        {
            isPicked = true;
            isActive = false;
        }
    }

    //LAYS ONLY: RE_LOCATING_LAYS AND RESETING IT ATTRIBUTES
    void ReLocate_This_Snack() {
        float angle = Random.Range(0, 360f);
        float distance = Random.Range(aSnacksManager.spawnInnerGap, aSnacksManager.aEnvironmentManager.ARENA_WIDTH * 0.5f - aSnacksManager.spawnOuterGap);
        int skin = Random.Range(0, aSnacksManager.SNACK_SKINS.Length);
        Vector3 spawnPos = new Vector3(distance * Mathf.Cos(angle * Mathf.Deg2Rad), distance * Mathf.Sin(angle * Mathf.Deg2Rad), 0);
        transform.localPosition = spawnPos;

        SpriteRenderer sr = snackTransform.GetComponent<SpriteRenderer>();
        sr.sprite = aSnacksManager.SNACK_SKINS[skin];
        scale = aSnacksManager.LAYS_MIN_SCALE + Random.Range(0, 6) * 0.1f;
        snackTransform.localScale = new Vector3(scale * 0.2f, scale * 0.2f, scale);

        aSeq = 1;
        isActive = true;
        canBePicked = false;
        isPicked = false;
        isDupleted = false;
    }
}
