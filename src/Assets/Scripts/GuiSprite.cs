/*
 * Positions, sizes, colors and handles presses for one GUI element built from a tk2d sprite, tiled
 * sprite, sliced sprite or TextMesh, placing it by fractions of screen width and height. Awake
 * caches the components and sets the first button color, Start registers buttons in
 * Main.GuiButtons and lays the element out, and Update repeats the layout every frame so it
 * follows screen size, parent offsets and scrolling. The public CheckForFocused, CheckForPressed
 * and CheckForPressedMobile methods hit-test the tap position against two rectangles. When a press
 * counts, ButtonAction is dispatched through PressButton into Main and other game systems. Color
 * moves between unfocused, focused, tab-selected and a pulsing highlight.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets.Scripts
{
  // my class for Gui sprite proccessing ( with buttons too )
  public class GuiSprite : MonoBehaviour
  {
    /// <summary>
    /// Unity serializes ButtonAction by its numeric value. Appending members keeps the actions of
    /// existing buttons, while inserting or reordering earlier members changes what saved buttons
    /// do. Members up to DebugCheatUnlockLevels take 0 to 37, and the explicit 39 leaves 38
    /// unassigned.
    /// </summary>
    public enum ButtonActions
    {
      None,
      PauseGame,
      ContinueGame,
      RestartGame,
      QuitGame,
      SettingsInGame,
      DialogQuitGameYes,
      DialogRestartGameYes,
      EmptyButton,
      DialogNo,
      TabLevels,
      TabUpgrade,
      TabBank,
      TabSettings,
      SelectLevelOnMap,
      ChooseLevelNo,
      ChooseLevelYes,
      SoundOnOff,
      MusicOnOff,
      SelectUpgrade,
      UpgradeNo,
      UpgradeYes,
      OpenUpgrades,
      RetryLevel,
      BackToMap,
      ResetProgress,
      DialogResetProgressYes,
      LanguageEnglish,
      LanguageRussian,
      SpellFrostblast,
      SpellThunderstorm,
      SpellWindflaw,
      SpellAcidcloud,
      DebugCheatAddGold,
      DebugCheatDecreaseGold,
      DebugCheatFullUpgrades,
      DebugCheatResetUpgrades,
      DebugCheatUnlockLevels,
      /// <summary>
      /// Every member after this one counts up from 39, so the share, ad, language and castle-skin
      /// actions below carry numbers fixed by their position after this line.
      /// </summary>
      InAppPurchaseGold1 = 39,
      InAppPurchaseGold2,
      InAppPurchaseGold5,
      InAppPurchaseGold10,
      InAppPurchaseGold25,
      InAppPurchaseGold50,
      InAppPurchaseGold100,
      ShareFacebook,
      ShareTwitter,
      ShareFreeFacebook,
      ShareFreeTwitter,
      DebugConsoleCap,
      DebugConsoleHide,
      DebugConsoleScrollUp,
      DebugConsoleScrollDown,
      DebugConsoleMode,
      DebugCheatShowConsole,
      DebugCheatShowAd,
      WatchAdDoubleGold,
      UnlockWallForGold,
      DebugCheatUnlockLevelsLarge,
      LanguageGerman,
      LanguageFrench,
      LanguageSpanish,
      LanguagePortugueseBrazil,
      OpenLocalesWindow,
      CloseLocalesWindow,
      SettingsAboutOpen,
      SettingsAboutClose,
      SettingsReviewWindow,
      SettingsReviewWindowStore,
      SettingsReviewWindowEmail,
      RateGameYes,
      RateGameNo,
      DebugCheatResetProgress,
      SettingsAboutMoreGames,
      SettingsAboutVisitWebsite,
      RestorePurchases,
      DialogCloseGameYes,
      SpellbookDetails,
      InAppPurchaseSpellbook2,
      CloseBankSpecialOfferWindow,
      DialogOkNoInternetSpecialOffer,
      DebugShowSpellbookSpecialOffer,
      DebugTestLocalNotifications,
      LocalNotificationsOnOff,
      AboutEasterEggResetProgress,
      ExitApplication,
      SelectCastleSkin,
      PreviewCastleSkin,
      CastleSkinYes,
      CastleSkinNo,
      CastleSkinsRandomBanOnOff,
      StopPreviewCastleSkin,
      ChangeRandomPreviewCastleSkin,
      DialogOkNoInternetCastleSkin,
      ToggleSafeArea,
      SettingsAboutPrivacyPolicy
    }

    // pixels per unity
    const float PixelsPerMeter = 15f;

    // position
    public bool SafeAreaAddSize = false;
    /// <summary>
    /// Multiplies GameScreen.ShiftY() in the vertical position and in both hit-test rectangles: 1
    /// moves the element by the full shift and 0 ignores it. SafeAreaAddSize, above, instead adds
    /// GameScreen.ShiftFullY() to the height, and only in GuiResize.
    /// </summary>
    public float SafeAreaShift = 1f; 
    /// <summary>
    /// Position fields are fractions of screen width and height that are summed. On a 1920x1080
    /// screen, XByWidth 0.5 with XByHeight 0.1 gives x = 960 + 108 = 1068 pixels.
    /// FormerlySerializedAs lets values saved under the old underscore names load into these
    /// fields.
    /// </summary>
    [FormerlySerializedAs("X_by_width")]
    public float XByWidth;
    [FormerlySerializedAs("X_by_height")]
    public float XByHeight;
    [FormerlySerializedAs("Y_by_width")]
    public float YByWidth;
    [FormerlySerializedAs("Y_by_height")]
    public float YByHeight;
    /// <summary>
    /// Size fields combine width and height fractions the same way and give the element's full
    /// width and height, which GuiResize converts to world units.
    /// </summary>
    [FormerlySerializedAs("X_size_by_width")]
    public float XSizeByWidth;
    [FormerlySerializedAs("X_size_by_height")]
    public float XSizeByHeight;
    [FormerlySerializedAs("Y_size_by_width")]
    public float YSizeByWidth;
    [FormerlySerializedAs("Y_size_by_height")]
    public float YSizeByHeight;
    /// <summary>
    /// Source texture size in pixels, used only to scale a plain tk2dSprite. Both components must
    /// be at least 1; otherwise the scale is left unchanged and an error is logged.
    /// </summary>
    [FormerlySerializedAs("Texture_size")]
    public Vector2 TextureSize;

    // button logic
    [FormerlySerializedAs("Button_action")]
    public ButtonActions ButtonAction;
    /// <summary>
    /// Upgrade and UpgradeRequired are read only by the SelectUpgrade action, and CastleSkin only
    /// by SelectCastleSkin.
    /// </summary>
    [FormerlySerializedAs("Upgrade")]
    public Upgrades.UpgradeType Upgrade;
    [FormerlySerializedAs("Upgrade_required")]
    public Upgrades.UpgradeType UpgradeRequired;
    [FormerlySerializedAs("Castle_skin")]
    public Castle.CastleSkins CastleSkin;

    // button collider
    [FormerlySerializedAs("Collider_x_by_width")]
    public float ColliderXByWidth;
    /// <summary>
    /// Collider fields describe the second hit rectangle. Parent collider offsets and scrolling are
    /// added to its center, but not to its size fields.
    /// </summary>
    [FormerlySerializedAs("Collider_x_by_height")]
    public float ColliderXByHeight;
    [FormerlySerializedAs("Collider_y_by_width")]
    public float ColliderYByWidth;
    [FormerlySerializedAs("Collider_y_by_height")]
    public float ColliderYByHeight;
    [FormerlySerializedAs("Collider_x_size_by_width")]
    public float ColliderXSizeByWidth;
    [FormerlySerializedAs("Collider_x_size_by_height")]
    public float ColliderXSizeByHeight;
    [FormerlySerializedAs("Collider_y_size_by_width")]
    public float ColliderYSizeByWidth;
    [FormerlySerializedAs("Collider_y_size_by_height")]
    public float ColliderYSizeByHeight;
    /// <summary>
    /// The clickable area is the first rectangle a tap must lie in, with no parent or scroll
    /// offsets. The defaults center it at half width and half height with size 1x1, so on 1920x1080
    /// it spans x from 0 to 1920 and y from 0 to 1080 plus the shift, and restricts nothing. A
    /// smaller area rejects taps on parts of the collider that fall outside it.
    /// </summary>
    [FormerlySerializedAs("Clickable_area_x_by_width")]
    public float ClickableAreaXByWidth = 0.5f;
    [FormerlySerializedAs("Clickable_area_x_by_height")]
    public float ClickableAreaXByHeight;
    [FormerlySerializedAs("Clickable_area_y_by_width")]
    public float ClickableAreaYByWidth;
    [FormerlySerializedAs("Clickable_area_y_by_height")]
    public float ClickableAreaYByHeight = 0.5f;
    [FormerlySerializedAs("Clickable_area_x_size_by_width")]
    public float ClickableAreaXSizeByWidth = 1f;
    [FormerlySerializedAs("Clickable_area_x_size_by_height")]
    public float ClickableAreaXSizeByHeight;
    [FormerlySerializedAs("Clickable_area_y_size_by_width")]
    public float ClickableAreaYSizeByWidth;
    [FormerlySerializedAs("Clickable_area_y_size_by_height")]
    public float ClickableAreaYSizeByHeight = 1f;

    // button color logic
    [FormerlySerializedAs("Button_color_unfocused")]
    public Color ButtonColorUnfocused;
    /// <summary>
    /// All three button colors are multiplied by the castle color when UseCastleColor is set.
    /// ColorizeButton picks the tab-selected color ahead of the focused or unfocused one.
    /// </summary>
    [FormerlySerializedAs("Button_color_focused")]
    public Color ButtonColorFocused;
    [FormerlySerializedAs("Button_color_tab_selected")]
    public Color ButtonColorTabSelected;
    [FormerlySerializedAs("Use_castle_color")]
    public bool UseCastleColor;
    /// <summary>
    /// When true, Update calls HighlightTexture after any recolor, so the pulsing color overrides
    /// the button colors every frame.
    /// </summary>
    [FormerlySerializedAs("Highlighted")]
    public bool Highlighted;

    // gui buttons scrolling
    [FormerlySerializedAs("Scrolling")]
    public bool Scrolling;
    /// <summary>
    /// ButtonBlocked and TabSelected are set at runtime rather than in the Inspector. Either one
    /// makes ButtonEnabled false, which stops every hit test for this button.
    /// </summary>
    [HideInInspector]
    public bool ButtonBlocked;
    [HideInInspector]
    public bool TabSelected;

    /// <summary>
    /// PressOnRelease applies to PC builds: the action runs on the CheckForPressed call whose
    /// onRelease matches it. PressOnTap applies to mobile builds: true fires on the press call, and
    /// false leaves the action to CheckForPressedMobile.
    /// </summary>
    [FormerlySerializedAs("Press_on_release")]
    public bool PressOnRelease;
    [FormerlySerializedAs("Press_on_tap")]
    public bool PressOnTap;

    /// <summary>
    /// Level index for SelectLevelOnMap, where -1 selects the wall instead of a level.
    /// </summary>
    [FormerlySerializedAs("Int_variable")]
    public int IntVariable;

    [FormerlySerializedAs("Dont_forget_button")]
    public bool DontForgetButton;

    /// <summary>
    /// 2π as a float; the highlight phase wraps at this value.
    /// </summary>
    private const float PiMult2 = 6.2831855f;
    /// <summary>
    /// Holds the result of the latest CheckForFocused call. _buttonLastFocused holds its value from
    /// the end of the previous Update, which lets Update detect a change from focused to unfocused.
    /// </summary>
    private bool _buttonFocused;
    private bool _buttonLastFocused;
    /// <summary>
    /// Phase of the highlight sine in radians, kept between 0 and 2π.
    /// </summary>
    private float _highlightAnimation;
    [FormerlySerializedAs("Speed_of_highlighting")]
    public float SpeedOfHighlighting = 5f;
    /// <summary>
    /// The highlight color swings between these two values; with the defaults only alpha changes,
    /// between 0.05 and 0.2.
    /// </summary>
    [FormerlySerializedAs("Hightlighted_min_color")]
    public Color HightlightedMinColor = new Color(0f, 0f, 0f, 0.05f);
    [FormerlySerializedAs("Hightlighted_max_color")]
    public Color HightlightedMaxColor = new Color(0f, 0f, 0f, 0.2f);

    /// <summary>
    /// Sound.SoundType.None turns off the matching sound.
    /// </summary>
    [FormerlySerializedAs("Sound_select")]
    public Sound.SoundType SoundSelect = Sound.SoundType.Button_select_stone;
    [FormerlySerializedAs("Sound_press")]
    public Sound.SoundType SoundPress = Sound.SoundType.Button_press_stone;

    /// <summary>
    /// These are cached in Awake. GuiResize does nothing while _transform is null, so a layout
    /// requested before Awake is skipped. If several sprite components are present, layout and
    /// color use the first non-null one in the order plain, tiled, sliced.
    /// </summary>
    private Transform _transform;
    private tk2dSprite _sprite;
    private tk2dTiledSprite _tiledSprite;
    private tk2dSlicedSprite _slicedSprite;

    /// <summary>
    /// The lookups must come before ColorizeButton, which writes to the cached components. Elements
    /// whose action is None are not recolored here.
    /// </summary>
    void Awake()
    {
      _transform = transform;
      _sprite = gameObject.GetComponent<tk2dSprite>();
      _tiledSprite = gameObject.GetComponent<tk2dTiledSprite>();
      _slicedSprite = gameObject.GetComponent<tk2dSlicedSprite>();

      if (ButtonAction != ButtonActions.None)
      {
        ColorizeButton(false);
      }

      _buttonFocused = false;
      _buttonLastFocused = false;
      _highlightAnimation = 0f;
    }

    /// <summary>
    /// Only elements with an action other than None register themselves; others can be added
    /// through the RememberAsButton overloads. The first layout runs here so the element is placed
    /// before its first Update.
    /// </summary>
    void Start()
    {
      if (ButtonAction != ButtonActions.None)
      {
        RememberAsButton();
      }

      GuiResize();
    }


    /// <summary>
    /// Adds any GameObject to the shared Main.GuiButtons list and skips it if it is already there,
    /// so repeated calls do not create duplicates.
    /// </summary>
    public static void RememberAsButton( GameObject buttonGameObject )
    {
      if (!Main.GuiButtons.Contains( buttonGameObject )) Main.GuiButtons.Add( buttonGameObject );
    }

    public void RememberAsButton()
    {
      if (!Main.GuiButtons.Contains( gameObject )) Main.GuiButtons.Add( gameObject );
    }

    /// <summary>
    /// Sets the action first and then registers. This serves elements whose ButtonAction was None
    /// when Start ran, which were not registered at that time.
    /// </summary>
    public void RememberAsButton(ButtonActions buttonAction)
    {
      ButtonAction = buttonAction;
      RememberAsButton();
    }

    /// <summary>
    /// Layout runs again every frame so position and size follow screen size, ShiftY, parent
    /// offsets and scroll position. Focus loss is found by comparing the latest focus result with
    /// the value saved at the end of the previous Update, so the unfocused color is restored once.
    /// Gaining focus is colored directly by CheckForFocused.
    /// </summary>
    void Update()
    {
      GuiResize();

      if (_buttonLastFocused && !_buttonFocused) ColorizeButton(false);
      // Runs after the recolor so the highlight color wins.
      if (Highlighted) HighlightTexture();

      _buttonLastFocused = _buttonFocused;
    }

    /// <summary>
    /// Builds a screen-pixel position from width and height fractions plus parent and scroll
    /// offsets, converts it with Camera.main.ScreenToWorldPoint, and keeps the current z so draw
    /// order is unchanged. Size becomes a world extent by subtracting the world point of the screen
    /// origin, which removes the camera offset. Camera.main must exist whenever one of the handled
    /// components is present.
    /// </summary>
    public void GuiResize()
    {
      if (_transform != null)
      {
        // adding values from parent
        float xByWidth = XByWidth, xByHeight = XByHeight, yByWidth = YByWidth, yByHeight = YByHeight;
        // Offsets from a GuiSpriteParent on the direct parent are added so a group moves as one
        // unit. Only the immediate parent is read.
        if ( _transform.parent != null && _transform.parent.GetComponent<GuiSpriteParent>() != null )
        {
          GuiSpriteParent guiSpriteParent = _transform.parent.GetComponent<GuiSpriteParent>();

          xByWidth += guiSpriteParent.GetXByWidth();
          xByHeight += guiSpriteParent.GetXByHeight();
          yByWidth += guiSpriteParent.GetYByWidth();
          yByHeight += guiSpriteParent.GetYByHeight();
        }

        // adding scrolling values
        if (Scrolling)
        {
          // The scroll offset comes from a GuiScroll on the root object: scroll position times
          // per-axis coefficients for the width and height parts. For example, ScrollingPosition.y
          // 2 with ScrollingGuiKoefHeight.y 0.1 moves the element up by 0.2 of screen height.
          GuiScroll guiScroll;
          if ((guiScroll = transform.root.gameObject.GetComponent<GuiScroll>()) != null)
          {
            xByWidth += guiScroll.ScrollingPosition.x*guiScroll.ScrollingGuiKoefWidth.x;
            xByHeight += guiScroll.ScrollingPosition.x*guiScroll.ScrollingGuiKoefHeight.x;
            yByWidth += guiScroll.ScrollingPosition.y*guiScroll.ScrollingGuiKoefWidth.y;
            yByHeight += guiScroll.ScrollingPosition.y*guiScroll.ScrollingGuiKoefHeight.y;
          }
          else
          {
            // With no GuiScroll on the root, the flag is cleared for good.
            // CheckForButtonCollisions reads the root GuiScroll whenever Scrolling is set, so
            // clearing it here before the first hit test keeps the two in step.
            Scrolling = false;
          }
        }

        // gui resizing part
        if (_sprite != null)
        {
          // Screen x is xByWidth × W + xByHeight × H, and screen y also adds SafeAreaShift ×
          // ShiftY. On 1920x1080 with yByHeight 0.5, ShiftY 40 and SafeAreaShift 1, y = 540 + 40 =
          // 580 pixels.
          Vector3 coord = Camera.main.ScreenToWorldPoint( new Vector3( xByWidth * GameScreen.Width() + xByHeight * GameScreen.Height(), yByWidth * GameScreen.Width() + SafeAreaShift * GameScreen.ShiftY() + yByHeight * GameScreen.Height() ) );
          _transform.position = new Vector3( coord.x, coord.y, _transform.position.z );

          // World extent of the size rectangle. SafeAreaAddSize adds ShiftFullY to the height
          // before conversion.
          coord = Camera.main.ScreenToWorldPoint( new Vector3( XSizeByWidth * GameScreen.Width() + XSizeByHeight * GameScreen.Height(), ( SafeAreaAddSize ? GameScreen.ShiftFullY() : 0 ) + YSizeByWidth * GameScreen.Width() + YSizeByHeight * GameScreen.Height() ) ) -
                  Camera.main.ScreenToWorldPoint( new Vector3( 0f, 0f, 0f ) );
          // Scale maps the world extent onto texture pixels: scale = 15 × extent / texture size.
          // An extent of 2 world units on a 30-pixel texture gives 15 × 2 / 30 = 1.
          if ( TextureSize.x >= 1 & TextureSize.y >= 1 )
            _sprite.scale = new Vector3( PixelsPerMeter * 1/TextureSize.x * coord.x, PixelsPerMeter * 1/TextureSize.y * coord.y, 1 );
          else
            DebugLogger.LogError( "Division by zero (texture size must be 1x1 or bigger)" );
        }
        else if (_tiledSprite != null)
        {
          Vector3 coord = Camera.main.ScreenToWorldPoint( new Vector3( xByWidth * GameScreen.Width() + xByHeight * GameScreen.Height(), yByWidth * GameScreen.Width() + SafeAreaShift * GameScreen.ShiftY() + yByHeight * GameScreen.Height() ) );
          _transform.position = new Vector3( coord.x, coord.y, _transform.position.z );

          coord = Camera.main.ScreenToWorldPoint( new Vector3( XSizeByWidth * GameScreen.Width() + XSizeByHeight * GameScreen.Height(), ( SafeAreaAddSize ? GameScreen.ShiftFullY() : 0 ) + YSizeByWidth * GameScreen.Width() + YSizeByHeight * GameScreen.Height() ) ) - Camera.main.ScreenToWorldPoint( new Vector3( 0f, 0f, 0f ) );
          // Tiled and sliced sprites take dimensions in pixels, so the world extent is multiplied
          // by 15 instead of setting a scale.
          _tiledSprite.dimensions = new Vector2( coord.x * PixelsPerMeter, coord.y * PixelsPerMeter );
        }
        else if (_slicedSprite != null)
        {
          // Half the size is subtracted before conversion, so the fields still name the center
          // while the transform lands on the area's lower-left corner. For example, XByWidth 0.5
          // and XSizeByWidth 0.2 on a 1920-pixel width give x = (0.5 − 0.1) × 1920 = 768.
          Vector3 coord = Camera.main.ScreenToWorldPoint( new Vector3( ( xByWidth - XSizeByWidth / 2 ) * GameScreen.Width() + ( xByHeight - XSizeByHeight / 2 ) * GameScreen.Height(), SafeAreaShift * GameScreen.ShiftY() + ( yByWidth - YSizeByWidth / 2 ) * GameScreen.Width() + ( yByHeight - YSizeByHeight / 2 ) * GameScreen.Height() ) );
          _transform.position = new Vector3( coord.x, coord.y, _transform.position.z );

          coord = Camera.main.ScreenToWorldPoint( new Vector3( XSizeByWidth * GameScreen.Width() + XSizeByHeight * GameScreen.Height(), ( SafeAreaAddSize ? GameScreen.ShiftFullY() : 0 ) + YSizeByWidth * GameScreen.Width() + YSizeByHeight * GameScreen.Height() ) ) -
                  Camera.main.ScreenToWorldPoint( new Vector3( 0f, 0f, 0f ) );
          _slicedSprite.dimensions = new Vector2( coord.x * PixelsPerMeter, coord.y * PixelsPerMeter );
        }
        else if (_transform.GetComponent<TextMesh>() != null)
        {
          // TextMesh elements are only positioned; their size fields are ignored.
          Vector3 coord = Camera.main.ScreenToWorldPoint( new Vector3( xByWidth * GameScreen.Width() + xByHeight * GameScreen.Height(), yByWidth * GameScreen.Width() + SafeAreaShift * GameScreen.ShiftY() + yByHeight * GameScreen.Height() ) );
          _transform.position = new Vector3( coord.x, coord.y, _transform.position.z );
        }
      }
    }

    /// <summary>
    /// On PC, any element under the pointer is focused. On mobile, only the object stored in
    /// Main.SelectedButton can be focused, so only the tapped button lights up. A true result
    /// colors the button at once; a false one is left for Update to undo.
    /// </summary>
    public bool CheckForFocused()
    {
      bool focus = false;
        
      // check for focused on pc build
      if (Main.PcBuild()) focus = CheckForButtonCollisions();

      // check for focused on mobile build ( only for selected by tapping buttons)
      if (Main.MobileBuild() && Main.SelectedButton == gameObject) focus = CheckForButtonCollisions();

      if (focus) ColorizeButton(true);

      _buttonFocused = focus;
      return focus;
    }

    /// <summary>
    /// Returns whether the tap lies inside the button, whether or not the action ran. The press
    /// sound plays on every hit of the press call (onRelease false), even when the action waits for
    /// release. On PC the action runs only on the call whose onRelease equals PressOnRelease. On
    /// mobile, every hit stores this object in Main.SelectedButton, and only PressOnTap buttons act
    /// on the press call.
    /// </summary>
    public bool CheckForPressed(bool onRelease)
    {
      // check for pressed
      bool pressed = CheckForButtonCollisions();

      if (pressed && !onRelease)
      {
        PlaySoundPress();
      }

      // it worked on pc
      // fix for mobile version
      if ((Main.PcBuild() && onRelease == PressOnRelease ) || Main.MobileBuild())
      {
        if (pressed)
        {
          if (Main.PcBuild()) PressButton();
          // check for fix mobile version
          // if selected on tap
          if (Main.MobileBuild())
          {
            // rememeber this button
            Main.SelectedButton = gameObject;
            // make it selected
            if (PressOnTap && !onRelease) PressButton();
          }
        }
      }

      return pressed;
    }

    /// <summary>
    /// Mobile counterpart for buttons without PressOnTap, where a hit runs the action. PressOnTap
    /// buttons are skipped because CheckForPressed has already run them.
    /// </summary>
    public void CheckForPressedMobile()
    {
      // check for pressed
      bool pressed = CheckForButtonCollisions();

      // check for fix mobile version
      // if selected not on tap
      if (!PressOnTap && pressed) PressButton();
    }

    private void PlaySoundPress()
    {
      if (SoundPress != Sound.SoundType.None) Sound.PlaySound( SoundPress );
    }

    private void PlaySoundSelect()
    {
      if ( SoundSelect != Sound.SoundType.None ) Sound.PlaySound( SoundSelect );
    }

    /// <summary>
    /// Maps ButtonAction to one call or a short sequence. Actions with no case, such as None,
    /// SettingsInGame and the console scroll actions, reach default and only log their name.
    /// </summary>
    private void PressButton()
    {
      switch (ButtonAction)
      {
        default:
          DebugLogger.Log( "No actions for button \"" + ButtonAction + "\"" );
          break;

        case ButtonActions.PauseGame:
          Main.PauseGame();
          break;

        case ButtonActions.ContinueGame:
          Main.ContinueGame();
          break;

        case ButtonActions.RestartGame:
          // Passes the follow-up actions DialogRestartGameYes and DialogNo to the dialog; both are
          // handled by cases below.
          Main.ShowDialogWindow(ButtonActions.DialogRestartGameYes, ButtonActions.DialogNo, Localization.GetLocalizedText("#dialog_restart_level"));
          break;

        case ButtonActions.QuitGame:
          Main.ShowDialogWindow(ButtonActions.DialogQuitGameYes, ButtonActions.DialogNo, Localization.GetLocalizedText("#dialog_quit_level"));
          break;

        case ButtonActions.DialogNo:
          Main.CancelDialog();
          break;

        case ButtonActions.DialogQuitGameYes:
          Main.CancelDialog();
          Main.QuitLevel( 0 );
          break;

        case ButtonActions.DialogRestartGameYes:
          // The spellbook flag is read before StartNewGame and written back after it, so the
          // restart keeps the value the level had, whatever StartNewGame sets.
          bool savedHadSpellbook = Main.SpellbookDroppedOnLevel;
          Main.CancelDialog();
          Main.StartNewGame( Main.CurrentLevel );
          Main.SpellbookDroppedOnLevel = savedHadSpellbook;
          break;

        case ButtonActions.TabLevels:
          Main.SelectMainMenuTab( Main.MainMenuTabs.Levels );
          break;

        case ButtonActions.TabUpgrade:
          Main.SelectMainMenuTab( Main.MainMenuTabs.Upgrades );
          break;

        case ButtonActions.TabBank:
          Main.SelectMainMenuTab( Main.MainMenuTabs.Bank );
          break;

        case ButtonActions.TabSettings:
          Main.SelectMainMenuTab( Main.MainMenuTabs.Settings );
          break;

        case ButtonActions.EmptyButton:
          // Если пустая кнопка
          break;

        case ButtonActions.SelectLevelOnMap:
          // -1 marks the wall rather than a level index.
          if ( IntVariable == -1 )
            Main.TryToDestroyWall();
          else if ( IntVariable == 0 )
            Main.ShowLevelSelectWindow( IntVariable );
          else
            Main.ShowLevelSelectWindow( IntVariable );
          break;

        case ButtonActions.ChooseLevelNo:
          Main.CancelLevelSelect();
          break;

        case ButtonActions.ChooseLevelYes:
          // Starts the level stored in Save.LastLevel, not this button's IntVariable.
          Main.StartNewGame( Save.LastLevel );
          break;

        case ButtonActions.SoundOnOff:
          Main.SoundOnOff();
          break;

        case ButtonActions.MusicOnOff:
          Main.MusicOnOff();
          break;

        case ButtonActions.SelectUpgrade:
          Main.ShowUpgradeWindow( Upgrade, UpgradeRequired );
          break;

        case ButtonActions.UpgradeNo:
          Main.CancelUpgradeSelect();
          break;

        case ButtonActions.UpgradeYes:
          Main.BuyUpgrade();
          break;

        // Goes to the Bank tab and highlights the spellbook only when the spellbook dropped this
        // level, the offer state is Offered and its end time in Unix milliseconds is still ahead.
        // In every other case it goes to the Upgrades tab. QuitLevel gets 1 here and from
        // BackToMap, and 0 from the quit dialog.
        case ButtonActions.OpenUpgrades:
          // если упгрейд из спеллбука и предложение спеллбука активно и не просрочено
          if ( Main.SpellbookDroppedOnLevel && Save.SpellbookOfferState == Save.IapSpecialOffersStates.Offered &&
               Save.SpellbookOfferEndDate > Main.GetCurrentUnixTimeMilliseconds() )
          {
            Main.QuitLevel( 1, Main.MainMenuTabs.Bank );
            Bank.HighlightBestElement( Bank.BankElement.IapSpellbook2 );
          }
          else
          {
            Main.QuitLevel( 1, Main.MainMenuTabs.Upgrades );
          }
          
          break;

        case ButtonActions.RetryLevel:
          // Reuses the savedHadSpellbook variable declared in the restart case, since all cases
          // share one switch scope. It restores the spellbook flag the same way but closes no
          // dialog.
          savedHadSpellbook = Main.SpellbookDroppedOnLevel;
          Main.StartNewGame( Main.CurrentLevel );
          Main.SpellbookDroppedOnLevel = savedHadSpellbook;
          break;

        case ButtonActions.BackToMap:
          Main.QuitLevel(1);
          break;

        case ButtonActions.ResetProgress:
          Main.ShowDialogWindow(ButtonActions.DialogResetProgressYes, ButtonActions.DialogNo, Localization.GetLocalizedText("#dialog_reset_progress"));
          break;

        case ButtonActions.DialogResetProgressYes:
          // Analytics receives 1 on this path and 0 on the easter-egg path, in both cases before
          // progress is reset.
          GameAnalytics.SecretButtonResetProgress( 1 );
          Main.CancelDialog();
          Main.ResetProgress();
          break;

        case ButtonActions.LanguageEnglish:
          Main.ChangeLocale( Localization.Languages.en );
          break;

        case ButtonActions.LanguageRussian:
          Main.ChangeLocale( Localization.Languages.ru );
          break;

        case ButtonActions.LanguageGerman:
          Main.ChangeLocale( Localization.Languages.de );
          break;

        case ButtonActions.LanguageFrench:
          Main.ChangeLocale( Localization.Languages.fr );
          break;

        case ButtonActions.LanguageSpanish:
          Main.ChangeLocale( Localization.Languages.es );
          break;

        case ButtonActions.LanguagePortugueseBrazil:
          Main.ChangeLocale( Localization.Languages.pt );
          break;

        case ButtonActions.SpellFrostblast:
          Player.TryCastFromSpellPanel(Spell.TypesOfSpell.Frostblast);
          break;

        case ButtonActions.SpellThunderstorm:
          Player.TryCastFromSpellPanel(Spell.TypesOfSpell.Thunderstorm);
          break;

        case ButtonActions.SpellWindflaw:
          Player.TryCastFromSpellPanel(Spell.TypesOfSpell.Windflaw);
          break;

        case ButtonActions.SpellAcidcloud:
          Player.TryCastFromSpellPanel(Spell.TypesOfSpell.Acidcloud);
          break;
                    
        case ButtonActions.DebugCheatAddGold:
          DebugGame.DebugCheatAddGold();
          break;

        case ButtonActions.DebugCheatDecreaseGold:
          DebugGame.DebugCheatDecreaseGold();
          break;

        case ButtonActions.DebugCheatFullUpgrades:
          DebugGame.DebugCheatFullUpgrades();
          break;

        case ButtonActions.DebugCheatResetUpgrades:
          DebugGame.DebugCheatResetUpgrades();
          break;

        case ButtonActions.DebugCheatUnlockLevels:
          DebugGame.DebugCheatUnlockLevels();
          break;

        case ButtonActions.DebugCheatUnlockLevelsLarge:
          DebugGame.DebugCheatUnlockLevelsLarge();
          break;

        case ButtonActions.ToggleSafeArea:
          DebugGame.ToggleIphoneXScreen();
          break;

        case ButtonActions.InAppPurchaseGold1:
          // Bank highlighting is turned off before the connection check, so it goes off even when
          // no purchase is attempted. Every gold pack repeats this pattern with its own product
          // id.
          Bank.SetBankHighlighting( false );
          if ( Main.InternetConnectionExists() )
            Main.MainIapPurchaser.BuyProductId( IapPurchaser.IapPurchaseType.gold1 );
          else
            Main.ShowDialogNoInternet(); 
          break;

        case ButtonActions.InAppPurchaseGold2:
          Bank.SetBankHighlighting( false );
          if ( Main.InternetConnectionExists() )
            Main.MainIapPurchaser.BuyProductId( IapPurchaser.IapPurchaseType.gold2 );
          else
            Main.ShowDialogNoInternet(); 

          break;

        case ButtonActions.InAppPurchaseGold5:
          Bank.SetBankHighlighting( false );
          if ( Main.InternetConnectionExists() )
            Main.MainIapPurchaser.BuyProductId( IapPurchaser.IapPurchaseType.gold5 );
          else
            Main.ShowDialogNoInternet(); 
          break;

        case ButtonActions.InAppPurchaseGold10:
          Bank.SetBankHighlighting( false );
          if ( Main.InternetConnectionExists() )
            Main.MainIapPurchaser.BuyProductId( IapPurchaser.IapPurchaseType.gold10 );
          else
            Main.ShowDialogNoInternet(); 
          break;

        case ButtonActions.InAppPurchaseGold25:
          Bank.SetBankHighlighting( false );
          if ( Main.InternetConnectionExists() )
            Main.MainIapPurchaser.BuyProductId( IapPurchaser.IapPurchaseType.gold25 );
          else
            Main.ShowDialogNoInternet(); 
          break;

        case ButtonActions.InAppPurchaseGold50:
          Bank.SetBankHighlighting( false );
          if ( Main.InternetConnectionExists() )
            Main.MainIapPurchaser.BuyProductId( IapPurchaser.IapPurchaseType.gold50 );
          else
            Main.ShowDialogNoInternet(); 
          break;

        case ButtonActions.InAppPurchaseGold100:
          Bank.SetBankHighlighting( false );
          if ( Main.InternetConnectionExists() )
            Main.MainIapPurchaser.BuyProductId( IapPurchaser.IapPurchaseType.gold100 );
          else
            Main.ShowDialogNoInternet(); 
          break;

        case ButtonActions.ShareFacebook:
          Bank.SetBankHighlighting( false );
          // The share coroutines run on this component, so Unity stops them if this GameObject is
          // deactivated or destroyed. The true and false arguments separate the Share actions from
          // the ShareFree actions.
          if ( Main.InternetConnectionExists() )
            StartCoroutine( Bank.OpeningFacebook( true ) );
          else
            Main.ShowDialogNoInternet();
          break;

        case ButtonActions.ShareTwitter:
          Bank.SetBankHighlighting( false );
          if ( Main.InternetConnectionExists() )
            StartCoroutine( Bank.OpeningTwitter( true ) );
          else
            Main.ShowDialogNoInternet();
          break;
        case ButtonActions.ShareFreeFacebook:
          Bank.SetBankHighlighting( false );
          if ( Main.InternetConnectionExists() )
            StartCoroutine( Bank.OpeningFacebook( false ) );
          else
            Main.ShowDialogNoInternet();
          break;

        case ButtonActions.ShareFreeTwitter:
          Bank.SetBankHighlighting( false );
          if ( Main.InternetConnectionExists() )
            StartCoroutine( Bank.OpeningTwitter( false ) );
          else
            Main.ShowDialogNoInternet();
          break;

        case ButtonActions.DebugConsoleCap:
          // Hiding the console and switching its mode also end with CatchCap, the call this action
          // makes on its own.
          DebugLogger.CatchCap();
          break;
        case ButtonActions.DebugConsoleHide:
          DebugLogger.HideWindow();
          DebugLogger.CatchCap();
          break;
        case ButtonActions.DebugConsoleMode:
          DebugLogger.SwitchMode();
          DebugLogger.CatchCap();
          break;

        case ButtonActions.DebugCheatShowConsole:
          DebugGame.DebugCheatShowConsole();
          break;

        case ButtonActions.DebugCheatShowAd:
          DebugGame.DebugCheatShowAd();
          break;

        case ButtonActions.WatchAdDoubleGold:
          Ads.ShowVideoAd();
          break;

        case ButtonActions.UnlockWallForGold:
          Main.TryToUnlockWallForGold();
          break;

        case ButtonActions.OpenLocalesWindow:
          Main.OpenLocalesWindow();
          break;

        case ButtonActions.CloseLocalesWindow:
          Main.CloseLocalesWindow();
          break;

        case ButtonActions.SettingsAboutOpen:
          Main.OpenAbout();
          break;

        case ButtonActions.SettingsAboutClose:
          Main.CloseAbout();
          break;

        case ButtonActions.SettingsReviewWindow:
          Reviews.OpenSettingsReviewWindow();
          break;

        case ButtonActions.SettingsReviewWindowStore:
          // Analytics is recorded before the dialog closes and the store opens.
          GameAnalytics.LeaveReview( GameAnalytics.LeaveReviewType.SettingsWindowYes, Reviews.CurrentStoreName() );
          Main.CancelDialog();
          Reviews.GoToApplicationInStore();
          break;

        case ButtonActions.SettingsReviewWindowEmail:
          GameAnalytics.LeaveReview( GameAnalytics.LeaveReviewType.SettingsWindowYes, "Email" );
          Main.CancelDialog();
          Reviews.SendFeedbackEmail();
          break;

        case ButtonActions.RateGameYes:
          GameAnalytics.LeaveReview( GameAnalytics.LeaveReviewType.DialogYes, Reviews.CurrentStoreName() );
          // Falls back to the website when no store is known, and closes the rate window in either
          // case.
          if ( Reviews.GetCurrentStoreType() != Reviews.TypeOfStore.None )
          {
            Reviews.GoToApplicationInStore();
          }
          else
          {
            Reviews.GoToWebsite();
          }
          Reviews.CloseRateGameWindow();
          break;

        case ButtonActions.RateGameNo:
          Reviews.CloseRateGameWindow();
          break;

        case ButtonActions.DebugCheatResetProgress:
          DebugGame.DebugCheatResetProgress();
          break;

        case ButtonActions.SettingsAboutMoreGames:
          Main.AboutGoToOtherGames();
          break;

        case ButtonActions.SettingsAboutVisitWebsite:
          Main.AboutGoToGameWebsite();
          break;

        case ButtonActions.SettingsAboutPrivacyPolicy:
          // Requires a PrivacyPolicyLink on this same object; without one, GetComponent returns
          // null and the call throws.
          transform.GetComponent<global::Scripts.PrivacyPolicyLink>().OpenDataPrivacyUrl();
          break;

        case ButtonActions.RestorePurchases:
          Bank.SetBankHighlighting( false );
          if ( Main.InternetConnectionExists() )
            Main.MainIapPurchaser.RestorePurchases();
          else
            Main.ShowDialogNoInternet(); 
          break;

        case ButtonActions.DialogCloseGameYes:
          // Application.Quit is ignored in the Unity Editor, so there the dialog is closed by the
          // next line.
          Application.Quit();
          Main.CancelDialog();
          break;

        case ButtonActions.SpellbookDetails:
          Bank.SetBankHighlighting( false );
          Main.ShowBankSpecialOfferWindow( Bank.BankElement.IapSpellbook2 );
          break;

        case ButtonActions.InAppPurchaseSpellbook2:
          Bank.SetBankHighlighting( false );
          if ( Main.InternetConnectionExists() )
            Main.MainIapPurchaser.BuyProductId( IapPurchaser.IapPurchaseType.spellbook2 );
          else
          {
            // Uses the special-offer no-internet dialog instead of the general one used by the
            // gold packs.
            Main.ShowDialogNoInternetSpecialOffer();
          }
          break;

        case ButtonActions.CloseBankSpecialOfferWindow:
          Main.CancelBankSpecialOffer();
          break;

        case ButtonActions.DialogOkNoInternetSpecialOffer:
          // Tells the no-internet dialog which window to return to; the castle-skin variant below
          // passes its own window.
          Main.CancelDialogNoInternet( Main.GuiBankSpecialOfferWindow );
          break;

        case ButtonActions.DebugShowSpellbookSpecialOffer:
          DebugGame.DebugShowSpellbookSpecialOffer();
          break;

        case ButtonActions.DebugTestLocalNotifications:
          DebugGame.DebugTestLocalNotifications();
          break;

        case ButtonActions.LocalNotificationsOnOff:
          Main.LocalNotificationsOnOff();
          break;

        case ButtonActions.AboutEasterEggResetProgress:
          // Counts down on each press, and nothing here resets the counter, so later presses at 0
          // or below take this branch again. The dialog is moved 50 units toward negative z and
          // its parent offsets are set, with position and collider values kept equal so the hit
          // area follows the drawn dialog. On 1920x1080 the vertical offset is 0.3 × 1920 − 0.5 ×
          // 1080 = 36 pixels.
          Main.EasterEggResetProgressClicksLeft--;
          if ( Main.EasterEggResetProgressClicksLeft <= 0 )
          {
            GameAnalytics.SecretButtonResetProgress( 0 );
            Main.CloseAbout();
            Main.ShowDialogWindow( ButtonActions.DialogResetProgressYes, ButtonActions.DialogNo, Localization.GetLocalizedText( "#dialog_reset_progress" ) );
            Main.GuiDialog.transform.position += new Vector3( 0f, 0f, -50f );
            Main.GuiDialog.GetComponent<GuiSpriteParent>().YByWidth = 0.3f;
            Main.GuiDialog.GetComponent<GuiSpriteParent>().ColliderYByWidth = 0.3f;
            Main.GuiDialog.GetComponent<GuiSpriteParent>().YByHeight = -0.5f;
            Main.GuiDialog.GetComponent<GuiSpriteParent>().ColliderYByHeight = -0.5f;
          }
          break;

        case ButtonActions.ExitApplication:
          Main.CloseApplicationWindow();
          break;

        case ButtonActions.SelectCastleSkin:
          // Passes this button's CastleSkin field.
          Main.ShowCastleSkinWindow( CastleSkin );
          break;

        case ButtonActions.PreviewCastleSkin:
          Main.StartPreviewCastleSkin();
          break;

        case ButtonActions.CastleSkinYes:
          Main.UseCastleSkin();
          break;

        case ButtonActions.CastleSkinNo:
          Main.CancelCastleSkinSelect();
          break;

        case ButtonActions.CastleSkinsRandomBanOnOff:
          Main.CastleSkinsRandomBansOnOff();
          break;

        case ButtonActions.StopPreviewCastleSkin:
          Main.StopPreviewCastleSkin();
          break;

        case ButtonActions.ChangeRandomPreviewCastleSkin:
          Main.RandomizePreviewCastleSkin();
          break;

        case ButtonActions.DialogOkNoInternetCastleSkin:
          Main.CancelDialogNoInternet( Main.GuiCastleSkinWindow );
          break;
      }
    }

    // return if button is focused
    private bool CheckForButtonCollisions()
    {
      // A tap counts only if it lies in both rectangles, edges included: first the clickable area,
      // then the collider, whose center includes parent and scroll offsets. Both y ranges add
      // SafeAreaShift × ShiftY. For example, on 1920x1080 a collider centered at 0.5 of width with
      // size 0.1 of width spans x from 960 − 96 = 864 to 1056.
      bool pressed = false;
      if (ButtonEnabled())
      {
        // adding values from parent
        float xByWidth = ColliderXByWidth, xByHeight = ColliderXByHeight, yByWidth = ColliderYByWidth, yByHeight = ColliderYByHeight;
        // Uses the parent's collider offsets, which GuiSpriteParent keeps apart from its drawing
        // offsets.
        if (_transform.parent != null && _transform.parent.GetComponent<GuiSpriteParent>() != null)
        {
          GuiSpriteParent guiSpriteParent = _transform.parent.GetComponent<GuiSpriteParent>();

          xByWidth += guiSpriteParent.GetColliderXByWidth();
          xByHeight += guiSpriteParent.GetColliderXByHeight();
          yByWidth += guiSpriteParent.GetColliderYByWidth();
          yByHeight += guiSpriteParent.GetColliderYByHeight();
        }

        // adding scrolling values
        if (Scrolling)
        {
          // The root must carry a GuiScroll while Scrolling is set; GuiResize clears the flag when
          // it does not.
          GuiScroll guiScroll = transform.root.gameObject.GetComponent<GuiScroll>();
          
          xByWidth += guiScroll.ScrollingPosition.x * guiScroll.ScrollingGuiKoefWidth.x ;
          xByHeight += guiScroll.ScrollingPosition.x * guiScroll.ScrollingGuiKoefHeight.x;
          yByWidth += guiScroll.ScrollingPosition.y * guiScroll.ScrollingGuiKoefWidth.y;
          yByHeight += guiScroll.ScrollingPosition.y * guiScroll.ScrollingGuiKoefHeight.y;
        }

        // The eight nested checks test the left, bottom, right and top edges of the clickable
        // area, then the same four for the collider. MainTapPosition is compared in the same units
        // as GameScreen.Width and Height.
        if ( Main.MainTapPosition().x >= GameScreen.Width() * ClickableAreaXByWidth + GameScreen.Height() * ClickableAreaXByHeight - GameScreen.Width() * ClickableAreaXSizeByWidth * 0.5f - GameScreen.Height() * ClickableAreaXSizeByHeight * 0.5f )
          if ( Main.MainTapPosition().y >= SafeAreaShift * GameScreen.ShiftY() + GameScreen.Width() * ClickableAreaYByWidth + GameScreen.Height() * ClickableAreaYByHeight - GameScreen.Width() * ClickableAreaYSizeByWidth * 0.5f - GameScreen.Height() * ClickableAreaYSizeByHeight * 0.5f )
            if ( Main.MainTapPosition().x <= GameScreen.Width() * ClickableAreaXByWidth + GameScreen.Height() * ClickableAreaXByHeight + GameScreen.Width() * ClickableAreaXSizeByWidth * 0.5f + GameScreen.Height() * ClickableAreaXSizeByHeight * 0.5f )
              if ( Main.MainTapPosition().y <= SafeAreaShift * GameScreen.ShiftY() + GameScreen.Width() * ClickableAreaYByWidth + GameScreen.Height() * ClickableAreaYByHeight + GameScreen.Width() * ClickableAreaYSizeByWidth * 0.5f + GameScreen.Height() * ClickableAreaYSizeByHeight * 0.5f )
                if ( Main.MainTapPosition().x >= GameScreen.Width() * xByWidth + GameScreen.Height() * xByHeight - GameScreen.Width() * ColliderXSizeByWidth * 0.5f - GameScreen.Height() * ColliderXSizeByHeight * 0.5f )
                  if ( Main.MainTapPosition().y >= SafeAreaShift * GameScreen.ShiftY() + GameScreen.Width() * yByWidth + GameScreen.Height() * yByHeight - GameScreen.Width() * ColliderYSizeByWidth * 0.5f - GameScreen.Height() * ColliderYSizeByHeight * 0.5f )
                    if ( Main.MainTapPosition().x <= GameScreen.Width() * xByWidth + GameScreen.Height() * xByHeight + GameScreen.Width() * ColliderXSizeByWidth * 0.5f + GameScreen.Height() * ColliderXSizeByHeight * 0.5f )
                      if ( Main.MainTapPosition().y <= SafeAreaShift * GameScreen.ShiftY() + GameScreen.Width() * yByWidth + GameScreen.Height() * yByHeight + GameScreen.Width() * ColliderYSizeByWidth * 0.5f + GameScreen.Height() * ColliderYSizeByHeight * 0.5f )
                        pressed = true;
      }
      return pressed;
    }

    public bool ButtonEnabled()
    {
      // activeSelf is checked only on this object and the root, so an inactive parent between them
      // does not disable the button here. A selected tab never registers a hit, so pressing the
      // current tab again does nothing.
      return !ButtonBlocked && !TabSelected && transform.root.gameObject.activeSelf && gameObject.activeSelf;
    }

    /// <summary>
    /// Switches the sliced sprite between the pressed and normal border frames and recolors it.
    /// Objects without a sliced sprite change only their state and color.
    /// </summary>
    public void SelectTab(bool selected)
    {
      TabSelected = selected;

      if (TabSelected)
      {
        if (_slicedSprite != null)
        {
          _slicedSprite.SetSprite("button_pressed_borders");
        }
      }
      else
      {
        if (_slicedSprite != null)
        {
          _slicedSprite.SetSprite("button_borders");
        }
      }

      ColorizeButton(false);
    }

    /// <summary>
    /// Colors are multiplied per channel by the castle color, which stays white unless
    /// UseCastleColor is set. For example, focused (1, 0.5, 0.5, 1) with castle (0.5, 1, 1, 1)
    /// gives (0.5, 0.5, 0.5, 1). The tab-selected color takes priority and ignores the focused
    /// argument.
    /// </summary>
    private void ColorizeButton(bool focused)
    {
      // получаем цвет волшебника
      Color spellColor = new Color(1f, 1f, 1f, 1f);
      if (UseCastleColor)
      {
        spellColor = Castle.CurrentSpellButtonsColor();
      }

      if (TabSelected)
      {
        if (_sprite != null)
        {
          _sprite.color = ButtonColorTabSelected * spellColor;
        }
        else if (_tiledSprite != null)
        {
          _tiledSprite.color = ButtonColorTabSelected * spellColor;
        }
        else if (_slicedSprite != null)
        {
          _slicedSprite.color = ButtonColorTabSelected * spellColor;
        }
        return;
      }

      if (focused)
      {
        if (_sprite != null)
        {
          _sprite.color = ButtonColorFocused * spellColor;
        }
        else if (_tiledSprite != null)
        {
          _tiledSprite.color = ButtonColorFocused * spellColor;
        }
        else if (_slicedSprite != null)
        {
          _slicedSprite.color = ButtonColorFocused * spellColor;
        }
      }
      else
      {
        if (_sprite != null)
        {
          _sprite.color = ButtonColorUnfocused * spellColor;
        }
        else if (_tiledSprite != null)
        {
          _tiledSprite.color = ButtonColorUnfocused * spellColor;
        }
        else if (_slicedSprite != null)
        {
          _slicedSprite.color = ButtonColorUnfocused * spellColor;
        }
      }
    }

    private void HighlightTexture()
    {
      // Uses unscaled time so the pulse keeps running when Time.timeScale is 0. One subtraction of
      // 2π per frame keeps the phase bounded.
      _highlightAnimation += SpeedOfHighlighting * Time.unscaledDeltaTime;
      if (_highlightAnimation >= PiMult2)
      {
        _highlightAnimation -= PiMult2;
      }
      float koef = Mathf.Sin(_highlightAnimation);

      // Each channel is the midpoint plus sine times half the range. With default alphas 0.05 and
      // 0.2 this is 0.125 + 0.075 × sin, so sin 1 gives 0.2 and sin −1 gives 0.05.
      Color resColor = new Color( (HightlightedMaxColor.r + HightlightedMinColor.r)/2 + koef*(HightlightedMaxColor.r - HightlightedMinColor.r)/2,
                                  (HightlightedMaxColor.g + HightlightedMinColor.g) / 2 + koef * (HightlightedMaxColor.g - HightlightedMinColor.g) / 2,
                                  (HightlightedMaxColor.b + HightlightedMinColor.b) / 2 + koef * (HightlightedMaxColor.b - HightlightedMinColor.b) / 2,
                                  (HightlightedMaxColor.a + HightlightedMinColor.a) / 2 + koef * (HightlightedMaxColor.a - HightlightedMinColor.a) / 2 );

      // The result replaces the color outright, without the castle tint that ColorizeButton
      // applies.
      if (_sprite != null)
      {
        _sprite.color = resColor;
      }
      else if (_tiledSprite != null)
      {
        _tiledSprite.color = resColor;
      }
      else if (_slicedSprite != null)
      {
        _slicedSprite.color = resColor;
      }
    }

  }
}
