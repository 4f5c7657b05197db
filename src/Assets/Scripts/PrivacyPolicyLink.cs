/*
 * Opens the privacy policy URL fetched through Unity Analytics' DataPrivacy, or the localized
 * fallback link when the fetch fails. After a link was opened, the first time the app regains
 * focus it asks DataPrivacy to fetch the opt-out status again.
 */
using UnityEngine;
using UnityEngine.Analytics;
using Assets.Scripts;

namespace Scripts
{
    /// <summary>
    /// This component triggers OptOutStatus fetch each time the application is focused after German Opt-in url was opened.
    /// </summary>
    public class PrivacyPolicyLink : MonoBehaviour
    {
        private bool urlOpened = false;

        private void OnFailure(string reason)
        {
            DebugLogger.LogError("Couldn't fetch privacy policy link: " + reason);
            Application.OpenURL(Localization.GetLocalizedText("#common_privacy_policy"));
        }

        private void OpenUrl(string url)
        {
            urlOpened = true;
            Application.OpenURL(url);
        }

        public void OpenDataPrivacyUrl()
        {
            DataPrivacy.FetchPrivacyUrl(OpenUrl, OnFailure);
        }

        void OnApplicationFocus(bool hasFocus)
        {
            // The flag is cleared before the fetch, so each opened link triggers only one refresh.
            if (!hasFocus || !urlOpened)
                return;
            urlOpened = false;
            DataPrivacy.FetchOptOutStatus(null);
        }
    }
}
