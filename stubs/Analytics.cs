// Stand-in for Unity Analytics (UnityEngine.Analytics): events are printed on standard output and answered Ok;
// DataPrivacy has no server to ask here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }
    public enum Gender { Unknown }

    public static class Analytics
    {
        /// <summary>Prints "Analytics: name {k=v, ...}".</summary>
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var data = eventData == null ? "" : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Console.WriteLine("Analytics: " + customEventName + " {" + data + "}");
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserId(string userId)
        {
            Console.WriteLine("Analytics: user id " + userId);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserGender(Gender gender)
        {
            Console.WriteLine("Analytics: user gender " + gender);
            return AnalyticsResult.Ok;
        }
    }

    public static class DataPrivacy
    {
        /// <summary>No server here: the failure callback is called at once.</summary>
        public static void FetchPrivacyUrl(Action<string> success, Action<string> failure) =>
            failure?.Invoke("no server here: the privacy URL cannot be fetched");

        /// <summary>No server here: answers at once that the user has not opted out.</summary>
        public static void FetchOptOutStatus(Action<bool> optOutAction = null) => optOutAction?.Invoke(false);
    }
}
