/*
 * Shows a live top-list of the strongest snakes plus a row for the player. Init creates maxUsers+1
 * rows from the aLBUser prefab: rows 0 to maxUsers-1 hold ranks, and the last row holds the
 * player. Init then schedules Update_Leaderboard every refreshTime seconds. Update_Leaderboard
 * ranks the snakes in aSnakesManager by strength into the lbData arrays, and Update_LeaderboardUI
 * writes those arrays into the rows. Destroy_Leaderboard stops the timer and removes the rows, so
 * it should run before Init is called again.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderbaordManager : MonoBehaviour
{
    int sortedValues = 0;
    int sortedMaxValue = 0;

    [Header("Components")]
    public GameObject aLBUser;
    public RectTransform lbParent;
    public GameObject[] lbUsers;

    int[] lbData_Ids;
    string[] lbData_Names;
    int[] lbData_Mass;

    [Header("Other Scripts")]
    public GameManager aGameManager;
    public SnakesManager aSnakesManager;
    public PlayerManager aPlayerManager;

    public int maxUsers = 5;
    public float refreshTime = 2f;
    bool skipIt = false;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Init()
    {
        // The extra slot, at index maxUsers, is the player's own row.
        lbUsers = new GameObject[maxUsers + 1];

        for (int i=0; i<=maxUsers; i++)
        {
            GameObject user = Instantiate(aLBUser,lbParent.transform);

            RectTransform userTransform = user.GetComponent<RectTransform>();

            if (i < maxUsers)
            {
                user.name = "user_" + i;
                // Rank rows sit 30 units apart, starting at -80, scaled by HEIGHT_SCALE_RATIO. For
                // example, with i=2 and a ratio of 1 the row is at y = -80 - 60 = -140.
                userTransform.localPosition = new Vector3(10,(-80-(30*i))*aSnakesManager.aCamManager.HEIGHT_SCALE_RATIO,0);
            }

            if (i==maxUsers)
            {
                user.name = "you";
                // -52.5 places the player row above the first rank row, which is at -80.
                userTransform.localPosition = new Vector3(10, -52.5f*aSnakesManager.aCamManager.HEIGHT_SCALE_RATIO, 0);
            }

            userTransform.localScale = new Vector3(1, 1, 1);

            lbUsers[i] = user;
        }

        // The first refresh comes after refreshTime seconds, not at once, so the rows show the
        // prefab's text until then.
        InvokeRepeating("Update_Leaderboard",refreshTime,refreshTime);
    }

    public void Destroy_Leaderboard()
    {
        CancelInvoke("Update_Leaderboard");

        for (int i=0; i<=maxUsers; i++)
        {
            Destroy(lbUsers[i]);
        }

    }

    /// <summary>
    /// Works as a repeated selection. For each rank slot it scans every snake, skips those already
    /// placed, and keeps the one with the strictly highest strength above 0. If two snakes tie, the
    /// first one in the list wins. If there are fewer eligible snakes than slots, the leftover
    /// slots keep a null name and 0 mass.
    /// </summary>
    public void Update_Leaderboard()
    {
        lbData_Ids   = new int[maxUsers];
        lbData_Names = new string[maxUsers];
        lbData_Mass  = new int[maxUsers];

        sortedValues = 0;

        for (int i=0; i<maxUsers; i++)
        {
            sortedMaxValue = 0;

            foreach (var snake in aSnakesManager.snakes)
            {
                skipIt = false;

                if (snake != null)
                {
                    snake_controller sc = snake.GetComponent<snake_controller>();

                    // Placed snakes are recognised by name, so two snakes that share a name can
                    // only fill one slot.
                    for (int j=0; j<sortedValues; j++)
                    {
                        if (sc.name == lbData_Names[j])
                        {
                            skipIt = true;
                        }
                    }

                    if (!skipIt)
                    {
                        if (sc.strength > sortedMaxValue)
                        {
                            lbData_Ids[sortedValues] = sc.no;
                            lbData_Names[sortedValues] = sc.name;
                            lbData_Mass[sortedValues] = sc.strength;

                            sortedMaxValue = sc.strength;
                        }
                    }
                }
            }

            // Advances even when no snake was picked, so every slot gets a rank.
            sortedValues++;
        }

        Update_LeaderboardUI();

    }

    void Update_LeaderboardUI()
    {
        for (int i=0; i<=maxUsers; i++)
        {
            // Relies on the row prefab's child order: rank text first, then name, then mass.
            Text _lbStatsID   = lbUsers[i].transform.GetChild(0).GetComponent<Text>();
            Text _lbStatsName = lbUsers[i].transform.GetChild(1).GetComponent<Text>();
            Text _lbStatsMass = lbUsers[i].transform.GetChild(2).GetComponent<Text>();

            if (i < maxUsers)
            {
                _lbStatsID.text   = (1+i).ToString();
                _lbStatsName.text = lbData_Names[i];
                _lbStatsMass.text = lbData_Mass[i].ToString()+"g";
            }

            if (i==maxUsers)
            {
                _lbStatsID.text   = "You";
                _lbStatsName.text = aPlayerManager.myName;
                // Copies the HUD text as it is, so the player's mass shows the same "g" suffix as
                // the rank rows.
                _lbStatsMass.text = aPlayerManager.hud_massText.text;
            }

        }
    }





}
