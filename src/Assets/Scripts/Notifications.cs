/*
 * Gives notification helpers for the game. Most of them have empty bodies. The platform check
 * reports availability on iPhone or in the editor. GetSuitableDayTime moves a time into a daily
 * window running from 10:00 to before 23:00.
 */
using UnityEngine;
using System;

namespace Assets.Scripts
{
    public class Notifications
    {
        public const int AskAboutNotificationsWhenLevelsUnlocked = 4;

        private const int SuitableDayTimeMinHours = 10;
        private const int SuitableDayTimeMaxHours = 23; // only hours

        public Notifications() {}
        public static void SetAllNotifications() {}

        public static bool NotificationsAvailableOnPlatform() {
            if ( Application.platform == RuntimePlatform.IPhonePlayer || Main.InEditor() ) {
                return true;
            }
            return false;
        }

        public static void CreateLocalNotification (string titleText, string messageText, DateTime setFireDate) {}
        public static void ClearIconBadgeNumber() {}
        public static void AskNotificationPermission() {}

        /// <summary>
        /// 07:30 becomes 10:00 the same day. 23:15 becomes 10:00 the next day, with AddDays
        /// handling month and year rollover. 14:20 is returned unchanged, minutes included. Moved
        /// values have zero minutes and seconds, and the DateTime constructor gives them
        /// Unspecified Kind.
        /// </summary>
        public static DateTime GetSuitableDayTime(DateTime date) {
            DateTime _suitableTime = date;
            if (date.Hour < SuitableDayTimeMinHours) {
                _suitableTime = new DateTime(_suitableTime.Year, _suitableTime.Month, _suitableTime.Day, SuitableDayTimeMinHours, 0, 0);
            } else if (date.Hour >= SuitableDayTimeMaxHours) {
                _suitableTime = _suitableTime.AddDays(1);
                _suitableTime = new DateTime(_suitableTime.Year, _suitableTime.Month, _suitableTime.Day, SuitableDayTimeMinHours, 0, 0);
            }
            return _suitableTime;
        }
    }
}
