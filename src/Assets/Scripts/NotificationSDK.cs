/*
 * Schedules local notifications through TalkingDataGA, turning a target hour or date into a delay
 * in seconds and using word-table entry 400902 as the title.
 */
using UnityEngine;
using System;

public class NotificationSDK
{
    //关闭游戏后天再来，通知
    public static void NofificationGameCloseMessage()
    {
    }

    //进游戏后取消通知
    public static void NofificationGameOpenMessage()
    {
        if (Camera.main != null)
        {
            Camera.main.Render();
        }

        CleanNotification();
    }

    public static void NotificationMessage(string message, int hour, bool isRepeatDay)
    {
        int new_year = System.DateTime.Now.Year;
        int newMonth = System.DateTime.Now.Month;
        int newday = System.DateTime.Now.Day;

        // For example, at 21:30 with hour 20, today's 20:00 has already passed, so tomorrow at
        // 20:00 is used. An hour outside 0–23 throws ArgumentOutOfRangeException.
        DateTime newDate = new DateTime(new_year, newMonth, newday, hour, 0, 0);
        if (newDate <= DateTime.Now)
        {
            newDate = newDate.AddDays(1);
        }

        NotificationMessage(message, newDate, isRepeatDay);
    }

    public static void NotificationMessage(string message, DateTime newDate, bool isRepeatDay)
    {
        // Ticks are 100 ns units, so dividing by 10,000,000 gives whole seconds; a past date gives
        // a negative delay.
        long _waitTime = (newDate.Ticks - DateTime.Now.Ticks) / 10000000;
        TalkingDataGA.SendLocalNotification(_waitTime, Globals.Instance.MDataTableManager.GetWordText(400902), message);
    }


    public static void CleanNotification()
    {
    }
}
