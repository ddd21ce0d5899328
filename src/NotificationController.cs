/*
 * Keeps a reference timestamp in PlayerPrefs and logs a rolling plan of reminder messages from it.
 * On first run, Start stores the current time and logs countPerWeek messages spaced evenly across
 * a week. On later runs it measures whole hours since the reference. After a full week it starts
 * over. Otherwise it moves the reference forward by the whole days that have passed and logs one
 * message per elapsed day. Messages cycle through the messages array, which must not be empty, and
 * logging happens only when the target is PLAY_STORE.
 */
using UnityEngine;
using System;

public class NotificationController : MonoBehaviour 
{
    
    public string[] messages;
    [Header("Content")]
    public string title = "Angry Snakes";
    public string refTimeStamp = string.Empty;

    [Header("Count Params")]
    public int countPerWeek = 7;
    public double deltaTimeInHours;

    string LOCAL_PREFIX = "as_";

    public PlatformManager aPlatformManager;

    void Start()
    {
        refTimeStamp = PlayerPrefs.GetString(LOCAL_PREFIX + "noti_ref",string.Empty);

        if (refTimeStamp == string.Empty)
        {
            Update_RefDateTime();
            Schedule_WeeklyNotification();
        }
        else
        {
            DateTime parsedDate = DateTime.Parse(refTimeStamp);
            TimeSpan diff = DateTime.Now - parsedDate;
            // Cast to int, so partial hours are dropped; for example, 50.7 hours becomes 50.
            deltaTimeInHours = (int)diff.TotalHours;

            Debug.Log("<Delta Hours>"+deltaTimeInHours);
            Analyze_WeeklyNotification();

        }
    }

    void Update()
    {
 
    }

    void Update_RefDateTime()
    {
        // Stored with the current culture's default format, which DateTime.Parse in Start then
        // reads back with the same culture.
        refTimeStamp = DateTime.Now.ToString();
        PlayerPrefs.SetString(LOCAL_PREFIX + "noti_ref", refTimeStamp);
    }

    void Schedule_WeeklyNotification()
    {
        int hoursBASE = 7 * 24;              //For One Week

        // With the default countPerWeek of 7 this is 168 / 7 = 24 hours.
        float hoursGAP = (float)hoursBASE / countPerWeek;

        if (aPlatformManager.TARGET_PLATFORM == PlatformManager.PLATFORMS.PLAY_STORE)
        {
            Schedule_LocalNotifications(countPerWeek, hoursGAP);
        }
    }

    void Analyze_WeeklyNotification()
    {
        int hoursBASE = 7 * 24;                     //For One Week
        float hoursGAP = (float)hoursBASE / countPerWeek;

        if (deltaTimeInHours >= hoursBASE)
        {
            Debug.Log("<Rescheduling>Again");
            Update_RefDateTime();
            Schedule_WeeklyNotification();
        }
        else
        {
            // Worked example: 50 hours since the reference gives 2 expired days. The reference
            // moves forward 48 hours, the remainder is 50 - 48 = 2, so the first message falls 24
            // - 2 = 22 hours ahead and the next at 46 hours. With 23 hours or fewer, the method
            // returns without changes.
            int _expiredDays = (int)(deltaTimeInHours / 24);

            if (_expiredDays <= 0)
            {
                return;
            }

            Debug.Log("<Expired Days>"+_expiredDays);

            DateTime parsedDate = DateTime.Parse(refTimeStamp);
            parsedDate = parsedDate.AddHours(_expiredDays*24);          //Update the timestamp:)
            

            PlayerPrefs.SetString(LOCAL_PREFIX + "noti_ref", parsedDate.ToString());

            Debug.Log(parsedDate.ToString());

            int _remainingHours = (int)(deltaTimeInHours - (_expiredDays * 24));
            _remainingHours = 24 - _remainingHours;

            string _message = string.Empty;

            int t = _expiredDays;
            // The starting message index is the number of expired days, wrapped to the array
            // length. For example, with 5 messages and 2 expired days it starts at messages[2].
            if (t >= messages.Length)
            {
                t = t % messages.Length;
            }

            for (int i=0; i<_expiredDays; i++)
            {
                _message = messages[t];
                t++;
                if (t >= messages.Length)
                {
                    t = t-messages.Length;
                }

                if (aPlatformManager.TARGET_PLATFORM == PlatformManager.PLATFORMS.PLAY_STORE)
                {
                    Debug.Log("<Notification><Scheduled>" + (_remainingHours + (i * 24)) + " hours from now [Message]" + _message);
                }

            }
            
        }
    }

    void Schedule_LocalNotifications(int count, float hoursGap)
    {
        int t = 0;
        for (int j = 0; j < count; j++)
        {
            // Cycles from index 0. With 7 messages and a count of 7, each message is used exactly
            // once.
            string _message = messages[t];
            t++;
            if (t >= messages.Length)
            {
                t = t - messages.Length;
            }

            Debug.Log("<Notification><Scheduled>" + (hoursGap * (j + 1)) + " hours from now [Message]" + _message);


        }      
    }

    public void CancelAll() 
    {
    }
}
