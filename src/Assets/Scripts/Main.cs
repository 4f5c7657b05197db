/*
 * Runs the game from one MonoBehaviour whose Unity callbacks drive everything else. Nearly all
 * shared state sits in public static fields that other scripts read and write as Main.Something.
 * Awake loads or resets saved progress, and Start builds the pools and the GUI objects that
 * persist. Each frame, OnUpdate handles input first (ControlCommon, which calls StartTap and
 * StopTap), then runs game or menu logic according to GameState. StartNewGame, OpenMainMenu,
 * ShowStartScreen and QuitLevel move between states by instantiating prefabs from Resources and
 * tearing down the old ones through CloseGame and CloseMainMenu. Popups share one pattern: set a
 * flag, call BlockAllButtons and instantiate; the matching Cancel method clears the flag,
 * unblocks, removes the window's entries from GuiButtons and destroys it.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Assets.Scripts
{
    /// <summary>
    /// Its instance members are only the Unity callbacks and ApplicationPause; everything else is
    /// static, so any script reaches shared state without a reference to this component.
    /// </summary>
    public class Main : MonoBehaviour
    {
        #region Public consts

        /// <summary>
        /// GameState holds one of these. OnUpdate chooses the per-frame work by it, and
        /// ControlCommon and StartTap branch on it when routing Escape and taps.
        /// </summary>
        public enum GameStates {Game, MainMenu, StartCinematic, StartScreen};
        public const GameStates StartGameState = GameStates.StartCinematic;
        /// <summary>
        /// SelectMainMenuTab loops over these by integer index and builds child names as "Tab_"
        /// plus the value name. Each value therefore needs matching Tab_X, Tab_X_Pic and
        /// Tab_X_Borders objects under the main menu GUI.
        /// </summary>
        public enum MainMenuTabs {Levels, Upgrades, Bank, Settings};
        public const MainMenuTabs StartMainMenuTab = MainMenuTabs.Levels;
        public const int LevelMapShowAdditionalLockedLevels = 1;
        public const int LevelMapShowAdditionalHiddenLevels = 4;
        public const float LevelMapInterval = 0.37f;
        public const string LevelMapSpriteNameLocked = "level_on_map_locked";
        public const string LevelMapSpriteNameComplete = "level_on_map_complete_";
        #endregion
        
        #region Private consts

        /// <summary>
        /// Seconds during which OnUpdate calls SetPlayerFortPosition every frame after Start,
        /// whether or not the screen size changed; GuiResizing counts down from this value.
        /// </summary>
        private const float GuiResizingTimeOnStart = 2f;
        /// <summary>
        /// Positions derived from it are offset by GameScreen.ShiftY(). For example, with Height
        /// 1000 and ShiftY 0 the fort's center sits at screen y 400.
        /// </summary>
        public const float PlayerFortScreenPart = 0.4f;     // 0 = bottom edge of the screen, 1 = top edge of the screen
        public const float PlayerFortBreakingShift = 0.01f; // shift of player fort when errors occur in game
        /// <summary>
        /// Fraction of GameScreen.Height added above the fort line to form the tappable fort zone;
        /// TapInFortZone and the GuiTouchZone placement both use it. With Height 1000 this is 50
        /// pixels.
        /// </summary>
        public const float PlayerFortWallTouchInterval = 0.05f;
        /// <summary>
        /// Extra margin, as a fraction of GameScreen.Width, that TapInFortZone adds only when
        /// tapStarted is false. A touch already under way may drift this much higher and still
        /// count; with Width 600 that is 18 pixels.
        /// </summary>
        public const float PlayerFortWallTouchIntervalEscape = 0.03f;
        
        /// <summary>
        /// Measured in screen widths down from the top of the game area. SetPlayerFortPosition puts
        /// Dispell_Border at ShiftY + Height - 1.625*Width, so Width 600, Height 1200 and ShiftY 0
        /// give y 225.
        /// </summary>
        private const float DispellPositionY = 1.0f + 0.625f;
        
        /// <summary>
        /// GameOver spawns this many debris effects, each randomly a wall shard or a wall stone.
        /// </summary>
        private const int DestroyFortEffectsCount = 15;
        private const float DestroyFortEffectMinSpeed = 3.0f;
        /// <summary>
        /// Debris speed magnitudes are drawn uniformly between the min and this max, that is
        /// between 3.0 and 6.5.
        /// </summary>
        private const float DestroyFortEffectMaxSpeed = 3.0f + 3.5f;
        /// <summary>
        /// Debris x positions are drawn between -3.5 and 3.5 world units around world x 0, not
        /// around the fort's own position.
        /// </summary>
        private const float DestroyFortEffectSpreadWidth = 7.0f;

        /// <summary>
        /// Awake passes this value to Application.targetFrameRate.
        /// </summary>
        private const int MaxFps = 120;
        /// <summary>
        /// Awake falls back to this when Screen.dpi reports 1 or less; Unity returns 0 when it
        /// cannot determine the DPI.
        /// </summary>
        public const float ScreenDefaultDpi = 160;
        public const float InchToCentimeters = 2.54f;
        #endregion
            
        #region Public fields
        
        /// <summary>
        /// Awake takes this from the AudioSource on the same GameObject. Start and SoundOnOff set
        /// its volume from Save.SoundVolume.
        /// </summary>
        public static AudioSource SoundSource;            // source of sounds for attack, spells and etc.
        #endregion
        
        #region Private fields

        /// <summary>
        /// Length of TapLastPositions. TrackTapPosition shifts the history one slot per frame, so
        /// index 3 holds the position from three frames back.
        /// </summary>
        private const int TapLastPositionCount = 50;
        /// <summary>
        /// Cached result of CalculateProgressStars. Start zeroes it and OpenMainMenu recomputes it.
        /// ShowCastleSkinWindow and TryToDestroyWall compare prices against it, so it is only
        /// current once the menu has been opened.
        /// </summary>
        public static int ProgressStars;
        
        /// <summary>
        /// StopTap does its release work only while this is true, so extra StopTap calls do nothing
        /// beyond resetting scroll flags.
        /// </summary>
        public static bool TapPressed;                    // touch or left mouse button is pressed
        /// <summary>
        /// On mobile, MainTapPosition follows only this finger. A finger becomes the tap only if it
        /// begins while no tap is pressed, and only this finger ending or being cancelled calls
        /// StopTap.
        /// </summary>
        public static int TapFingerId;                    // unique number of finger, which touched the screen
        /// <summary>
        /// PauseGame sets this together with Time.timeScale = 0. LevelCompleteAnimation sets it
        /// without touching timeScale, which stops spawning, regen and casting while scaled-time
        /// animations keep moving.
        /// </summary>
        public static bool GamePaused;                    // game is paused because of Pause button is pressed
        /// <summary>
        /// ControlCommon's Escape handling checks this first, so a dialog closes before any window
        /// beneath it.
        /// </summary>
        public static bool DialogWindowActive;            // is confirmation dialog active now
        /// <summary>
        /// These flags track whether each popup exists: the Show method sets its flag and the
        /// Cancel method clears it. ControlCommon cancels them on Escape in a fixed priority order,
        /// and StartNewGame clears all of them.
        /// </summary>
        public static bool SelectLevelWindowActive;       // popup window with level number is active now
        public static bool SelectUpgradeWindowActive;     // popup window with upgrade description is active now
        public static bool SelectCastleSkinWindowActive;  // popup window with castle skin description is active now
        public static bool BankSpecialOfferDetailsWindowActive;  // popup window with special offer description is active now
        /// <summary>
        /// Set by BlockAllButtons and cleared by UnblockAllButtons and OpenAbout. While it is true,
        /// ControlCommon neither drags nor wheel-scrolls the ScrollingObject, and StopTap skips the
        /// release fling.
        /// </summary>
        public static bool ScrollingLocked;               // scrolling is locked
        /// <summary>
        /// Set once a drag has moved 4% of the screen width from its start. While set, buttons are
        /// not pressed on release, so a scroll does not also click the button under the finger.
        /// StartTap clears it on a new drag and StopTap clears it on every call.
        /// </summary>
        public static bool ButtonsScrollLocked;           // scrolling buttons is locked
        public const int EasterEggResetProgressClicksNeeded = 30;
        /// <summary>
        /// OpenAbout resets this to EasterEggResetProgressClicksNeeded each time the About window
        /// opens.
        /// </summary>
        public static int EasterEggResetProgressClicksLeft = EasterEggResetProgressClicksNeeded;
        
        /// <summary>
        /// StartNewGame sets it from Balance.MaximumWaves for the level's actual number;
        /// WaveNumberName shows it as the total.
        /// </summary>
        public static int CurrentMaximumWaves;            // maximum number of waves in current level (one wave contains two spawning parties)
        /// <summary>
        /// WaveNumberName puts this into "[0]" and CurrentMaximumWaves into "[1]"; wave 3 of 8
        /// fills them with 3 and 8.
        /// </summary>
        public static int CurrentWaveNumber;              // the wave number (one wave contains two spawning parties)
        /// <summary>
        /// ResetProgress sets this when music volume is 0, so the next OpenMainMenu restarts the
        /// menu music even though the state is already MainMenu. OpenMainMenu clears it after
        /// playing.
        /// </summary>
        public static bool MusicReseted;                  // main music was resetted because it was turns off on Settings tab
        /// <summary>
        /// OnUpdate counts this down in unscaled seconds and clamps it at 0. While it is above 0,
        /// the fort and touch zone are repositioned every frame.
        /// </summary>
        public static float GuiResizing;                  // gui was resized from last scene's loading
        /// <summary>
        /// On mobile, StopTap asks this button to check for a press on release, unless a drag has
        /// locked buttons, and then clears it. Start, StartNewGame and CloseGame also set it to
        /// null.
        /// </summary>
        public static GameObject SelectedButton;          // last pressed button

        public static Tutorial.TutorialSteps CurrentTutorialStep;
        public static int CurrentTutorialObjectiveMaxProgress;
        public static int CurrentTutorialObjectiveHideHintProgress;
        public static int CurrentTutorialObjectiveProgress;
        /// <summary>
        /// UseCastleSkin buys real-money castle skins through this object's BuyProductId.
        /// </summary>
        public static IapPurchaser MainIapPurchaser;                // object contains everything about in-app purchasing
        
        /// <summary>
        /// StartNewGame clears this. When it is set, the complete screen shows the spellbook
        /// highlight and picture instead of the upgrades picture, and HighlightUpgradesButton
        /// leaves the upgrades highlight alone.
        /// </summary>
        public static bool SpellbookDroppedOnLevel;     // spellbook was dropped on current level
        
        // Bone shield  
        
        public static Monster CurrentBoneShieldCarrier = null;
        /// <summary>
        /// BoneShieldAnimation adds this times deltaTime to CurrentBoneShieldAngle, so a full turn
        /// takes about 3.14 seconds.
        /// </summary>
        public const float BoneShieldRotatingSpeed = 2f;    // in radians per second
        /// <summary>
        /// Distance of each bone's target slot from the carrier's position.
        /// </summary>
        public const float BoneShieldRadius = 1.2f;
        public const int BoneShieldMaxBoneCount = 14;
        /// <summary>
        /// 1.5*PI points straight down (cos 0, sin -1); CurrentBoneShieldAngle starts here.
        /// </summary>
        public const float BoneShieldStartAngle = 1.5f * Mathf.PI;
        /// <summary>
        /// Cap on how far a bone moves toward its slot per second, so bones glide into place
        /// instead of snapping.
        /// </summary>
        public const float BoneShieldBoneMoveSpeed = 3f;
        /// <summary>
        /// Shared phase of the whole ring; BoneShieldAnimation keeps it within [0, 2*PI).
        /// </summary>
        public static float CurrentBoneShieldAngle = BoneShieldStartAngle;
        /// <summary>
        /// Bones orbiting CurrentBoneShieldCarrier. Each bone's slot angle depends on its index and
        /// the list count, so adding or removing one respaces all of them evenly.
        /// </summary>
        public static List<Monster> CurrentBoneShieldParts = new List<Monster>();

        #region Main game objects

        /// <summary>
        /// Starts as StartCinematic, so the first frames run neither game nor menu logic, and Start
        /// loads the intro cinematic only in this state.
        /// </summary>
        public static GameStates GameState = GameStates.StartCinematic;
        /// <summary>
        /// Instantiated in ShowStartScreen. SetPlayerFortPosition, SetCastleSkin, SetFortSprite,
        /// FortRepair and FortDestroy all dereference it, so they need the start screen to have
        /// been shown first.
        /// </summary>
        public static GameObject PlayerFort;
        public static GameObject Hero;
        
        /// <summary>
        /// Start instantiates the pool and parent objects just before it calls
        /// Effect.CreateEffectsPool and TextEffect.CreateTextEffectsPool.
        /// </summary>
        public static GameObject EffectsPool;
        public static GameObject TextEffectsPool;
        public static GameObject EffectsParent;
        public static GameObject TextEffectsParent;

        /// <summary>
        /// Last tab chosen by SelectMainMenuTab; ResetProgress reopens the menu on it.
        /// </summary>
        public static MainMenuTabs MainMenuTab = MainMenuTabs.Levels;
        /// <summary>
        /// GuiGame, GuiPause and GuiCompleteLevel exist only between StartNewGame and CloseGame.
        /// The menu objects from GuiMainMenu on are destroyed together by CloseMainMenu.
        /// </summary>
        public static GameObject GuiGame;
        public static GameObject GuiPause;
        public static GameObject GuiGameName;
        public static GameObject GuiDialog;   
        public static GameObject GuiMainMenu;
        public static GameObject GuiLevelSelect;
        public static GameObject GuiLevelMap;
        public static GameObject GuiUpgrades;
        public static GameObject GuiUpgradeWindow;
        public static GameObject GuiCastleSkinWindow;
        public static GameObject GuiCastleSkinPreview;
        public static GameObject GuiBank;
        public static GameObject GuiSettings;
        public static GameObject GuiLocalesWindow;
        /// <summary>
        /// Created in Start only on PC builds, where the system cursor is hidden.
        /// </summary>
        public static GameObject GuiCursor;
        public static GameObject GuiCompleteLevel;
        /// <summary>
        /// GuiTouchZone, GuiLevelTitle, GuiNotification and GuiDamageBorders are created once in
        /// Start and reused by showing and hiding, never destroyed.
        /// </summary>
        public static GameObject GuiTouchZone;
        public static GameObject GuiLevelTitle;
        public static GameObject GuiDamageBorders;
        public static GameObject GuiNotification;
        public static GameObject GuiBankHighlight;
        public static GameObject GuiRateGameWindow;
        public static GameObject GuiAbout;
        public static GameObject GuiBankSpecialOfferWindow;
        
        /// <summary>
        /// Created in Start only while GameState is StartCinematic; StartTap stops it on the first
        /// tap once no splash screen is showing.
        /// </summary>
        public static GameObject CinematicOnStart;
        /// <summary>
        /// AddToTrash deactivates objects and reparents them under this.
        /// </summary>
        public static GameObject Trash; // place to store pooled elements

        /// <summary>
        /// MusicOnOff sets the volume of the AudioSources on its children named "0" and "1".
        /// </summary>
        public static GameObject MusicObject; // object with music sources
        
        #endregion
        
        #region GUI scrolling

        /// <summary>
        /// Only one object scrolls at a time. SetNewScrolling swaps it when the tab changes or the
        /// About window opens, and ControlCommon ignores it while it is inactive.
        /// </summary>
        public static GameObject ScrollingObject; // object with GuiScroll component
        /// <summary>
        /// Screen pixels, captured in StartTap when a drag begins inside the scroll's clickable
        /// area.
        /// </summary>
        public static Vector2 ScrollingStartTapPosition; // position of tap or mouse click on the Level Map screen
        /// <summary>
        /// The screen position from three frames back, converted from TapLastPositions[3].
        /// ControlCommon uses it for the 4%-of-width button lock, and StopTap uses it for the
        /// release fling.
        /// </summary>
        public static Vector2 ScrollingLastTapPosition;
        public static Vector2 ScrollingStartPosition; // start position of the level map scrolling
        /// <summary>
        /// True while a drag owns the scroll object. StopTap and BlockAllButtons clear it, and
        /// SelectMainMenuTab ends it through StopTap.
        /// </summary>
        public static bool ScrollingNow;
        #endregion
        
        #region Level forming
        /// <summary>
        /// Index into Save.LevelProgress; level 0 is the tutorial. CalculateProgressStars skips
        /// indices that are nonzero multiples of LevelMap.LevelsInWorldCount.
        /// </summary>
        public static int CurrentLevel; // current game level
        public static Balance.Objective[] CurrentObjectives; // goals for current level
        /// <summary>
        /// Both StartNewGame and ShowLevelSelectWindow overwrite this list. ShowLevelFeatures draws
        /// from it rather than from its own levelNumber argument.
        /// </summary>
        public static List<Balance.LevelFeature> CurrentLevelFeatures = new List<Balance.LevelFeature>();
        #endregion
        #region Common objective fields

        /// <summary>
        /// While true, ControlCommon skips button focus, dragging, the wheel and all tap input, but
        /// Escape and the editor keys still work.
        /// </summary>
        public static bool ControlsLocked;
        
        /// <summary>
        /// When true, CheckForObjectivesCompletedOrFailed fails a pending Dont_receive_damage
        /// objective. ResetObjectiveCounters clears it at each level start.
        /// </summary>
        public static bool ObjectiveDamageReceived; // flag of successfull passage the level withot receiving damage
        #endregion
        #region Used not fire spell fields

        /// <summary>
        /// When true, a pending Use_fire_spells objective fails on its next check.
        /// </summary>
        public static bool ObjectiveUsedNotFireSpell; // flag of successfull passage the level using only fire spells
        #endregion
        #region Perfect aiming fields

        /// <summary>
        /// When true, a pending Perfect_aiming objective fails on its next check.
        /// </summary>
        public static bool ObjectiveSpellMissed; // flag of successfull passage the level without missing
        #endregion
        #region Combo kill fields

        /// <summary>
        /// CheckForComboPerformed latches this once CurrentCombo reaches
        /// Balance.ObjectiveComboCount. ResetCombo does not clear it; only the next level start
        /// does.
        /// </summary>
        public static bool ObjectiveComboPerformed;
        #endregion
        #region Ice crusher fields

        /// <summary>
        /// Each kill counter below completes its objective once it reaches
        /// Balance.ObjectiveDifficultyScaledNumber for the current level's actual number.
        /// ResetObjectiveCounters zeroes all of them.
        /// </summary>
        public static int ObjectiveFrozenMonstersKilled;
        #endregion
        #region Kill with fireball fields

        public static int ObjectiveFireballMonstersKilled;
        #endregion
        #region Kill with pyroblast fields

        public static int ObjectivePyroblastMonstersKilled;
        #endregion
        #region Kill with windflaw fields

        public static int ObjectiveWindflawMonstersKilled;
        #endregion
        #region Kill with acidcloud fields

        public static int ObjectiveAcidcloudMonstersKilled;
        #endregion
        #region Kill with thunderstorm fields

        public static int ObjectiveThunderstormMonstersKilled;
        #endregion
        
        #region Touch zone fields

        /// <summary>
        /// Seconds the touch-zone hint stays visible; its alpha rises and then falls over this
        /// span.
        /// </summary>
        private const float ShowTouchZoneMax = 1.25f;
        /// <summary>
        /// Remaining visibility time of the hint; 0 means hidden.
        /// </summary>
        private static float _showTouchZone = 0f;
        #endregion
        #region Level complete animation fields

        /// <summary>
        /// Unscaled seconds over which the complete screen fades in and slides its parts into
        /// place.
        /// </summary>
        private const float LevelCompleteAminationMax = 1.5f;
        /// <summary>
        /// Guards the reward block in LevelCompleteAnimation so it runs once per level;
        /// StartNewGame and CloseGame reset it.
        /// </summary>
        private static bool _levelCompleteAnimationStarted; // is level completing now
        /// <summary>
        /// Counts down from LevelCompleteAminationMax to 0; the slide and fade read their progress
        /// from it.
        /// </summary>
        private static float _levelCompleteAnimation;       // how long level completing is going now
        /// <summary>
        /// GameOver sets this. LevelCompleted then reports true whatever monsters remain, and the
        /// complete screen shows the defeat layout.
        /// </summary>
        private static bool _fortDestroyed;                 // final battle was lost
        #endregion
        #region Level title fields

        /// <summary>
        /// Title animation clock in seconds, running from -2 to 2 against
        /// LevelTitleAnimationStates.
        /// </summary>
        private static float _levelTitleAnimation;
        /// <summary>
        /// Phase bounds: slide in from -2 to -1.5, hold from -1.5 to 1.5, slide out from 1.5 to 2,
        /// so the title is on screen for 4 seconds.
        /// </summary>
        private static readonly float[] LevelTitleAnimationStates = {-2f, -1.5f, 1.5f, 2f};
        #endregion
        #region Notification fields

        /// <summary>
        /// Notification clock, laid out like the level title's but over 4.5 seconds and advanced
        /// with scaled deltaTime.
        /// </summary>
        private static float _notificationAnimation;
        /// <summary>
        /// Slide in from -2.25 to -1.5, hold until 1.5, slide out until 2.25.
        /// </summary>
        private static readonly float[] NotificationAnimationStates = {-2.25f, -1.5f, 1.5f, 2.25f};
        #endregion
        #region Damage borders fields

        /// <summary>
        /// Length of one border flash; alpha peaks at its midpoint, 0.175 seconds.
        /// </summary>
        private const float DamageBordersAnimationMax = 0.35f;
        private static float _damageBordersAnimation;
        /// <summary>
        /// Color of the current flash, set by ShowDamageBorders.
        /// </summary>
        private static Color _damageBordersColor;
        #endregion
        
        /// <summary>
        /// Screen size seen on the previous frame; OnUpdate repositions the fort when it differs
        /// from the current size.
        /// </summary>
        private static int _lastScreenWidth;
        private static int _lastScreenHeight;
        
        // combo fields
        public static int CurrentCombo;
        /// <summary>
        /// Length of the combo window. ComboTimeExpires resets the combo when ComboTimeLeft runs
        /// out, and that countdown stops while the game is paused.
        /// </summary>
        public const float ComboTime = 0.25f;
        public static float ComboTimeLeft;
        
        /// <summary>
        /// Per-objective state for the current level: 0 pending, 1 completed on an earlier run, 2
        /// completed on this run, -1 failed on this run. SetObjectivesCompleted fills it. The pause
        /// screen, the objective checks and the complete screen all read it, and it always has
        /// three slots.
        /// </summary>
        public static int[] ObjectivesCompleted;
        #endregion
        
        #region Public methods
        
        /// <summary>
        /// Runs before Start, so Save data and SoundSource are ready when Start reads them.
        /// </summary>
        private void Awake()
        {
            // Keeps the game updating without focus. Outside the editor, ApplicationPause still
            // pauses a running level when focus is lost.
            Application.runInBackground = true;
            SetMaxScreenResolution();
            Application.targetFrameRate = MaxFps;
            ScrollingNow = false;
            ScrollingLocked = false;
            
            // Unity reports 0 for an unknown DPI; anything up to 1 is treated as unknown.
            ScreenDpi = Screen.dpi;
            if (ScreenDpi <= 1f)
            {
                ScreenDpi = ScreenDefaultDpi;
            }

            // Saved data is read from disk only when first_game exists and is not 1. Otherwise the
            // next check, which has the same condition, writes default progress instead, so
            // exactly one of the two happens.
            if (!PlayerPrefs.HasKey("first_game") || PlayerPrefs.GetInt("first_game") == 1)
            {
               
            }
            else
            {
                Save.ReadFromDisk();
            }
            
            if (!PlayerPrefs.HasKey("first_game") || PlayerPrefs.GetInt("first_game") == 1)
            {
                Save.SetDefaultProgress();
            }
            
            // Without an AudioSource on this GameObject this returns null, and Start's volume
            // assignment would then throw.
            SoundSource = gameObject.GetComponent<AudioSource>();
            ControlsLocked = false;

            // Only the two portrait orientations may auto-rotate.
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = true;
            Screen.orientation = ScreenOrientation.AutoRotation;
        }
        
        /// <summary>
        /// The order of calls matters. HideLevelTitle and HideDamageBorders need GuiLevelTitle and
        /// GuiDamageBorders to exist, and the Create*Pool calls come after their pool objects are
        /// instantiated.
        /// </summary>
        void Start()
        {
            GameAnalytics.SetPlayerId();
            
            // PcBuild also counts WebGL, so the custom cursor replaces the system one in the
            // browser as well.
            if (PcBuild())
            {
                GuiCursor = Instantiate(Resources.Load("GUI/Cursor")) as GameObject;
                Cursor.visible = false;
            }
            
            Notifications.ClearIconBadgeNumber();

            SoundSource.volume = Save.SoundVolume;

            ProgressStars = 0;
            
            GamePaused = false;
            // Clears any timeScale of 0 left by a pause.
            Time.timeScale = 1;
            
            DialogWindowActive = false;
            SelectLevelWindowActive = false;
            SelectUpgradeWindowActive = false;
            SelectCastleSkinWindowActive = false;
            BankSpecialOfferDetailsWindowActive = false;

            // Starts the period during which OnUpdate repositions the fort every frame.
            GuiResizing = GuiResizingTimeOnStart;
            SelectedButton = null;

            // With no tap pressed this only clears ScrollingNow and ButtonsScrollLocked and resets
            // the cursor icon.
            StopTap();

            ResetBoneShield();

            Localization.LoadLocalizationKeys();

            Trash = Instantiate(Resources.Load("Trash")) as GameObject; 

            EffectsPool = Instantiate(Resources.Load("Effects/Effects_Pool")) as GameObject;
            EffectsParent = Instantiate(Resources.Load("Effects/Effects")) as GameObject;

            TextEffectsPool = Instantiate(Resources.Load("Effects/Text_Effects_Pool")) as GameObject;
            TextEffectsParent = Instantiate(Resources.Load("Effects/Text_Effects")) as GameObject;

            GuiTouchZone = Instantiate(Resources.Load("GUI/GUI_Touch_Zone")) as GameObject;
            GuiLevelTitle = Instantiate(Resources.Load("GUI/GUI_Level_Title")) as GameObject;
            GuiNotification = Instantiate(Resources.Load("GUI/GUI_Notification")) as GameObject;
            GuiDamageBorders = Instantiate(Resources.Load("GUI/GUI_Damage_Borders")) as GameObject;

            MonsterClassification.GenerateClassesAndTiersLists();
            Effect.CreateEffectsPool();
            TextEffect.CreateTextEffectsPool();

            HideLevelTitle();
            HideDamageBorders();

            if (GameState == GameStates.StartCinematic)
            {
                CinematicOnStart = Instantiate(Resources.Load("Cinematics/Intro_Galletec")) as GameObject;
            }
        }
        
        /// <summary>
        /// Sets each of the three slots to 1 when LevelMap says that objective was completed on an
        /// earlier run, and to 0 otherwise. It needs CurrentLevel to be set already.
        /// </summary>
        private static void SetObjectivesCompleted()
        {
            ObjectivesCompleted = new [] {0, 0, 0};
            if (LevelMap.ObjectiveComplete(CurrentLevel, 1)) ObjectivesCompleted[0] = 1;
            if (LevelMap.ObjectiveComplete(CurrentLevel, 2)) ObjectivesCompleted[1] = 1;
            if (LevelMap.ObjectiveComplete(CurrentLevel, 3)) ObjectivesCompleted[2] = 1;
        }

        /// <summary>
        /// Turns the current scene into a running level. It needs PlayerFort to exist, which
        /// ShowStartScreen creates, and MusicObject to exist unless called from the start screen.
        /// The GUI is rebuilt only after CloseMainMenu and CloseGame have removed the old windows
        /// and buttons.
        /// </summary>
        public static void StartNewGame(int levelNumber)
        {
            CurrentLevel = levelNumber;
            Save.LastLevel = CurrentLevel;
            CurrentObjectives = Balance.GetObjectivesByLevelNumber(CurrentLevel);
            CurrentLevelFeatures = Balance.GetLevelFeaturesByLevelNumber(levelNumber);
            // Per-level counters start from zero, so objectives judge only this run.
            ResetObjectiveCounters();

            UnblockAllButtons();

            // From the start screen the battle music is already playing from ShowStartScreen, so
            // it is not restarted.
            if (GameState != GameStates.StartScreen)
            {
                MusicObject.GetComponent<Music>().PlayMusic(Music.MusicType.Battle_start, false);
            }
            
            CloseMainMenu();
            // Clears monsters, items, spells and effects left over from the menu background or the
            // previous level.
            CloseGame();
           
            LevelGeneration.NewTypeOfMonsterSpawned = false;
            SelectLevelWindowActive = false;
            SelectUpgradeWindowActive = false;
            SelectCastleSkinWindowActive = false;
            BankSpecialOfferDetailsWindowActive = false;
            _levelCompleteAnimationStarted = false;
            _levelCompleteAnimation = 0f;
            _fortDestroyed = false;
            
            HideTouchZone();
            ResetCombo();
            // Reads the saved objective state for the level that was just set in CurrentLevel.
            SetObjectivesCompleted();

            // ActualLevelNumber maps the level index to the number Balance tunes by; the wave
            // count comes from that.
            CurrentMaximumWaves = Balance.MaximumWaves(Balance.ActualLevelNumber(CurrentLevel));
            ResetBoneShield();

            GameState = GameStates.Game;

            GamePaused = false;
            Time.timeScale = 1;

            SelectedButton = null;
            SpellbookDroppedOnLevel = false;

            Sound.ResetSound();
            // The skin is picked before positioning, because SetPlayerFortPosition applies it
            // through SetCastleSkin.
            Castle.RandomizeCastleSkin();
            SetPlayerFortPosition();
            FortRepair();

            // Per-level GUI; CloseGame destroys all three of these.
            GuiGame = Instantiate(Resources.Load("GUI/GUI_Game")) as GameObject;
            GuiPause = Instantiate(Resources.Load("GUI/GUI_Pause")) as GameObject;
            GuiCompleteLevel = Instantiate(Resources.Load("GUI/GUI_Complete_Level")) as GameObject;

            // Level 0 is the tutorial: it starts at the fireball step and gets no title banner.
            if (CurrentLevel == 0)
            {
                Tutorial.SetTutorialStep(Tutorial.TutorialSteps.FireballShow);
            }
            
            // Runs after objectives, features and wave count are set.
            LevelGeneration.GenerateLevel();
            
            // Drops any tap that began on the menu so it cannot start a spell in the new level.
            StopTap();
            Player.Reset();

            if (CurrentLevel != 0)
            {
                // Fills the title with the world number and the index within the world. For
                // example, with 10 levels per world, level 23 shows world
                // WorldNumberByLevelNumber(23) and index 3.
                string levelTitleText = Localization.GetLocalizedText("#level_title_name").Replace("[0]", LevelMap.WorldNumberByLevelNumber(CurrentLevel).ToString()).Replace("[1]", (CurrentLevel % LevelMap.LevelsInWorldCount).ToString());
                ShowLevelTitle(levelTitleText, ColorLevelTitleNewLevel);
            }
        }

        /// <summary>
        /// Drops the carrier and forgets all bones without destroying their objects, and sets the
        /// ring phase to 0.
        /// </summary>
        private static void ResetBoneShield()
        {
            CurrentBoneShieldCarrier = null;
            CurrentBoneShieldAngle = 0f;
            CurrentBoneShieldParts.Clear();
        }

        private static void ResetObjectiveCounters()
        {
            ObjectiveDamageReceived = false;
            ObjectiveUsedNotFireSpell = false;
            ObjectiveSpellMissed = false;
            ObjectiveComboPerformed = false;
            ObjectiveFrozenMonstersKilled = 0;
            ObjectiveFireballMonstersKilled = 0;
            ObjectivePyroblastMonstersKilled = 0;
            ObjectiveWindflawMonstersKilled = 0;
            ObjectiveAcidcloudMonstersKilled = 0;
            ObjectiveThunderstormMonstersKilled = 0;
        }

        /// <summary>
        /// Removes all in-game objects and GUI but leaves GameState unchanged; callers set the new
        /// state themselves. OpenMainMenu calls it when removeMonsters is true, and StartNewGame
        /// calls it before building a level.
        /// </summary>
        public static void CloseGame()
        {
            GamePaused = false;
            // Leaves time running even when the level was left from the pause screen.
            Time.timeScale = 1;

            SelectedButton = null;

            _levelCompleteAnimationStarted = false;
            _levelCompleteAnimation = 0f;
            
            HideLevelTitle();
            HideDamageBorders();

            StopTap();
            // Drops every button not marked DontForgetButton, so GuiButtons keeps no entries for
            // the GUI being destroyed.
            ForgetAllButtons();
            
            Destroy(GuiGame);
            Destroy(GuiPause);
            Destroy(GuiCompleteLevel);

            // The loop has no increment: each pass destroys and removes index 0, so it ends when
            // the list is empty. Unity destroys the objects at the end of the frame, but list
            // removal happens at once.
            for (int i = 0; i < Monsters.Count; )
            {
                Destroy(Monsters[i]);              
                Monsters.Remove(Monsters[i]);        
            }
            
            for (int i = 0; i < Items.Count; )
            {
                Destroy(Items[i]);                   
                Items.Remove(Items[i]);             
            }
            
            for (int i = 0; i < Spells.Count; )
            {
                Destroy(Spells[i]);                   
                Spells.Remove(Spells[i]);            
            }
            
            // destroy effects
            for (int i = 0; i < Effects.Count; )
            {
                Effects[i].GetComponent<Effect>().RemoveEffect();
            }
            
            // destroy text effects
            for (int i = 0; i < TextEffects.Count; )
            {
                TextEffects[i].GetComponent<TextEffect>().RemoveTextEffect();
            }
      
            // remove spawning monsters
            for (int i = 0; i < SpawningMonsters.Count; )
            {
                SpawningMonsters.Remove(SpawningMonsters[i]);
            }
        }

        /// <summary>
        /// Sets up the title screen and is where PlayerFort is instantiated, so it has to run
        /// before any fort positioning.
        /// </summary>
        public static void ShowStartScreen()
        {
            // Only the first level is unlocked here, which StartTap also treats as the case that
            // leads straight into the tutorial.
            if (Save.UnlockedLevels == 1)
            {
                GameAnalytics.FinishTutorialStep(GameAnalytics.TutorialStepName.StartScreen);
            }
            
            StopTap();
            GameState = GameStates.StartScreen;
          
            LevelGeneration.GenerateLevel();
            MusicObject.GetComponent<Music>().PlayMusic(Music.MusicType.Battle_start, false);
            
            PlayerFort = Instantiate(Resources.Load("Player_Fort")) as GameObject;
            SetPlayerFortPosition();

            GuiGameName = Instantiate(Resources.Load("GUI/GUI_Game_Name")) as GameObject;
              
            // Three title-screen monsters at fixed fractions of the game area: x 0.5, 0.25 and
            // 0.75 of the width, and y 0.85, 0.75 and 0.95 of the height above ShiftY.
            LevelGeneration.SpawnMonsterImmediately(Monster.TypeOfMonster.Skeleton_heavy, Camera.main.ScreenToWorldPoint(new Vector3(0.5f * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * 0.85f)), false);
            LevelGeneration.SpawnMonsterImmediately(Monster.TypeOfMonster.Skeleton_warrior, Camera.main.ScreenToWorldPoint(new Vector3(0.25f * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * 0.75f)), false);
            LevelGeneration.SpawnMonsterImmediately(Monster.TypeOfMonster.Skeleton_runner, Camera.main.ScreenToWorldPoint(new Vector3(0.75f * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() * 0.95f)), false);
        }

        /// <summary>
        /// Recomputes world positions from the current screen size on every call, so OnUpdate can
        /// call it every frame during resizing. It also reapplies the castle skin through
        /// SetCastleSkin.
        /// </summary>
        public static void SetPlayerFortPosition()
        {
            SetCastleSkin();
            
            // Fort center is the horizontal middle at PlayerFortScreenPart of the game height
            // above ShiftY. Width 600, Height 1000 and ShiftY 0 give the screen point (300, 400).
            Vector3 vectorInGameScene = Camera.main.ScreenToWorldPoint(new Vector3(GameScreen.Width() * 0.5f, GameScreen.ShiftY() + GameScreen.Height() * PlayerFortScreenPart, 0f));
            PlayerFort.transform.position = new Vector3(vectorInGameScene.x, vectorInGameScene.y, 0);
            
            // The touch zone sits PlayerFortWallTouchInterval of the height higher, (300, 450) in
            // the same example, at z -140.
            vectorInGameScene = Camera.main.ScreenToWorldPoint(new Vector3(GameScreen.Width() * 0.5f, GameScreen.ShiftY() + GameScreen.Height() * PlayerFortScreenPart + GameScreen.Height() * PlayerFortWallTouchInterval, 0f));
            GuiTouchZone.transform.position = new Vector3(vectorInGameScene.x, vectorInGameScene.y, -140);
            
            PlayerFort.transform.Find("Dispell_Border").position = Camera.main.ScreenToWorldPoint(new Vector2(0.5f * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() - DispellPositionY * GameScreen.Width()));
        }

        void Update()
        {
            // All per-frame logic lives in OnUpdate.
            OnUpdate();
        }
        
        /// <summary>
        /// Moves the bones by the carrier's last physics-step displacement so the ring keeps up
        /// with it between the per-frame orbit updates; nothing moves while time is stopped.
        /// </summary>
        void FixedUpdate()
        {
            if (GameState == GameStates.Game && Time.timeScale > 0)
            {
                BoneShieldFixedAnimation();
            }
        }
        
        void OnUpdate()
        {
            // Unscaled, so time played keeps counting while the game is paused.
            Save.TimePlayedFromLastSave += Time.unscaledDeltaTime;

            // Common controls

            ControlCommon();
            // Records the pointer every frame, pressed or not, so TapLastPositions[3] is three
            // frames old when ControlCommon and StopTap read it.
            TrackTapPosition();
            NotificationAnimation();

            // Main control
            
            if (GameState == GameStates.Game)
            {
                // Spawning, regen, casting, the title banner and the combo timeout stop while
                // paused, including while the level complete screen has set GamePaused.
                if (!GamePaused)
                {
                    LevelGeneration.WaitSpawnMonsters(false);
                    Player.Regen();
                    Player.CastingSpell();
                    LevelTitleAnimation();
                    ComboTimeExpires();
                }

                // These follow timeScale instead of GamePaused. They keep running under the
                // complete screen, which pauses without changing timeScale, and stop on the pause
                // screen.
                if (Time.timeScale > 0)
                {
                    BoneShieldAnimation();
                    LevelGeneration.CreateMonstersFromPool(false);
                }

                // These run even when paused. The border flash and touch hint advance with scaled
                // time and freeze at timeScale 0, while the complete animation uses unscaled time.
                DamageBordersAnimation();
                ChangeTouchZone();
                LevelCompleteAnimation();
                
                if (CurrentLevel == 0)
                {
                    Tutorial.TutorialNewStepCheck();
                    Tutorial.HighlightingObjective();
                }
            }
            else
            {
                if (GameState == GameStates.StartScreen || GameState == GameStates.MainMenu)
                {
                    // On the start screen and in the menu, monsters keep spawning, with true
                    // passed to both calls.
                    LevelGeneration.WaitSpawnMonsters(true);
                    LevelGeneration.CreateMonstersFromPool(true);
                }
            }
            
            // Show RateGameWindow
            
            Reviews.WaitToShowRateGameWindow();
            
            // Counter of resizing starting time
            
            if (GuiResizing > 0)
            {
                GuiResizing -= Time.unscaledDeltaTime;
                // Clamped so the > 0 test below stops the per-frame repositioning.
                if (GuiResizing < 0) GuiResizing = 0;
            }
            
            // Reposition Player Fort

            if (GameState != GameStates.StartCinematic)
            {
                // Repositions on any screen size change and throughout the startup resize period,
                // but not while the opening cinematic state is active.
                if ((_lastScreenWidth != GameScreen.Width()) || (_lastScreenHeight != GameScreen.Height()) || (GuiResizing > 0))
                {
                    SetPlayerFortPosition();
                }
            }
            
            // Stored after the comparison, so the next frame compares against this frame's size.
            _lastScreenWidth = GameScreen.Width();
            _lastScreenHeight = GameScreen.Height();
            
            // Continuous screenshoting
            
            if (DebugGame.ContinuousScreenshoting)
            {
                // While the debug toggle is on, captures every 6th frame (0, 6, 12 and so on). In
                // the timestamp, ':', '/' and spaces are replaced so it works in a file name.
                if (DebugGame.ContinuousScreenshotingFrameNumber % 6 == 0)
                {
                    ScreenCapture.CaptureScreenshot("..\\Screenshots\\VideoScreenshot_" + DebugGame.ContinuousScreenshotingFrameNumber + "_" + System.DateTime.Now.ToString(CultureInfo.InvariantCulture).Replace(':', '-').Replace('/', '_').Replace(' ', '_') + ".png");
                }

                DebugGame.ContinuousScreenshotingFrameNumber++;
            }
        }

        /// <summary>
        /// Adds the carrier's movement between its previous and current fixed positions to every
        /// bone, so the ring translates with the carrier.
        /// </summary>
        private static void BoneShieldFixedAnimation()
        {
            if (CurrentBoneShieldCarrier != null && CurrentBoneShieldParts.Count > 0)
            {
                for (int i = 0; i < CurrentBoneShieldParts.Count; i++)
                {
                    CurrentBoneShieldParts[i]._transform.position += CurrentBoneShieldCarrier.CurrentFixedPosition - CurrentBoneShieldCarrier.PreviousFixedPosition;
                }
            }
        }
        
        private static void BoneShieldAnimation()
        {
            if (CurrentBoneShieldCarrier != null && CurrentBoneShieldParts.Count > 0)
            {
                // Progressing Bone Shield angle
                CurrentBoneShieldAngle += BoneShieldRotatingSpeed * Time.deltaTime;
                // Wraps the phase back into [0, 2*PI) from either side.
                if (CurrentBoneShieldAngle >= 2f * Mathf.PI)
                {
                    CurrentBoneShieldAngle -= 2f * Mathf.PI;
                }
                else if (CurrentBoneShieldAngle < 0)
                {
                    CurrentBoneShieldAngle += 2f * Mathf.PI;
                }
                
                for (int i = 0; i < CurrentBoneShieldParts.Count; i++)
                {
                    // Bones are spaced evenly around the phase: with 4 bones and phase 0, the
                    // targets are at 0, PI/2, PI and 3*PI/2.
                    float angle = CurrentBoneShieldAngle + i * 2 * Mathf.PI / CurrentBoneShieldParts.Count;
                    Vector3 nextBonePosition = CurrentBoneShieldCarrier._transform.position + new Vector3(Mathf.Cos(angle) * BoneShieldRadius, Mathf.Sin(angle) * BoneShieldRadius, 0f);
                    // MoveTowards caps each step at BoneShieldBoneMoveSpeed*deltaTime, for example
                    // 3 * 0.02 = 0.06 units at 50 fps, so new or displaced bones glide to their
                    // slots.
                    CurrentBoneShieldParts[i]._transform.position = Vector3.MoveTowards(CurrentBoneShieldParts[i]._transform.position, nextBonePosition, BoneShieldBoneMoveSpeed * Time.deltaTime);
                }
            }
        }
        
        private static void ComboTimeExpires()
        {
            // Counts down only while a combo window is open, and resets the combo when it runs
            // out.
            if (ComboTimeLeft > 0)
            {
                ComboTimeLeft -= Time.deltaTime;
                if (ComboTimeLeft <= 0)
                {
                    ResetCombo();
                }
            }
        }

        private static void ResetCombo()
        {
            ComboTimeLeft = 0;
            CurrentCombo = 0;
        }
        
        /// <summary>
        /// Shifts the 50-entry history one slot toward the end, drops the oldest entry and stores
        /// the current world position at index 0.
        /// </summary>
        private static void TrackTapPosition()
        {
            // On mobile, when the tracked finger is gone, MainTapPosition falls back to the mouse
            // position.
            Vector2 vectorInGameScene = Camera.main.ScreenToWorldPoint(MainTapPosition());
            for (int i = TapLastPositionCount - 1; i > 0; i--)
            {
                TapLastPositions[i] = TapLastPositions[i - 1];
            }

            TapLastPositions[0] = vectorInGameScene;
        }

        /// <summary>
        /// Builds the whole menu from prefabs. Callers that already have a menu call CloseMainMenu
        /// first, as ResetProgress and CloseLocalesWindow do; otherwise the old menu objects would
        /// stay in the scene with their static references overwritten.
        /// </summary>
        public static void OpenMainMenu(MainMenuTabs openTab, bool removeMonsters, bool refreshGui)
        {
            // Music restarts only when coming from another state, or after ResetProgress set
            // MusicReseted.
            if (GameState != GameStates.MainMenu || MusicReseted)
            {
                MusicObject.GetComponent<Music>().PlayMusic(Music.MusicType.Main_menu, true);
                MusicReseted = false;
            }

            // Recomputed before any GUI is built, so the labels and wall checks use the current
            // star total.
            ProgressStars = CalculateProgressStars();
            
            GameState = GameStates.MainMenu;
            LevelGeneration.GenerateLevel();
            // Restores the wall in case the last level ended in GameOver.
            FortRepair();
            HideTouchZone();
            ScrollingNow = false;

            // Callers leaving a level pass true to clear its objects and GUI; GameState is already
            // MainMenu, so CloseGame does not disturb it.
            if (removeMonsters)
            {
                CloseGame();
            }
            
            GuiMainMenu = Instantiate(Resources.Load("GUI/GUI_Main_Menu")) as GameObject;
              
            // A zero change always passes GoldCanBeChanged and, now that GameState is MainMenu,
            // refreshes the gold and star labels and the level buttons.
            ChangeGold(0, true, true);

            // When refreshGui is true the highlight child keeps its prefab state.
            if (!refreshGui) HighlightUpgradesTab(UpgradesTabMustBeHighlighted());
            CreateLevelMap();
            CreateUpgradesGui();
            CreateBank();
            CreateSettings();
            
            // The level map scrolls by default; SelectMainMenuTab then picks the scroll object of
            // the chosen tab.
            SetNewScrolling(GuiLevelMap);
            SelectMainMenuTab(openTab);
        }

        private static void HighlightUpgradesTab(bool turnOn)
        {
            GuiMainMenu.transform.Find("Tab_Upgrades_Highlight").gameObject.SetActive(turnOn);
        }

        /// <summary>
        /// Skipped when a spellbook dropped, since the complete screen then highlights the
        /// spellbook instead.
        /// </summary>
        public static void HighlightUpgradesButton(bool turnOn)
        {
            if (!SpellbookDroppedOnLevel)
            {
                GuiCompleteLevel.transform.Find("Buttons").Find("Button_Upgrades_Highlight").gameObject.SetActive(turnOn);
            }
        }

        private static void HighlightLevelsTab(bool turnOn)
        {
            GuiMainMenu.transform.Find("Tab_Levels_Highlight").gameObject.SetActive(turnOn);
        }

        /// <summary>
        /// Sums stars over all unlocked levels except nonzero multiples of LevelsInWorldCount. For
        /// example, with 10 levels per world and 12 unlocked, indices 0 to 11 are counted except
        /// 10.
        /// </summary>
        public static int CalculateProgressStars()
        {
            int result = 0;
            for (int i = 0; i < Save.UnlockedLevels; i++)
            {
                if (i % LevelMap.LevelsInWorldCount == 0 && i != 0) continue; // boss levels are not counted
                result += GetStarsCountFromProgress(Save.LevelProgress[i]);
            }

            return result;
        }

        /// <summary>
        /// Returns how many of the three bits of the progress value are set, so 5 (4 + 1) gives 2
        /// and 7 gives 3. ShowLevelSelectWindow treats the 4 bit as the first objective. Values
        /// outside 0 to 7 give -1.
        /// </summary>
        public static int GetStarsCountFromProgress(int progress)
        {
            switch (progress)
            {
                case 0: return 0;
                case 1: return 1;
                case 2: return 1;
                case 3: return 2;
                case 4: return 1;
                case 5: return 2;
                case 6: return 2;
                case 7: return 3;
            }

            return -1;
        }

        private static void CreateUpgradesGui()
        {
            GuiUpgrades = Instantiate(Resources.Load("GUI/Upgrades/GUI_Upgrades")) as GameObject; 
            
            // Lowest scroll position of the upgrades tree. It rises with the screen's
            // height-to-width ratio and is capped at 0. With ShiftY 0, a ratio of 2 gives 2 - 3.62
            // = -1.62, while a ratio of 4 would give 0.38, clamped to 0, meaning no downward
            // scroll.
            float yMin = (PlayerFortScreenPart * GameScreen.ShiftY() / GameScreen.Width()) - 3.62f + ((float) GameScreen.Height() / GameScreen.Width());
            if (yMin > 0)
            {
                yMin = 0;
            }
            GuiUpgrades.GetComponent<GuiScroll>().ScrollingMinPosition.y = yMin;
        }

        private static void CreateBank()
        {
            Bank.GenerateBank();
        }

        private static void CreateLevelMap()
        {
            LevelMap.CreateLevelMap();
        }

        private static void CreateSettings()
        {
            GuiSettings = Instantiate(Resources.Load("GUI/Settings/GUI_Settings")) as GameObject;

            // The notifications toggle is hidden where the platform has no local notifications.
            if (!Notifications.NotificationsAvailableOnPlatform())
            {
                GuiSettings.transform.Find("Button_Local_Notifications").gameObject.SetActive(false);
            }
            
            // Save.Locale is an index into Localization.Languages; the enum name completes the
            // localization key for the language name.
            Localization.Languages language = (Localization.Languages) Save.Locale;
            GuiSettings.transform.Find("Button_Language/Text").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#settings_language_english_prefix").Replace("[0]", Localization.GetLocalizedText("#settings_language_name_" + language));

            // Each Off_Pic shows only when its setting is 0.
            GuiSettings.transform.Find("Button_Sound/Button_Sound_Off_Pic").gameObject.SetActive(Save.SoundVolume == 0);
            GuiSettings.transform.Find("Button_Music/Button_Music_Off_Pic").gameObject.SetActive(Save.MusicVolume == 0);
            GuiSettings.transform.Find("Button_Local_Notifications/Off_Pic").gameObject.SetActive(Save.LocalNotifications == 0);
        }

        /// <summary>
        /// Destroys every menu GUI object, including any open popups. The popup flags are not
        /// cleared here; StartNewGame clears them itself.
        /// </summary>
        public static void CloseMainMenu()
        {
            ForgetAllButtons();

            Destroy(GuiMainMenu);
            Destroy(GuiLevelMap);
            Destroy(GuiLevelSelect);
            Destroy(GuiUpgrades);
            Destroy(GuiUpgradeWindow);
            Destroy(GuiCastleSkinWindow);
            Destroy(GuiCastleSkinPreview);
            Destroy(GuiBank);
            Destroy(GuiSettings);
            Destroy(GuiAbout);
            Destroy(GuiRateGameWindow);
            Destroy(GuiBankSpecialOfferWindow);
        }

        public static void SetNewScrolling(GameObject newScrollingObject)
        {
            ScrollingObject = newScrollingObject;
        }

        /// <summary>
        /// Stops any tap and any scroll fling in progress, updates the tab visuals, and activates
        /// only the chosen tab's GUI.
        /// </summary>
        public static void SelectMainMenuTab(MainMenuTabs newMenuTab)
        {
            Bank.SetBankHighlighting(false);

            StopTap();

            if (ScrollingObject != null)
            {
                ScrollingObject.GetComponent<GuiScroll>().StopScrolling();
            }
                
            MainMenuTab = newMenuTab;
            string buttonNamePrefix = "Tab_";
            // Casting indices back to the enum relies on MainMenuTabs using default numbering 0 to
            // Count-1.
            for (int i = 0; i < CountEnum<MainMenuTabs>(); i++)
            {
                if (MainMenuTab == (MainMenuTabs) i)
                {
                    ChangeSelectedTab(buttonNamePrefix + (MainMenuTabs) i, true);
                }
                else
                {
                    ChangeSelectedTab(buttonNamePrefix + (MainMenuTabs) i, false);
                }
            }

            // Show level map tab
            
            if (newMenuTab == MainMenuTabs.Levels)
            {
                SetNewScrolling(GuiLevelMap);
                
                GuiLevelMap.SetActive(true);
                
                // Opening a tab clears its attention highlight.
                HighlightLevelsTab(false);
            }
            else
            {
                GuiLevelMap.SetActive(false);
            }
            
            // Show upgrades tab
            
            if (newMenuTab == MainMenuTabs.Upgrades)
            {
                SetNewScrolling(GuiUpgrades);
                
                GuiUpgrades.SetActive(true);
                RefreshUpgradesTree();
                RefreshCastleSkinsTree();
                
                HighlightUpgradesTab(false);
            }
            else
            {
                GuiUpgrades.SetActive(false);
            }
            
            // Show bank tab
            
            if (newMenuTab == MainMenuTabs.Bank)
            {
                // So sorry for this, but there is no other convenient way to refresh iap localized titles
                if (Bank.RefreshIsNeeded)
                {
                    Bank.RefreshIsNeeded = false;
                    // The rebuild calls OpenMainMenu, which enters SelectMainMenuTab again for
                    // Bank. RefreshIsNeeded is cleared first so that inner call does not rebuild a
                    // second time. When it returns, this outer call carries on with the new
                    // GuiBank.
                    CloseMainMenu();
                    OpenMainMenu(MainMenuTabs.Bank, false, true);
                }
                
                SetNewScrolling(GuiBank);
               
                GuiBank.SetActive(true);
            }
            else
            {
                GuiBank.SetActive(false);
            }
            
            // Show settings tab
            
            if (newMenuTab == MainMenuTabs.Settings)
            {
                // Settings sets no scroll object, so ScrollingObject still points at the previous
                // tab's object, which is now inactive and ignored by ControlCommon.
                GuiSettings.SetActive(true);
            }
            else
            {
                GuiSettings.SetActive(false);
            }
        }

        /// <summary>
        /// Each child of Locales is matched to a language by name and selected when its index
        /// equals Save.Locale; children whose name matches no language are left unchanged.
        /// </summary>
        private static void RefreshLocalesButtons()
        {
            foreach (Transform localeButton in GuiLocalesWindow.transform.Find("Locales"))
            {
                for (int i = 0; i < CountEnum<Localization.Languages>(); i++)
                {
                    if (localeButton.name == ((Localization.Languages) i).ToString())
                    {
                        bool selected = false;
                        if (i == Save.Locale)
                        {
                            selected = true;
                        }
                        
                        localeButton.Find("Button").GetComponent<GuiSprite>().SelectTab(selected);
                        localeButton.Find("Borders").GetComponent<GuiSprite>().SelectTab(selected);
                    }
                }
            }
        }
        
        public static void RefreshUpgradesTree()
        {
            // Indices are cast to UpgradeType, which relies on default enum numbering;
            // RefreshUpgradeCell skips None.
            for (int i = 0; i < CountEnum<Upgrades.UpgradeType>(); i++)
            {
                RefreshUpgradeCell((Upgrades.UpgradeType) i);
            }
        }

        private static void RefreshUpgradeCell(Upgrades.UpgradeType upgradeType)
        {
            if (upgradeType != Upgrades.UpgradeType.None)
            {
                // Cells are found by the enum value's name under Upgrades.
                Transform upgradeTransform = GuiUpgrades.transform.Find("Upgrades").Find(upgradeType.ToString());
                bool cellUnlocked = false;
                // A cell is unlocked when it has no prerequisite or the prerequisite upgrade has
                // at least one level.
                Upgrades.UpgradeType upgradeRequired = upgradeTransform.Find("Button").GetComponent<GuiSprite>().UpgradeRequired;
                if (upgradeRequired == Upgrades.UpgradeType.None)
                {
                    cellUnlocked = true;
                }
                else
                {
                    if (Save.UpgradeProgress[(int) upgradeRequired] > 0)
                    {
                        cellUnlocked = true;
                    }
                }

                // The colors are reset first. Each part gets the SelectUpgrade action only while
                // its action is still None, so repeated refreshes set it once.
                upgradeTransform.Find("Button").GetComponent<tk2dTiledSprite>().color = ColorUpgradeButtonUnfocused;
                if (upgradeTransform.Find("Button").gameObject.GetComponent<GuiSprite>().ButtonAction == GuiSprite.ButtonActions.None)
                {
                    upgradeTransform.Find("Button").gameObject.GetComponent<GuiSprite>().RememberAsButton(GuiSprite.ButtonActions.SelectUpgrade);
                }
                upgradeTransform.Find("Pic").GetComponent<tk2dSprite>().color = ColorUpgradeButtonUnfocused;
                if (upgradeTransform.Find("Pic").gameObject.GetComponent<GuiSprite>().ButtonAction == GuiSprite.ButtonActions.None)
                {
                    upgradeTransform.Find("Pic").gameObject.GetComponent<GuiSprite>().RememberAsButton(GuiSprite.ButtonActions.SelectUpgrade);
                }
                upgradeTransform.Find("Border").GetComponent<tk2dSlicedSprite>().color = ColorUpgradeButtonUnfocused;
                if (upgradeTransform.Find("Border").gameObject.GetComponent<GuiSprite>().ButtonAction == GuiSprite.ButtonActions.None)
                {
                    upgradeTransform.Find("Border").gameObject.GetComponent<GuiSprite>().RememberAsButton(GuiSprite.ButtonActions.SelectUpgrade);
                }

                // Unlocked cells use bright colors. The Buyable glow shows three cases:
                // transparent at max, green between two alphas when affordable, faint red when
                // not.
                if (cellUnlocked)
                {
                    upgradeTransform.Find("Button").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeButtonUnlockedUnfocused;
                    upgradeTransform.Find("Pic").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeButtonUnlockedUnfocused;
                    upgradeTransform.Find("Border").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeButtonUnlockedFocused;
                    
                    upgradeTransform.Find("Button").GetComponent<GuiSprite>().ButtonColorFocused = ColorUpgradeButtonUnlockedFocused;
                    upgradeTransform.Find("Pic").GetComponent<GuiSprite>().ButtonColorFocused = ColorUpgradeButtonUnlockedFocused;
                    upgradeTransform.Find("Border").GetComponent<GuiSprite>().ButtonColorFocused = ColorUpgradeButtonUnlockedFocused;
                    
                    if (Upgrades.MaxUpgraded(upgradeTransform.Find("Buyable").GetComponent<GuiSprite>().Upgrade))
                    {
                        upgradeTransform.Find("Text").GetComponent<TextMesh>().color = ColorUpgradeProgressTextMaxYes;
                        upgradeTransform.Find("Buyable").GetComponent<GuiSprite>().HightlightedMinColor = ColorUpgradeBuyableMax;
                        upgradeTransform.Find("Buyable").GetComponent<GuiSprite>().HightlightedMaxColor = ColorUpgradeBuyableMax;
                    }
                    else
                    {
                        upgradeTransform.Find("Text").GetComponent<TextMesh>().color = ColorUpgradeProgressTextMaxNo;
                        if (Upgrades.Buyable(upgradeTransform.Find("Buyable").GetComponent<GuiSprite>().Upgrade))
                        {
                            
                            upgradeTransform.Find("Buyable").GetComponent<GuiSprite>().HightlightedMinColor = ColorUpgradeBuyableYes1;
                            upgradeTransform.Find("Buyable").GetComponent<GuiSprite>().HightlightedMaxColor = ColorUpgradeBuyableYes2;
                        }
                        else
                        {
                            upgradeTransform.Find("Buyable").GetComponent<GuiSprite>().HightlightedMinColor = ColorUpgradeBuyableNo;
                            upgradeTransform.Find("Buyable").GetComponent<GuiSprite>().HightlightedMaxColor = ColorUpgradeBuyableNo;
                        }
                    }
                }
                else
                {
                    // Locked cells use dark colors for every part, and their Buyable glow is
                    // transparent.
                    upgradeTransform.Find("Button").GetComponent<tk2dTiledSprite>().color = ColorUpgradeButtonLockedUnfocused;
                    upgradeTransform.Find("Pic").GetComponent<tk2dSprite>().color = ColorUpgradeButtonLockedUnfocused;
                    upgradeTransform.Find("Border").GetComponent<tk2dSlicedSprite>().color = ColorUpgradeButtonLockedUnfocused;
                    
                    upgradeTransform.Find("Button").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeButtonLockedUnfocused;
                    upgradeTransform.Find("Pic").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeButtonLockedUnfocused;
                    upgradeTransform.Find("Border").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeButtonLockedFocused;
                    
                    upgradeTransform.Find("Button").GetComponent<GuiSprite>().ButtonColorFocused = ColorUpgradeButtonLockedFocused;
                    upgradeTransform.Find("Pic").GetComponent<GuiSprite>().ButtonColorFocused = ColorUpgradeButtonLockedFocused;
                    upgradeTransform.Find("Border").GetComponent<GuiSprite>().ButtonColorFocused = ColorUpgradeButtonLockedFocused;
                    
          
                    upgradeTransform.Find("Text").GetComponent<TextMesh>().color = ColorUpgradeProgressTextLocked;
                    upgradeTransform.Find("Buyable").GetComponent<GuiSprite>().HightlightedMinColor = ColorUpgradeBuyableLocked;
                    upgradeTransform.Find("Buyable").GetComponent<GuiSprite>().HightlightedMaxColor = ColorUpgradeBuyableLocked;
                }
                
                // The label text comes from the Upgrade set on the Text child's GuiSprite.
                upgradeTransform.Find("Text").GetComponent<TextMesh>().text = Upgrades.IconText(upgradeTransform.Find("Text").GetComponent<GuiSprite>().Upgrade);
            }
        }

        public static void RefreshCastleSkinsTree()
        {
            // Same casting assumption as RefreshUpgradesTree, applied to Castle.CastleSkins.
            for (int i = 0; i < CountEnum<Castle.CastleSkins>(); i++)
            {
                RefreshCastleSkinCell((Castle.CastleSkins) i);
            }
        }

        private static void RefreshCastleSkinCell(Castle.CastleSkins skinType)
        {
            bool skinUnlocked = Save.CastleSkinsUnlocks[(int) skinType] == 1;
            Balance.GameResource unlockResource = Castle.ResourceForCastleSkinUnlock(skinType);
            long skinUnlockCost = Castle.PriceForCastleSkinUnlock(skinType);
            // A skin with cost 0 and no IAP is shown as unlocked here even when the save says it
            // is locked; the save itself is not changed.
            if (skinUnlockCost == 0 && !Castle.IapForCastleSkin(skinType).HasValue)
            {
                skinUnlocked = true;    
            }
            
            bool showStars = false;
            bool showGold = false;
            bool showRealMoney = false;
            bool showSelected = false;
            bool showRandom = false;
            bool showNo = false;

            // An unlocked skin shows one mark: Selected if it is the chosen skin, Random if Random
            // is chosen and this skin is not banned from it, and No otherwise.
            if (skinUnlocked)
            {
                if (Save.CastleSkin == (int) skinType)
                {
                    showSelected = true;
                    showNo = false;
                }
                else
                {
                    showSelected = false;
                    if (Save.CastleSkin == (int) Castle.CastleSkins.Random && Save.CastleSkinsRandomBans[(int) skinType] == 0)
                    {
                        showRandom = true;
                        showNo = false;
                    }
                    else
                    {
                        showRandom = false;
                        showNo = true;
                    }
                }
            }
            else
            {
                // A locked skin shows only the requirement for its unlock resource. Star and gold
                // prices are formatted into the label, and real-money skins hand their IAP value
                // to IapTextRefresh.
                if (unlockResource == Balance.GameResource.Stars)
                {
                    showStars = true;
                    GuiUpgrades.transform.Find("Castles/" + skinType + "/Requirements/Stars/Text").GetComponent<TextMesh>().text = Localization.GetSeparatedNumberLong(skinUnlockCost, true);
                }
                else if (unlockResource == Balance.GameResource.Gold)
                {
                    showGold = true;
                    GuiUpgrades.transform.Find("Castles/" + skinType + "/Requirements/Gold/Text").GetComponent<TextMesh>().text = Localization.GetSeparatedNumberLong(skinUnlockCost, true);
                }
                else if (unlockResource == Balance.GameResource.RealMoney)
                {
                    showRealMoney = true;
                    if (Castle.IapForCastleSkin(skinType).HasValue)
                    {
                       GuiUpgrades.transform.Find("Castles/" + skinType + "/Requirements/RealMoney/Text").GetComponent<IapTextRefresh>().Iap = Castle.IapForCastleSkin(skinType); 
                    }
                }
            }
            
            GuiUpgrades.transform.Find("Castles/" + skinType + "/Requirements/Stars").gameObject.SetActive(showStars);
            GuiUpgrades.transform.Find("Castles/" + skinType + "/Requirements/Gold").gameObject.SetActive(showGold);
            GuiUpgrades.transform.Find("Castles/" + skinType + "/Requirements/RealMoney").gameObject.SetActive(showRealMoney);
            
            GuiUpgrades.transform.Find("Castles/" + skinType + "/Selected/Yes").gameObject.SetActive(showSelected);
            // GuiResize is called on each mark whether or not it was just deactivated.
            GuiUpgrades.transform.Find("Castles/" + skinType + "/Selected/Yes").gameObject.GetComponent<GuiSprite>().GuiResize();
            GuiUpgrades.transform.Find("Castles/" + skinType + "/Selected/Random").gameObject.SetActive(showRandom);
            GuiUpgrades.transform.Find("Castles/" + skinType + "/Selected/Random").gameObject.GetComponent<GuiSprite>().GuiResize();
            GuiUpgrades.transform.Find("Castles/" + skinType + "/Selected/No").gameObject.SetActive(showNo);
            GuiUpgrades.transform.Find("Castles/" + skinType + "/Selected/No").gameObject.GetComponent<GuiSprite>().GuiResize();
            
            // The highlight shows when Castle reports the skin can be had for free now.
            GuiUpgrades.transform.Find("Castles/" + skinType + "/Highlight").gameObject.SetActive(Castle.SkinAvailableForFree(skinType));
        }

        /// <summary>
        /// Each tab is three sprites: prefix, prefix_Pic and prefix_Borders. The bank tab also has
        /// a special-offer group that has to follow its selection state.
        /// </summary>
        private static void ChangeSelectedTab(string namePrefix, bool selected)
        {
            StopTap();
                        
            GuiMainMenu.transform.Find(namePrefix).gameObject.GetComponent<GuiSprite>().SelectTab(selected);
            GuiMainMenu.transform.Find(namePrefix + "_Pic").gameObject.GetComponent<GuiSprite>().SelectTab(selected);
            GuiMainMenu.transform.Find(namePrefix + "_Borders").gameObject.GetComponent<GuiSprite>().SelectTab(selected);

            if (namePrefix == "Tab_Bank")
            {
                GuiMainMenu.transform.Find("Tab_Bank_Special_Offer/Button").gameObject.GetComponent<GuiSprite>().SelectTab(selected);
                GuiMainMenu.transform.Find("Tab_Bank_Special_Offer/Spellbook_Pic").gameObject.GetComponent<GuiSprite>().SelectTab(selected);
                GuiMainMenu.transform.Find("Tab_Bank_Special_Offer/Borders").gameObject.GetComponent<GuiSprite>().SelectTab(selected);
            }
        }

        /// <summary>
        /// Wipes all PlayerPrefs, writes defaults to disk, and rebuilds the menu on the current
        /// tab.
        /// </summary>
        public static void ResetProgress()
        {
            if (Save.MusicVolume == 0) MusicReseted = true; // Main menu will be reopened, but in next time music will be started
            PlayerPrefs.DeleteAll();
            Save.SetDefaultProgress();
            Save.WriteOnDisk(true);
            
            CloseMainMenu();
            OpenMainMenu(MainMenuTab, false, true);
        }
        
        public static void QuitLevel(int incrementLevel, MainMenuTabs openTab = MainMenuTabs.Levels)
        {
            // Sends the player to Upgrades only when leaving level 0 with exactly two levels
            // unlocked and no Magic_damage bought yet; every other case opens the requested tab.
            if (CurrentLevel != 0 || Save.UnlockedLevels != 2 || Save.UpgradeProgress[(int)Upgrades.UpgradeType.Magic_damage] != 0)
            {
                OpenMainMenu(openTab, true, false);
            }
            else
            {
                OpenMainMenu(MainMenuTabs.Upgrades, true, false);
            }

            // Advances the remembered level but never past the last unlocked one. With 5 unlocked,
            // level 4 plus 1 stays at 4.
            CurrentLevel += incrementLevel;
            if (CurrentLevel > Save.UnlockedLevels - 1) CurrentLevel = Save.UnlockedLevels - 1;

            // From 4 unlocked levels on, permission is requested on every quit.
            if (Save.UnlockedLevels >= 4)
            {
                Notifications.AskNotificationPermission();
            }
        }

        private static void ControlCommon()
        {
            // Escape, which is also the Android back button, closes the topmost layer first:
            // dialog, rate window, About, level select, special offer, upgrade window, skin
            // preview, skin window. Only then does it act on the game state.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (DialogWindowActive)
                {
                    CancelDialog();
                }
                else if (GuiRateGameWindow != null)
                {
                    Reviews.CloseRateGameWindow();
                }
                else if (GuiAbout != null)
                {
                    CloseAbout();
                }
                else if (SelectLevelWindowActive)
                {
                    CancelLevelSelect();
                }
                else if (BankSpecialOfferDetailsWindowActive)
                {
                    CancelBankSpecialOffer();
                }
                else if (SelectUpgradeWindowActive)
                {
                    CancelUpgradeSelect();
                }
                else if (GuiCastleSkinPreview != null)
                {
                    StopPreviewCastleSkin();
                }
                else if (SelectCastleSkinWindowActive)
                {
                    CancelCastleSkinSelect();
                }
                else if (GameState != GameStates.StartCinematic)
                {
                    if (GameState != GameStates.StartScreen)
                    {
                        if (GameState == GameStates.MainMenu)
                        {
                            // In the menu, Escape returns to Levels, and from Levels it asks to
                            // quit where ApplicationQuitable allows it.
                            if (MainMenuTab != MainMenuTabs.Levels)
                            {
                                SelectMainMenuTab(MainMenuTabs.Levels);
                            }
                            else
                            {
                                // just close application with confirmation
                                if (ApplicationQuitable())
                                {
                                    CloseApplicationWindow();
                                }
                            }
                        }
                        else if (GameState == GameStates.Game)
                        {
                            // In a level, Escape toggles pause while the level runs, pausing only
                            // if the pause button is visible. After completion it leaves the level
                            // with an increment of 1.
                            if (!LevelCompleted())
                            {
                                if (!GamePaused)
                                {
                                    if (GuiGame.transform.Find("Button_Pause").gameObject.activeSelf)
                                    {
                                        PauseGame();
                                    }
                                }
                                else
                                {
                                    ContinueGame();
                                }
                            }
                            else
                            {
                                QuitLevel(1, MainMenuTabs.Levels);
                            }
                        }
                    }
                }
            }
            
            // Debug Keys

            if (InEditor())
            {
                // Editor-only cheat and capture keys.
                if (Input.GetKeyDown(KeyCode.G))
                {
                    DebugGame.DebugCheatAddGold();
                }
                if (Input.GetKeyDown(KeyCode.D))
                {
                    DebugGame.DebugCheatDecreaseGold();
                }
                if (Input.GetKeyDown(KeyCode.U))
                {
                    DebugGame.DebugCheatResetUpgrades();
                }
                if (Input.GetKeyDown(KeyCode.F))
                {
                    DebugGame.DebugCheatFullUpgrades();
                }
                
                if (Input.GetKeyDown(KeyCode.W))
                {
                    DebugGame.DebugCheatUnlockLevels();
                }
                if (Input.GetKeyDown(KeyCode.L))
                {
                    DebugGame.DebugCheatUnlockLevelsLarge();
                }
                if (Input.GetKeyDown(KeyCode.R))
                {
                    DebugGame.DebugCheatResetProgress();
                }
                if (Input.GetKeyDown(KeyCode.H))
                {
                    DebugGame.DebugCheatShowHelp();
                }
                if (Input.GetKeyDown(KeyCode.C))
                {
                    DebugGame.DebugCheatShowConsole();
                }
                if (Input.GetKeyDown(KeyCode.A))
                {
                    DebugGame.DebugCheatShowAd();
                }
                if (Input.GetKeyDown(KeyCode.X))
                {
                    DebugGame.ToggleIphoneXScreen();
                }
                if (Input.GetKeyDown(KeyCode.P)) //P
                {
                    // Screenshot paths are relative, one folder up, with the date and Time.time in
                    // the name.
                    ScreenCapture.CaptureScreenshot("..\\Screenshots\\Screenshot__"+ System.DateTime.Now.ToString(CultureInfo.InvariantCulture).Replace(':', '-').Replace('/', '_').Replace(' ', '_') + "__" + Time.time + ".png");
                    
                    DebugLogger.Log("Screenshot captured");
                    
                    if (Input.GetKeyDown(KeyCode.P))
                    {
                        Application.OpenURL("..\\Screenshots\\");
                    }
                }
                if (Input.GetKeyDown(KeyCode.V)) // V
                {
                    // Toggles the continuous capture that OnUpdate performs every 6th frame.
                    DebugGame.ContinuousScreenshoting = !DebugGame.ContinuousScreenshoting;
                    if (DebugGame.ContinuousScreenshoting)
                    {
                        DebugLogger.Log("Continuous screenshoting started!");
                    }
                    else
                    {
                        DebugLogger.Log("Continuous screenshoting stopped!");
                        Application.OpenURL("..\\Screenshots\\");
                    }
                }
            }

            // Button focus, dragging, the wheel and taps are all skipped while ControlsLocked is
            // set.
            if (!ControlsLocked)
            {
                CheckForButtonsFocused();

                // The scroll moves opposite to the pointer, scaled by 1/Width, so dragging one
                // full width moves 1 unit. With Width 600, a drag from x 300 to 150 sets x to the
                // start value plus 0.25.
                if (ScrollingNow && ScrollingObject != null && ScrollingObject.activeSelf && !ScrollingLocked)
                {
                    Vector2 vectorOfTap = MainTapPosition();
                    
                    float shiftFactor = (1.0f / GameScreen.Width());
                    
                    if (ScrollingObject != null)
                    {
                        ScrollingObject.GetComponent<GuiScroll>().SetScrollPosition(ScrollingStartPosition.x - (vectorOfTap.x - ScrollingStartTapPosition.x) * shiftFactor,
                            ScrollingStartPosition.y - (vectorOfTap.y - ScrollingStartTapPosition.y) * shiftFactor);
                    }

                    // Uses the position from three frames back. Once it is 4% of the width from
                    // the start (24 pixels at Width 600), buttons stop responding to this tap.
                    ScrollingLastTapPosition = Camera.main.WorldToScreenPoint(TapLastPositions[3]);
                    if (!ButtonsScrollLocked && Vector2.Distance(ScrollingLastTapPosition, ScrollingStartTapPosition) >= 0.04 * GameScreen.Width())
                    {
                        ButtonsScrollLocked = true;
                    }
                }

                if (PcBuild())
                {
                    // On PC, left button down and up map to StartTap and StopTap, and both can
                    // happen in the same frame.
                    if (Input.GetMouseButtonDown(0))
                    {
                        StartTap();
                    }
                    if (Input.GetMouseButtonUp(0))
                    {
                        StopTap();
                    }
                    
                    if (ScrollingObject != null && ScrollingObject.activeSelf && !ScrollingLocked)
                    {
                        float scrollWheel = Input.GetAxis("Mouse ScrollWheel");
                        if (scrollWheel != 0)
                        {
                            // The wheel sets only the vertical scroll speed, at a third of the
                            // axis value.
                            ScrollingObject.GetComponent<GuiScroll>().SetScrollSpeed(0, scrollWheel * 0.33f);
                        }
                    }
                }
                if (MobileBuild())
                {
                    // The first finger to begin while no tap is pressed becomes the tracked tap;
                    // other fingers ending are ignored.
                    if (Input.touchCount > 0)
                    {
                        for (int i = 0; i < Input.touches.Length; i++)
                        {
                            if (Input.touches[i].phase == TouchPhase.Began)
                            {
                                if (!TapPressed)
                                {
                                    TapFingerId = Input.touches[i].fingerId;
                                    StartTap();
                                }
                            }
                            else if (Input.touches[i].phase == TouchPhase.Ended || Input.touches[i].phase == TouchPhase.Canceled)
                            {
                                if (TapFingerId == Input.touches[i].fingerId)
                                {
                                    StopTap();
                                }
                            }
                        }
                    }
                }
            }
        }

        private static void StartTap()
        {
            TapPressed = true;
            
            // Fills the whole history with the start point, so StopTap never reads positions left
            // from an earlier tap.
            Vector2 vectorInGameScene = Camera.main.ScreenToWorldPoint(MainTapPosition());
            for (int i = 0; i < TapLastPositionCount; i++)
            {
                TapLastPositions[i] = vectorInGameScene;
            }

            // A drag starts only if none is running and the tap lies inside the scroll's clickable
            // rectangle. Each bound mixes width and height terms: center = W*XByWidth +
            // H*XByHeight, half size = (W*XSizeByWidth + H*XSizeByHeight)/2. With W 600, XByWidth
            // 0.5, XSizeByWidth 1 and the other terms 0, x must lie between 0 and 600.
            if (!ScrollingNow && ScrollingObject != null && ScrollingObject.activeSelf)
            {
                // A fling still moving stops on any touch, even outside the clickable area.
                ScrollingObject.GetComponent<GuiScroll>().StopScrolling();
                
                GuiScroll myGuiScroll = ScrollingObject.GetComponent<GuiScroll>();
                if (MainTapPosition().x >= GameScreen.Width() * myGuiScroll.ClickableAreaXByWidth + GameScreen.Height() * myGuiScroll.ClickableAreaXByHeight - GameScreen.Width() * myGuiScroll.ClickableAreaXSizeByWidth * 0.5f - GameScreen.Height() * myGuiScroll.ClickableAreaXSizeByHeight * 0.5f)
                    if (MainTapPosition().y >= GameScreen.Width() * myGuiScroll.ClickableAreaYByWidth + GameScreen.Height() * myGuiScroll.ClickableAreaYByHeight - GameScreen.Width() * myGuiScroll.ClickableAreaYSizeByWidth * 0.5f - GameScreen.Height() * myGuiScroll.ClickableAreaYSizeByHeight * 0.5f)
                        if (MainTapPosition().x <= GameScreen.Width() * myGuiScroll.ClickableAreaXByWidth + GameScreen.Height() * myGuiScroll.ClickableAreaXByHeight + GameScreen.Width() * myGuiScroll.ClickableAreaXSizeByWidth * 0.5f + GameScreen.Height() * myGuiScroll.ClickableAreaXSizeByHeight * 0.5f)
                            if (MainTapPosition().y <= GameScreen.Width() * myGuiScroll.ClickableAreaYByWidth + GameScreen.Height() * myGuiScroll.ClickableAreaYByHeight + GameScreen.Width() * myGuiScroll.ClickableAreaYSizeByWidth * 0.5f + GameScreen.Height() * myGuiScroll.ClickableAreaYSizeByHeight * 0.5f)
                            {
                                ScrollingStartTapPosition = MainTapPosition();
                                ScrollingLastTapPosition = ScrollingStartTapPosition;
                                ScrollingStartPosition = myGuiScroll.ScrollingPosition;
                                ScrollingNow = true;
                                ButtonsScrollLocked = false;
                            }
            }

            // Buttons are checked first; in a level, a tap that hit a button does not also cast.
            bool buttonPressed = CheckForButtonsPressed(false);
            
            if (GameState == GameStates.Game)
            {
                if (!buttonPressed && !GamePaused)
                {
                    // A tap inside the fort zone starts casting a fireball. Elsewhere it shows a
                    // wrong-zone effect and the touch-zone hint, without restarting a hint already
                    // on screen.
                    if (TapInFortZone(true))
                    {
                        Player.StartCastingSpell(Spell.TypesOfSpell.Fireball, false);
                    }
                    else
                    {
                        Effect.AddEffect(Camera.main.ScreenToWorldPoint(MainTapPosition()), Vector3.one, Effect.TypeOfEffect.Wrong_zone, false, new Vector2(0, 0), -141, -141, 1);
                        ShowTouchZone(false);
                    }
                }
            }
            else if (GameState == GameStates.StartScreen)
            {
                // Any tap leaves the title screen: to the menu once more than one level is
                // unlocked, otherwise straight into level 0.
                GuiGameName.SetActive(false);
                if (Save.UnlockedLevels > 1)
                {
                    OpenMainMenu(MainMenuTabs.Levels, false, false);
                }
                else
                {
                    StartNewGame(0);
                }
            }
            else if (GameState == GameStates.StartCinematic)
            {
                // Taps are ignored while the engine splash screen is showing; after that, a tap
                // stops the cinematic.
                if (!ShowingSplashScreen())
                {
                    CinematicOnStart.GetComponent<CinematicIntro>().StopCinematic();
                }
            }

            CursorScript.ChangeCursorIcon(true);
        }

        public static void StopTap()
        {
            // The release work runs once per tap; the lines after this block run on every call.
            if (TapPressed)
            {
                TapPressed = false;
                // Releasing throws a spell that is being cast.
                if (GameState == GameStates.Game && !GamePaused && Player.SpellIsBeingCasted)
                {
                    Player.TryThrowSpell();
                }
                
                bool onlyTrackPosition = false;
            
                if (ScrollingObject != null && ScrollingNow && !ScrollingLocked)
                {
                    Vector2 vectorOfTap = MainTapPosition();

                    // The shift is the three-frames-old position minus the current one. Over 15
                    // pixels counts as a flick: the scroll is flung and no button is pressed on
                    // release.
                    Vector2 shift = ScrollingLastTapPosition - vectorOfTap;
                    if (shift.magnitude > 15) // 15 pix
                    {
                        onlyTrackPosition = true;
                    }
                    
                    // Fling speed per axis is shift/4 times ScrollingTapReleaseAcceleration/Width.
                    // A shift of (0, 40) with acceleration.y 600 and Width 600 gives speed y = 10.
                    shift =  shift / 4;
                    
                    Vector2 vectorAcceleration = new Vector2(ScrollingObject.GetComponent<GuiScroll>().ScrollingTapReleaseAcceleration.x / GameScreen.Width(), ScrollingObject.GetComponent<GuiScroll>().ScrollingTapReleaseAcceleration.y / GameScreen.Width());
                    shift = new Vector2(shift.x * vectorAcceleration.x, shift.y * vectorAcceleration.y);

                    ScrollingObject.GetComponent<GuiScroll>().SetScrollSpeed(shift.x, shift.y);
                }

                if (!onlyTrackPosition)
                {
                    // On PC, all buttons are checked for a release press; on mobile, only
                    // SelectedButton is asked, and only if no drag locked buttons.
                    if (PcBuild())
                    {
                        CheckForButtonsPressed(true);
                    }
                    if (MobileBuild())
                    {
                        if (SelectedButton != null)
                        {
                            if (!ButtonsScrollLocked)
                            {
                                SelectedButton.GetComponent<GuiSprite>().CheckForPressedMobile();
                            }
            
                            SelectedButton = null;
                        }
                    }
                }
            }

            ScrollingNow = false;
            ButtonsScrollLocked = false;
            
            DebugLogger.ReleaseCap();
            
            CursorScript.ChangeCursorIcon(false);
        }

        /// <summary>
        /// Unity reports destroyed objects as null, so this pass also removes dead entries from
        /// GuiButtons; the i-- keeps the element that slides into the freed index from being
        /// skipped.
        /// </summary>
        private static bool CheckForButtonsFocused()
        {
            bool buttonIsFocused = false;
            for (int i = 0; i < GuiButtons.Count; i++)
            {
                if (GuiButtons[i] != null)
                {
                    buttonIsFocused = GuiButtons[i].GetComponent<GuiSprite>().CheckForFocused();
                }
                else
                {
                    GuiButtons.Remove(GuiButtons[i]);
                    i--;
                }
            }

            return buttonIsFocused;
        }

        /// <summary>
        /// Stops at the first button that reports a press, so at most one button acts per check.
        /// Nothing is checked while a drag has locked buttons.
        /// </summary>
        private static bool CheckForButtonsPressed(bool onRelease)
        {
            bool buttonPressed = false;
            if (!ScrollingNow || (ScrollingNow && !ButtonsScrollLocked))
            {
                for (int i = 0; i < GuiButtons.Count; i++)
                {
                    if (GuiButtons[i].GetComponent<GuiSprite>().CheckForPressed(onRelease))
                    {
                        buttonPressed = true;
                        break;
                    }
                }
            }

            return buttonPressed;
        }

        public static void PauseGame()
        {
            StopTap();

            GamePaused = true;
            // timeScale 0 freezes deltaTime-driven work; unscaled timers such as the level title
            // and level complete animations still run.
            Time.timeScale = 0;

            GuiGame.transform.Find("Button_Pause").gameObject.SetActive(false);
            
            GuiPause.transform.Find("Button_Sound/Button_Sound_Off_Pic").gameObject.SetActive(Save.SoundVolume == 0);
            GuiPause.transform.Find("Button_Music/Button_Music_Off_Pic").gameObject.SetActive(Save.MusicVolume == 0);
            
            // One row per objective, with rows named 1 to 3. ObjectivesCompleted picks the mark:
            // -1 shows Failed, 1 shows a dimmed check and text, 2 shows a plain check, and 0 shows
            // just the reward.
            for (int i = 0; i < Balance.GetObjectivesByLevelNumber(CurrentLevel).Length; i++)
            {
                
                GuiPause.transform.Find("Objectives").Find((i + 1).ToString()).Find("Objective").Find("Text").GetComponent<TextMesh>().text = Localization.AddLineBreaks(ObjectiveName(Balance.ActualLevelNumber(CurrentLevel), Balance.GetObjectivesByLevelNumber(CurrentLevel)[i]), 22);
                
                GuiPause.transform.Find("Objectives").Find((i + 1).ToString()).Find("Reward").Find("Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumber(Balance.GetObjectiveRewardByLevelNumber(CurrentLevel), true);

                if (ObjectivesCompleted[i] == -1)
                {
                    GuiPause.transform.Find("Objectives").Find((i + 1).ToString()).Find("Reward").gameObject.SetActive(false);
                    GuiPause.transform.Find("Objectives").Find((i + 1).ToString()).Find("Objective").Find("Failed").gameObject.SetActive(true);
                }
                else
                {
                    if (ObjectivesCompleted[i] == 1)
                    {
                        GuiPause.transform.Find("Objectives").Find((i + 1).ToString()).Find("Reward").gameObject.SetActive(false);
                        
                        GuiPause.transform.Find("Objectives").Find((i + 1).ToString()).Find("Objective").Find("Check").gameObject.SetActive(true);
                        GuiPause.transform.Find("Objectives").Find((i + 1).ToString()).Find("Objective").Find("Check").GetComponent<tk2dSprite>().color = ColorCheckObjectiveCompletedBefore;
                        GuiPause.transform.Find("Objectives").Find((i + 1).ToString()).Find("Objective").Find("Text").GetComponent<TextMesh>().color = ColorTextObjectiveCompletedBefore;
                    }
                    else
                    {
                        if (ObjectivesCompleted[i] == 2)
                        {
                            GuiPause.transform.Find("Objectives").Find((i + 1).ToString()).Find("Reward").gameObject.SetActive(false);
                        
                            GuiPause.transform.Find("Objectives").Find((i + 1).ToString()).Find("Objective").Find("Check").gameObject.SetActive(true);
                        }
                    }
                }   
            }
            
            ShowLevelFeatures(GuiPause.transform.Find("Features"), CurrentLevel);
            
            GuiPause.transform.Find("Text_Pause").GetComponent<TextMesh>().text = WaveNumberName();
            
            // Hides rows past the level's objective count; a one-objective level hides rows 2 and
            // 3.
            for (int i = Balance.GetObjectivesByLevelNumber(CurrentLevel).Length; i < 3; i++)
            {
                GuiPause.transform.Find("Objectives").Find((i + 1).ToString()).gameObject.SetActive(false);
            }

            // Setting ColliderYByWidth to 100 moves the spell panel's collider out of reach under
            // the pause screen; ContinueGame restores 0.
            SetSpellPanelActivity(false);
            GuiPause.SetActive(true);
            
            // Saves on every pause, and ApplicationPause pauses a running level when the app is
            // backgrounded.
            Save.WriteOnDisk(false);
        }

        public static void ContinueGame()
        {
            StopTap();
            
            GamePaused = false;
            Time.timeScale = 1;

            GuiGame.transform.Find("Button_Pause").gameObject.SetActive(true);
            
            GuiPause.SetActive(false);
            
            SetSpellPanelActivity(true);
        }
        
        public static void SetSpellPanelActivity(bool activate)
        {
            if (activate)
            {
                GuiGame.transform.Find("Spell_Panel").gameObject.GetComponent<GuiSpriteParent>().ColliderYByWidth = 0;
            }
            else
            {
                GuiGame.transform.Find("Spell_Panel").gameObject.GetComponent<GuiSpriteParent>().ColliderYByWidth = 100;
            }
        }

        /// <summary>
        /// Stores the upgrade in CurrentUpgrade for BuyUpgrade, blocks the menu's buttons, and
        /// locks the buy button while the prerequisite upgrade has no level.
        /// </summary>
        public static void ShowUpgradeWindow(Upgrades.UpgradeType upgradeType, Upgrades.UpgradeType neededUpgradeType)
        {
            CurrentUpgrade = upgradeType;
            
            StopTap();
            SelectUpgradeWindowActive = true;
            BlockAllButtons();
            
            GuiUpgradeWindow = Instantiate(Resources.Load("GUI/Upgrades/GUI_Upgrade_Window")) as GameObject;

            // Disable or enable the buy button

            if (neededUpgradeType != Upgrades.UpgradeType.None)
            {
                if (Save.UpgradeProgress[(int) neededUpgradeType] <= 0)
                {
                    GuiUpgradeWindow.transform.Find("Button_Yes").GetComponent<GuiSprite>().ButtonBlocked = true;
                    GuiUpgradeWindow.transform.Find("Button_Yes").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeBuyButtonLocked;
                    GuiUpgradeWindow.transform.Find("Button_Yes").GetComponent<tk2dTiledSprite>().color = ColorUpgradeBuyButtonLocked;
                    
                    GuiUpgradeWindow.transform.Find("Button_Yes_Borders").GetComponent<GuiSprite>().ButtonBlocked = true;
                    GuiUpgradeWindow.transform.Find("Button_Yes_Borders").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeBuyButtonLocked;
                    GuiUpgradeWindow.transform.Find("Button_Yes_Borders").GetComponent<tk2dSlicedSprite>().color = ColorUpgradeBuyButtonLocked;
                
                    GuiUpgradeWindow.transform.Find("Button_Yes_Pic").GetComponent<GuiSprite>().ButtonBlocked = true;
                    GuiUpgradeWindow.transform.Find("Button_Yes_Pic").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeBuyButtonLocked;
                    GuiUpgradeWindow.transform.Find("Button_Yes_Pic").GetComponent<tk2dSprite>().color = ColorUpgradeBuyButtonLocked;
                    
                    // The note names the prerequisite through its localization key, wrapped at 33
                    // characters.
                    GuiUpgradeWindow.transform.Find("Upgrade_Required").GetComponent<TextMesh>().text = Localization.AddLineBreaks(Localization.GetLocalizedText("#upgrade_required").Replace("[0]", Localization.GetLocalizedText("#upgrade_name_" + neededUpgradeType.ToString().ToLower())), 33);
                } 
            }

            RefreshUpgradeWindow(upgradeType);
        }

        /// <summary>
        /// Called again after each purchase, so it rebuilds all text from the current save. It can
        /// lock the buy button but never unlocks it.
        /// </summary>
        public static void RefreshUpgradeWindow(Upgrades.UpgradeType upgradeType)
        {
            // Update description

            Transform upgradeWindowTransform = GuiUpgradeWindow.transform;
                
            upgradeWindowTransform.Find("Upgrade_Name").GetComponent<TextMesh>().text = Localization.AddLineBreaks(Localization.GetLocalizedText("#upgrade_name_" + upgradeType.ToString().ToLower()), 17);
            upgradeWindowTransform.Find("Upgrade_Picture").Find("Pic").GetComponent<tk2dSprite>().SetSprite("upgrade_" + upgradeType.ToString().ToLower());
            upgradeWindowTransform.Find("Upgrade_Picture").Find("Text").GetComponent<TextMesh>().text = Upgrades.IconText(upgradeType);
            
            if (Upgrades.MaxUpgraded(upgradeType))
            {
                upgradeWindowTransform.Find("Upgrade_Picture").Find("Text").GetComponent<TextMesh>().color = ColorUpgradeProgressTextMaxYes;
            }
            else
            {
                upgradeWindowTransform.Find("Upgrade_Picture").Find("Text").GetComponent<TextMesh>().color = ColorUpgradeProgressTextMaxNo;
            }
            
            string upgradeDescription = Localization.AddLineBreaks(Localization.GetLocalizedText("#upgrade_description_" + upgradeType.ToString().ToLower()), 33);

            // Another level can be bought when progress is below the max, or when MaxProgress is
            // -1, which places no limit here.
            if (Save.UpgradeProgress[(int) upgradeType] < Upgrades.MaxProgress(upgradeType) || Upgrades.MaxProgress(upgradeType) == -1)
            {
                // At level 0 the text shows the next level's effect, except for single-level
                // upgrades. Above 0 it shows the current and next effect, so at level 2 it shows
                // effect(2) and effect(3).
                if (Save.UpgradeProgress[(int) upgradeType] == 0)
                {
                    if (Upgrades.MaxProgress(upgradeType) != 1)
                    {
                        upgradeDescription += "\n\n" + Localization.AddLineBreaks(Localization.GetLocalizedText("#upgrade_postfix_first").Replace("[0]", Upgrades.UpgradeEffectText(upgradeType, Save.UpgradeProgress[(int)upgradeType] + 1)), 33);
                    }
                }
                else
                {
                    upgradeDescription += "\n\n" + Localization.AddLineBreaks(Localization.GetLocalizedText("#upgrade_postfix_progress").Replace("[0]", Upgrades.UpgradeEffectText(upgradeType, Save.UpgradeProgress[(int)upgradeType])).Replace("[1]", Upgrades.UpgradeEffectText(upgradeType, Save.UpgradeProgress[(int)upgradeType] + 1)), 33);
                }
                
                // Shows the next level's price; with 2 levels owned this is Cost(type, 3).
                upgradeWindowTransform.Find("Cost_Line").Find("Gold_Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumber(Upgrades.Cost(upgradeType, Save.UpgradeProgress[(int)upgradeType] + 1), true);
                
                if (Upgrades.Buyable(upgradeType))
                {
                    upgradeWindowTransform.Find("Cost_Line").Find("Gold_Count").GetComponent<TextMesh>().color = ColorUpgradeTextBuyableYes;
                }
                else
                {
                    upgradeWindowTransform.Find("Cost_Line").Find("Gold_Count").GetComponent<TextMesh>().color = ColorUpgradeTextBuyableNo;
                }
            }
            else
            {
                // At the max, single-level upgrades get their own note and others show the final
                // effect. The cost line is hidden and the buy button is locked.
                if (Upgrades.MaxProgress(upgradeType) == 1)
                {
                    upgradeDescription += "\n\n" + Localization.AddLineBreaks(Localization.GetLocalizedText("#upgrade_postfix_single"), 33);
                }
                else
                {
                    upgradeDescription += "\n\n" + Localization.AddLineBreaks(Localization.GetLocalizedText("#upgrade_postfix_last").Replace("[0]", Upgrades.UpgradeEffectText(upgradeType, Save.UpgradeProgress[(int)upgradeType])), 33);
                }

                upgradeWindowTransform.Find("Cost_Line").gameObject.SetActive(false);

                upgradeWindowTransform.Find("Button_Yes").GetComponent<GuiSprite>().ButtonBlocked = true;
                upgradeWindowTransform.Find("Button_Yes").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeBuyButtonLocked;
                upgradeWindowTransform.Find("Button_Yes").GetComponent<tk2dTiledSprite>().color = ColorUpgradeBuyButtonLocked;

                upgradeWindowTransform.Find("Button_Yes_Borders").GetComponent<GuiSprite>().ButtonBlocked = true;
                upgradeWindowTransform.Find("Button_Yes_Borders").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeBuyButtonLocked;
                upgradeWindowTransform.Find("Button_Yes_Borders").GetComponent<tk2dSlicedSprite>().color = ColorUpgradeBuyButtonLocked;

                upgradeWindowTransform.Find("Button_Yes_Pic").GetComponent<GuiSprite>().ButtonBlocked = true;
                upgradeWindowTransform.Find("Button_Yes_Pic").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeBuyButtonLocked;
                upgradeWindowTransform.Find("Button_Yes_Pic").GetComponent<tk2dSprite>().color = ColorUpgradeBuyButtonLocked;
            }
            
            upgradeWindowTransform.Find("Upgrade_Description").GetComponent<TextMesh>().text = upgradeDescription;
        }

        /// <summary>
        /// Removes the window's buttons and their direct children from GuiButtons before destroying
        /// it, so the list keeps no entries for destroyed objects.
        /// </summary>
        public static void CancelUpgradeSelect()
        {
            StopTap();
            SelectUpgradeWindowActive = false;
            UnblockAllButtons();
            
            foreach (Transform child in GuiUpgradeWindow.transform)
            {
                if (child.GetComponent<GuiSprite>() != null && child.GetComponent<GuiSprite>().ButtonAction != GuiSprite.ButtonActions.None)
                {
                    GuiButtons.Remove(child.gameObject);
                    
                    foreach (Transform child2 in child)
                    {
                        GuiButtons.Remove(child2.gameObject);
                    }
                }
            }
            
            Destroy(GuiUpgradeWindow);
        }
        
        public static void BuyUpgrade()
        {
            // Price of the next level; with 3 levels owned this is Cost(type, 4).
            int upgradeCost = Upgrades.Cost(CurrentUpgrade, 1 + Save.UpgradeProgress[(int) CurrentUpgrade]);
            if (GoldCanBeChanged(-upgradeCost))
            {
                ChangeGold(-upgradeCost, true, true);
                // Checked before AddUpgradeProgress, so only the first Magic_damage purchase
                // highlights the Levels tab.
                if (CurrentUpgrade == Upgrades.UpgradeType.Magic_damage && Save.UpgradeProgress[(int) Upgrades.UpgradeType.Magic_damage] == 0)
                {
                    HighlightLevelsTab(true);
                }
                
                Upgrades.AddUpgradeProgress(CurrentUpgrade, 1);
                RefreshUpgradeWindow(CurrentUpgrade);
                RefreshUpgradesTree();
                Save.WriteOnDisk(true);
            }
            else
            {
                // Not enough gold: the window closes and the bank opens with this cost, so it can
                // point at a pack covering the shortfall.
                CancelUpgradeSelect();
                OpenBankToGetGold(upgradeCost);
            }
        }

        public static void ShowCastleSkinWindow(Castle.CastleSkins skinType)
        {
            CurrentCastleSkinInWindow = skinType;
            
            // Star skins unlock automatically when the window opens once ProgressStars reaches the
            // price; they have no purchase step.
            if (Castle.ResourceForCastleSkinUnlock(CurrentCastleSkinInWindow) == Balance.GameResource.Stars && Save.CastleSkinsUnlocks[(int) CurrentCastleSkinInWindow] == 0 && Castle.PriceForCastleSkinUnlock(CurrentCastleSkinInWindow) <= ProgressStars)
            {
                GameAnalytics.UnlockCastleSkin(CurrentCastleSkinInWindow.ToString(), Save.UnlockedLevels);  
                Save.CastleSkinsUnlocks[(int) CurrentCastleSkinInWindow] = 1;
                RefreshCastleSkinsTree();
                Save.WriteOnDisk(true);
            }
            
            StopTap();
            SelectCastleSkinWindowActive = true;
            BlockAllButtons();
            
            GuiCastleSkinWindow = Instantiate(Resources.Load("GUI/Upgrades/GUI_Castle_Skin_Window")) as GameObject;
            GuiCastleSkinWindow.transform.Find("Button_Random_Skins_List/Off_Pic").gameObject.SetActive(Save.CastleSkinsRandomBans[(int) skinType] == 1); 
            
            GuiCastleSkinWindow.transform.Find("Name").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#castle_skin_name_" + skinType.ToString().ToLower());
            GuiCastleSkinWindow.transform.Find("Pic").GetComponent<tk2dSprite>().SetSprite("castle_" + skinType.ToString().ToLower() + "_icon");

            RefreshCastleSkinWindow();
        }

        public static void RefreshCastleSkinWindow()
        {
            bool requirementNotMet = false; 
            bool skinSelected =  Save.CastleSkin == (int) CurrentCastleSkinInWindow;
            // The action button starts locked for the skin that is already selected. Later checks
            // can also lock it, and nothing in this method unlocks it.
            bool turnOffButton = skinSelected;
            
            // Unlocked skins show Select or Selected and hide all requirements. Non-Random skins
            // show the random-list toggle; Random shows a description in its place.
            if (Save.CastleSkinsUnlocks[(int) CurrentCastleSkinInWindow] == 1)
            {
                GuiCastleSkinWindow.transform.Find("Select").gameObject.SetActive(!skinSelected);
                GuiCastleSkinWindow.transform.Find("Selected").gameObject.SetActive(skinSelected);
                GuiCastleSkinWindow.transform.Find("Button_Yes_Iap").gameObject.SetActive(false);
                GuiCastleSkinWindow.transform.Find("Button_Yes").gameObject.SetActive(true);

                if (CurrentCastleSkinInWindow == Castle.CastleSkins.Random)
                {
                    GuiCastleSkinWindow.transform.Find("Button_Random_Skins_List").gameObject.SetActive(false);
                    GuiCastleSkinWindow.transform.Find("Text_Random_Skins_List").gameObject.SetActive(false);
                    GuiCastleSkinWindow.transform.Find("Description").GetComponent<TextMesh>().text = Localization.AddLineBreaks(Localization.GetLocalizedText("#castle_skin_description_random"), 32);
                    GuiCastleSkinWindow.transform.Find("Description").gameObject.SetActive(true);
                }
                else
                {
                    GuiCastleSkinWindow.transform.Find("Description").gameObject.SetActive(false);
                    GuiCastleSkinWindow.transform.Find("Button_Random_Skins_List").gameObject.SetActive(true);
                    GuiCastleSkinWindow.transform.Find("Text_Random_Skins_List").gameObject.SetActive(true);
                }

                GuiCastleSkinWindow.transform.Find("Requirements/Stars").gameObject.SetActive(false);   
                GuiCastleSkinWindow.transform.Find("Requirements/Gold").gameObject.SetActive(false);  
                GuiCastleSkinWindow.transform.Find("Requirements/Cost").gameObject.SetActive(false);               
            }
            else
            {
                // A locked star skin has no action, since it unlocks when the window opens.
                if (Castle.ResourceForCastleSkinUnlock(CurrentCastleSkinInWindow) == Balance.GameResource.Stars) turnOffButton = true;
                
                GuiCastleSkinWindow.transform.Find("Select").gameObject.SetActive(false);
                GuiCastleSkinWindow.transform.Find("Selected").gameObject.SetActive(false);
                GuiCastleSkinWindow.transform.Find("Button_Random_Skins_List").gameObject.SetActive(false);
                GuiCastleSkinWindow.transform.Find("Text_Random_Skins_List").gameObject.SetActive(false);
                
                if (Castle.ResourceForCastleSkinUnlock(CurrentCastleSkinInWindow) == Balance.GameResource.Stars)
                {
                    GuiCastleSkinWindow.transform.Find("Description").GetComponent<TextMesh>().text = Localization.AddLineBreaks(Localization.GetLocalizedText("#castle_skin_description_stars"), 32);
                    requirementNotMet = true;
                }
                else if (Castle.ResourceForCastleSkinUnlock(CurrentCastleSkinInWindow) == Balance.GameResource.Gold)
                {
                    GuiCastleSkinWindow.transform.Find("Description").GetComponent<TextMesh>().text = Localization.AddLineBreaks(Localization.GetLocalizedText("#castle_skin_description_gold"), 32);
                    // The gold price turns red when Castle reports the skin cannot be bought right
                    // now.
                    requirementNotMet = !Castle.CastleSkinBuyable(CurrentCastleSkinInWindow);
                }
                else if (Castle.ResourceForCastleSkinUnlock(CurrentCastleSkinInWindow) == Balance.GameResource.RealMoney)
                {
                    if (RealMoneyCastleSkinsAvailable())
                    {
                        GuiCastleSkinWindow.transform.Find("Description").GetComponent<TextMesh>().text = Localization.AddLineBreaks(Localization.GetLocalizedText("#castle_skin_description_real_money"), 32);   
                    }
                    else
                    {
                        GuiCastleSkinWindow.transform.Find("Description").GetComponent<TextMesh>().text = Localization.AddLineBreaks(Localization.GetLocalizedText("#castle_skin_description_not_supported"), 32);
                    }
                }
                GuiCastleSkinWindow.transform.Find("Description").gameObject.SetActive(true);
                
                GuiCastleSkinWindow.transform.Find("Requirements/Cost").GetComponent<TextMesh>().text = Localization.GetSeparatedNumberLong(Castle.PriceForCastleSkinUnlock(CurrentCastleSkinInWindow), true);
                if (Castle.ResourceForCastleSkinUnlock(CurrentCastleSkinInWindow) == Balance.GameResource.Stars)
                {
                    GuiCastleSkinWindow.transform.Find("Requirements/Stars").gameObject.SetActive(true);
                    GuiCastleSkinWindow.transform.Find("Requirements/Gold").gameObject.SetActive(false);
                    GuiCastleSkinWindow.transform.Find("Requirements/Cost").gameObject.SetActive(true);
                    GuiCastleSkinWindow.transform.Find("Button_Yes_Iap").gameObject.SetActive(false);
                    GuiCastleSkinWindow.transform.Find("Button_Yes").gameObject.SetActive(true);
                }
                else if (Castle.ResourceForCastleSkinUnlock(CurrentCastleSkinInWindow) == Balance.GameResource.Gold)
                {
                    GuiCastleSkinWindow.transform.Find("Requirements/Stars").gameObject.SetActive(false);
                    GuiCastleSkinWindow.transform.Find("Requirements/Gold").gameObject.SetActive(true);
                    GuiCastleSkinWindow.transform.Find("Requirements/Cost").gameObject.SetActive(true);
                    GuiCastleSkinWindow.transform.Find("Button_Yes_Iap").gameObject.SetActive(false);
                    GuiCastleSkinWindow.transform.Find("Button_Yes").gameObject.SetActive(true);
                }
                else if (Castle.ResourceForCastleSkinUnlock(CurrentCastleSkinInWindow) == Balance.GameResource.RealMoney)
                {
                    // Real-money skins hide the price text. The IAP button is used where
                    // RealMoneyCastleSkinsAvailable allows it; otherwise the plain button is shown
                    // and locked.
                    if (Castle.IapForCastleSkin(CurrentCastleSkinInWindow).HasValue)
                    {
                        GuiCastleSkinWindow.transform.Find("Requirements/Stars").gameObject.SetActive(false);   
                        GuiCastleSkinWindow.transform.Find("Requirements/Gold").gameObject.SetActive(false);  
                        GuiCastleSkinWindow.transform.Find("Requirements/Cost").gameObject.SetActive(false);
                        if (RealMoneyCastleSkinsAvailable())
                        {
                            GuiCastleSkinWindow.transform.Find("Button_Yes_Iap").gameObject.SetActive(true);
                            GuiCastleSkinWindow.transform.Find("Button_Yes").gameObject.SetActive(false);
                        }
                        else
                        {
                            GuiCastleSkinWindow.transform.Find("Button_Yes_Iap").gameObject.SetActive(false);
                            GuiCastleSkinWindow.transform.Find("Button_Yes").gameObject.SetActive(true);
                            turnOffButton = true;
                        }
                        GuiCastleSkinWindow.transform.Find("Button_Yes_Iap/Text").GetComponent<IapTextRefresh>().Iap = Castle.IapForCastleSkin(CurrentCastleSkinInWindow);
                    }
                }
            }
            
            if (turnOffButton)
            {
                GuiCastleSkinWindow.transform.Find("Button_Yes").Find("Button").GetComponent<GuiSprite>().ButtonBlocked = true;
                GuiCastleSkinWindow.transform.Find("Button_Yes").Find("Button").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeBuyButtonLocked;
                GuiCastleSkinWindow.transform.Find("Button_Yes").Find("Button").GetComponent<tk2dTiledSprite>().color = ColorUpgradeBuyButtonLocked;
                    
                GuiCastleSkinWindow.transform.Find("Button_Yes").Find("Borders").GetComponent<GuiSprite>().ButtonBlocked = true;
                GuiCastleSkinWindow.transform.Find("Button_Yes").Find("Borders").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeBuyButtonLocked;
                GuiCastleSkinWindow.transform.Find("Button_Yes").Find("Borders").GetComponent<tk2dSlicedSprite>().color = ColorUpgradeBuyButtonLocked;
                
                GuiCastleSkinWindow.transform.Find("Button_Yes").Find("Pic").GetComponent<GuiSprite>().ButtonBlocked = true;
                GuiCastleSkinWindow.transform.Find("Button_Yes").Find("Pic").GetComponent<GuiSprite>().ButtonColorUnfocused = ColorUpgradeBuyButtonLocked;
                GuiCastleSkinWindow.transform.Find("Button_Yes").Find("Pic").GetComponent<tk2dSprite>().color = ColorUpgradeBuyButtonLocked;
            }

            if (requirementNotMet)
            {
                GuiCastleSkinWindow.transform.Find("Requirements/Cost").GetComponent<TextMesh>().color = ColorUpgradeTextBuyableNo;
            }
            else
            {
                GuiCastleSkinWindow.transform.Find("Requirements/Cost").GetComponent<TextMesh>().color = ColorUpgradeTextBuyableYes;
            }
        }

        /// <summary>
        /// Only WebGL builds lack real-money skins.
        /// </summary>
        private static bool RealMoneyCastleSkinsAvailable()
        {
            if (WebBuild()) return false;
            return true;
        }

        public static void CancelCastleSkinSelect()
        {
            StopTap();
            SelectCastleSkinWindowActive = false;
            UnblockAllButtons();
            
            foreach (Transform child in GuiCastleSkinWindow.transform)
            {
                if (child.GetComponent<GuiSprite>() != null && child.GetComponent<GuiSprite>().ButtonAction != GuiSprite.ButtonActions.None)
                {
                    GuiButtons.Remove(child.gameObject);
                    
                    foreach (Transform child2 in child)
                    {
                        GuiButtons.Remove(child2.gameObject);
                    }
                }
            }
            
            Destroy(GuiCastleSkinWindow);
        }
        
        /// <summary>
        /// One button with three meanings: select an unlocked skin, buy a gold skin, or start an
        /// in-app purchase for a real-money skin. A locked star skin matches no branch and nothing
        /// happens.
        /// </summary>
        public static void UseCastleSkin()
        {
            if (Save.CastleSkinsUnlocks[(int) CurrentCastleSkinInWindow] == 1)
            {
                Save.CastleSkin = (int) CurrentCastleSkinInWindow;
                Castle.RandomizeCastleSkin();

                RefreshCastleSkinsTree();
                Save.WriteOnDisk(false);
                
                SetCastleSkin();
                RefreshCastleSkinWindow();
            }
            else if (Castle.ResourceForCastleSkinUnlock(CurrentCastleSkinInWindow) == Balance.GameResource.Gold)
            {
                long castleSkinCost = Castle.PriceForCastleSkinUnlock(CurrentCastleSkinInWindow);
                if (GoldCanBeChanged(-castleSkinCost))
                {
                    // Gold is taken before the unlock is saved, and the window and tree refresh to
                    // show the new state.
                    ChangeGold(-castleSkinCost, true, true);

                    GameAnalytics.UnlockCastleSkin(CurrentCastleSkinInWindow.ToString(), Save.UnlockedLevels);
                    Save.CastleSkinsUnlocks[(int) CurrentCastleSkinInWindow] = 1;
                    RefreshCastleSkinWindow();
                    RefreshCastleSkinsTree();
                    Save.WriteOnDisk(true);
                }
                else
                {
                    CancelCastleSkinSelect();
                    OpenBankToGetGold(castleSkinCost);
                }
            }
            else if (Castle.ResourceForCastleSkinUnlock(CurrentCastleSkinInWindow) == Balance.GameResource.RealMoney)
            {
                if (InternetConnectionExists())
                {
                    // The ?? fallback supplies a fixed product when IapForCastleSkin has no value.
                    MainIapPurchaser.BuyProductId(Castle.IapForCastleSkin(CurrentCastleSkinInWindow) ?? IapPurchaser.IapPurchaseType.castleskin_inferno2);
                }
                else
                {
                    ShowDialogNoInternetCastleSkin();
                }
            }
        }

        /// <summary>
        /// Only the IapSpellbook2 offer is filled in; any other value leaves the window as its
        /// prefab loaded.
        /// </summary>
        public static void RefreshBankSpecialOfferWindow(Bank.BankElement specialOfferType)
        {
            Transform bankSpecialOfferWindowTransform = GuiBankSpecialOfferWindow.transform;

            if (specialOfferType == Bank.BankElement.IapSpellbook2)
            {
                bankSpecialOfferWindowTransform.Find("Offer_Name").GetComponent<TextMesh>().text = Localization.AddLineBreaks(Localization.GetLocalizedText("#special_offer_spellbook_name"), 17);
                // The description quotes the Magic_damage effect text at level 2 with its "+"
                // removed.
                bankSpecialOfferWindowTransform.Find("Offer_Description").GetComponent<TextMesh>().text = Localization.AddLineBreaks(Localization.GetLocalizedText("#special_offer_spellbook_description").Replace("[0]", Upgrades.UpgradeEffectText(Upgrades.UpgradeType.Magic_damage, 2).Replace("+", "")), 33);
                
                GuiSprite.ButtonActions buttonAction = GuiSprite.ButtonActions.InAppPurchaseSpellbook2;
                bankSpecialOfferWindowTransform.Find("Button_Yes").GetComponent<GuiSprite>().ButtonAction = buttonAction;
                bankSpecialOfferWindowTransform.Find("Button_Yes_Borders").GetComponent<GuiSprite>().ButtonAction = buttonAction;
                bankSpecialOfferWindowTransform.Find("Button_Yes_Text").GetComponent<IapTextRefresh>().Iap = IapPurchaser.IapPurchaseType.spellbook2;
                
                bankSpecialOfferWindowTransform.Find("Timer").GetComponent<SpecialOfferTimer>().SpecialOfferType = Bank.BankElement.IapSpellbook2;
                
                bankSpecialOfferWindowTransform.Find("Spellbook_Spell_Panel").gameObject.SetActive(true);

                // Spells whose charge upgrades are maxed are labelled as maxed in faint white.
                if (Upgrades.MaxUpgraded(Upgrades.UpgradeType.Frostblast_charges))
                {
                    TextMesh spellLockedText = bankSpecialOfferWindowTransform.Find("Spellbook_Spell_Panel/Frostblast/Charges").GetComponent<TextMesh>();
                    spellLockedText.text = Localization.GetLocalizedText("#spellbook_spell_is_maxed");
                    spellLockedText.color = ColorSpellbookSpellIsMaxed;
                }
                if (Upgrades.MaxUpgraded(Upgrades.UpgradeType.Windflaw_charges))
                {
                    TextMesh spellLockedText = bankSpecialOfferWindowTransform.Find("Spellbook_Spell_Panel/Windflaw/Charges").GetComponent<TextMesh>();
                    spellLockedText.text = Localization.GetLocalizedText("#spellbook_spell_is_maxed");
                    spellLockedText.color = ColorSpellbookSpellIsMaxed;
                }
                if (Upgrades.MaxUpgraded(Upgrades.UpgradeType.Acidcloud_charges))
                {
                    TextMesh spellLockedText = bankSpecialOfferWindowTransform.Find("Spellbook_Spell_Panel/Acidcloud/Charges").GetComponent<TextMesh>();
                    spellLockedText.text = Localization.GetLocalizedText("#spellbook_spell_is_maxed");
                    spellLockedText.color = ColorSpellbookSpellIsMaxed;
                }
                if (Upgrades.MaxUpgraded(Upgrades.UpgradeType.Thunderstorm_charges))
                {
                    TextMesh spellLockedText = bankSpecialOfferWindowTransform.Find("Spellbook_Spell_Panel/Thunderstorm/Charges").GetComponent<TextMesh>();
                    spellLockedText.text = Localization.GetLocalizedText("#spellbook_spell_is_maxed");
                    spellLockedText.color = ColorSpellbookSpellIsMaxed;
                }
            }
        }

        /// <summary>
        /// Unlike the other popups it sets no flag, so ControlCommon's Escape handling does not
        /// close it.
        /// </summary>
        public static void OpenLocalesWindow()
        {
            BlockAllButtons();

            GuiLocalesWindow = Instantiate(Resources.Load("GUI/Settings/GUI_Locales_Window")) as GameObject;
            RefreshLocalesButtons();
        }

        /// <summary>
        /// Rebuilds the whole menu on Settings so every label uses the language chosen in the
        /// window.
        /// </summary>
        public static void CloseLocalesWindow()
        {
            UnblockAllButtons();
            for (int i = 0; i < GuiButtons.Count; i++)
            {
                // Buttons are matched by their root object, which catches nested buttons too; i--
                // keeps the next entry from being skipped.
                if (GuiButtons[i].transform.root.gameObject == GuiLocalesWindow)
                {
                    GuiButtons.Remove(GuiButtons[i]);
                    i--;
                }
            }
            
            Destroy(GuiLocalesWindow);
            
            CloseMainMenu();
            OpenMainMenu(MainMenuTabs.Settings, false, true);
        }

        public static void ForgetAllButtons()
        {
            // i-- after Remove keeps the loop on the element that slid into the current index.
            for (int i = 0; i < GuiButtons.Count; i++)
            {
                if (!GuiButtons[i].GetComponent<GuiSprite>().DontForgetButton)
                {
                    GuiButtons.Remove(GuiButtons[i]);
                    i--;
                }
            }
        }

        public static void ShowDialogWindow(GuiSprite.ButtonActions actionYes, GuiSprite.ButtonActions actionNo, string dialogText, bool oneButton = false, int goldCost = 0)
        {
            StopTap();
            DialogWindowActive = true;
            BlockAllButtons();
            
            GuiDialog = Instantiate(Resources.Load("GUI/GUI_Dialog")) as GameObject;
            GuiDialog.transform.Find("Text").GetComponent<TextMesh>().text = Localization.AddLineBreaks(dialogText, 30);
            // Each dialog button is three parts (Button, Borders, Pic), and all of them get the
            // same action.
            GuiDialog.transform.Find("Button_Yes").Find("Button").GetComponent<GuiSprite>().ButtonAction = actionYes;
            GuiDialog.transform.Find("Button_Yes").Find("Borders").GetComponent<GuiSprite>().ButtonAction = actionYes;
            GuiDialog.transform.Find("Button_Yes").Find("Pic").GetComponent<GuiSprite>().ButtonAction = actionYes;
            if (!oneButton)
            {
                GuiDialog.transform.Find("Button_No").Find("Button").GetComponent<GuiSprite>().ButtonAction = actionNo; 
                GuiDialog.transform.Find("Button_No").Find("Borders").GetComponent<GuiSprite>().ButtonAction = actionNo;
                GuiDialog.transform.Find("Button_No").Find("Pic").GetComponent<GuiSprite>().ButtonAction = actionNo;
            }
            else
            {
                // One-button mode centers Yes at half the width and hides No, so actionNo is
                // unused there.
                GuiDialog.transform.Find("Button_Yes").GetComponent<GuiSpriteParent>().XByWidth = 0.5f;
                GuiDialog.transform.Find("Button_Yes").GetComponent<GuiSpriteParent>().ColliderXByWidth = 0.5f;
                GuiDialog.transform.Find("Button_No").gameObject.SetActive(false);
            }

            // A gold cost shows under the text, which is moved 0.04 widths, and turns red when
            // Save.Gold is short.
            if (goldCost > 0)
            {
                GuiDialog.transform.Find("Text").GetComponent<GuiSprite>().YByWidth += 0.04f;
                
                GuiDialog.transform.Find("Gold").Find("Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumber(goldCost, true);
                if (Save.Gold >= goldCost)
                {
                    GuiDialog.transform.Find("Gold").Find("Count").GetComponent<TextMesh>().color = ColorDialogTextBuyableYes;
                }
                else
                {
                    GuiDialog.transform.Find("Gold").Find("Count").GetComponent<TextMesh>().color = ColorDialogTextBuyableNo;
                }
                
                GuiDialog.transform.Find("Gold").gameObject.SetActive(true);
            }
            
            GuiDialog.SetActive(true);
        }

        public static void CancelDialog()
        {
            StopTap();
            DialogWindowActive = false;
            UnblockAllButtons();
            
            // Dialog buttons sit two levels down (dialog, button group, part), so the nested loop
            // reaches them.
            foreach (Transform child in GuiDialog.transform)
            {
                foreach (Transform child2 in child)
                {
                    if (child2.GetComponent<GuiSprite>() != null && child2.GetComponent<GuiSprite>().ButtonAction != GuiSprite.ButtonActions.None)
                    {
                        GuiButtons.Remove(child2.gameObject);
                    }
                }
            }
            
            Destroy(GuiDialog);
        }
        
        /// <summary>
        /// Unlike CancelDialog, this unblocks only buttons under previousGui, so the window the
        /// dialog covered becomes usable while the menu behind it stays blocked.
        /// </summary>
        public static void CancelDialogNoInternet(GameObject previousGui)
        {
            StopTap();
            DialogWindowActive = false;
            
            for (int i = 0; i < GuiButtons.Count; i++)
            {
                if (GuiButtons[i].transform.root.gameObject == previousGui)
                {
                    GuiButtons[i].GetComponent<GuiSprite>().ButtonBlocked = false;
                }
            }
            
            foreach (Transform child in GuiDialog.transform)
            {
                foreach (Transform child2 in child)
                {
                    if (child2.GetComponent<GuiSprite>() != null && child2.GetComponent<GuiSprite>().ButtonAction != GuiSprite.ButtonActions.None)
                    {
                        GuiButtons.Remove(child2.gameObject);
                    }
                }
            }
            
            Destroy(GuiDialog);
        }

        public static void ShowDialogNoInternet(float shiftZ = 0f)
        {
            ShowDialogWindow(GuiSprite.ButtonActions.DialogNo, GuiSprite.ButtonActions.DialogNo, Localization.GetLocalizedText("#dialog_no_internet_connection"), true);

            // A nonzero shiftZ offsets the dialog along z.
            if (shiftZ != 0f) GuiDialog.transform.position += new Vector3(0f, 0f, shiftZ);
        }

        public static void ShowDialogNoInternetCastleSkin()
        {
            ShowDialogWindow(GuiSprite.ButtonActions.DialogOkNoInternetCastleSkin, GuiSprite.ButtonActions.DialogOkNoInternetCastleSkin, Localization.GetLocalizedText("#dialog_no_internet_connection"), true);

            GuiDialog.transform.position += new Vector3(0f, 0f, -50);
        }
        
        public static void ShowDialogNoInternetSpecialOffer()
        {
            ShowDialogWindow(GuiSprite.ButtonActions.DialogOkNoInternetSpecialOffer, GuiSprite.ButtonActions.DialogOkNoInternetSpecialOffer, Localization.GetLocalizedText("#dialog_no_internet_connection"), true);

            GuiDialog.transform.position += new Vector3(0f, 0f, -50);
        }
        
        public static void ShowDialogAdsNoFill(float shiftZ = 0f)
        {
            ShowDialogWindow(GuiSprite.ButtonActions.DialogNo, GuiSprite.ButtonActions.DialogNo, Localization.GetLocalizedText("#dialog_ads_no_fill"), true);

            if (shiftZ != 0f) GuiDialog.transform.position += new Vector3(0f, 0f, shiftZ);
        }

        public static string WaveNumberName()
        {
            return Localization.GetLocalizedText("#wave_number").Replace("[0]", CurrentWaveNumber.ToString()).Replace("[1]", CurrentMaximumWaves.ToString());
        }

        public static void TryToDestroyWall()
        {
            // The wall at the last unlocked level opens for free once stars meet its requirement;
            // otherwise a dialog offers it for gold.
            if (ProgressStars >= Balance.WallProgressRequirements(Save.UnlockedLevels - 1))
            {
                DestroyWall(false);
            }
            else
            {
                ShowDialogWindow(GuiSprite.ButtonActions.UnlockWallForGold, GuiSprite.ButtonActions.DialogNo, Localization.GetLocalizedText("#dialog_unlock_wall_for_gold"), false, Balance.WallGoldRequirements(Save.UnlockedLevels - 1));
            }
        }

        public static void DestroyWall(bool forGold)
        {
            GameAnalytics.UnlockWorld(forGold);
            Save.LevelProgress[Save.UnlockedLevels - 1] = 1; // Old last level is completed
            // Unlocks the next level, then refreshes the level buttons and the map's scroll limits
            // before saving.
            Save.OpenNewLevel();
            RefreshAllReusableLevels();
            LevelMap.RefreshScrollingMinMaxPositions();
            Save.WriteOnDisk(true);
        }

        public static void TryToUnlockWallForGold()
        {
            // The price is read again here, and the dialog closes on both paths.
            int neededGold = Balance.WallGoldRequirements(Save.UnlockedLevels - 1);
            if (Save.Gold >= neededGold)
            {
                CancelDialog();
                
                // The addFromGame flag only matters for gains; HistoryGold counts positive changes
                // only.
                ChangeGold(-neededGold, false, true);
                DestroyWall(true);
            }
            else
            {
                CancelDialog();
                OpenBankToGetGold(neededGold);
            }
        }
        
        public static void OpenBankToGetGold(long neededGold = 0)
        {
            SelectMainMenuTab(MainMenuTabs.Bank);
            // The shortfall can be zero or negative when gold already covers the cost; needing 500
            // with 200 in hand passes 300.
            Bank.HighlightBestIap(neededGold - Save.Gold);
        }

        public static void RefreshAllReusableLevels()
        {
            // Asks each level button on the map to update itself; nothing happens when the map
            // does not exist.
            if (GuiLevelMap != null)
            {
                foreach (Transform levelButton in GuiLevelMap.transform.Find("Levels"))
                {
                    levelButton.GetComponent<GuiLevel>().SetOtherLevel();
                }
            }
        }

        public static void ShowLevelSelectWindow(int levelNumber)
        {
            // The level is stored as the last level as soon as its window opens.
            Save.LastLevel = levelNumber;
            StopTap();
            SelectLevelWindowActive = true;
            BlockAllButtons();
            
            string levelTitle = string.Empty;

            GuiLevelSelect = Instantiate(Resources.Load("GUI/Level_Map/GUI_Level_Select")) as GameObject;
                
            // Set level title (level number and name)

            if (levelNumber > 0)
            {
                // The title reads world-index; with 10 levels per world, level 13 shows its world
                // number and index 3.
                levelTitle = Localization.GetLocalizedText("#level_scroll_title").Replace("[0]", LevelMap.WorldNumberByLevelNumber(levelNumber) + "-" + (levelNumber % LevelMap.LevelsInWorldCount));
                GuiLevelSelect.transform.Find("Title").Find("Text").GetComponent<TextMesh>().text = levelTitle;
            }
            else
            {
                levelTitle = Localization.GetLocalizedText("#level_scroll_title_tutorial");
                GuiLevelSelect.transform.Find("Title").Find("Text").GetComponent<TextMesh>().text = levelTitle;
            }

            // Set objectives rewards and completed status

            if (Save.LevelProgress[levelNumber] >= 4 && Save.LevelProgress[levelNumber] <= 7)
            {
                GuiLevelSelect.transform.Find("Objectives").Find("1").Find("Objective").Find("Star").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                GuiLevelSelect.transform.Find("Objectives").Find("1").Find("Objective").Find("Check").gameObject.SetActive(true);
                GuiLevelSelect.transform.Find("Objectives").Find("1").Find("Reward").gameObject.SetActive(false);
            }
            else
            {
                GuiLevelSelect.transform.Find("Objectives").Find("1").Find("Reward").Find("Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumber(Balance.GetObjectiveRewardByLevelNumber(levelNumber), true);
            }

            if (levelNumber > 0)
            {
                if (LevelMap.ObjectiveComplete(levelNumber, 2))
                {
                    GuiLevelSelect.transform.Find("Objectives").Find("2").Find("Objective").Find("Star").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                    GuiLevelSelect.transform.Find("Objectives").Find("2").Find("Objective").Find("Check").gameObject.SetActive(true);
                    GuiLevelSelect.transform.Find("Objectives").Find("2").Find("Reward").gameObject.SetActive(false);
                }
                else
                {
                    GuiLevelSelect.transform.Find("Objectives").Find("2").Find("Reward").Find("Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumber(Balance.GetObjectiveRewardByLevelNumber(levelNumber), true);
                }

                if (LevelMap.ObjectiveComplete(levelNumber, 3))
                {
                    GuiLevelSelect.transform.Find("Objectives").Find("3").Find("Objective").Find("Star").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                    GuiLevelSelect.transform.Find("Objectives").Find("3").Find("Objective").Find("Check").gameObject.SetActive(true);
                    GuiLevelSelect.transform.Find("Objectives").Find("3").Find("Reward").gameObject.SetActive(false);
                }
                else
                {
                    GuiLevelSelect.transform.Find("Objectives").Find("3").Find("Reward").Find("Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumber(Balance.GetObjectiveRewardByLevelNumber(levelNumber), true);
                }
            }
            else
            {
                // The tutorial shows only the first objective row.
                GuiLevelSelect.transform.Find("Objectives").Find("2").gameObject.SetActive(false);
                GuiLevelSelect.transform.Find("Objectives").Find("3").gameObject.SetActive(false);
            }

            // Set objective names

            Balance.Objective[] levelObjectives = Balance.GetObjectivesByLevelNumber(levelNumber);
            for (int i = 0; i < levelObjectives.Length; i++)
            {
                GuiLevelSelect.transform.Find("Objectives").Find((i + 1).ToString()).Find("Objective").Find("Text").GetComponent<TextMesh>().text = Localization.AddLineBreaks(ObjectiveName(Balance.ActualLevelNumber(levelNumber), levelObjectives[i]), 22);
            }
            
            // Show level features
            
            CurrentLevelFeatures = Balance.GetLevelFeaturesByLevelNumber(levelNumber);
            ShowLevelFeatures(GuiLevelSelect.transform.Find("Features"), levelNumber);
        }

        private static void ShowLevelFeatures(Transform transformParent, int levelNumber)
        {
            // Centers the row by shifting it 0.1 widths left per extra feature; 3 features give
            // -0.2.
            transformParent.Find("Features_Shift").GetComponent<GuiSpriteParent>().XByWidth = -0.1f * (CurrentLevelFeatures.Count - 1);

            for (int i = 0; i < CurrentLevelFeatures.Count; i++)
            {
                Transform featureTransform = transformParent.Find("Features_Shift").Find((i + 1).ToString());
                featureTransform.gameObject.SetActive(true);
                
                if (CurrentLevelFeatures[i] == Balance.LevelFeature.New_monster)
                {
                    // Search the sprite collections for the monster icon

                    int spriteCollectionCount = 10;
                    // Monster sprites are spread over collections named Monsters, Monsters_2 up to
                    // Monsters_10, and the loop stops at the first collection containing the icon.
                    for (int j = 1; j <= spriteCollectionCount; j++)
                    {
                        string collectionSuffix = string.Empty;
                        if (j > 1) collectionSuffix = "_" + j;
                        string spriteCollectionName = "Monsters" + collectionSuffix;

                        Monster.TypeOfMonster monsterType = MonsterClassification.MonsterByTier(Balance.ActualLevelNumber(levelNumber));
                        if (levelNumber == 0)
                        {
                            // Level 0's first two feature slots are fixed to the runner and the
                            // warrior.
                            if (i == 0) monsterType = Monster.TypeOfMonster.Skeleton_runner;
                            if (i == 1) monsterType = Monster.TypeOfMonster.Skeleton_warrior;
                        }
                        string monsterIconName = "monster_" + monsterType.ToString().ToLower() + "_move1";

                        tk2dSpriteCollectionData monstersCollection = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(spriteCollectionName);
                        if (monstersCollection != null)
                        {
                            int monsterSpriteId = monstersCollection.GetSpriteIdByName(monsterIconName);
                            if (monsterSpriteId != -1)
                            {
                                featureTransform.transform.Find("Icon").GetComponent<tk2dSprite>().SetSprite(monstersCollection, monsterIconName);
                                break;
                            }
                        }

                        if (j == spriteCollectionCount)
                        {
                            DebugLogger.LogError("Sprite for level feature '" + monsterIconName + "' not found!");
                        }
                    }
                    
                    featureTransform.transform.Find("Icon").GetComponent<tk2dSprite>().color = ColorLevelFeaturedMonster;
                    featureTransform.transform.Find("Text").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#objective_new_monster");
                    featureTransform.transform.Find("Background").gameObject.SetActive(true);
                }
                else if (CurrentLevelFeatures[i] == Balance.LevelFeature.Boss)
                {
                    // Search the sprite collections for the boss icon

                    int spriteCollectionCount = 10;
                    for (int j = 1; j <= spriteCollectionCount; j++)
                    {
                        string collectionSuffix = string.Empty;
                        if (j > 1) collectionSuffix = "_" + j;
                        string spriteCollectionName = "Monsters" + collectionSuffix;

                        string bossSpritePostfix = "_move1";
                        // The bone wall boss uses a preview sprite instead of its first move
                        // frame.
                        if (Balance.BossOfLevel(levelNumber) == Monster.TypeOfMonster.Boss_bone_wall) 
                            bossSpritePostfix = "_preview";
                        string monsterIconName = Balance.BossOfLevel(levelNumber).ToString().ToLower() + bossSpritePostfix;

                        tk2dSpriteCollectionData monstersCollection = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(spriteCollectionName);
                        if (monstersCollection != null)
                        {
                            int monsterSpriteId = monstersCollection.GetSpriteIdByName(monsterIconName);
                            if (monsterSpriteId != -1)
                            {
                                featureTransform.transform.Find("Icon").GetComponent<tk2dSprite>().SetSprite(monstersCollection, monsterIconName);
                                break;
                            }
                        }
                        else
                        {
                            if (j == spriteCollectionCount)
                            {
                                DebugLogger.LogError("Sprite for level feature '" + monsterIconName + "' not found!");
                            }
                        }
                    }
                    
                    featureTransform.transform.Find("Icon").GetComponent<tk2dSprite>().color = ColorLevelFeaturedMonster;
                    featureTransform.transform.Find("Text").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#objective_boss");
                    featureTransform.transform.Find("Background").gameObject.SetActive(true);
                }
                else
                {
                    // Other features take their sprite name, text and text color from the feature
                    // value.
                    featureTransform.transform.Find("Icon").GetComponent<tk2dSprite>().SetSprite("level_feature_" + CurrentLevelFeatures[i].ToString().ToLower());
                    featureTransform.transform.Find("Text").GetComponent<TextMesh>().color = Balance.FeatureTextColor(CurrentLevelFeatures[i]);
                    featureTransform.transform.Find("Text").GetComponent<TextMesh>().text = Balance.LevelFeatureText(CurrentLevelFeatures[i]);
                }
            }
        }

        /// <summary>
        /// Fills "[0]" with the combo target or the scaled kill count; other objectives return
        /// their localized text as is. Every caller here passes the level through
        /// Balance.ActualLevelNumber.
        /// </summary>
        public static string ObjectiveName(int levelNumber, Balance.Objective objectiveType)
        {
            string objectiveName = Localization.GetLocalizedText("#objective_" + objectiveType.ToString().ToLower());

            if (objectiveType == Balance.Objective.Combo_kill)              objectiveName = objectiveName.Replace("[0]", Balance.ObjectiveComboCount.ToString());
            else if (objectiveType == Balance.Objective.Ice_crusher)        objectiveName = objectiveName.Replace("[0]", Balance.ObjectiveDifficultyScaledNumber(levelNumber, objectiveType).ToString());
            else if (objectiveType == Balance.Objective.Kill_with_fireball) objectiveName = objectiveName.Replace("[0]", Balance.ObjectiveDifficultyScaledNumber(levelNumber, objectiveType).ToString());
            else if (objectiveType == Balance.Objective.Kill_with_pyroblast) objectiveName = objectiveName.Replace("[0]", Balance.ObjectiveDifficultyScaledNumber(levelNumber, objectiveType).ToString());
            else if (objectiveType == Balance.Objective.Kill_with_windflaw) objectiveName = objectiveName.Replace("[0]", Balance.ObjectiveDifficultyScaledNumber(levelNumber, objectiveType).ToString());
            else if (objectiveType == Balance.Objective.Kill_with_acidcloud) objectiveName = objectiveName.Replace("[0]", Balance.ObjectiveDifficultyScaledNumber(levelNumber, objectiveType).ToString());
            else if (objectiveType == Balance.Objective.Kill_with_thunderstorm) objectiveName = objectiveName.Replace("[0]", Balance.ObjectiveDifficultyScaledNumber(levelNumber, objectiveType).ToString());
            
            return objectiveName;
        }

        public static void CancelLevelSelect()
        {
            StopTap();
            SelectLevelWindowActive = false;
            UnblockAllButtons();
            
            // Buttons sit two levels under Buttons, so the nested loop reaches them.
            foreach (Transform child in GuiLevelSelect.transform.Find("Buttons"))
            {
                foreach (Transform child2 in child)
                {
                    if (child2.GetComponent<GuiSprite>() != null && child2.GetComponent<GuiSprite>().ButtonAction != GuiSprite.ButtonActions.None)
                    {
                        GuiButtons.Remove(child2.gameObject);
                    }
                }
            }
            
            Destroy(GuiLevelSelect);
        }

        public static void ShowBankSpecialOfferWindow(Bank.BankElement specialOfferType)
        {
            StopTap();
            BankSpecialOfferDetailsWindowActive = true;
            BlockAllButtons();

            GuiBankSpecialOfferWindow = Instantiate(Resources.Load("GUI/Bank/GUI_Bank_Special_Offer_Window")) as GameObject;

            RefreshBankSpecialOfferWindow(specialOfferType);
        }

        public static void CancelBankSpecialOffer()
        {
            StopTap();
            BankSpecialOfferDetailsWindowActive = false;
            UnblockAllButtons();

            // Only the window's direct children are removed from GuiButtons.
            foreach (Transform child in GuiBankSpecialOfferWindow.transform)
            {
                if (child.GetComponent<GuiSprite>() != null && child.GetComponent<GuiSprite>().ButtonAction != GuiSprite.ButtonActions.None)
                {
                    GuiButtons.Remove(child.gameObject);
                }
            }
            
            Destroy(GuiBankSpecialOfferWindow);
        }

        /// <summary>
        /// Blocks every enabled button not marked DontForgetButton and ends any drag. Buttons
        /// registered later, such as the new popup's own, are not touched.
        /// </summary>
        public static void BlockAllButtons()
        {
            ScrollingLocked = true;
            ScrollingNow = false;

            for (int i = 0; i < GuiButtons.Count; i++)
            {
                if (!GuiButtons[i].GetComponent<GuiSprite>().DontForgetButton)
                {
                    if (GuiButtons[i].GetComponent<GuiSprite>().ButtonEnabled())
                    {
                        GuiButtons[i].GetComponent<GuiSprite>().ButtonBlocked = true;
                    }
                }
            }
        }
        
        /// <summary>
        /// Unblocks every registered button except tabs that are currently selected, and allows
        /// scrolling again.
        /// </summary>
        public static void UnblockAllButtons()
        {
            ScrollingLocked = false;

            for (int i = 0; i < GuiButtons.Count; i++)
            {
                if (!GuiButtons[i].GetComponent<GuiSprite>().TabSelected)
                {
                    GuiButtons[i].GetComponent<GuiSprite>().ButtonBlocked = false;
                }
            }
        }

        /// <summary>
        /// The level is over when generation has finished and no monster is alive or waiting to
        /// spawn, or when the fort was destroyed.
        /// </summary>
        public static bool LevelCompleted()
        {
            return (LevelGeneration.LevelOver && Monsters.Count == 0 && SpawningMonsters.Count == 0) || _fortDestroyed;
        }
        
        public enum ObjectiveState {InProgress, Failed, Completed}

        /// <summary>
        /// Looks only at pending (0) slots holding this objective. Kill counters and combos mark
        /// their slot 2 and float a message once met. No-damage, perfect aiming and fire-only can
        /// only fail here, marking -1; otherwise they report Completed without marking. With 5
        /// fireball kills needed, 4 returns InProgress and 5 marks 2. No matching pending slot, or
        /// an unmet combo, returns Failed.
        /// </summary>
        public static ObjectiveState CheckForObjectivesCompletedOrFailed(Balance.Objective objective)
        {
            ObjectiveState result = ObjectiveState.Failed;

            for (int i = 0; i < Balance.GetObjectivesByLevelNumber(CurrentLevel).Length; i++)
            {
                if (ObjectivesCompleted[i] == 0 && Balance.GetObjectivesByLevelNumber(CurrentLevel)[i] == objective)
                {
                    switch (objective)
                    {
                        case Balance.Objective.Dont_receive_damage:
                        if (ObjectiveDamageReceived)
                        {
                            FailObjective(i);
                        }
                        else
                        {
                            result = ObjectiveState.Completed;                           
                        }
                        break;

                        case Balance.Objective.Combo_kill:
                        if (ObjectiveComboPerformed)
                        {
                            result = ObjectiveState.Completed;
                            CompleteObjective(i);
                        }
                        break;
                                        
                        case Balance.Objective.Ice_crusher:
                        if (ObjectiveFrozenMonstersKilled >= Balance.ObjectiveDifficultyScaledNumber(Balance.ActualLevelNumber(CurrentLevel), objective))
                        {
                            result = ObjectiveState.Completed;
                            CompleteObjective(i);
                        }
                        else
                        {
                            result = ObjectiveState.InProgress;
                        }
                        break;
                    
                        case Balance.Objective.Kill_with_fireball:
                        if (ObjectiveFireballMonstersKilled >= Balance.ObjectiveDifficultyScaledNumber(Balance.ActualLevelNumber(CurrentLevel), objective))
                        {
                            result = ObjectiveState.Completed;
                            CompleteObjective(i);
                        }
                        else
                        {
                            result = ObjectiveState.InProgress;
                        }
                        break;

                        case Balance.Objective.Kill_with_pyroblast:
                        if (ObjectivePyroblastMonstersKilled >= Balance.ObjectiveDifficultyScaledNumber(Balance.ActualLevelNumber(CurrentLevel), objective))
                        {
                            result = ObjectiveState.Completed;
                            CompleteObjective(i);
                        }
                        else
                        {
                            result = ObjectiveState.InProgress;
                        }
                        break;
                    
                        case Balance.Objective.Kill_with_windflaw:
                        if (ObjectiveWindflawMonstersKilled >= Balance.ObjectiveDifficultyScaledNumber(Balance.ActualLevelNumber(CurrentLevel), objective))
                        {
                            result = ObjectiveState.Completed;
                            CompleteObjective(i);
                        }
                        else
                        {
                            result = ObjectiveState.InProgress;
                        }
                        break;

                        case Balance.Objective.Kill_with_acidcloud:
                        if (ObjectiveAcidcloudMonstersKilled >= Balance.ObjectiveDifficultyScaledNumber(Balance.ActualLevelNumber(CurrentLevel), objective))
                        {
                            result = ObjectiveState.Completed;
                            CompleteObjective(i);
                        }
                        else
                        {
                            result = ObjectiveState.InProgress;
                        }
                        break;

                        case Balance.Objective.Kill_with_thunderstorm:
                        if (ObjectiveThunderstormMonstersKilled >= Balance.ObjectiveDifficultyScaledNumber(Balance.ActualLevelNumber(CurrentLevel), objective))
                        {
                            result = ObjectiveState.Completed;
                            CompleteObjective(i);
                        }
                        else
                        {
                            result = ObjectiveState.InProgress;
                        }
                        break;
                    
                        case Balance.Objective.Perfect_aiming:
                        if (ObjectiveSpellMissed)
                        {
                            FailObjective(i);
                        }
                        else
                        {
                            result = ObjectiveState.Completed;
                        }
                        break;
                    
                        case Balance.Objective.Use_fire_spells:
                        if (ObjectiveUsedNotFireSpell)
                        {
                            FailObjective(i);
                        }
                        else
                        {
                            result = ObjectiveState.Completed;
                        }
                        break;
                    }
                }
            }

            return result;
        }

        private static void CompleteObjective(int numberOfObjective)
        {
            // Also floats a message centered at a quarter width below the top of the game area;
            // Width 600, Height 1200 and ShiftY 0 give the screen point (300, 1050).
            ObjectivesCompleted[numberOfObjective] = 2;
            string textEffectText = Localization.AddLineBreaks(Localization.GetLocalizedText("#objective_complete_message").Replace("[0]", ObjectiveName(Balance.ActualLevelNumber(CurrentLevel), Balance.GetObjectivesByLevelNumber(CurrentLevel)[numberOfObjective])), 30);

            TextEffect.AddTextEffect(Camera.main.ScreenToWorldPoint(new Vector2(0.5f * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() - 0.25f * GameScreen.Width())), TextEffect.TypeOfEffect.ObjectiveComplete, textEffectText, new Vector2(), -125, -125, 1);

        }
        
        private static void FailObjective(int numberOfObjective)
        {
            // Failure uses the same message position as CompleteObjective.
            ObjectivesCompleted[numberOfObjective] = -1;
            string textEffectText = Localization.AddLineBreaks(Localization.GetLocalizedText("#objective_failed_message").Replace("[0]", ObjectiveName(Balance.ActualLevelNumber(CurrentLevel), Balance.GetObjectivesByLevelNumber(CurrentLevel)[numberOfObjective])), 30);
            
            TextEffect.AddTextEffect(Camera.main.ScreenToWorldPoint(new Vector2(0.5f * GameScreen.Width(), GameScreen.ShiftY() + GameScreen.Height() - 0.25f * GameScreen.Width())), TextEffect.TypeOfEffect.ObjectiveFailed, textEffectText, new Vector2(), -125, -125, 1);
        }
        
        /// <summary>
        /// Called every game frame and once from GameOver. The first block runs once per level,
        /// settling rewards and saving; the second animates the screen in over unscaled time.
        /// </summary>
        public static void LevelCompleteAnimation()
        {
            bool showLevelCompleteScreen = false;

            // Beginning of the animation
            if (!_levelCompleteAnimationStarted && LevelCompleted())
            {
                StopTap();
                
                _levelCompleteAnimationStarted = true;
                _levelCompleteAnimation = LevelCompleteAminationMax;
                // Pauses game logic without touching timeScale, so spawning and casting stop while
                // scaled animations continue.
                GamePaused = true;
                SetSpellPanelActivity(false);
                showLevelCompleteScreen = true;
                GuiGame.transform.Find("Button_Pause").gameObject.SetActive(false);
                
                bool newWorldOpened = false;
                long goldCollected = Player.Gold;
                int[] rewardForObjectivesCompleted = new int[3]; // gold reward for each objective completed on this run

                // Give the objective reward to player
                if (!_fortDestroyed)
                {
                    // Beating the level always earns the first objective unless it was earned on
                    // an earlier run; a pending or failed first slot becomes 2.
                    if (ObjectivesCompleted[0] <= 0)
                    {
                        ObjectivesCompleted[0] = 2;
                    }
                    
                    // Pending later objectives are checked once more. Those reporting Completed,
                    // including the no-damage types, become 2, and failures become -1 during the
                    // check.
                    for (int i = 1; i < Balance.GetObjectivesByLevelNumber(CurrentLevel).Length; i++)
                    {
                        if (ObjectivesCompleted[i] == 0 && CheckForObjectivesCompletedOrFailed(Balance.GetObjectivesByLevelNumber(CurrentLevel)[i]) == ObjectiveState.Completed)
                        {
                            ObjectivesCompleted[i] = 2;
                        }
                    }
                    // Each objective earned on this run pays the same level reward, and
                    // earlier-run ones pay nothing. With a reward of 100 and slots {2, 1, 2}, the
                    // total is 200.
                    for (int i = 0; i < Balance.GetObjectivesByLevelNumber(CurrentLevel).Length; i++)
                    {
                        if (ObjectivesCompleted[i] == 2)
                        {
                            rewardForObjectivesCompleted[i] = Balance.GetObjectiveRewardByLevelNumber(CurrentLevel);
                        }
                    }
                }

                // Give rewards

                int totalRewardForObjectivesCompleted = rewardForObjectivesCompleted[0] + rewardForObjectivesCompleted[1] + rewardForObjectivesCompleted[2];

                // The ad reward is collected gold plus objective rewards; 350 + 200 gives 550.
                long goldCollectedAndWon = goldCollected + totalRewardForObjectivesCompleted;
                Ads.RewardForAd = goldCollectedAndWon;
                
                if (!_fortDestroyed)
                {
                    // Beating the last unlocked level opens the next one. newWorldOpened is set
                    // for any newly opened level, and later text tells a new world from a new
                    // level.
                    if (CurrentLevel == Save.UnlockedLevels - 1)
                    {
                        if (CurrentLevel == 0 && Save.UnlockedLevels == 1)
                        {
                            GameAnalytics.FinishTutorialStep(GameAnalytics.TutorialStepName.TutorialComplete);
                        }
                        Save.OpenNewLevel();
                        newWorldOpened = true;
                    }

                    // Saved progress is rebuilt from the final objective states.
                    Save.LevelProgress[CurrentLevel] = LevelMap.LevelProgressFromObjectivesProgress(ObjectivesCompleted); // Save progress of game
                }
                
                // Only objective rewards are added to gold in this method.
                ChangeGold(totalRewardForObjectivesCompleted, true, true);

                // Show level complete screen
                string labelTitle = string.Empty;

                int totalStarsOnLevel = 0;
                if (_fortDestroyed)
                {
                    labelTitle = Localization.GetLocalizedText("#level_complete_title_defeat");
                    GuiCompleteLevel.transform.Find("Title").Find("Stars").gameObject.SetActive(false);
                    GuiCompleteLevel.transform.Find("Title").Find("Stars_Grey").gameObject.SetActive(false);
                }
                else
                {
                    labelTitle = Localization.GetLocalizedText("#level_complete_title_victory");
                    // The tutorial shows only the middle star, in full white.
                    if (CurrentLevel == 0)
                    {
                        GuiCompleteLevel.transform.Find("Title").Find("Stars").Find("1").gameObject.SetActive(false);
                        GuiCompleteLevel.transform.Find("Title").Find("Stars").Find("3").gameObject.SetActive(false);
                        GuiCompleteLevel.transform.Find("Title").Find("Stars_Grey").Find("1").gameObject.SetActive(false);
                        GuiCompleteLevel.transform.Find("Title").Find("Stars_Grey").Find("3").gameObject.SetActive(false);
                        GuiCompleteLevel.transform.Find("Title").Find("Stars").Find("2").GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f);
                    }
                    else
                    {
                        // Stars from earlier runs are dimmed and new ones are full white; both
                        // count toward totalStarsOnLevel.
                        for (int i = 0; i < 3; i++)
                        {
                            if (ObjectivesCompleted[i] == 1)
                            {
                                GuiCompleteLevel.transform.Find("Title").Find("Stars").Find((i + 1).ToString()).GetComponent<tk2dSprite>().color = ColorOldEarnedStars;
                                totalStarsOnLevel++;
                            }
                            else if (ObjectivesCompleted[i] == 2)
                            {
                                GuiCompleteLevel.transform.Find("Title").Find("Stars").Find((i + 1).ToString()).GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                                totalStarsOnLevel++;
                            }
                        }
                    }
                }

                GuiCompleteLevel.transform.Find("Title").Find("Text").GetComponent<TextMesh>().text = labelTitle;
                GuiCompleteLevel.transform.Find("Collected").Find("Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumberLong(goldCollected, true);
                GuiCompleteLevel.transform.Find("Total").Find("Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumberLong(goldCollectedAndWon, true);
                     
                if (totalRewardForObjectivesCompleted == 0)
                {
                    GuiCompleteLevel.transform.Find("Total").gameObject.SetActive(false);
                }
                
                // On defeat or with no objective reward, the ad button and its reward label are
                // repositioned to YByHeight 0.9.
                if (_fortDestroyed || totalRewardForObjectivesCompleted == 0)
                {
                    GuiCompleteLevel.transform.Find("Watch_Ad").GetComponent<GuiSpriteParent>().YByHeight = 0.9f;
                    GuiCompleteLevel.transform.Find("Watch_Ad").GetComponent<GuiSpriteParent>().ColliderYByHeight = 0.9f;
                    GuiCompleteLevel.transform.Find("Ad_Reward").GetComponent<GuiSpriteParent>().YByHeight = 0.9f;
                }
                
                Ads.RewardReceived = false;
                ShowVideoAdButtonReward();

                // Show rewards for completed objectives
                int skippedObjectives = 0;
                // Earned rows are packed to the top: earned objective i goes to row i+1-skipped,
                // and each skipped one hides a row from the bottom. With states {2, 1, 2},
                // objective 1 goes to row 1, objective 2 is skipped and row 3 is hidden, and
                // objective 3 goes to row 2.
                for (int i = 0; i < 3; i++)
                {
                    if (ObjectivesCompleted[i] == 2)
                    {
                        GuiCompleteLevel.transform.Find("Objective_" + (i + 1 - skippedObjectives)).Find("Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumber(rewardForObjectivesCompleted[i], true);
                        GuiCompleteLevel.transform.Find("Objective_" + (i + 1 - skippedObjectives)).Find("Text").GetComponent<TextMesh>().text = Localization.AddLineBreaks(ObjectiveName(Balance.ActualLevelNumber(CurrentLevel), Balance.GetObjectivesByLevelNumber(CurrentLevel)[i]), 22);
                    }
                    else
                    {
                        skippedObjectives++;
                        GuiCompleteLevel.transform.Find("Objective_" + (4 - skippedObjectives)).gameObject.SetActive(false);
                    }
                }

                if (!newWorldOpened)
                {
                    GuiCompleteLevel.transform.Find("Unlocked").gameObject.SetActive(false);
                }
                else
                {
                    // UnlockedLevels - 1 is the newly opened level; when it is a multiple of
                    // LevelsInWorldCount, the new-world text is used.
                    if ((Save.UnlockedLevels - 1) % LevelMap.LevelsInWorldCount == 0)
                    {
                        GuiCompleteLevel.transform.Find("Unlocked").Find("Text").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#level_complete_new_world_available");
                    }
                    else
                    {
                        GuiCompleteLevel.transform.Find("Unlocked").Find("Text").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#level_complete_new_level_unlocked");
                    }
                }

                GameAnalytics.CompleteLevel(Balance.ActualLevelNumber(CurrentLevel), newWorldOpened, totalStarsOnLevel);
                
                HighlightUpgradesButton(UpgradesTabMustBeHighlighted());
                if (SpellbookDroppedOnLevel)
                {
                    GuiCompleteLevel.transform.Find("Buttons").Find("Button_Spellbook_Highlight").gameObject.SetActive(true);
                    GuiCompleteLevel.transform.Find("Buttons").Find("Button_Spellbook_Pic").gameObject.SetActive(true);
                    GuiCompleteLevel.transform.Find("Buttons").Find("Button_Upgrades_Pic").gameObject.SetActive(false);
                }
                
                Save.WriteOnDisk(true);
            }

            // Continuation of the animation
            if (_levelCompleteAnimationStarted)
            {
                // Runs while the countdown lasts. Progress p = 1 - remaining/1.5 goes from 0 to 1.
                if (_levelCompleteAnimation > 0)
                {
                    _levelCompleteAnimation -= Time.unscaledDeltaTime;

                    if (_levelCompleteAnimation <= 0)
                    {
                        _levelCompleteAnimation = 0;
                    }


                    // Make the background of level compete screen appear gradually
                    Color backgroundColor = new Color();
                    if (_fortDestroyed)
                    {
                        backgroundColor = ColorLevelFailedBackground;
                    }
                    else
                    {
                        backgroundColor = ColorLevelCompleteBackground;
                    }

                    // Background alpha grows linearly with p; halfway through it is 0.65 * 0.5.
                    GuiCompleteLevel.transform.Find("GUI_Background").GetComponent<tk2dSprite>().color = new Color(backgroundColor.r, backgroundColor.g, backgroundColor.b, 
                        backgroundColor.a * (1 - _levelCompleteAnimation / LevelCompleteAminationMax));

                    // Move label with level complete gradually
                    float shiftX_t;
                    
                    float coeff = 7f;
                    
                    // Each element slides in with its own delay: shift = 7*(p - d), capped at 0,
                    // with d from 0.4 for the title up to 0.55 for the total. At p 0.2 the title
                    // is at -1.4 widths, and it arrives at p 0.4.
                    shiftX_t = coeff * (-0.4f + (1 - _levelCompleteAnimation / LevelCompleteAminationMax));
                    if (shiftX_t > 0) shiftX_t = 0f;
                    GuiCompleteLevel.transform.Find("Title").GetComponent<GuiSpriteParent>().XByWidth = shiftX_t;

                    shiftX_t = coeff * (-0.425f + (1 - _levelCompleteAnimation / LevelCompleteAminationMax));
                    if (shiftX_t > 0) shiftX_t = 0f;
                    GuiCompleteLevel.transform.Find("Collected").GetComponent<GuiSpriteParent>().XByWidth = shiftX_t;

                    shiftX_t = coeff * (-0.45f + (1 - _levelCompleteAnimation / LevelCompleteAminationMax));
                    if (shiftX_t > 0) shiftX_t = 0f;
                    GuiCompleteLevel.transform.Find("Objective_1").GetComponent<GuiSpriteParent>().XByWidth = shiftX_t;

                    shiftX_t = coeff * (-0.475f + (1 - _levelCompleteAnimation / LevelCompleteAminationMax));
                    if (shiftX_t > 0) shiftX_t = 0f;
                    GuiCompleteLevel.transform.Find("Objective_2").GetComponent<GuiSpriteParent>().XByWidth = shiftX_t;

                    shiftX_t = coeff * (-0.5f + (1 - _levelCompleteAnimation / LevelCompleteAminationMax));
                    if (shiftX_t > 0) shiftX_t = 0f;
                    GuiCompleteLevel.transform.Find("Objective_3").GetComponent<GuiSpriteParent>().XByWidth = shiftX_t;

                    shiftX_t = coeff * (-0.525f + (1 - _levelCompleteAnimation / LevelCompleteAminationMax));
                    if (shiftX_t > 0) shiftX_t = 0f;
                    GuiCompleteLevel.transform.Find("Unlocked").GetComponent<GuiSpriteParent>().XByWidth = shiftX_t;

                    shiftX_t = coeff * (-0.55f + (1 - _levelCompleteAnimation / LevelCompleteAminationMax));
                    if (shiftX_t > 0) shiftX_t = 0f;
                    GuiCompleteLevel.transform.Find("Total").GetComponent<GuiSpriteParent>().XByWidth = shiftX_t;
                    GuiCompleteLevel.transform.Find("Watch_Ad").GetComponent<GuiSpriteParent>().XByWidth = shiftX_t;
                    GuiCompleteLevel.transform.Find("Watch_Ad").GetComponent<GuiSpriteParent>().ColliderXByWidth = shiftX_t;


                    float shiftY;

                    // The buttons come in on y: 2*(p - 0.75), capped at 0, so they start at -1.5
                    // widths and arrive at p 0.75.
                    shiftY = 2f * (-0.75f + (1 - _levelCompleteAnimation / LevelCompleteAminationMax));
                    if (shiftY > 0f) shiftY = 0f;
                    GuiCompleteLevel.transform.Find("Buttons").GetComponent<GuiSpriteParent>().YByWidth = shiftY;
                    GuiCompleteLevel.transform.Find("Buttons").GetComponent<GuiSpriteParent>().ColliderYByWidth = shiftY;
                }

                if (!Ads.RewardReceived) // We have to refresh reward for ad after countdown on level complete screen
                {
                    if (Ads.CanShowVideoAd())
                    {
                        ShowVideoAdButtonReward();
                    }
                }
            }

            // After a defeat the objective rows are hidden again on every frame.
            if (_fortDestroyed)
            {
                GuiCompleteLevel.transform.Find("Objective_1").gameObject.SetActive(false);
                GuiCompleteLevel.transform.Find("Objective_2").gameObject.SetActive(false);
                GuiCompleteLevel.transform.Find("Objective_3").gameObject.SetActive(false);
            }

            // The screen is activated only on the frame the animation starts.
            if (showLevelCompleteScreen)
            {
                GuiCompleteLevel.SetActive(true);
            }
        }

        /// <summary>
        /// Writes the previewed skin into Save.CastleSkin, remembering the previous one for
        /// StopPreviewCastleSkin, and hides the menu, upgrades and skin window. Nothing is saved to
        /// disk here.
        /// </summary>
        public static void StartPreviewCastleSkin()
        {
            Castle.CastleSkinBeforePreview = (Castle.CastleSkins) Save.CastleSkin;
            Save.CastleSkin = (int) CurrentCastleSkinInWindow;
            Castle.RandomizeCastleSkin();

            GuiMainMenu.SetActive(false);
            GuiUpgrades.SetActive(false);
            GuiCastleSkinWindow.SetActive(false);
            
            GuiCastleSkinPreview = Instantiate(Resources.Load("GUI/Upgrades/GUI_Castle_Skin_Preview")) as GameObject;
            
            // A Random preview keeps the randomize button and moves the button row by -0.25
            // widths; other skins hide that button.
            if (Save.CastleSkin == (int) Castle.CastleSkins.Random)
            {
                GuiCastleSkinPreview.transform.Find("Buttons").GetComponent<GuiSpriteParent>().YByWidth += -0.25f;
                GuiCastleSkinPreview.transform.Find("Buttons").GetComponent<GuiSpriteParent>().ColliderYByWidth += -0.25f;
            }
            else
            {
                GuiCastleSkinPreview.transform.Find("Buttons/Button_Randomize").gameObject.SetActive(false);
            }
            
            SetCastleSkin();
        }

        /// <summary>
        /// Restores the skin remembered before the preview and shows the hidden layers again.
        /// </summary>
        public static void StopPreviewCastleSkin()
        {
            Save.CastleSkin = (int) Castle.CastleSkinBeforePreview;
            Castle.RandomizeCastleSkin();
            
            GuiMainMenu.SetActive(true);
            GuiUpgrades.SetActive(true);
            GuiCastleSkinWindow.SetActive(true);
            
            SetCastleSkin();

            Destroy(GuiCastleSkinPreview);
        }

        public static void RandomizePreviewCastleSkin()
        {
            Castle.RandomizeCastleSkin();
            SetCastleSkin();
        }

        private static void ShowVideoAdButtonReward()
        {
            // Both button states get the same "+amount" text.
            string gold = "+" + Localization.GetSeparatedNumberLong(Ads.RewardForAd, true);

            GuiCompleteLevel.transform.Find("Watch_Ad/Enabled/Text").GetComponent<TextMesh>().text = gold;
            GuiCompleteLevel.transform.Find("Watch_Ad/Disabled/Text").GetComponent<TextMesh>().text = gold;
        }

        /// <summary>
        /// Re-tints every live monster, item and effect; SetCastleSkin calls it each time a skin is
        /// applied.
        /// </summary>
        public static void ChangeColorOfAllObjects()
        {
            foreach (GameObject monster in Monsters)
            {
                monster.GetComponent<Monster>().ChangeColor();
            }

            foreach (GameObject item in Items)
            {
                item.GetComponent<Item>().ChangeColor();
            }

            foreach (GameObject effect in Effects)
            {
                effect.GetComponent<Effect>().ChangeColor();
            }
        }

        /// <summary>
        /// True when the tap is within the screen width and below the fort line plus a margin. The
        /// margin is PlayerFortWallTouchInterval*Height for a new tap, plus
        /// PlayerFortWallTouchIntervalEscape*Width for one already under way. With Height 1000,
        /// Width 600 and ShiftY 0, the limits are y 450 and y 468.
        /// </summary>
        public static bool TapInFortZone(bool tapStarted)
        {
            float deltaTapY = 0f;
            if (!tapStarted)
            {
                deltaTapY = PlayerFortWallTouchInterval * GameScreen.Height() + PlayerFortWallTouchIntervalEscape * GameScreen.Width();
            }
            else
            {
                deltaTapY = PlayerFortWallTouchInterval * GameScreen.Height();
            }
            
            if (MainTapPosition().y <= GameScreen.ShiftY() + GameScreen.Height() * PlayerFortScreenPart + deltaTapY)
            {
                if (MainTapPosition().x >= 0)
                {
                    if (MainTapPosition().x <= GameScreen.Width())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// On the editor and desktop players, but not WebGL, switches to fullscreen at the last
        /// entry of Screen.resolutions.
        /// </summary>
        private static void SetMaxScreenResolution()
        {
            if (PcBuild() && !WebBuild())
            {
                Resolution[] resolutions = Screen.resolutions;
                if (resolutions.Length > 0)
                {
                    Screen.SetResolution(resolutions[resolutions.Length - 1].width, resolutions[resolutions.Length - 1].height, true);
                }
            }
        }

        public static bool WebBuild()
        {
            return Application.platform == RuntimePlatform.WebGLPlayer;
        }

        /// <summary>
        /// Editors, desktop players and WebGL count as PC; every other platform counts as mobile
        /// through MobileBuild.
        /// </summary>
        public static bool PcBuild()
        {
            bool result = false;

            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
                result = true;
            }
            else if (
                Application.platform == RuntimePlatform.LinuxPlayer   || 
                Application.platform == RuntimePlatform.OSXPlayer     || 
                Application.platform == RuntimePlatform.WindowsPlayer ||
                Application.platform == RuntimePlatform.WebGLPlayer
                )
            {
                result = true;
            }

            return result;
        }

        public static bool ExitButtonNeededOnPlatform()
        {
            if (Application.platform == RuntimePlatform.Android || InEditor())
            {
                return true;
            }

            return false;
        }

        public static bool MobileBuild()
        {
            return !PcBuild();
        }

        public static bool InEditor()
        {
            if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Marks the fort destroyed, swaps in the destroyed wall, scatters debris, and shows the
        /// defeat panel at once instead of waiting for the next frame.
        /// </summary>
        public static void GameOver()
        {
            _fortDestroyed = true;
            FortDestroy();

            Effect.TypeOfEffect destroyedWallEffect = Effect.TypeOfEffect.Part_wall_shard;
            Vector3 particlesStartPosition = Camera.main.ScreenToWorldPoint(new Vector3(0, GameScreen.ShiftY() + GameScreen.Height() * 0.41f, 0)); // mimic the floor of the fort
            for (int i = 0; i < DestroyFortEffectsCount; i++)
            {
                // The integer Random.Range excludes its upper bound, so this picks 0 or 1.
                switch (Random.Range(0, 2))
                {
                    
                    case 0:
                        destroyedWallEffect = Effect.TypeOfEffect.Part_wall_shard;
                        break;
                    
                    case 1:
                        destroyedWallEffect = Effect.TypeOfEffect.Part_wall_stone;
                        break;
                }

                float speedModul = Random.Range(DestroyFortEffectMinSpeed, DestroyFortEffectMaxSpeed);
                // The direction covers the full circle, so some pieces fly downward.
                float speedAngle = Random.Range(0f, 2 * Mathf.PI);
                
                Vector2 speed = new Vector2(speedModul * Mathf.Cos(speedAngle), speedModul * Mathf.Sin(speedAngle));
                
                // Each piece gets a random x across the spread width, with the same y at 41% of
                // the game area's height.
                particlesStartPosition = new Vector3(Random.Range(-0.5f * DestroyFortEffectSpreadWidth, 0.5f * DestroyFortEffectSpreadWidth), particlesStartPosition.y, 0);
                
                Effect.AddEffect(particlesStartPosition, Vector3.one, destroyedWallEffect, false, speed, -90, -90, 1);
            }
            
            LevelCompleteAnimation(); // Show level failed panel
        }

        /// <summary>
        /// Maps title time to horizontal position: it slides from -0.5 to 0.5 during -2 to -1.5,
        /// holds at 0.5, then slides to 1.5 during 1.5 to 2. At t -1.75, 0.5 + (-0.25)*2 gives 0.
        /// </summary>
        private static void LevelTitleSetGuiPosition()
        {
            float shift = 0.5f;
            if (_levelTitleAnimation < LevelTitleAnimationStates[1])
            {
                shift = shift + (_levelTitleAnimation - LevelTitleAnimationStates[1]) * 2f;
            }
            else if (_levelTitleAnimation > LevelTitleAnimationStates[2])
            {
                shift = shift + (_levelTitleAnimation - LevelTitleAnimationStates[2]) * 2f;
            }

            GuiLevelTitle.GetComponent<GuiSpriteParent>().XByWidth = shift;
        }
        
        /// <summary>
        /// Parks the title at its end position, resizes its text and deactivates it.
        /// </summary>
        public static void HideLevelTitle()
        {
            _levelTitleAnimation = LevelTitleAnimationStates[3];
            LevelTitleSetGuiPosition();
            
            GuiLevelTitle.transform.Find("Text").GetComponent<GuiSprite>().GuiResize();
            GuiLevelTitle.SetActive(false);
        }

        public static void ShowLevelTitle(string text, Color color)
        {
            _levelTitleAnimation = LevelTitleAnimationStates[0];
            LevelTitleSetGuiPosition();
            
            GuiLevelTitle.transform.Find("Text").GetComponent<TextMesh>().text = text;
            GuiLevelTitle.transform.Find("Text").GetComponent<TextMesh>().color = color;

            GuiLevelTitle.SetActive(true);
        }
        
        private static void LevelTitleAnimation()
        {
            // Advances with unscaled time, though OnUpdate calls it only while the game is not
            // paused.
            if (_levelTitleAnimation < LevelTitleAnimationStates[3])
            {
                _levelTitleAnimation += Time.unscaledDeltaTime;
                if (_levelTitleAnimation >= LevelTitleAnimationStates[3])
                {
                    HideLevelTitle();
                }
                else
                {
                    LevelTitleSetGuiPosition();
                }
            }
        }
        
        /// <summary>
        /// Same mapping as the title, stretched to the longer bounds: it starts at -1.0 and leaves
        /// toward 2.0.
        /// </summary>
        private static void NotificationSetGuiPosition()
        {
            float shift = 0.5f;
            if (_notificationAnimation < NotificationAnimationStates[1])
            {
                shift = shift + (_notificationAnimation - NotificationAnimationStates[1]) * 2f;
            }
            else if (_notificationAnimation > NotificationAnimationStates[2])
            {
                shift = shift + (_notificationAnimation - NotificationAnimationStates[2]) * 2f;
            }

            GuiNotification.GetComponent<GuiSpriteParent>().XByWidth = shift;
        }
        
        public static void HideNotification()
        {
            _notificationAnimation = NotificationAnimationStates[3];
            NotificationSetGuiPosition();

            GuiNotification.SetActive(false);
        }

        public static void ShowNotification(string text, string iconName)
        {
            _notificationAnimation = NotificationAnimationStates[0];
            NotificationSetGuiPosition();
            
            GuiNotification.transform.Find("Text").GetComponent<TextMesh>().text = text;
            GuiNotification.transform.Find("Icon").GetComponent<tk2dSprite>().SetSprite(iconName);
            GuiNotification.SetActive(true);
        }
        
        private static void NotificationAnimation()
        {
            // Uses scaled time and stops while the application is paused, so a notification waits
            // out a backgrounded app.
            if (!ApplicationPaused && _notificationAnimation < NotificationAnimationStates[3])
            {
                _notificationAnimation += Time.deltaTime;
                if (_notificationAnimation >= NotificationAnimationStates[3])
                {
                    HideNotification();
                }
                else
                {
                    NotificationSetGuiPosition();
                }
            }
        }

        private static void HideDamageBorders()
        {
            _damageBordersAnimation = DamageBordersAnimationMax;
            DamageBordersChangeColor();
        }
        
        public static void ShowDamageBorders(Color color)
        {
            _damageBordersColor = color;
            _damageBordersAnimation = 0;
            DamageBordersChangeColor();
        }

        private static void DamageBordersAnimation()
        {
            if (_damageBordersAnimation < DamageBordersAnimationMax)
            {
                _damageBordersAnimation += Time.deltaTime;
                if (_damageBordersAnimation >= DamageBordersAnimationMax)
                {
                    HideDamageBorders();
                }
                else
                {
                    DamageBordersChangeColor();
                }
            }
        }
        
        /// <summary>
        /// Alpha follows a triangle over the flash: 0 at both ends and full at the middle. At t
        /// 0.0875, 1 - |0.0875 - 0.175| * 2 / 0.35 gives 0.5. Once t reaches the max the border is
        /// fully transparent.
        /// </summary>
        private static void DamageBordersChangeColor()
        {
            Color changedColor = new Color(0f, 0f, 0f, 0f);
            if (_damageBordersAnimation < DamageBordersAnimationMax)
            {
                float alphaFactor = 1 - Mathf.Abs(_damageBordersAnimation - DamageBordersAnimationMax / 2) * 2 / DamageBordersAnimationMax;
                changedColor = new Color(_damageBordersColor.r, _damageBordersColor.g, _damageBordersColor.b, _damageBordersColor.a * alphaFactor);
            }

            GuiDamageBorders.transform.Find("Borders").GetComponent<tk2dSlicedSprite>().color = changedColor;
        }

        /// <summary>
        /// Applies the current castle to every fort part: the full-health wall, the optional wall
        /// animation, the destroyed wall reset to its first frame, and the badland sprite. All
        /// sprite names come from Castle.CurrentCastleName.
        /// </summary>
        public static void SetCastleSkin()
        {
            ChangeColorOfAllObjects();
            
            SetFortSprite(1.0f);
            string animationWallName = Castle.CurrentCastleWallAnimation();
            if (animationWallName == null)
            {
                PlayerFort.transform.Find("Wall_Animation").gameObject.SetActive(false); // no wall animation
            }
            else
            {
                PlayerFort.transform.Find("Wall_Animation").gameObject.SetActive(true);
                PlayerFort.transform.Find("Wall_Animation").GetComponent<tk2dSpriteAnimator>().Play(animationWallName);
            }

            PlayerFort.transform.Find("Destroyed_Wall").GetComponent<tk2dSprite>().SetSprite("castle_" + Castle.CurrentCastleName() + "_wall_hp20");
            PlayerFort.transform.Find("Destroyed_Wall").GetComponent<tk2dSpriteAnimator>().Play("destroying_" + Castle.CurrentCastleName());
            // Play followed by StopAndResetFrame loads this skin's destroy clip but leaves it on
            // its first frame until FortDestroy plays it.
            PlayerFort.transform.Find("Destroyed_Wall").GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();

            PlayerFort.transform.Find("Badland").GetComponent<tk2dSprite>().SetSprite("castle_" + Castle.CurrentCastleName() + "_badland");
        }

        /// <summary>
        /// Five wall sprites in 20% steps with exclusive lower bounds: 0.81 gives hp100, exactly
        /// 0.8 gives hp80, and 0.2 or less gives hp20.
        /// </summary>
        public static void SetFortSprite(float healthPercent)
        {
            string fortSpriteName;
            if (healthPercent > 0.8f)
            {
                fortSpriteName = "castle_" + Castle.CurrentCastleName() + "_wall_hp100";
            }
            else if (healthPercent > 0.6f)
            {
                fortSpriteName = "castle_" + Castle.CurrentCastleName() + "_wall_hp80";
            }
            else if (healthPercent > 0.4f)
            {
                fortSpriteName = "castle_" + Castle.CurrentCastleName() + "_wall_hp60";
            }
            else if (healthPercent > 0.2f)
            {
                fortSpriteName = "castle_" + Castle.CurrentCastleName() + "_wall_hp40";
            }
            else
            {
                fortSpriteName = "castle_" + Castle.CurrentCastleName() + "_wall_hp20";
            }
            
            // The sprite is reassigned only when its name changes, so repeated calls within one
            // band do nothing.
            if (PlayerFort.transform.Find("Wall").GetComponent<tk2dSprite>().CurrentSprite.name != fortSpriteName)
            {
                PlayerFort.transform.Find("Wall").GetComponent<tk2dSprite>().SetSprite(fortSpriteName);
            }
        }

        private static void FortDestroy()
        {
            SetFortSprite(0);
            // A disabled collider takes no part in collisions or raycasts while the fort is
            // destroyed.
            PlayerFort.GetComponent<BoxCollider2D>().enabled = false;
            PlayerFort.transform.Find("Wall_Animation").gameObject.SetActive(false);
            
            PlayerFort.transform.Find("Destroyed_Wall").gameObject.SetActive(true);
            PlayerFort.transform.Find("Destroyed_Wall").GetComponent<tk2dSpriteAnimator>().Play();
            
            PlayerFort.transform.Find("Wall").gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Reverses FortDestroy and puts the destroyed wall back on its first frame; StartNewGame
        /// and OpenMainMenu call it.
        /// </summary>
        private static void FortRepair()
        {
            SetFortSprite(1.0f);
            PlayerFort.GetComponent<BoxCollider2D>().enabled = true;
            PlayerFort.transform.Find("Wall").gameObject.SetActive(true);
            
            PlayerFort.transform.Find("Destroyed_Wall").GetComponent<tk2dSpriteAnimator>().StopAndResetFrame();
            PlayerFort.transform.Find("Destroyed_Wall").gameObject.SetActive(false);
        }
        
        public static void AddToTrash(GameObject obj)
        {
            // Deactivates the object and parents it under Trash instead of destroying it.
            obj.SetActive(false);
            obj.transform.parent = Trash.transform;
        }

        public static void CloseApplicationWindow()
        {
            ShowDialogWindow(GuiSprite.ButtonActions.DialogCloseGameYes, GuiSprite.ButtonActions.DialogNo, Localization.GetLocalizedText("#dialog_close_game"));

            GuiDialog.transform.position += new Vector3(0f, 0f, -50);
        }

        public static void SoundOnOff()
        {
            // Toggles between 0 and 1 only; any nonzero volume turns to 0. It then updates the
            // toggle on whichever screen shows one.
            if (Save.SoundVolume == 0)
            {
                Save.SoundVolume = 1;
            }
            else
            {
                Save.SoundVolume = 0;
            }
            
            SoundSource.volume = Save.SoundVolume;

            if (GameState == GameStates.Game)
            {
                GuiPause.transform.Find("Button_Sound/Button_Sound_Off_Pic").gameObject.SetActive(Save.SoundVolume == 0);
            }
            else if (GameState == GameStates.MainMenu)
            {
                GuiSettings.transform.Find("Button_Sound/Button_Sound_Off_Pic").gameObject.SetActive(Save.SoundVolume == 0);
            }
            
            Save.WriteOnDisk(false);
        }

        public static void LocalNotificationsOnOff()
        {
            if (Save.LocalNotifications == 0)
            {
                Save.LocalNotifications = 1;
                
                // For IOS
                Notifications.AskNotificationPermission();
            }
            else
            {
                Save.LocalNotifications = 0;
            }
            
            if (GameState == GameStates.MainMenu)
            {
                GuiSettings.transform.Find("Button_Local_Notifications/Off_Pic").gameObject.SetActive(Save.LocalNotifications == 0);
            }
            
            Save.WriteOnDisk(true);
        }

        /// <summary>
        /// Toggles whether the current skin is left out of Random, then refreshes the tree so its
        /// Random or No mark updates.
        /// </summary>
        public static void CastleSkinsRandomBansOnOff()
        {
            if (Save.CastleSkinsRandomBans[(int) CurrentCastleSkinInWindow] == 0)
            {
                Save.CastleSkinsRandomBans[(int) CurrentCastleSkinInWindow] = 1;
            }
            else
            {
                Save.CastleSkinsRandomBans[(int) CurrentCastleSkinInWindow] = 0;
            }
            
            GuiCastleSkinWindow.transform.Find("Button_Random_Skins_List/Off_Pic").gameObject.SetActive(Save.CastleSkinsRandomBans[(int) CurrentCastleSkinInWindow] == 1);

            RefreshCastleSkinsTree();
            Save.WriteOnDisk(true);
        }

        /// <summary>
        /// A change that would make gold negative is ignored without notice, so callers that need a
        /// fallback check GoldCanBeChanged first. Only gains with addFromGame add to HistoryGold.
        /// </summary>
        public static void ChangeGold(long goldChange, bool addFromGame, bool refreshGui = true)
        {
            if (GoldCanBeChanged(goldChange))
            {
                Save.Gold += goldChange;

                if (addFromGame && goldChange > 0)
                {
                    Save.HistoryGold += goldChange;
                }

                if (refreshGui)
                {
                    RefreshMainMenuResources();
                }
            }
        }

        /// <summary>
        /// With 300 gold, a change of -300 is allowed and leaves 0, while -301 is refused.
        /// </summary>
        public static bool GoldCanBeChanged(long goldChange)
        {
            if (Save.Gold + goldChange >= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Labels update only in the main menu; elsewhere the new gold is just stored.
        /// </summary>
        public static void RefreshMainMenuResources()
        {
            if (GameState == GameStates.MainMenu)
            {
                GuiMainMenu.transform.Find("Gold").Find("Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumberLong(Save.Gold, true);
                GuiMainMenu.transform.Find("Stars").Find("Count").GetComponent<TextMesh>().text = Localization.GetSeparatedNumber(ProgressStars, true);
                RefreshAllReusableLevels();
            }
        }

        public static void MusicOnOff()
        {
            if (Save.MusicVolume == 0)
            {
                Save.MusicVolume = 1;
            }
            else
            {
                Save.MusicVolume = 0;
            }
            
            // Both music sources play at half volume when music is on.
            MusicObject.transform.Find("0").GetComponent<AudioSource>().volume = 0.5f * Save.MusicVolume;
            MusicObject.transform.Find("1").GetComponent<AudioSource>().volume = 0.5f * Save.MusicVolume;

            if (GameState == GameStates.Game)
            {
                GuiPause.transform.Find("Button_Music/Button_Music_Off_Pic").gameObject.SetActive(Save.MusicVolume == 0);
            }
            else if (GameState == GameStates.MainMenu)
            {
                GuiSettings.transform.Find("Button_Music/Button_Music_Off_Pic").gameObject.SetActive(Save.MusicVolume == 0);
            }
            
            Save.WriteOnDisk(false);
        }

        /// <summary>
        /// Only this window's title and buttons are re-localized here; CloseLocalesWindow later
        /// rebuilds the rest of the menu.
        /// </summary>
        public static void ChangeLocale(Localization.Languages language)
        {
            Save.Locale = (int) language;
            GuiLocalesWindow.transform.Find("Text").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#settings_choose_language");

            RefreshLocalesButtons();
            Save.WriteOnDisk(true);
        }

        private static void HideTouchZone()
        {
            _showTouchZone = 0;
            ChangeTouchZoneTransparency();
        }

        private static void ShowTouchZone(bool interrupt)
        {
            // Without interrupt, a hint that is already showing is not restarted.
            if (interrupt  || (!interrupt && _showTouchZone <= 0))
            {
                GuiTouchZone.transform.Find("Text").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#hint_touch_zone");
                _showTouchZone = ShowTouchZoneMax;
                ChangeTouchZoneTransparency();
            }
        }
        
        private static void ChangeTouchZone()
        {
            if (_showTouchZone > 0)
            {
                _showTouchZone -= Time.deltaTime;
                if (_showTouchZone <= 0)
                {
                    HideTouchZone();
                }
                else
                {
                    ChangeTouchZoneTransparency();
                }
            }
        }

        public static void CheckForComboPerformed()
        {
            // Latches once, so later combos do not run the objective check again.
            if (!ObjectiveComboPerformed)
            {
                if (CurrentCombo >= Balance.ObjectiveComboCount)
                {
                    ObjectiveComboPerformed = true;
                    CheckForObjectivesCompletedOrFailed(Balance.Objective.Combo_kill);
                }
            }
        }
        
        private static void ChangeTouchZoneTransparency()
        {
            // Alpha follows a triangle over the hint's life: 0 at both ends and 1.25 at the
            // middle. With 0.3125 s remaining, (0.625 - 0.3125) * 2 gives 0.625.
            float alpha = (ShowTouchZoneMax / 2 - Mathf.Abs(_showTouchZone - ShowTouchZoneMax / 2)) * 2;
            
            GuiTouchZone.transform.Find("Red_Zone").GetComponent<tk2dSprite>().color = new Color(ColorTouchRedZone.r, ColorTouchRedZone.g, ColorTouchRedZone.b, ColorTouchRedZone.a * alpha);
            GuiTouchZone.transform.Find("Green_Zone").GetComponent<tk2dSprite>().color = new Color(ColorTouchGreenZone.r, ColorTouchGreenZone.g, ColorTouchGreenZone.b, ColorTouchGreenZone.a * alpha);
            GuiTouchZone.transform.Find("Text").GetComponent<TextMesh>().color = new Color(ColorTouchGreenZoneText.r, ColorTouchGreenZoneText.g, ColorTouchGreenZoneText.b, ColorTouchGreenZoneText.a * alpha);
        }
        #endregion

        #region Common methods

        /// <summary>
        /// Mobile returns the tracked finger's position, or the mouse position when that finger is
        /// gone; PC always uses the mouse.
        /// </summary>
        public static Vector2 MainTapPosition()
        {
            if (MobileBuild())
            {
                return TouchPositionByFingerId(TapFingerId);
            }

            return Input.mousePosition;
        }

        public static bool MainTapExists()
        {
            bool tapExists = false;
            // True only while a touch with TapFingerId is present this frame.
            for (int i = 0; i < Input.touches.Length; i++)
            {
                if (Input.touches[i].fingerId == TapFingerId)
                {
                    tapExists = true;
                    break;
                }
            }

            return tapExists;
        }

        public static Vector2 TouchPositionByFingerId(int fingerId)
        {
            for (int i = 0; i < Input.touches.Length; i++)
            {
                if (Input.touches[i].fingerId == fingerId)
                {
                    return Input.touches[i].position;
                }
            }

            return Input.mousePosition;
        }

        public static int CountEnum<T>()
        {
            // Counts declared values; callers cast 0 to Count-1 back to the enum, which relies on
            // default numbering.
            T[] values = (T[]) System.Enum.GetValues(typeof(T));
            return values.Length;
        }

        public static T RandomEnum<T>()
        {
            T[] values = (T[]) System.Enum.GetValues(typeof(T));
            // The integer Random.Range excludes its upper bound, so each value is equally likely.
            return values[Random.Range(0, values.Length)];
        }
        
        private void OnApplicationPause(bool pauseStatus)
        {
            ApplicationPause(pauseStatus);

            if (pauseStatus)
            {
                // LeftApplication latches true on the first pause and is not cleared in this
                // class.
                LeftApplication = true;
            }
        }
        
        private void OnApplicationFocus(bool focusStatus)
        {
            // Losing focus is handled the same way as pausing.
            ApplicationPause(!focusStatus);
        }
        
        private void ApplicationPause(bool newPauseState)
        {
            // Ignored in the editor. Pausing the app pauses a running level, which also saves;
            // resuming clears the icon badge but leaves the level on the pause screen.
            if (!InEditor())
            {
                ApplicationPaused = newPauseState;
                if (ApplicationPaused)
                {
                    if (GameState == GameStates.Game && !GamePaused)
                    {
                        PauseGame();
                    }
                }
                else
                {
                    Notifications.ClearIconBadgeNumber();
                }
            }
        }

        private static bool ApplicationQuitable()
        {
            // iOS and WebGL players get no quit prompt from Escape.
            if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.WebGLPlayer)
            {
                return true;
            }

            return false;
        }

        public static bool InternetConnectionExists()
        {
            return !(Application.internetReachability == NetworkReachability.NotReachable);
        }

        /// <summary>
        /// Blocks the menu but then allows scrolling again and makes About the scroll object, so
        /// its credits can be dragged.
        /// </summary>
        public static void OpenAbout()
        {
            StopTap();
            BlockAllButtons();
            
            EasterEggResetProgressClicksLeft = EasterEggResetProgressClicksNeeded;
            
            GuiAbout = Instantiate(Resources.Load("GUI/Settings/GUI_About")) as GameObject;
            GuiAbout.transform.Find("Scrolling_Objects/Credits/Version/Text").GetComponent<TextMesh>().text = Localization.GetLocalizedText("#about_version").Replace("[0]", Application.version);
            
            // Lower scroll limit from the height-to-width ratio: a ratio of 2 gives -0.59, and any
            // ratio above 2.59 clamps to 0.
            float yMin = (-2.59f + (float) GameScreen.Height() / GameScreen.Width());
            if (yMin > 0)
            {
                yMin = 0;
            }

            GuiAbout.GetComponent<GuiScroll>().ScrollingMinPosition.y = yMin;
            
            ScrollingLocked = false;
            SetNewScrolling(GuiAbout);
        }

        public static void CloseAbout()
        {
            StopTap();
            UnblockAllButtons();
            
            // About's buttons sit two levels under Buttons, so the nested loop reaches them.
            foreach (Transform child in GuiAbout.transform.Find("Buttons"))
            {
                foreach (Transform child2 in child)
                {
                    if (child2.GetComponent<GuiSprite>() != null && child2.GetComponent<GuiSprite>().ButtonAction != GuiSprite.ButtonActions.None)
                    {
                        GuiButtons.Remove(child2.gameObject);
                    }
                }
            }
            
            Destroy(GuiAbout);
        }

        public static void AboutGoToGameWebsite()
        {
            string url = Localization.GetLocalizedText("#game_website");
            // WebGL opens the link in a new browser tab through JavaScript; other builds use
            // Application.OpenURL.
            if (!WebBuild())
            {
                Application.OpenURL(url);
            }
            else
            {
                Application.ExternalEval("window.open('" + url +"','_blank')");
            }
        }

        public static void AboutGoToOtherGames()
        {
            GameAnalytics.ButtonMoreGames();
            
            Reviews.TypeOfStore type = Reviews.GetCurrentStoreType();
            // With no known store the developer site opens; otherwise the link for that store type
            // is used.
            if (type == Reviews.TypeOfStore.None)
            {
                string url = Localization.GetLocalizedText("#developer_website");
                if (!WebBuild())
                {
                    Application.OpenURL(url);
                }
                else
                {
                    Application.ExternalEval("window.open('" + url +"','_blank')");
                }
            }
            else
            {
                Application.OpenURL(Localization.GetLocalizedText("#store_link_developer_" + type.ToString().ToLower()));
            }
        }

        public static bool UpgradesTabMustBeHighlighted()
        {
            return Upgrades.AtLeastOneUpgradeBuyable() || Castle.AtLeastOneSkinAvailableForFree();
        }

        public static bool ShowingSplashScreen()
        {
            bool showingSplashScreen = false;
            // Android always reports false here.
            if (Application.platform != RuntimePlatform.Android)
            {
                showingSplashScreen = Application.isShowingSplashScreen;
            }

            return showingSplashScreen;
        }

        /// <summary>
        /// Milliseconds from the epochStart value built below to date, computed as TotalSeconds *
        /// 1000 and truncated to long; dates before epochStart give negative values.
        /// </summary>
        public static long GetUnixTimeMilliseconds(System.DateTime date)
        {
            System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
            long milliseconds = (long) ((date - epochStart).TotalSeconds * 1000d);
            return milliseconds;
        }

        public static long GetCurrentUnixTimeMilliseconds()
        {
            return GetUnixTimeMilliseconds(System.DateTime.UtcNow);
        }

        /// <summary>
        /// Formats a duration, not a timestamp, as h:mm:ss, with hours not wrapped at 24. 3723000
        /// ms is 3723 s, which gives "1:02:03".
        /// </summary>
        public static string UnixTimeToTimer(long milliseconds)
        {
            string timer = "[h]:[m]:[s]";
            long totalSeconds = milliseconds / 1000;
            long hours = totalSeconds / 3600;
            long minutes = (totalSeconds - hours * 3600) / 60;
            long seconds = totalSeconds - hours * 3600 - minutes * 60;

            string hoursText = hours.ToString();
            string minutesText = minutes.ToString();
            if (minutes < 10)
            {
                minutesText = "0" + minutesText;
            }
            string secondsText = seconds.ToString();
            if (seconds < 10)
            {
                secondsText = "0" + secondsText;
            }

            timer = timer.Replace("[h]", hoursText).Replace("[m]", minutesText).Replace("[s]", secondsText);
            return timer;
        }
        #endregion
        
        #region Tools

        /// <summary>
        /// Unfocused and focused tints for unlocked and locked upgrade cells.
        /// </summary>
        private static readonly Color ColorUpgradeButtonUnlockedUnfocused = new Color(0.75f, 0.75f, 0.75f, 1f);
        private static readonly Color ColorUpgradeButtonUnlockedFocused = new Color(1f, 1f, 1f, 1f);
        private static readonly Color ColorUpgradeButtonLockedUnfocused = new Color(0.25f, 0.25f, 0.25f, 1f);
        private static readonly Color ColorUpgradeButtonLockedFocused = new Color(0.4f, 0.4f, 0.4f, 1f);
        
        /// <summary>
        /// Yes1 and Yes2 are the two alpha ends of the green glow on affordable upgrades; Max and
        /// Locked make the glow invisible.
        /// </summary>
        private static readonly Color ColorUpgradeBuyableYes1 = new Color(0, 1, 0, 0.05f);
        private static readonly Color ColorUpgradeBuyableYes2 = new Color(0, 1, 0, 0.25f);
        private static readonly Color ColorUpgradeBuyableNo = new Color(1, 0, 0, 0.15f);
        private static readonly Color ColorUpgradeBuyableMax = new Color(0, 0, 0, 0);
        private static readonly Color ColorUpgradeBuyableLocked = new Color(0, 0, 0, 0);
        
        private static readonly Color ColorUpgradeProgressTextMaxNo = new Color(0.75f, 0.75f, 0.75f, 1f);
        private static readonly Color ColorUpgradeProgressTextMaxYes = new Color(0.475f, 0.475f, 0.475f, 1f);
        private static readonly Color ColorUpgradeProgressTextLocked = new Color(0.275f, 0.275f, 0.275f, 1f);
        
        private static readonly Color ColorUpgradeTextBuyableYes = new Color(0.75f, 0.75f, 0.75f, 1f);
        private static readonly Color ColorUpgradeTextBuyableNo = new Color(0.75f, 0.0f, 0.0f, 1f);

        private static readonly Color ColorDialogTextBuyableYes = new Color(0.75f, 0.75f, 0.75f, 1f);
        private static readonly Color ColorDialogTextBuyableNo = new Color(0.75f, 0.0f, 0.0f, 1f);
        
        private static readonly Color ColorUpgradeBuyButtonLocked = new Color(0.5f, 0.5f, 0.5f, 1f);
        
        private static readonly Color ColorUpgradeButtonUnfocused = new Color(0.75f, 0.75f, 0.75f, 1f);
        
        private static readonly Color ColorLevelCompleteBackground = new Color(0f, 0f, 0f, 0.65f);
        private static readonly Color ColorLevelFailedBackground = new Color(0.1f, 0f, 0f, 0.65f);
        
        private static readonly Color ColorTouchRedZone = new Color(0f, 0f, 0f, 0.25f);
        private static readonly Color ColorTouchGreenZone = new Color(0f, 1, 0, 0.175f);
        private static readonly Color ColorTouchGreenZoneText = new Color(0f, 1, 0, 0.5f);
        
        /// <summary>
        /// Flash colors that callers pass to ShowDamageBorders.
        /// </summary>
        public static readonly Color ColorDamageBordersBlood = new Color(0.75f, 0, 0, 0.4f); // soldier
        public static readonly Color ColorDamageBordersBlock = new Color(0.5f, 0.5f, 0.5f, 0.3f); // knight
        public static readonly Color ColorDamageBordersEarthquake = new Color(0.3f, 0.25f, 0.2f, 0.8f); // giant
        
        private static readonly Color ColorTextObjectiveCompletedBefore = new Color(0.543f, 0.543f, 0.543f, 0.5f);
        private static readonly Color ColorCheckObjectiveCompletedBefore = new Color(1f, 1f, 1f, 0.5f);
        private static readonly Color ColorOldEarnedStars = new Color(1f, 1f, 1f, 0.45f);
        
        private static readonly Color ColorLevelFeaturedMonster = new Color(1f, 1f, 1f, 1f);

        public static readonly Color ColorHintText = new Color(0.85f, 0.775f, 0.75f, 0.9f);
        
        public static readonly Color ColorLevelTitleNewLevel = new Color(0.85f, 0.775f, 0.75f, 0.5f);
        public static readonly Color ColorLevelTitleNewWave = new Color(0.85f, 0.775f, 0.75f, 0.5f);
        public static readonly Color ColorLevelTitleBoss = new Color(0.85f, 0.775f, 0.75f, 0.5f);
        
        public static readonly Color ColorSpellbookSpellIsMaxed = new Color(1f, 1f, 1f, 0.25f);
        
        public static readonly Color ColorCollectSpellbookBorders = new Color(0.75f, 0.6f, 0.9f, 0.4f);

        /// <summary>
        /// Set by ApplicationPause outside the editor; while true, the notification animation
        /// stops.
        /// </summary>
        public static bool ApplicationPaused = false;
        public static bool LeftApplication = false;
        
        /// <summary>
        /// Awake overwrites this from Screen.dpi.
        /// </summary>
        public static float ScreenDpi = ScreenDefaultDpi;
        
        /// <summary>
        /// Index 0 is the newest world position; TrackTapPosition shifts the rest back each frame.
        /// </summary>
        public static Vector2[] TapLastPositions = new Vector2[TapLastPositionCount];
        /// <summary>
        /// Shared registries of live objects: CloseGame empties them, ChangeColorOfAllObjects
        /// re-tints monsters, items and effects, and LevelCompleted checks Monsters and
        /// SpawningMonsters.
        /// </summary>
        public static List<GameObject> Monsters = new List<GameObject>();             // List of active monsters
        public static List<GameObject> Items = new List<GameObject>();                // List of active items
        public static List<GameObject> Spells = new List<GameObject>();               // List of active spells
        public static List<GameObject> Effects = new List<GameObject>();              // List of active effects
        public static List<GameObject> TextEffects = new List<GameObject>();          // List of active text effects
        /// <summary>
        /// Every registered button. Focus and press checks, BlockAllButtons and UnblockAllButtons
        /// iterate it, and each window's close method removes its own entries.
        /// </summary>
        public static List<GameObject> GuiButtons = new List<GameObject>();           // List of active gui buttons
        public static List<SpawningMonster> SpawningMonsters = new List<SpawningMonster>();    // List of spawning monsters

        /// <summary>
        /// Set by ShowUpgradeWindow and read by BuyUpgrade.
        /// </summary>
        public static Upgrades.UpgradeType CurrentUpgrade = Upgrades.UpgradeType.None;
        /// <summary>
        /// Set by ShowCastleSkinWindow. UseCastleSkin, the preview and the random-ban toggle all
        /// act on it.
        /// </summary>
        public static Castle.CastleSkins CurrentCastleSkinInWindow = Castle.CastleSkins.Standard;
        #endregion
    }
}
