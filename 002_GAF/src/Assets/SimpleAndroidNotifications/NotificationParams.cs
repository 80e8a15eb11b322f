/*
 * Plain data holder for one scheduled notification: id, delay, texts, icons and colours, execute
 * mode, plus sound, vibration and LED settings that all default to on. Vibration starts as {1000,
 * 1000}, and the LED defaults to green, 3000 ms on and 3000 ms off.
 */
using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
        public NotificationExecuteMode Mode;
        public bool Sound = true;
        public bool Vibrate = true;
        public int[] Vibration = new int[] { 1000, 1000 };
        public bool Light = true;
        //Notification LED on-time in milliseconds
        public int LightOnMs = 3000;
        //Notification LED off-time in milliseconds
        public int LightOffMs = 3000;
        public Color LightColor = Color.green;
    }
}
