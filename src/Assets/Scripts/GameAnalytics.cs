/*
 * Sends custom analytics events through Unity Analytics. Each static method builds a string-keyed
 * Dictionary of parameters and passes it with a fixed event name to Analytics.CustomEvent.
 * PlayerId comes from the device identifier, and SetPlayerId hands it to Analytics. CompleteLevel
 * and UnlockWorld fill in totals read from Save rather than taking them as arguments. In the
 * editor, SendTestDataToIntegrate fires one call of each event with placeholder values such as -1
 * and "Test", so every event name and parameter set gets recorded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace Assets.Scripts
{
    public class GameAnalytics : MonoBehaviour
    {
        // START: EVENTS

        public enum TutorialStepName
        {
            /// <summary>
            /// Placeholder step, sent only from SendTestDataToIntegrate.
            /// </summary>
            Test,

            /// <summary>
            /// These names are sent as strings through ToString, so renaming a member changes the
            /// value recorded in analytics.
            /// </summary>
            StartScreen,
            FireballShow,
            FireballPractice,
            PyroblastShow,
            PyroblastPractice,
            FrostblastShow,
            FrostblastPractice,
            Practice,
            TutorialComplete
        }

        public enum LeaveReviewType
        {
            /// <summary>
            /// Placeholder value, sent only from SendTestDataToIntegrate.
            /// </summary>
            Test,

            SettingsWindowOpen,
            SettingsWindowYes,
            DialogAppear,
            DialogYes
        }

        // custom ID of player
        public static string PlayerId = SystemInfo.deviceUniqueIdentifier;


        // set playerId in script
        public static void SetPlayerId()
        {
            // Events only carry PlayerId once this has been called. PlayerId is read from
            // SystemInfo.deviceUniqueIdentifier when the class is first initialised.
            Analytics.SetUserId(PlayerId);
        }


        // sends one event of each kind to integrate with the dashboard
        public static void SendTestDataToIntegrate()
        {
            // Outside the editor this method does nothing.
            if (Main.InEditor())
            {
                DebugLogger.Log("Integration with Unity Analytics Dashboard started!");

                Analytics.SetUserGender(Gender.Unknown);

                // on each player
                FinishTutorialStep(TutorialStepName.Test);

                // on player related to level
                // on map (First completed level is 1)
                CompleteLevel(-1, false, -1);
                // UnlockWorld takes its world number from Save.UnlockedLevels, not from an
                // argument, so this test call reports whatever world the current save implies.
                UnlockWorld(false);

                // in victory window
                Sharing("Test", false);
                
                // in settings window
                ButtonMoreGames();
                LeaveReview(LeaveReviewType.Test, "Test");

                // when player solve to buy something
                WatchAd(-1);
                // IAP types are sent as the enum member's name.
                BuyIap(IapPurchaser.IapPurchaseType.gold1.ToString());

                // on player related to spellbooks
                DropSpellbook(-1, false);
                BuyIap(IapPurchaser.IapPurchaseType.spellbook2.ToString());

                // special button
                SecretButtonResetProgress(-1); //debug
                UnlockCastleSkin("Test", -1); //debug
            }
        }


        // EVENTS: Player
        public static void FinishTutorialStep(TutorialStepName stepName)
        {
            string eventName = "FinishTutorialStep";

            Dictionary<string, object> tutorialStepParameters = new Dictionary<string, object>();
            // The step is recorded as its enum name, for example "FireballShow".
            tutorialStepParameters.Add("step_name", stepName.ToString());
            Analytics.CustomEvent(eventName, tutorialStepParameters);
        }


        // EVENTS: Level
        public static void CompleteLevel(int levelNumber, bool firstTime, int stars)
        {
            // Total play time is the stored history plus the unsaved session time, truncated to
            // whole units by the int cast.
            int timePlayed = Save.HistoryTimePlayed + (int)Save.TimePlayedFromLastSave;

            string eventName = "CompleteLevel";

            Dictionary<string, object> levelCompleteParameters = new Dictionary<string, object>();
            levelCompleteParameters.Add("level_number", levelNumber);
            levelCompleteParameters.Add("first_time", firstTime);
            levelCompleteParameters.Add("stars", stars);
            levelCompleteParameters.Add("history_gold", Save.HistoryGold);
            levelCompleteParameters.Add("time_played", timePlayed);
            Analytics.CustomEvent(eventName, levelCompleteParameters);
        }

        public static void UnlockWorld(bool forGold)
        {
            // Levels are numbered from 0 and UnlockedLevels is one past the last unlocked level,
            // so UnlockedLevels 13 sends level index 12 to the world lookup.
            int worldNumber = LevelMap.WorldNumberByLevelNumber(Save.UnlockedLevels -
                                                                  1); //unlocked levels = last level +1 && from 0
            int timePlayed = Save.HistoryTimePlayed + (int)Save.TimePlayedFromLastSave;

            string eventName = "UnlockWorld";

            Dictionary<string, object> worldUnlockedParameters = new Dictionary<string, object>();
            worldUnlockedParameters.Add("world_number", worldNumber);
            worldUnlockedParameters.Add("for_gold", forGold);
            worldUnlockedParameters.Add("history_gold", Save.HistoryGold);
            worldUnlockedParameters.Add("time_played", timePlayed);
            Analytics.CustomEvent(eventName, worldUnlockedParameters);
        }


        // EVENTS: Reward
        public static void Sharing(string platformName, bool rewarded)
        {
            string eventName = "Sharing";

            Dictionary<string, object> sharingParameters = new Dictionary<string, object>();
            sharingParameters.Add("platform_name", platformName);
            sharingParameters.Add("rewarded", rewarded);
            Analytics.CustomEvent(eventName, sharingParameters);
        }

        public static void ButtonMoreGames()
        {
            string eventName = "ButtonMoreGames";

            // The dictionary is empty, so this event carries no parameters.
            Dictionary<string, object> buttonParameters = new Dictionary<string, object>();
            Analytics.CustomEvent(eventName, buttonParameters);
        }

        public static void LeaveReview(LeaveReviewType stepType, string market)
        {
            string eventName = "LeaveReview";

            Dictionary<string, object> buttonParameters = new Dictionary<string, object>();
            // The enum value itself is added here, whereas FinishTutorialStep adds its ToString
            // result.
            buttonParameters.Add("step_type", stepType);
            buttonParameters.Add("market", market); //android, apple, microsoft
            Analytics.CustomEvent(eventName, buttonParameters);
        }

        // EVENTS: Buttons
        public static void WatchAd(long addGold)
        {
            string eventName = "WatchAd";

            Dictionary<string, object> watchingAdParameters = new Dictionary<string, object>();
            // The gold amount is a long, so it is recorded as a 64-bit number.
            watchingAdParameters.Add("add_gold", addGold);
            Analytics.CustomEvent(eventName, watchingAdParameters);
        }

        // EVENTS: Buy
        public static void BuyIap(string iapType)
        {
            string eventName = "BuyIap";

            Dictionary<string, object> buyIapParameters = new Dictionary<string, object>();
            buyIapParameters.Add("iap_type", iapType);
            Analytics.CustomEvent(eventName, buyIapParameters);
        }

        // EVENTS: Spellbook
        public static void DropSpellbook(int levelNumber, bool firstDrop)
        {
            string eventName = "DropSpellbook";

            Dictionary<string, object> dropSpellbookParameters = new Dictionary<string, object>();
            // The level number and whether this was the first drop are sent together.
            dropSpellbookParameters.Add("level_number", levelNumber);
            dropSpellbookParameters.Add("spellbook_first_drop", firstDrop);
            Analytics.CustomEvent(eventName, dropSpellbookParameters);
        }

        // EVENTS: Debug
        public static void SecretButtonResetProgress(int stepNumber)
        {
            string eventName = "SecretButtonResetProgress";

            Dictionary<string, object> resetProgressParameters = new Dictionary<string, object>();
            // Records how far the reset sequence got, given as a step number.
            resetProgressParameters.Add("step_number", stepNumber);
            Analytics.CustomEvent(eventName, resetProgressParameters);
        }


        // EVENTS: Castle skins
        public static void UnlockCastleSkin(string castleSkin, int levelsUnlocked)
        {
            string eventName = "UnlockCastleSkin";

            Dictionary<string, object> castleSkinParameters = new Dictionary<string, object>();
            // Sends the skin name together with the count of unlocked levels.
            castleSkinParameters.Add("castle_skin", castleSkin);
            castleSkinParameters.Add("levels_unlocked", levelsUnlocked);
            Analytics.CustomEvent(eventName, castleSkinParameters);
        }

        // FINISH
    }
}
