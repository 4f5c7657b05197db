/*
 * Gathers development switches and cheat commands. The const flags are fixed when the code is
 * compiled, while the static fields (balancing values, screenshot and safe-area state) can change
 * at run time. Each cheat changes Save or Main state, usually writes the save to disk, then
 * refreshes the upgrade window and upgrade tree only if they are open. DebugCheatShowHelp lists
 * the key letters for these commands.
 */
using System;

namespace Assets.Scripts {
    public class DebugGame {
        public const bool BalancingMode = false;
        public static float BalancingModeDamage = 1f;
        public static float BalancingModeHealth = 6f;
        public static float BalancingModeGold = 1000f;
        public const bool StartOnLevel = false;
        public const bool ImmortalFort = false;
        public const bool OneShotFort = false;
        public const bool ShortLevel = false;
        public const bool HardmodeOn = false;
        public const Monster.TypeOfMonster DebugSpawningMonster = Monster.TypeOfMonster.Ghost_banshee;
        public const float DebugSpawnMonsterMinTime = 1f;
        public const float DebugSpawnMonsterMaxTime = 2f;
        public const bool SpawnDebugMonsters = false;
        public const bool SpawnDebugGroups = false;
        public const bool ZeroSpellCooldowns = false;
        public const Monster.TypeOfMonster DebugSpawningBoss = Monster.TypeOfMonster.Boss_skeleton_twin_mage;
        public const bool SpawnDebugBossAfterEveryLevel = false;
        public const bool AlwaysDropSpellbook = false;
        /// <summary>
        /// Amount added to every upgrade type by DebugCheatFullUpgrades, and not a hard maximum.
        /// </summary>
        public const int UpAllUpgradesByCommand = 25;
        public const int NumberOfUnlockedLevelsByCommand = 1;
        public const int NumberOfUnlockedLevelsByCommandLarge = 180;
        public static bool ContinuousScreenshoting = false;
        public const int ContinuousScreenshotingSkipFrames = 5;
        public const bool AdsAlwaysEnabled = false;
        public const bool AdsAlwaysDiabled = false;
        public const bool AdsAlwaysNoFill = false;
        public const bool AdsShowStatusInConsole = false;
        public const bool InternetAlwaysExists = false;
        public const bool InternetAlwaysNotExists = false;
        public static bool UseCustomScreenSafeArea = false;
        public const bool UseDebugCastleSkin = false;
        public const Castle.CastleSkins DebugCastleSkin = Castle.CastleSkins.Swamp;
        public const bool CheapUpgrades = false;
        public const bool LowerFps = false;
        public const bool OnlyMobile = false;
        public const bool ResetSave = false;
        public const bool MuteSounds = false;
        public const bool TurnOnSpellbookOfferOverride = false;
        public const long SpellbookOfferTestDate = 25000;
        public const bool ShowDebugCheatButtons = false;
        public const bool SendTestAnalyticsDataForIntegration = false;
        public const bool UseConsoleOnStart = false;
        public const bool ShowActiveButtonsNames = false;
        public const bool ShowDamage = false;
        public const bool HideWaveNumber = false;
        public const bool HideObjectivesTexts = false;
        /// <summary>
        /// The default simulated safe area keeps 114 pixels clear at both the top and bottom,
        /// reading Screen size when the class is first used.
        /// </summary>
        public static UnityEngine.Rect CustomScreenSafeArea = new UnityEngine.Rect(0f, 114f, UnityEngine.Screen.width, (UnityEngine.Screen.height - 228));
        /// <summary>
        /// Frame counter for continuous screenshots, which skip ContinuousScreenshotingSkipFrames
        /// frames between captures.
        /// </summary>
        public static long ContinuousScreenshotingFrameNumber = 0;

        /// <summary>
        /// Adds a fixed 2,000,000 gold and saves at once, so the cheat survives a restart.
        /// </summary>
        public static void DebugCheatAddGold() {
            int delta = 2000000;
            Main.ChangeGold(delta, false, true);
            Save.WriteOnDisk();
            // The null checks keep the refresh from touching an upgrade window or tree that is not
            // open.
            if ((Main.GuiUpgradeWindow != null)) {
                Main.RefreshUpgradeWindow(Main.CurrentUpgrade);
            }
            if ((Main.GuiUpgrades != null)) {
                Main.RefreshUpgradesTree();
            }
            DebugLogger.Log(("Add +" 
                          + (delta + (" gold! Current gold: " + Save.Gold))));
        }
        
