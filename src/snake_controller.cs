/*
 * Drives one snake every frame: a head that turns toward a target angle and moves along its
 * facing, and a chain of body transforms that each ease toward the one ahead. The target angle
 * comes from the mouse or a touch for the player, from a timed mode picker for AI snakes, or from
 * a sine path for a selection snake. Boosting raises speed and drains a fractional strength
 * counter, which removes segments. Eating snacks fills the same counter, which adds segments. The
 * segment count then sets head and body scale and decides which body colliders are on.
 * snake_detector fills and empties the lists of nearby snacks and foreign bodies.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class snake_controller : MonoBehaviour
{
    [Header("Indicators")]
    public bool         isReady;
    public bool         isPlayer;
    public bool         isDead;
    public bool         isBoostActive;
    public bool         isInRange;
    public bool         isFixedLengthSnake;
    public bool         isSelectionSnake;
    public bool         isPlayerScreenTouched;

    [Header("Params")]
    public string       name = string.Empty;
    public int          skin;
    public int          no;
    public int          strength;
    /// <summary>
    /// Fractional growth counter shared by eating and boosting. Snacks add to it and each whole
    /// unit becomes a segment. Boosting drains it, and each time it reaches zero a segment is
    /// removed.
    /// </summary>
    public float        deltaStrength;
    public float        moveSpeed;
    public float        rotationSpeed;
    /// <summary>
    /// Target heading in degrees. Steer turns the head toward it gradually instead of snapping.
    /// </summary>
    public float        moveAngle;
    public float        deltaAngle;
    /// <summary>
    /// Move divides the follow rate by this value, so a larger gap makes segments trail farther
    /// behind.
    /// </summary>
    public float        bodyGap;
    public float        scale;
    /// <summary>
    /// Every colliderGap-th body segment keeps its collider enabled. Update_Colliders recomputes it
    /// from the segment count.
    /// </summary>
    public int          colliderGap;
    public float        xRightEdge;

    public float        bodyMoveTc;

    [Header("Components")]
    public Transform    snake;
    public Transform    snakeDetector;
    public Transform    snakeName;
    public Transform    snakeActivator;
    public List<Transform> childs;
    public Transform    map;
    public Sprite       HEAD_normalFrame;
    public Sprite       HEAD_boostFrame;
    public Sprite       BODY_normalFrame;
    public Sprite       BODY_boostFrame;
    public Material     matAdditive;
    public Material     matDefault;
    SpriteRenderer      snakeHeadSR;

    /// <summary>
    /// Speeds are in units per second. ACC and DE_ACC are per-second changes used to ramp between
    /// NORMAL_SPEED and BOOST_SPEED. BOOST_STRENGTH_DRAW is the strength drained per second of
    /// boost.
    /// </summary>
    float NORMAL_SPEED = 5f;
    float BOOST_SPEED = 15f;
    float ACC = 8f;
    float DE_ACC = 12f;
    float BOOST_STRENGTH_DRAW = 8f;

    // Steering
    float steerSpeed = 5f;
    /// <summary>
    /// Steer does not read this value. Only SelectionInput advances it, as the phase of its
    /// vertical bob.
    /// </summary>
    float steerAngle;

    public float childSpeed = 12f;

    #region AI Params
    [Header("AI")]
    public bool         isAI;
    public AI_MODES     aI_Mode;
    /// <summary>
    /// Countdown to the next AI decision. aI_processTh is the interval added back when it expires,
    /// and it is re-randomised each time.
    /// </summary>
    public float        aI_processTc;
    /// <summary>
    /// Hold timer that keeps a close or ranged mode from being re-rolled on every decision pass.
    /// </summary>
    public float        aI_processAgainTc;
    public float        aI_processTh = 0.2f;

    public Transform    aI_targetSnack;
    public Transform    aI_targetBody;
    public Vector3      aI_targetLastPosition;
    /// <summary>
    /// The distance to the nearest foreign body splits decisions into three bands: close (up to
    /// aI_minRadius), ranged (up to aI_maxRadius) and free.
    /// </summary>
    public float        aI_maxRadius = 5;
    public float        aI_minRadius = 1;
    #endregion    

    Vector3             inputPos;
    Vector3             inputDirection;
    Vector3             snakePosition;

    [Header("Detection")]
    public List<Transform> snacks;
    public List<Transform> otherSnakeBodies;

    [Header("Other Scripts")]
    public SnakesManager aSnakesManager;
    public CamManager   aCamManager;
    public PlayerManager aPlayerManager;

    void Start()
    {
        this.moveSpeed = NORMAL_SPEED;
        this.snake = this.transform;
        this.aI_Mode = AI_MODES.FREE;
        // The cached head renderer is what the death fade in Update changes.
        this.snakeHeadSR = this.GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (this.isReady && !this.isDead)
        {
            if (this.isPlayer)
            {
                if (this.aPlayerManager.aPlatformManager.PLATFORM_TYPE == PlatformManager.PLATFORM_TYPES.DESKTOP)
                {
                    this.DesktopInput();
                }
                else
                {
                    this.MobileInput();
                }
            }

            if (this.isAI)
            {
                this.AI_Process();
                this.AI_Update();
            }

            if (this.isSelectionSnake)
            {
                this.SelectionInput();
            }

            // Input or AI only sets moveAngle and the boost state. Steer then turns toward that
            // angle, Move advances along the resulting heading, and Boost adjusts speed and drains
            // strength.
            this.Steer();
            this.Move();
            this.Boost();
        }

        // A dead snake's head alpha drops by 2 per second, so a fully opaque head is gone in about
        // half a second. The parent object holding head and segments is then destroyed.
        if (this.isDead)
        {
            Color snakeHeadColor = this.snakeHeadSR.color;
            this.snakeHeadSR.color = new Color(snakeHeadColor.r, snakeHeadColor.g, snakeHeadColor.b, snakeHeadColor.a - 2 * Time.deltaTime);
            if (this.snakeHeadSR.color.a <= 0)
            {
                Destroy(this.transform.parent.gameObject);
            }
        }
    }

    public void DesktopInput()
    {
        this.inputPos = Input.mousePosition;
        // The depth passed to ScreenToWorldPoint is the camera's z negated, which for a camera on
        // the negative z axis places the point on the z = 0 plane.
        this.inputPos = new Vector3(this.inputPos.x, this.inputPos.y, -1 * this.aCamManager.cam.transform.position.z);
        this.inputPos = this.aCamManager.cam.ScreenToWorldPoint(this.inputPos);
        // Atan2 of the offset from the head gives a heading in degrees between -180 and 180.
        this.moveAngle = Mathf.Atan2(this.inputPos.y - this.transform.position.y, this.inputPos.x - this.transform.position.x) * Mathf.Rad2Deg;

        // Pressing the button boosts and releasing it stops, so boost lasts while the button is
        // held or until strength reaches the floor.
        if (Input.GetMouseButtonDown(0))
        {
            this.Boost_Snake();
        }

        if (Input.GetMouseButtonUp(0))
        {
            this.Disable_Boost();
        }
    }

    public void MobileInput()
    {
        // Touch steering applies only while isPlayerScreenTouched is set. Otherwise moveAngle
        // keeps its last value and the head keeps turning toward it.
        if (Input.touchCount > 0 && this.isPlayerScreenTouched)
        {
            this.inputPos = new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0);
            this.inputPos = new Vector3(this.inputPos.x, this.inputPos.y, -1 * this.aCamManager.cam.transform.position.z);
            this.inputPos = this.aCamManager.cam.ScreenToWorldPoint(this.inputPos);
            this.moveAngle = Mathf.Atan2(this.inputPos.y - this.transform.position.y, this.inputPos.x - this.transform.position.x) * Mathf.Rad2Deg;
        }
    }

    /// <summary>
    /// Does nothing while already boosting or at or below MIN_CHILDS, so a snake at the floor
    /// cannot boost. Otherwise it swaps the head and every segment to boost sprites with the
    /// additive material.
    /// </summary>
    public void Boost_Snake()
    {
        if (this.isBoostActive)
        {
            return;
        }

        if (this.strength <= this.aSnakesManager.MIN_CHILDS)
        {
            return;
        }

        SpriteRenderer snakeSR = this.transform.GetComponent<SpriteRenderer>();
        snakeSR.sprite = this.HEAD_boostFrame;
        snakeSR.material = this.matAdditive;

        for (int i = 0; i < this.childs.Count; i++)
        {
            snakeSR = this.childs[i].GetComponent<SpriteRenderer>();
            snakeSR.sprite = this.BODY_boostFrame;
            snakeSR.material = this.matAdditive;
        }

        this.isBoostActive = true;
    }

    // Reset back to default sprite
    public void Disable_Boost()
    {
        // This guard makes repeated calls do nothing, which the AI relies on because it calls this
        // every frame in several modes.
        if (!this.isBoostActive)
        {
            return;
        }

        SpriteRenderer snakeSR = this.transform.GetComponent<SpriteRenderer>();
        snakeSR.material = this.matDefault;
        snakeSR.sprite = this.HEAD_normalFrame;

        for (int i = 0; i < this.childs.Count; i++)
        {
            snakeSR = this.childs[i].GetComponent<SpriteRenderer>();
            snakeSR.sprite = this.BODY_normalFrame;
            snakeSR.material = this.matDefault;
        }

        this.isBoostActive = false;
    }

    public void Remove_Child()
    {
        // strength is lowered first and then used as the index. For example, with 12 segments and
        // strength 12, strength becomes 11 and childs[11], the last segment, is destroyed.
        this.strength--;

        if (this.isPlayer)
        {
            this.aPlayerManager.Update_Player_Mass(this.strength);
        }

        // When strength is still at or above the segment count, as with a player grown past
        // MAX_CHILDS, only the counter drops.
        if (this.strength >= this.childs.Count)
        {
            return;
        }

        Destroy(this.childs[this.strength].gameObject);
        this.childs.Remove(this.childs[this.strength]);

        // After a rescale, the player and in-range snakes recompute colliders so the enabled
        // pattern fits the new length.
        this.Scale();

        if (this.isPlayer)
        {
            this.Update_Colliders();
        } else if (this.isInRange)
        {
            this.Update_Colliders();
        }

        // Reaching the floor ends any boost, matching the threshold at which Boost_Snake refuses
        // to start.
        if (this.strength <= this.aSnakesManager.MIN_CHILDS)
        {
            this.Disable_Boost();
        }
    }

    public void Add_Child()
    {
        // At MAX_CHILDS snakes stop growing, while the player's counter still rises.
        if (this.strength >= this.aSnakesManager.MAX_CHILDS)
        {
            if (this.isPlayer)
            {
                this.strength++;
                this.aPlayerManager.Update_Player_Mass(this.strength);
            }

            return;
        }
        // Instantiate new child
        Vector3 lastChildPos = this.childs[this.childs.Count - 1].localPosition;        
        // The new segment is parented under the head's parent and placed on the current last
        // segment, so at least one segment must already exist. Move then eases it into line.
        GameObject aBodyObject = Instantiate(this.aSnakesManager.aSnakeBody, this.snake.parent);

        this.childs.Add(aBodyObject.transform);
        aBodyObject.transform.localPosition = lastChildPos;
        aBodyObject.name = "body_" + this.strength;

        snake_body snakeBody = aBodyObject.GetComponent<snake_body>();
        snakeBody.snakeNo = this.no;
        // blockNo and the object name use strength before it is incremented.
        snakeBody.blockNo = this.strength;

        SpriteRenderer aSr = aBodyObject.GetComponent<SpriteRenderer>();

        // The sprite comes from the manager's skin arrays, indexed by skin and chosen to match the
        // current boost state.
        if (this.isBoostActive)
        {
            aSr.sprite = this.aSnakesManager.BODY_BOOST_SKINS[this.skin];
        } else {
            aSr.sprite = this.aSnakesManager.BODY_NORMAL_SKINS[this.skin];
        }
        
        // Each later segment gets a lower sorting order, so it draws beneath the segment ahead of
        // it.
        aSr.sortingOrder = 999 - this.strength;

        this.strength++;

        if (this.isPlayer)
        {
            this.aPlayerManager.Update_Player_Mass(this.strength);
        }

        this.Scale();

        if (this.isPlayer)
        {
            this.Update_Colliders();
        } else if (this.isInRange)
        {
            this.Update_Colliders();
        }
    }

    /// <summary>
    /// With the default values, boosting drains strength at 8 per second. Each time deltaStrength
    /// reaches zero, one unit is added back and a segment is removed, so about 8 segments are lost
    /// per second. Speed ramps from 5 to 15 in about 1.25 s and falls back in about 0.83 s.
    /// </summary>
    void Boost()
    {
        if (this.isBoostActive)
        {
            this.deltaStrength -= this.BOOST_STRENGTH_DRAW * Time.deltaTime;

            if (this.deltaStrength <= 0)
            {
                this.deltaStrength += 1;
                this.Remove_Child();
            }

            if (this.moveSpeed < this.BOOST_SPEED)
            {
                this.moveSpeed += this.ACC * Time.deltaTime;

                if (this.moveSpeed >= this.BOOST_SPEED)
                {
                    this.moveSpeed = this.BOOST_SPEED;
                }
            }
        } else
        {
            if (this.moveSpeed > this.NORMAL_SPEED)
            {
                this.moveSpeed -= this.DE_ACC * Time.deltaTime;

                if (this.moveSpeed <= this.NORMAL_SPEED)
                {
                    this.moveSpeed = this.NORMAL_SPEED;
                }
            }
        }
    }

    void SelectionInput()
    {
        // Lowering NORMAL_SPEED makes Boost ease this snake down to 2.5 instead of 5.
        this.NORMAL_SPEED = 2.5f;
        // At 150 degrees per second, the bob of amplitude 0.75 repeats every 2.4 seconds. Move
        // later adds one frame of travel along the heading on top of the y set here.
        this.steerAngle += 150 * Time.deltaTime;

            this.snakePosition = this.snake.localPosition;
            this.snake.localPosition = new Vector3(this.snakePosition.x, 0.75f * Mathf.Sin(this.steerAngle * Mathf.Deg2Rad), this.snakePosition.z);

            if (this.steerAngle >= 360) {
                this.steerAngle -= 360;
            }
    
        // Once the snake passes xRightEdge, it is handed back to the manager to be reborn.
        if (this.snake.localPosition.x >= this.xRightEdge)
        {
            this.aSnakesManager.Reborn_aSelectionSnake();
        }        
    }

    void Steer()
    {
        // Lerping by steerSpeed times deltaTime covers about 8% of the remaining turn per frame at
        // 60 fps, so turns ease out.
        this.snake.localRotation = Quaternion.Lerp (snake.localRotation, Quaternion.Euler (new Vector3(0, 0, this.moveAngle)), this.steerSpeed * Time.deltaTime);
    }

    void Move()
    {
        this.snakePosition = this.snake.localPosition;
        // The head advances along its current rotation, not along moveAngle, so movement follows
        // the eased heading.
        this.snake.localPosition = new Vector3(
            this.snakePosition.x + Mathf.Cos(this.snake.localEulerAngles.z * Mathf.Deg2Rad) * this.moveSpeed * Time.deltaTime,
            this.snakePosition.y + Mathf.Sin(this.snake.localEulerAngles.z * Mathf.Deg2Rad) * this.moveSpeed * Time.deltaTime, this.snakePosition.z);

        // Move childs
            float bodyGapValue = 1 / this.bodyGap;
        // Each segment chases the one ahead of it, and the first chases the head. Going front to
        // back means each segment uses its leader's position already updated this frame.
        for (int i = 0; i < this.childs.Count; i++)
        {
            Vector3 targetPos;
            if (i == 0)
            {
                targetPos = this.snake.localPosition;
            }
            else
            {
                targetPos = this.childs[i - 1].localPosition;
            }

            float distance = Vector3.Distance(targetPos, this.childs[i].localPosition);
            // The follow fraction grows with distance and childSpeed and shrinks with bodyGap, and
            // it is capped at 0.5. For example, deltaTime 0.016, distance 0.5, childSpeed 12 and
            // bodyGap 1 give 0.096, so the segment covers about 10% of the gap.
            float childValue = Time.deltaTime * distance * this.childSpeed * bodyGapValue;
            if (childValue > 0.5f)
            {
                childValue = 0.5f;
            }

            this.childs[i].localPosition = Vector3.Lerp(this.childs[i].localPosition, targetPos, childValue);
        }

        // The name label sits below the head and drops further as scale grows. The detector is
        // kept centred on the head.
        this.snakeName.localPosition = new Vector3(this.snake.localPosition.x, this.snake.localPosition.y - 0.3f - 0.7f * this.scale, this.snake.localPosition.z);
        this.snakeDetector.localPosition = this.snake.localPosition;
    }

    void Move_Body()
    {
        float bodyGapValue = 1 / this.bodyGap;

        for (int i = 0; i < this.childs.Count; i++)
        {
            Vector3 targetPos;
            if (i == 0)
            {
                targetPos = this.snake.localPosition;
            }
            else
            {
                targetPos = this.childs[i - 1].localPosition;
            }

            float distance = Vector3.Distance(targetPos, this.childs[i].localPosition);

            float childValue = Time.deltaTime * distance * this.childSpeed * bodyGapValue;
            if (childValue > 0.5f)
            {
                childValue = 0.5f;
            }

            this.childs[i].localPosition = Vector3.Lerp(this.childs[i].localPosition, targetPos, childValue);
        }
    }

    void Scale()
    {
        // Scale grows linearly with the number of segments above MIN_CHILDS and is clamped between
        // MIN_SCALE and 2.
        this.scale = this.aSnakesManager.MIN_SCALE + (this.childs.Count - this.aSnakesManager.MIN_CHILDS) * this.aSnakesManager.SCALE_FACTOR;
        this.scale = Mathf.Clamp(this.scale, this.aSnakesManager.MIN_SCALE, 2);
        this.snake.localScale = new Vector3(this.scale, this.scale, 0);

        float delta;
        for (int i = 0; i < this.childs.Count; i++)
        {
            // Segments taper toward the tail. For example, scale 1, 10 segments and
            // BODY_GRADUAL_SCALE 0.5 give 1.0 at the first segment and 0.55 at the last.
            delta = this.scale - (this.scale / this.childs.Count) * i * this.aSnakesManager.BODY_GRADUAL_SCALE;
            this.childs[i].localScale = new Vector3(delta, delta, 0);
        }
    }

    public void Update_Colliders()
    {
        // Activate the collider of every n-th child
        this.colliderGap = this.aSnakesManager.COLLIDER_BASE_GAP + (int)(this.aSnakesManager.COLLIDER_DELTA_GAP * this.childs.Count);
        // The gap grows with length and is clamped to 1..15, and index 0 is always enabled. For
        // example, a gap of 3 with 10 segments enables segments 0, 3, 6 and 9.
        this.colliderGap = Mathf.Clamp(this.colliderGap, 1, 15);

        for (int i = 0; i < this.childs.Count; i++)
        {
            Collider2D aCollider = this.childs[i].GetComponent<CircleCollider2D>();
            aCollider.enabled = false;

            if (i % this.colliderGap == 0)
            {
                aCollider.enabled = true;
            }
        }
    }

    public void Disable_Colliders()
    {
        // Set all colliders = false
        for (int i = 0; i < this.childs.Count; i++)
        {
            Collider2D aCollider = this.childs[i].GetComponent<CircleCollider2D>();
            aCollider.enabled = false;
        }
    }

    /// <summary>
    /// When the player has 2x growth, the value is added twice. For example, a value of 0.4 adds
    /// 0.8.
    /// </summary>
    void Add_Strength(float value)
    {
        // Fixed lengthed snakes always stay at the assigned max length
        if (!this.isFixedLengthSnake)
        {
            this.deltaStrength += value;

            if (this.isPlayer && this.aSnakesManager.aPlayerManager.is2xGrowth)
            {
                    this.deltaStrength += value;
            }
        }

        // Each whole unit becomes one segment. A counter at 2.5 adds two segments and carries 0.5
        // forward. A fixed-length snake gains nothing here but still converts whole units it
        // already holds.
        while (this.deltaStrength >= 1)
        {
            this.deltaStrength--;
            this.Add_Child();
        }
    }

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (this.isDead)
        {
            return;
        }

        // A snack is taken only if it is not already picked and allows picking. Pick_This_Snack
        // runs before its value is added.
        if (collider.gameObject.tag == "snack")
        {
            snack aSnack = collider.gameObject.GetComponent<snack>();
            if (!aSnack.isPicked && aSnack.canBePicked)
            {
                aSnack.Pick_This_Snack();
                this.Add_Strength(aSnack.value);
            }
        }

        if (collider.gameObject.tag == "snake_body")
        {
            // Check if that snake is already dead
            snake_body aSnake_body = collider.gameObject.GetComponent<snake_body>();
            // Only a live segment whose snakeNo differs from this snake's counts as a hit. This
            // snake's own transform goes to Kill_aSnake, so the snake whose head touches the body
            // is the one killed.
            if (aSnake_body.snakeNo != this.no && !aSnake_body.isDead)
            {
                this.aSnakesManager.Kill_aSnake(this.transform);
            }
        }
    }

#region AI Params
    public enum AI_MODES
    {
        FREE,
        DEFENSE,
        AVOID,
        ATTACK,
        RANGE_ATTACK,
        RANGE_RANDOM,
        RANGE_SNACK
    }

    void AI_Process()
    {
        // A decision runs only when the countdown expires. The old interval is added back first,
        // and then a new interval of 0.1 to 0.35 s is drawn for the pass after.
        this.aI_processTc -= Time.deltaTime;
        if (this.aI_processTc > 0)
        {
            return;
        }
        this.aI_processTc += this.aI_processTh;
        this.aI_processTh = 0.1f + UnityEngine.Random.Range(0, 11) * 0.025f;

        int i = 0;
        float nearest = Mathf.Infinity;
        // Finds the nearest foreign body and records it as the target. Destroyed entries are
        // removed in place, and the index steps back after each removal so no entry is skipped.
        for (i = 0; i < this.otherSnakeBodies.Count; i++)
        {
            if (this.otherSnakeBodies[i] == null)
            {
                this.otherSnakeBodies.Remove(this.otherSnakeBodies[i]);
                i--;
                continue;
            }

            float aDistance = Vector3.Distance(this.snake.localPosition, this.otherSnakeBodies[i].localPosition);

            if (aDistance < nearest)
            {
                nearest = aDistance;
                this.aI_targetBody = this.otherSnakeBodies[i];
                this.aI_targetLastPosition = this.otherSnakeBodies[i].localPosition;
            }
        }

        // With no bodies, nearest stays infinite, which also fails both band tests below.
        if (nearest == Mathf.Infinity)
        {
            this.aI_Mode = AI_MODES.FREE;
        }

        if (nearest <= this.aI_minRadius)
        {
            if (this.aI_Mode == AI_MODES.DEFENSE || this.aI_Mode == AI_MODES.AVOID || this.aI_Mode == AI_MODES.ATTACK)
            {
                this.aI_processAgainTc -= Time.deltaTime;
                if (this.aI_processAgainTc > 0)
                {
                    this.aI_processAgainTc = 0;
                    return;
                }
            }
            // The close-band hold lasts 1.25 to 2.15 s.
            this.aI_processAgainTc = 1.25f + UnityEngine.Random.Range(0, 10) * 0.1f;

            // Snakes with strength up to 1.5 times MIN_CHILDS always defend. Larger snakes draw
            // one of three equal outcomes: one gives DEFENSE and two give AVOID.
            if (this.strength <= this.aSnakesManager.MIN_CHILDS * 1.5f)
            {
                this.aI_Mode = AI_MODES.DEFENSE;
            } else
            {
                int randInt;
                if (this.strength > this.aSnakesManager.MIN_CHILDS * 1.5f && this.strength < 30)
                {
                    randInt = UnityEngine.Random.Range(0, 3);
                } else
                {

                    randInt = UnityEngine.Random.Range(0, 3);
                }

                switch (randInt)
                {
                    case 0:
                        this.aI_Mode = AI_MODES.DEFENSE;
                        break;

                    case 1:
                        this.aI_Mode = AI_MODES.AVOID;
                        break;

                    case 2:
                        this.aI_Mode = AI_MODES.AVOID;
                        break;

                    default:
                        this.aI_Mode = AI_MODES.AVOID;
                        break;
                }
            }
        }

        if (nearest > this.aI_minRadius & nearest <= this.aI_maxRadius)
        {
            if (this.aI_Mode == AI_MODES.RANGE_ATTACK || this.aI_Mode == AI_MODES.RANGE_RANDOM || this.aI_Mode == AI_MODES.RANGE_SNACK)
            {
                this.aI_processAgainTc -= Time.deltaTime;
                if (this.aI_processAgainTc > 0)
                {
                    this.aI_processAgainTc = 0;
                    return;
                }
            }
            // The ranged-band hold lasts 1.75 to 2.65 s. The draw then picks RANGE_ATTACK, AVOID
            // or RANGE_SNACK with equal chance.
            this.aI_processAgainTc = 1.75f + UnityEngine.Random.Range(0, 10) * 0.1f;

            int randInt = UnityEngine.Random.Range(0, 3);
            switch (randInt)
            {
                case 0:
                    this.aI_Mode = AI_MODES.RANGE_ATTACK;
                    break;

                case 1:
                    this.aI_Mode = AI_MODES.AVOID;
                    break;

                case 2:
                    this.aI_Mode = AI_MODES.RANGE_SNACK;
                    break;

                default:
                    this.aI_Mode = AI_MODES.RANGE_RANDOM;
                    break;
            }
        }

        if (nearest > this.aI_maxRadius)
        {
            this.aI_Mode = AI_MODES.FREE;
        }
    }

    void AI_Update()
    {
        // Runs every frame and applies the current mode by setting moveAngle and toggling boost.
        // Steer and Move then act on the result.
        switch (this.aI_Mode)
        {

            case AI_MODES.FREE:
                if (this.aI_targetSnack == null)
                {
                    this.AI_Find_Snack();
                }
                this.AI_Track_Snack();

                if (this.isBoostActive)
                {
                    this.Disable_Boost();
                }
                break;


            case AI_MODES.DEFENSE:
                // The turn rate is moveSpeed times 50 degrees per second, which is 250 at normal
                // speed, so the snake circles in place.
                this.moveAngle += this.moveSpeed * 50 * Time.deltaTime;
                if (this.isBoostActive)
                {
                    this.Disable_Boost();
                }
                break;


            case AI_MODES.AVOID:
                if (this.aI_targetBody == null)
                {
                    return;
                }

                this.moveAngle = Mathf.Atan2(this.aI_targetBody.localPosition.y - this.snake.localPosition.y, this.aI_targetBody.localPosition.x - this.snake.localPosition.x) * Mathf.Rad2Deg;
                // Adding 180 to the bearing of the target body points straight away from it.
                this.moveAngle += 180;

                if (!this.isBoostActive)
                {
                    this.Boost_Snake();
                }
                break;


            case AI_MODES.ATTACK:
                if (this.aI_targetBody == null)
                {
                    return;
                }
                this.moveAngle = Mathf.Atan2(this.aI_targetBody.localPosition.y - this.snake.localPosition.y, this.aI_targetBody.localPosition.x - this.snake.localPosition.x) * Mathf.Rad2Deg;
                // Adding 90 to the bearing aims across the target body's path instead of at it.
                this.moveAngle += 90;

                if (!this.isBoostActive)
                {
                    this.Boost_Snake();
                }
                break;


            case AI_MODES.RANGE_ATTACK:
                if (this.aI_targetBody == null)
                {
                    return;
                }
                this.moveAngle = Mathf.Atan2(this.aI_targetBody.localPosition.y - this.snake.localPosition.y, this.aI_targetBody.localPosition.x - this.snake.localPosition.x) * Mathf.Rad2Deg;

                if (this.isBoostActive)
                {
                    this.Disable_Boost();
                }
                break;


            case AI_MODES.RANGE_RANDOM:
                if (this.aI_targetBody == null)
                {
                    return;
                }
                this.moveAngle = Mathf.Atan2(this.aI_targetBody.localPosition.y - this.snake.localPosition.y, this.aI_targetBody.localPosition.x - this.snake.localPosition.x) * Mathf.Rad2Deg;
                // A fresh offset between 90 and 270 degrees is drawn every frame, so the heading
                // points roughly away from the body.
                this.moveAngle += UnityEngine.Random.Range(90f, 270f);

                if (this.isBoostActive)
                {
                    this.Disable_Boost();
                }
                break;


            case AI_MODES.RANGE_SNACK:
                // Unlike FREE, this mode leaves the boost state unchanged.
                if (this.aI_targetSnack == null)
                {
                    this.AI_Find_Snack();
                }
                this.AI_Track_Snack();
                break;


            default:
                break;
        }
    }

    void AI_Find_Snack()
    {
        int i = 0;
        // The first pass removes destroyed snacks, and the second pass picks the nearest one. With
        // an empty list, the target stays as it was.
        for (i = 0; i < this.snacks.Count; i++)
        {
            if (this.snacks[i] == null)
            {
                this.snacks.Remove(this.snacks[i]);
                i--;
            }
        }

        float nearest = Mathf.Infinity;
        for (i = 0; i < this.snacks.Count; i++)
        {
            float aDistance = Vector3.Distance(this.snake.localPosition, this.snacks[i].localPosition);

            if (aDistance < nearest)
            {
                nearest = aDistance;
                this.aI_targetSnack = this.snacks[i];
            }
        }
    }

    // Steer body towards the snack
    public void AI_Track_Snack()
    {
        if (this.aI_targetSnack != null)
        {
            this.moveAngle = Mathf.Atan2(this.aI_targetSnack.localPosition.y - this.snake.localPosition.y, this.aI_targetSnack.localPosition.x - this.snake.localPosition.x) * Mathf.Rad2Deg;
        } else {
            // With no snack target, the snake heads toward its parent's origin.
            this.moveAngle = Mathf.Atan2(0 - this.snake.localPosition.y, 0 - this.snake.localPosition.x) * Mathf.Rad2Deg;
        }
    }

    public void AI_Add_This_Snack(Transform aSnack)
    {
        // Snacks beyond SNACK_SCAN_LIM are ignored, and duplicates are not checked.
        if (this.snacks.Count >= this.aSnakesManager.SNACK_SCAN_LIM)
        {
            return;
        }

        this.snacks.Add(aSnack);
    }

    public void AI_Remove_This_Snack(Transform aSnack)
    {
        this.snacks.Remove(aSnack);
    }

    public void AI_Add_This_Body(Transform aBody)
    {
        // Null bodies, this snake's own segments (same snakeNo) and bodies beyond SNAKES_SCAN_LIM
        // are ignored.
        if (aBody == null)
        {
            return;
        }

        snake_body snake_Body = aBody.GetComponent<snake_body>();

        if (snake_Body.snakeNo == this.no)
        {
            return;
        }

        if (this.otherSnakeBodies.Count >= this.aSnakesManager.SNAKES_SCAN_LIM)
        {
            return;
        }

        this.otherSnakeBodies.Add(aBody);
    }

    public void AI_Remove_This_Body(Transform aBody)
    {
        if (aBody == null)
        {
            return;
        }

        this.otherSnakeBodies.Remove(aBody);
    }
#endregion AI Params
}
