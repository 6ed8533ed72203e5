/*
 * Turns an hour of today's date into a DateTime and passes it to the DateTime overload.
 * Notifications are cleaned on Awake and whenever the app resumes from pause.
 */
using UnityEngine;

public class NotifiactionManager : MonoBehaviour
{
    public static void NotificationMessage(string message, int hour, bool isRepeatDay)
    {
        int year = System.DateTime.Now.Year;
        int month = System.DateTime.Now.Month;
        int day = System.DateTime.Now.Day;

        // An hour outside 0–23 makes this constructor throw ArgumentOutOfRangeException.
        System.DateTime newDate = new System.DateTime(year, month, day, hour,0,0);
        NotificationMessage(message,newDate, isRepeatDay);
    }
    public static void NotificationMessage(string message, System.DateTime newDate,bool isRepeatDay)
    {

    }
	void Awake()
	{
        CleanNotification();
	}
	void OnApplicationPause(bool paused)
	{
        if(paused)
        {
        }
        else
        {
            CleanNotification();
        }
    }
    public static void CleanNotification()
    {
        
    }
}