        public static void DebugCheatDecreaseGold() {
            // Integer halving rounds the removed amount down: 7 gold loses 3 and keeps 4, and 1
            // gold loses nothing.
            long delta = (Save.Gold / 2);
            Main.ChangeGold(-delta, false, true);
            Save.WriteOnDisk();
            if ((Main.GuiUpgradeWindow != null)) {
                Main.RefreshUpgradeWindow(Main.CurrentUpgrade);
            }
            if ((Main.GuiUpgrades != null)) {
                Main.RefreshUpgradesTree();
            }
            DebugLogger.Log(("Decrease -" 
                          + (delta + (" gold! Current gold: " + Save.Gold))));
        }
        
        public static void DebugCheatFullUpgrades() {
            // Passes the same amount for every upgrade type via AddUpgradeProgress, which applies
            // any limit itself.
            for (int i = 0; (i < Main.CountEnum<Upgrades.UpgradeType>()); i++) {
                Upgrades.AddUpgradeProgress(((Upgrades.UpgradeType)(i)), Assets.Scripts.DebugGame.UpAllUpgradesByCommand);
            }
            Save.WriteOnDisk();
            if ((Main.GuiUpgradeWindow != null)) {
                Main.RefreshUpgradeWindow(Main.CurrentUpgrade);
            }
            if ((Main.GuiUpgrades != null)) {
                Main.RefreshUpgradesTree();
            }
            DebugLogger.Log("All upgrades maxed");
        }
        
        public static void DebugCheatResetUpgrades() {
            for (int i = 0; (i < Main.CountEnum<Upgrades.UpgradeType>()); i++) {
                // Writes the progress array directly, setting each upgrade type's entry to 0.
                Save.UpgradeProgress[i] = 0;
            }
            Save.WriteOnDisk();
            if ((Main.GuiUpgradeWindow != null)) {
                Main.RefreshUpgradeWindow(Main.CurrentUpgrade);
            }
            if ((Main.GuiUpgrades != null)) {
                Main.RefreshUpgradesTree();
            }
            DebugLogger.Log("All upgrades reseted");
        }
        
        /// <summary>
        /// Works only when the last unlocked entry is a level; otherwise it removes the blocking
        /// wall instead. It marks every skipped level with progress 4 and appends a 0 entry for the
        /// new last level.
        /// </summary>
        public static void DebugCheatUnlockLevels() {
            int tmpLastLevel = Save.UnlockedLevels;
            if (LevelMap.IsLevel((Save.UnlockedLevels - 1))) {
                Save.UnlockedLevels = (Save.UnlockedLevels 
                            + Assets.Scripts.DebugGame.NumberOfUnlockedLevelsByCommand);
                Save.LevelProgress[(tmpLastLevel - 1)] = 4;
                // Example: UnlockedLevels 5 with 1 added gives 6, entry 4 becomes 4, no extra
                // entries are added, then a 0 is appended, so LevelProgress grows from 5 to 6
                // entries.
                for (int i = (tmpLastLevel - 1); (i < (Save.UnlockedLevels - 2)); i++) {
                    Save.LevelProgress.Add(4);
                }
                Save.LevelProgress.Add(0);
                Save.LastLevel = (Save.UnlockedLevels - 1);
                Save.WriteOnDisk();
                LevelMap.RefreshScrollingMinMaxPositions();
                LevelMap.SetScrollingToLastLevel();
                // Stars are recomputed from the new progress so the menu counters and star-priced
                // unlocks match it.
                Main.ProgressStars = Main.CalculateProgressStars();
                Main.RefreshMainMenuResources();
                DebugLogger.Log(("New " + (Assets.Scripts.DebugGame.NumberOfUnlockedLevelsByCommand + " levels unlocked")));
            }
            else {
                Main.DestroyWall(false);
                DebugLogger.Log("Wall unlocked");
            }
        }
        
        /// <summary>
        /// Same steps as DebugCheatUnlockLevels with 180 levels: from 5 unlocked it sets 185, adds
        /// 179 entries of 4 and then a 0, giving 185 entries.
        /// </summary>
        public static void DebugCheatUnlockLevelsLarge() {
            int tmpLastLevel = Save.UnlockedLevels;
            if (LevelMap.IsLevel((Save.UnlockedLevels - 1))) {
                Save.UnlockedLevels = (Save.UnlockedLevels 
                            + Assets.Scripts.DebugGame.NumberOfUnlockedLevelsByCommandLarge);
                Save.LevelProgress[(tmpLastLevel - 1)] = 4;
                for (int i = (tmpLastLevel - 1); (i < (Save.UnlockedLevels - 2)); i++) {
                    Save.LevelProgress.Add(4);
                }
                Save.LevelProgress.Add(0);
                Save.LastLevel = (Save.UnlockedLevels - 1);
                Save.WriteOnDisk();
                LevelMap.RefreshScrollingMinMaxPositions();
                LevelMap.SetScrollingToLastLevel();
                Main.ProgressStars = Main.CalculateProgressStars();
                Main.RefreshMainMenuResources();
                DebugLogger.Log(("New " + (Assets.Scripts.DebugGame.NumberOfUnlockedLevelsByCommandLarge + " levels unlocked")));
            }
            else {
                Main.DestroyWall(false);
                DebugLogger.Log("Wall unlocked");
            }
        }
        
