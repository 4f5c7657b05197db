/*
 * Keeps all player progress and settings in static fields and moves them to and from Unity
 * PlayerPrefs. ReadFromDisk fills the fields from stored keys, or uses SetDefaultProgress when no
 * game was stored or the stored version is below 3. WriteOnDisk stores every field under the key
 * constants below, together with the current version, and then flushes. Long values go through
 * strings, and arrays use one key per element, with an index or an enum member name as the suffix.
 * The FirstGame flag links both paths: defaults set it, and a write made after defaults first
 * reloads stored data if the stored key already says not first game.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Assets.Scripts
{
    public class Save
    {
        // After changing save filelds increment SaveVersionCurrent
        // and if "ReadFromDisk()" doesn't crash afer these changes -
        // increment version case in "ReadFromDisk()".
        // ALWAYS INCREMENT save version when change save fileds.

        // Save was formolized in older version, and in that version
        // there was last working save, some logics added to converse
        // old save systems to current.

        // Current version save: 4
        private const int SaveVersionCurrent = 4;

        // After change save filelds need check current version save
        // of something work in points with save.

        public static long HistoryGold = 0; // History of gained gold.
        /// <summary>
        /// Holds FirstGameConst after SetDefaultProgress and NotFirstGameConst after any
        /// WriteOnDisk; in storage, a missing first_game key or the value FirstGameConst makes
        /// ReadFromDisk load defaults.
        /// </summary>
        public static int FirstGame = 0; // Is it first day game in phone.
        public const int NotFirstGameConst = 0;
        public const int FirstGameConst = 1;

        // Memorize time playing before save game.
        public static float TimePlayedFromLastSave = 0f;

        // Cumulative time the player played, in seconds
        public static int HistoryTimePlayed = 0;

        /// <summary>
        /// Like HistoryGold, this is kept as a long and stored as its decimal string, since
        /// PlayerPrefs offers only int, float and string values.
        /// </summary>
        public static long Gold = 0; // Current count of gold (can be spent).

        /// <summary>
        /// Also the number of LevelProgress entries read and written; SetDefaultProgress,
        /// ReadFromDisk and OpenNewLevel keep LevelProgress.Count equal to it.
        /// </summary>
        public static int UnlockedLevels = 0; // Is the level unlocked in current save.
        public static int LastLevel = 0; // Last level played in current save.
        /// <summary>
        /// Stays null until ReadFromDisk or SetDefaultProgress builds it, so OpenNewLevel and
        /// WriteOnDisk need one of them to have run first.
        /// </summary>
        public static List<int> LevelProgress = null; // Completed levels in current save.

        /// <summary>
        /// Indexed by the int value of each UpgradeType, with its length taken from Main.CountEnum;
        /// each element is stored under a key ending in that member's name.
        /// </summary>
        public static int[] UpgradeProgress = new int[Main.CountEnum<Upgrades.UpgradeType>()]; // How many levels of castle upgrades are bought (0 if not).

        public static int[] CastleSkinsUnlocks = new int[Main.CountEnum<Castle.CastleSkins>()]; // Castle skins available to use
        /// <summary>
        /// Defaults, and saves without a stored key, set only index 1 to 1 and every other index to
        /// 0.
        /// </summary>
        public static int[] CastleSkinsRandomBans = new int[Main.CountEnum<Castle.CastleSkins>()]; // Castle skins available to random select
        public static int CastleSkin = 0; // Current used castle skin

        public static float SoundVolume = 1f; // Current in-game sound volume multiplier (0..1).
        public static float MusicVolume = 1f; // Current in-game music volume multiplier (0..1).
        public static int Locale = 0; // Current locale from Localization.Locale enum
        public static int LocalNotifications = 1; // Is local notification enabled

        public static int SharedFacebook = 0;
        public static int SharedTwitter = 0;
        
        public static Reviews.GameRatedState GameRatedState = Reviews.GameRatedState.NotRated;
        
        public static string PurchasedIapsList = string.Empty; // List of purchased IAPs separated with comma.
        /// <summary>
        /// Compared with Main.GetCurrentUnixTimeMilliseconds in SpecialOfferTimer, so it holds a
        /// Unix time in milliseconds; it is stored as a string, like Gold.
        /// </summary>
        public static long SpellbookOfferEndDate = 0; // Date of spellbook offer end.
        public static IapSpecialOffersStates SpellbookOfferState = IapSpecialOffersStates.NotOffered; // Is the spellbook offer is offered/purchased/... Needed for timer!
        /// <summary>
        /// One string per IapPurchaseType index, stored under a key ending in the member name;
        /// defaults set each one to empty.
        /// </summary>
        public static string[] CacheIapPrices = new string[Main.CountEnum<IapPurchaser.IapPurchaseType>()]; // Cached localized price for an IAP item to display

        public const string PlayerPrefsFirstGame = "first_game";
        public const string PlayerPrefsSaveVersion = "save_version";
        public const string PlayerPrefsHistoryGold = "history_gold";
        public const string PlayerPrefsHistoryTimePlayed = "history_time_played";
        public const string PlayerPrefsGold = "gold";
        public const string PlayerPrefsUnlockedLevels = "unlocked_levels";
        public const string PlayerPrefsLastLevel = "last_level";
        /// <summary>
        /// The level index is appended to this key, so level 2 uses level_progress__0_2.
        /// </summary>
        public const string PlayerPrefsLevelProgress = "level_progress__0_";
        /// <summary>
        /// Prefixes for per-element keys, to which the enum member name for the index is appended;
        /// renaming a member changes its key, so a read then gets the missing-key result.
        /// </summary>
        public const string PlayerPrefsUpgradeProgress = "upgrade_progress__";
        public const string PlayerPrefsCastleSkinsUnlocks = "castle_skins_unlocks__";
        public const string PlayerPrefsCastleSkinsRandomBans = "castle_skins_random_bans__";
        public const string PlayerPrefsSoundVolume = "sound_volume";
        public const string PlayerPrefsMusicVolume = "music_volume";
        public const string PlayerPrefsLocale = "locale";
        public const string PlayerPrefsLocalNotifications = "local_notifications";
        public const string PlayerPrefsSharedFacebook = "shared_facebook";
        public const string PlayerPrefsSharedTwitter = "shared_twitter";
        public const string PlayerPrefsGameRatedState = "game_rated_state";
        public const string PlayerPrefsPurchasedIapsList = "purchased_iaps_list";
        public const string PlayerPrefsSpellbookOfferState = "spellbook_offer_state";
        public const string PlayerPrefsSpellbookOfferEndDate = "spellbook_offer_end_date";
        public const string PlayerPrefsCastleSkin = "castle_skin";
        public const string PlayerPrefsCacheIapPrices = "cache_iap_prices__";

        /// <summary>
        /// Stored as its int value; GetInt returns 0 for a missing key, which reads back as
        /// NotOffered.
        /// </summary>
        public enum IapSpecialOffersStates
        {
            NotOffered = 0,
            Offered = 1,
            Purchased = 2
        }

        /// <summary>
        /// Copies every field into PlayerPrefs and flushes with PlayerPrefs.Save at the end;
        /// passing false skips Notifications.SetAllNotifications, which otherwise runs just before
        /// the flush.
        /// </summary>
        public static void WriteOnDisk(bool setLocalNotifications = true)
        {
            // If the player turned on internet (or the game in a beginning
            // get internet, while progress load from defaults) check save
            // in cloud is it newer that local (save only need in iOS).
            if (FirstGame == FirstGameConst && PlayerPrefs.HasKey(PlayerPrefsFirstGame) &&
                PlayerPrefs.GetInt(PlayerPrefsFirstGame) == NotFirstGameConst)
            {
                // The fields in memory are marked first game while the stored key says otherwise,
                // so stored progress is read back before the writes below, which would otherwise
                // overwrite it with defaults.
                DebugLogger.Log("Found old save from Cloud. Loading save...");
                // Then load save.
                FirstGame = NotFirstGameConst;
                // ReadFromDisk now sees the stored key as not first game and loads the saved
                // fields; a stored version below 3 still gives defaults.
                ReadFromDisk();
            }

            // From here on the stored data counts as a real save, so a later ReadFromDisk will not
            // load defaults; the version key is written alongside it.
            FirstGame = NotFirstGameConst;
            PlayerPrefs.SetInt(PlayerPrefsFirstGame, NotFirstGameConst);
            PlayerPrefs.SetInt(PlayerPrefsSaveVersion, SaveVersionCurrent);

            // Long values are stored as strings and parsed back with Convert.ToInt64 on read.
            PlayerPrefs.SetString(PlayerPrefsHistoryGold, HistoryGold.ToString());
            // Only whole seconds move into the total and the fraction carries over: 12.7 pending
            // seconds adds 12 and leaves 0.7 for the next save.
            HistoryTimePlayed += Mathf.FloorToInt(TimePlayedFromLastSave);
            TimePlayedFromLastSave -= Mathf.FloorToInt(TimePlayedFromLastSave);
            PlayerPrefs.SetInt(PlayerPrefsHistoryTimePlayed, HistoryTimePlayed);
            PlayerPrefs.SetString(PlayerPrefsGold, Gold.ToString());
            PlayerPrefs.SetInt(PlayerPrefsLastLevel, LastLevel);
            PlayerPrefs.SetInt(PlayerPrefsUnlockedLevels, UnlockedLevels);
            // LevelProgress must hold at least UnlockedLevels entries; only that many are written.
            for (int i = 0; i < UnlockedLevels; i++)
            {
                PlayerPrefs.SetInt(PlayerPrefsLevelProgress + i, LevelProgress[i]);
            }

            // Each key is the upgrade_progress__ prefix plus the enum member name for the index.
            for (int i = 0; i < UpgradeProgress.Length; i++)
            {
                PlayerPrefs.SetInt(PlayerPrefsUpgradeProgress + ((Upgrades.UpgradeType) i).ToString(),
                    UpgradeProgress[i]);
            }

            for (int i = 0; i < CastleSkinsUnlocks.Length; i++)
            {
                PlayerPrefs.SetInt(PlayerPrefsCastleSkinsUnlocks + ((Castle.CastleSkins) i).ToString(),
                    CastleSkinsUnlocks[i]);
            }

            for (int i = 0; i < CastleSkinsRandomBans.Length; i++)
            {
                PlayerPrefs.SetInt(PlayerPrefsCastleSkinsRandomBans + ((Castle.CastleSkins) i).ToString(),
                    CastleSkinsRandomBans[i]);
            }

            PlayerPrefs.SetInt(PlayerPrefsCastleSkin, CastleSkin);

            PlayerPrefs.SetFloat(PlayerPrefsSoundVolume, SoundVolume);
            PlayerPrefs.SetFloat(PlayerPrefsMusicVolume, MusicVolume);

            PlayerPrefs.SetInt(PlayerPrefsLocale, Locale);

            PlayerPrefs.SetInt(PlayerPrefsLocalNotifications, LocalNotifications);

            PlayerPrefs.SetInt(PlayerPrefsSharedFacebook, SharedFacebook);

            PlayerPrefs.SetInt(PlayerPrefsSharedTwitter, SharedTwitter);

            PlayerPrefs.SetInt(PlayerPrefsGameRatedState, (int)GameRatedState);

            PlayerPrefs.SetString(PlayerPrefsPurchasedIapsList, PurchasedIapsList);
            PlayerPrefs.SetInt(PlayerPrefsSpellbookOfferState, (int) SpellbookOfferState);
            PlayerPrefs.SetString(PlayerPrefsSpellbookOfferEndDate, SpellbookOfferEndDate.ToString());

            for (int i = 0; i < CacheIapPrices.Length; i++)
            {
                PlayerPrefs.SetString(PlayerPrefsCacheIapPrices + ((IapPurchaser.IapPurchaseType)i).ToString(),
                    CacheIapPrices[i]);
            }

            if (setLocalNotifications)
            {
                Notifications.SetAllNotifications();
            }

            // The Set calls above change PlayerPrefs in memory; Save writes the modified keys to
            // disk.
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Fills every field from PlayerPrefs: defaults plus notifications when no save exists,
        /// stored values for version 3 and up, and defaults without notifications for older
        /// versions. It only reads keys, so the stored version stays unchanged until WriteOnDisk
        /// runs.
        /// </summary>
        public static void ReadFromDisk()
        {
            // A missing first_game key means nothing was ever saved.
            if (!PlayerPrefs.HasKey(PlayerPrefsFirstGame) || PlayerPrefs.GetInt(PlayerPrefsFirstGame) == FirstGameConst)
            {
                SetDefaultProgress();
                Notifications.SetAllNotifications();
            }
            else
            {
                // A missing version key reads as 0, which falls into the defaults branch below.
                int saveVersion = PlayerPrefs.GetInt(PlayerPrefsSaveVersion);

                // Version 3 and every newer version share this reading path; only the migration
                // below depends on which one it is.
                if (saveVersion >= 3)
                {
                    // A missing key gives 0; Convert.ToInt64 throws FormatException if the stored
                    // text is not an integer.
                    HistoryGold = PlayerPrefs.HasKey(PlayerPrefsHistoryGold)
                        ? Convert.ToInt64(PlayerPrefs.GetString(PlayerPrefsHistoryGold))
                        : 0;
                    // Fractional time not yet saved is dropped on load.
                    TimePlayedFromLastSave = 0;
                    // GetInt returns 0 for a missing key, which is the fallback for every plain
                    // GetInt read in this branch.
                    HistoryTimePlayed = PlayerPrefs.GetInt(PlayerPrefsHistoryTimePlayed);
                    Gold = PlayerPrefs.HasKey(PlayerPrefsGold) ? Convert.ToInt64(PlayerPrefs.GetString(PlayerPrefsGold)) : 0;
                    LastLevel = PlayerPrefs.GetInt(PlayerPrefsLastLevel);
                    UnlockedLevels = PlayerPrefs.GetInt(PlayerPrefsUnlockedLevels);
                    // Rebuilt from scratch so its count matches UnlockedLevels again.
                    LevelProgress = new List<int>();
                    for (int i = 0; i < UnlockedLevels; i++)
                    {
                        LevelProgress.Add(PlayerPrefs.GetInt(PlayerPrefsLevelProgress + i));
                    }

                    for (int i = 0; i < UpgradeProgress.Length; i++)
                    {
                        UpgradeProgress[i] = PlayerPrefs.GetInt(PlayerPrefsUpgradeProgress + ((Upgrades.UpgradeType) i).ToString());
                    }

                    for (int i = 0; i < CastleSkinsUnlocks.Length; i++)
                    {
                        // A missing key unlocks indexes 0 and 1 and no others, matching
                        // SetDefaultProgress.
                        CastleSkinsUnlocks[i] = PlayerPrefs.HasKey(PlayerPrefsCastleSkinsUnlocks + ((Castle.CastleSkins)i).ToString()) ? 
                            PlayerPrefs.GetInt(PlayerPrefsCastleSkinsUnlocks + ((Castle.CastleSkins)i).ToString()) :
                                i <= 1 ? 1 : 0;
                        // First two castle skins unlocked always
                    }

                    for (int i = 0; i < CastleSkinsRandomBans.Length; i++)
                    {
                        // A missing key sets only index 1, matching SetDefaultProgress.
                        CastleSkinsRandomBans[i] = PlayerPrefs.HasKey(PlayerPrefsCastleSkinsRandomBans + ((Castle.CastleSkins)i).ToString()) ? 
                            PlayerPrefs.GetInt(PlayerPrefsCastleSkinsRandomBans + ((Castle.CastleSkins)i).ToString()) :
                                i == 1 ? 1 : 0;
                        // Second castle skin banned in random select for old saves
                    }

                    CastleSkin = PlayerPrefs.GetInt(PlayerPrefsCastleSkin);

                    // A missing volume key reads as 0, not the 1 that defaults use.
                    SoundVolume = PlayerPrefs.GetFloat(PlayerPrefsSoundVolume);
                    MusicVolume = PlayerPrefs.GetFloat(PlayerPrefsMusicVolume);

                    Locale = PlayerPrefs.GetInt(PlayerPrefsLocale);

                    // Unlike the plain GetInt reads, a missing key here falls back to 1, the value
                    // SetDefaultProgress uses.
                    LocalNotifications = PlayerPrefs.HasKey(PlayerPrefsLocalNotifications) ?
                        PlayerPrefs.GetInt(PlayerPrefsLocalNotifications) : 1;

                    SharedFacebook = PlayerPrefs.GetInt(PlayerPrefsSharedFacebook);

                    SharedTwitter = PlayerPrefs.GetInt(PlayerPrefsSharedTwitter);

                    GameRatedState = (Reviews.GameRatedState)PlayerPrefs.GetInt(PlayerPrefsGameRatedState);

                    PurchasedIapsList = PlayerPrefs.GetString(PlayerPrefsPurchasedIapsList);
                    SpellbookOfferState = (IapSpecialOffersStates) PlayerPrefs.GetInt(PlayerPrefsSpellbookOfferState);
                    // Stored as a string like Gold; a missing key means 0.
                    SpellbookOfferEndDate = PlayerPrefs.HasKey(PlayerPrefsSpellbookOfferEndDate)
                        ? Convert.ToInt64(PlayerPrefs.GetString(PlayerPrefsSpellbookOfferEndDate))
                        : 0;

                    for (int i = 0; i < CacheIapPrices.Length; i++)
                    {
                        CacheIapPrices[i] = PlayerPrefs.GetString(PlayerPrefsCacheIapPrices +
                                                                  ((IapPurchaser.IapPurchaseType)i).ToString());
                    }

                    // Migration for version 3 saves: each listed purchase id that matches one of
                    // the two cases adds 800000 gold, once per occurrence in the list. Gold was
                    // just reloaded from storage, so repeated reads before a write give the same
                    // total; once WriteOnDisk stores version 4, this branch no longer runs.
                    if (saveVersion == 3)
                    {
                        // An empty list splits into one empty string, which matches no case.
                        string[] purchasedIapsArray = PurchasedIapsList.Split(',');

                        foreach (var purchasedIap in purchasedIapsArray)
                        {
                            switch (purchasedIap)
                            {
                                case "castleskin_inferno10":
                                    DebugLogger.Log("Migration: Free 800000 Gold for old inferno castle skin (price changed from $10 to $2)");
                                    Gold += 800000;
                                    break;
                                case "castleskin_necropolis10":
                                    DebugLogger.Log("Migration: Free 800000 Gold for old necropolis castle skin (price changed from $10 to $2)");
                                    Gold += 800000;
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // Versions below 3 are not read, so stored progress is replaced in memory
                    // only; the stored keys remain until the next WriteOnDisk overwrites them, and
                    // unlike the first-game path, no notifications are set here.
                    DebugLogger.Log("Old version of save (" + saveVersion + "). Version must be " + SaveVersionCurrent + ". Loading default progress.");
                    // Save anyway is lost, load default progress.
                    SetDefaultProgress();
                }
            }
        }

        /// <summary>
        /// Resets every field in memory only; nothing is stored until WriteOnDisk runs. Setting
        /// FirstGame to FirstGameConst lets a later WriteOnDisk reload stored progress if the
        /// stored key turns out to say not first game.
        /// </summary>
        public static void SetDefaultProgress()
        {
            DebugLogger.Log("Set default progress");

            FirstGame = FirstGameConst;

            HistoryGold = 0;
            TimePlayedFromLastSave = 0;
            HistoryTimePlayed = 0;
            Gold = 0;

            LastLevel = 0;
            // A new game starts with one unlocked level, whose progress entry is 0.
            UnlockedLevels = 1;
            LevelProgress = new List<int>();
            for (int i = 0; i < UnlockedLevels; i++)
            {
                LevelProgress.Add(0);
            }

            for (int i = 0; i < UpgradeProgress.Length; i++)
            {
                UpgradeProgress[i] = 0;
            }

            for (int i = 0; i < CastleSkinsUnlocks.Length; i++)
            {
                CastleSkinsUnlocks[i] = i <= 1 ? 1 : 0; // First two castle skins unlocked always
            }

            for (int i = 0; i < CastleSkinsRandomBans.Length; i++)
            {
                CastleSkinsRandomBans[i] = i == 1 ? 1 : 0; // Second castle skin banned in random select
            }

            CastleSkin = 0;

            SoundVolume = 1f;
            MusicVolume = 1f;

            // Locale follows the current one from Localization rather than a fixed value.
            Locale = (int) Localization.GetCurrentLocale();

            LocalNotifications = 1;

            SharedFacebook = 0;

            SharedTwitter = 0;

            GameRatedState = Reviews.GameRatedState.NotRated;

            PurchasedIapsList = string.Empty;
            SpellbookOfferState = IapSpecialOffersStates.NotOffered;
            SpellbookOfferEndDate = 0;

            for (int i = 0; i < CacheIapPrices.Length; i++)
            {
                CacheIapPrices[i] = string.Empty;
            }
        }

        /// <summary>
        /// Unlocks the next level and adds a progress entry of 0 for it, so LevelProgress.Count
        /// keeps matching UnlockedLevels; LevelProgress must already be built, and the change is
        /// stored only on the next WriteOnDisk.
        /// </summary>
        public static void OpenNewLevel()
        {
            UnlockedLevels++;
            LevelProgress.Add(0);
        }
    }
}