        public static void DebugCheatShowConsole() {
            if ((DebugLogger.UseConsole == false)) {
                DebugLogger.CreateConsole();
            }
            else {
                DebugLogger.RemoveConsole();
            }
        }
        
        /// <summary>
        /// Flips the flag but rebuilds the rect on every call. Both margins are 10% of screen
        /// width; a 1080×2340 screen gives y 108 and height 2124.
        /// </summary>
        public static void ToggleIphoneXScreen() {
            Assets.Scripts.DebugGame.UseCustomScreenSafeArea = (Assets.Scripts.DebugGame.UseCustomScreenSafeArea == false);
            float topMargin = 0.1f;
            float bottomMargin = 0.1f;
            Assets.Scripts.DebugGame.CustomScreenSafeArea = new UnityEngine.Rect(0f, (UnityEngine.Screen.width 
                            * bottomMargin), UnityEngine.Screen.width, (UnityEngine.Screen.height 
                            - (UnityEngine.Screen.width 
                            * (bottomMargin + topMargin))));
        }
        
        public static void DebugCheatShowAd() {
            // Sets the reward before showing the ad so that it applies to this view.
            Ads.RewardForAd = 100;
            Ads.ShowVideoAd();    
        }
        
        public static void DebugCheatResetProgress() {
            Main.ResetProgress();
        }
        
        public static void DebugShowSpellbookSpecialOffer() {
            Save.SpellbookOfferState = Save.IapSpecialOffersStates.Offered;
            // Adds SpellbookOfferTestDate to the value from GetCurrentUnixTimeMilliseconds to set
            // a short expiry for testing.
            Save.SpellbookOfferEndDate = (Main.GetCurrentUnixTimeMilliseconds() 
                        + Assets.Scripts.DebugGame.SpellbookOfferTestDate);
            // Tells the bank UI to redraw so the offer appears.
            Bank.RefreshIsNeeded = true;
        }
        
        /// <summary>
        /// After asking for permission, schedules six notifications 10 to 35 seconds ahead, five
        /// seconds apart. It does nothing on platforms without notifications.
        /// </summary>
        public static void DebugTestLocalNotifications() {
            if (Notifications.NotificationsAvailableOnPlatform()) {
                Notifications.AskNotificationPermission();
                string title = Localization.GetLocalizedText("#game_name");
                Notifications.CreateLocalNotification(title, Localization.GetLocalizedText("#local_notification_retention_days_v1"), DateTime.Now.AddSeconds(10));                
                Notifications.CreateLocalNotification(title, Localization.GetLocalizedText("#local_notification_retention_days_v2"), DateTime.Now.AddSeconds(15));
                Notifications.CreateLocalNotification(title, Localization.GetLocalizedText("#local_notification_retention_days_v3"), DateTime.Now.AddSeconds(20));
                Notifications.CreateLocalNotification(title, Localization.GetLocalizedText("#local_notification_retention_weeks"), DateTime.Now.AddSeconds(25));
                Notifications.CreateLocalNotification(title, Localization.GetLocalizedText("#local_notification_retention_months"), DateTime.Now.AddSeconds(30));
                Notifications.CreateLocalNotification(title, Localization.GetLocalizedText("#notification_spellbook_offer_expires_soon"), DateTime.Now.AddSeconds(35));
            }
        }
        
        public static void DebugCheatShowHelp() {
            // The counts are inserted into the text, so it reads "unlock 1 World levels" and "a
            // Lot of levels (180)" with the current constants.
            TextEffect.AddTextEffect(new UnityEngine.Vector3(), 
                    TextEffect.TypeOfEffect.DebugHelp, "HELP:\n\nH — show Help\nG — add Gold\nD — Decrease gold\nF — Full upgrades\nU — reset Upgrades\nW — unlock " 
                        + (Assets.Scripts.DebugGame.NumberOfUnlockedLevelsByCommand + (" World levels\nL — unlock a Lot of levels (" 
                        + (Assets.Scripts.DebugGame.NumberOfUnlockedLevelsByCommandLarge + ")\nR — Reset progress\nC — show Console\nA — show Ad\nX — iPhone X screen\nP — Print screen\nV — Video (screenshoting)"))), 
                    new UnityEngine.Vector2(), -295f, -295f, 1f);
        }
    }
}
