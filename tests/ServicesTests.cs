/*
 * Checks the bank, the settings, the About and review dialogs, the rate-the-game prompt, analytics
 * and the debug cheats by pressing button actions on a started game. Results are read from Save
 * fields, on-screen texts and the logged Output lines. Every test starts from StartOnMap. A
 * purchase pays only when TestStore.ApproveNextPurchase is called just before it. Opened addresses
 * and analytics events are read back from Output, and quitting from EngineHost.QuitRequested.
 */
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using Action = Assets.Scripts.GuiSprite.ButtonActions;

// The bank, the settings, the rate-the-game window, analytics and the debug cheats
public class ServicesTests : GameTest
{
    // A saved game with 1000 gold and that many levels open, sound and music on (and the spellbook offered for an hour)
    private static void StartOnMap(int unlockedLevels, bool spellbookOffered = false)
    {
        // The level array holds zeros, one entry per open level.
        SavedGame(1000, new int[unlockedLevels]);
        if (spellbookOffered)
        {
            // The offer goes into PlayerPrefs before the game starts. Its end is now plus 3 600
            // 000 ms, one hour, which the timers below show as 0:59:.
            PlayerPrefs.SetInt(Save.PlayerPrefsSpellbookOfferState, (int) Save.IapSpecialOffersStates.Offered);
            PlayerPrefs.SetString(Save.PlayerPrefsSpellbookOfferEndDate, (Main.GetCurrentUnixTimeMilliseconds() + 3600000L).ToString());
        }
        StartGameAndTap();
        Assert.Equal(Main.GameStates.MainMenu, Main.GameState);
    }

    private static void Press(Action action, string argument = null) => GameHost.Press(action, argument);

    // A text as the screen shows it (line breaks as spaces)
    private static string Text(GameObject gui, string path) => gui.transform.Find(path).GetComponent<TextMesh>().text.Replace('\n', ' ');

    /// <summary>
    /// Collects the child names of the segment with that number, in hierarchy order. An absent
    /// segment gives an empty array instead of failing.
    /// </summary>
    private static string[] BankSegment(int number) => Main.GuiBank.transform.Find("Segments").Cast<Transform>()
        .Where(segment => segment.name == number.ToString()).SelectMany(segment => segment.Cast<Transform>()).Select(element => element.name).ToArray();

    [Fact]
    public void BankListsTheSpellbookOfferWithPriceAndTimerAndUnpaidPurchasesGiveNothing()
    {
        StartOnMap(2, spellbookOffered: true);
        Press(Action.TabBank);
        // Segment 0 holds the two share buttons, and segment 1 the active spellbook offer.
        Assert.Equal(new[] {"ShareFacebook", "ShareTwitter"}, BankSegment(0));
        Assert.Equal(new[] {"IapSpellbook2"}, BankSegment(1));
        Assert.Equal("Spellbook", Text(Main.GuiBank, "Segments/1/IapSpellbook2/Name"));
        Assert.StartsWith("0:59:", Text(Main.GuiBank, "Segments/1/IapSpellbook2/Timer"));
        Press(Action.SpellbookDetails);
        Assert.Equal("$1.99", Text(Main.GuiBankSpecialOfferWindow, "Button_Yes_Text"));
        Assert.StartsWith("0:59:", Text(Main.GuiBankSpecialOfferWindow, "Timer"));

        // None of these purchases is approved, so gold, upgrades, offer state and the purchase
        // list stay as at start, restore included.
        foreach (var action in new[] {Action.InAppPurchaseSpellbook2, Action.InAppPurchaseGold5, Action.InAppPurchaseGold100, Action.RestorePurchases})
            Press(action);
        Assert.Equal(1000, Save.Gold);
        Assert.All(Save.UpgradeProgress, progress => Assert.Equal(0, progress));
        Assert.Equal(Save.IapSpecialOffersStates.Offered, Save.SpellbookOfferState);
        Assert.Equal("", Save.PurchasedIapsList);
    }

    [Fact]
    public void ApprovedPurchasesGiveTheirGoldSpellbookOrSkinOnce()
    {
        StartOnMap(2, spellbookOffered: true);
        Press(Action.TabBank);
        // An approval covers only the next purchase, so of the two Gold5 presses only one pays: 1
        // 000 + 500 000 + 100 000 = 601 000.
        TestStore.ApproveNextPurchase();
        Press(Action.InAppPurchaseGold5);
        Press(Action.InAppPurchaseGold5); // the approval was for one purchase
        Assert.Equal(1000 + 500000 + 100000, Save.Gold);

        Press(Action.SpellbookDetails);
        TestStore.ApproveNextPurchase();
        // The bought offer marks the state Purchased, grants its upgrades and leaves segment 1
        // empty.
        Press(Action.InAppPurchaseSpellbook2);
        Assert.Equal(Save.IapSpecialOffersStates.Purchased, Save.SpellbookOfferState);
        Assert.Equal(1, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Thunderstorm_charges]);
        Assert.Equal(2, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Magic_damage]);
        Assert.Empty(BankSegment(1));

        Press(Action.TabUpgrade);
        Press(Action.SelectCastleSkin, "Inferno");
        TestStore.ApproveNextPurchase();
        Press(Action.CastleSkinYes);
        Assert.Equal(1, Save.CastleSkinsUnlocks[(int) Castle.CastleSkins.Inferno]);
        // Each paid product is appended once to the comma-separated list, in purchase order.
        Assert.Equal("gold5,spellbook2,castleskin_inferno2", Save.PurchasedIapsList);
    }

    [Fact]
    public void SharingOpensItsAddressAndPaysOnce()
    {
        StartOnMap(2);
        Press(Action.TabBank);
        // The first share pays 5 000 gold: 1 000 → 6 000.
        Press(Action.ShareFacebook);
        Assert.Contains("OpenURL: https://www.facebook.com/sharer/sharer.php?u=http://studio-games.example/games/wizard-swipe.html", Output);
        Assert.Equal(6000, Save.Gold);
        GameHost.Wait(1f); // the bank opens again: Facebook among the free ones
        Assert.Equal(new[] {"ShareTwitter"}, BankSegment(0));
        Assert.Equal(new[] {"ShareFreeFacebook"}, BankSegment(3));
        Assert.Contains("You received 5\u2009000 gold!", GameHost.ScreenText());

        Press(Action.ShareTwitter); // its app, then its web page
        GameHost.Wait(1.5f);
        Assert.Contains("OpenURL: twitter://post?message=I%20defend%20my%20fort", Output);
        Assert.Contains("OpenURL: https://twitter.com/intent/tweet?text=I%20defend%20my%20fort", Output);
        Assert.Equal(11000, Save.Gold);
        Assert.Equal(new[] {"ShareFreeFacebook", "ShareFreeTwitter"}, BankSegment(3));
        // The free share button reached after a paid share logs rewarded=False and adds no gold.
        Press(Action.ShareFreeFacebook);
        Assert.Contains("Analytics: Sharing {platform_name=Facebook, rewarded=False}", Output);
        Assert.Equal(11000, Save.Gold);
    }

    [Fact]
    public void SettingsToggleSoundMusicNotificationsSafeAreaAndTheLanguageOfTexts()
    {
        StartOnMap(2);
        Press(Action.TabSettings);
        // Each toggle switches its setting off from the starting on state. The tuple compares all
        // four values at once.
        Press(Action.SoundOnOff);
        Press(Action.MusicOnOff);
        Press(Action.LocalNotificationsOnOff);
        Assert.Equal((0f, 0f, 0f, 0), (Save.SoundVolume, Main.SoundSource.volume, Save.MusicVolume, Save.LocalNotifications));
        Assert.True(Main.GuiSettings.transform.Find("Button_Sound/Button_Sound_Off_Pic").gameObject.activeSelf);
        Press(Action.SoundOnOff);
        Assert.Equal(1f, Save.SoundVolume);
        // The safe area shortens the screen height from 1 280 by 144, and a second toggle restores
        // it.
        Press(Action.ToggleSafeArea);
        Assert.Equal(1280 - 144, GameScreen.Height());
        Press(Action.ToggleSafeArea);
        Assert.Equal(1280, GameScreen.Height());

        Press(Action.OpenLocalesWindow);
        Assert.Equal("Choose a language", Text(Main.GuiLocalesWindow, "Text"));
        // Each language press relabels the open window at once. The list ends with Russian, so
        // Russian is the saved locale after closing.
        foreach (var (language, text) in new[] {(Action.LanguageGerman, "Sprache wählen"), (Action.LanguageFrench, "Choisis une langue"),
                     (Action.LanguageSpanish, "Elige un idioma"), (Action.LanguagePortugueseBrazil, "Escolha um idioma"),
                     (Action.LanguageEnglish, "Choose a language"), (Action.LanguageRussian, "Выберите язык")})
        {
            Press(language);
            Assert.Equal(text, Text(Main.GuiLocalesWindow, "Text"));
        }
        Press(Action.CloseLocalesWindow);
        Assert.True(Main.GuiLocalesWindow == null);
        Assert.Equal((int) Localization.Languages.ru, Save.Locale);
        Assert.Equal("Язык (Language): Русский", Text(Main.GuiSettings, "Button_Language/Text"));
        Press(Action.TabBank);
        // Other screens follow the saved locale as well.
        Assert.Contains("Рассказать", GameHost.ScreenText());
    }

    [Fact]
    public void AboutReviewResetAndExit()
    {
        StartOnMap(3);
        Press(Action.TabSettings);
        Press(Action.SettingsAboutOpen);
        Assert.Equal("Version 1.0", Text(Main.GuiAbout, "Scrolling_Objects/Credits/Version/Text"));
        Press(Action.SettingsAboutVisitWebsite);
        Press(Action.SettingsAboutMoreGames);
        GameHost.Tap(0.5f, 0.2f); // privacy policy: DataPrivacy has no server here, so the game's own page
        // The three addresses appear in press order, with the More Games analytics event logged
        // between the first two.
        Assert.Contains("OpenURL: http://studio-games.example/games/wizard-swipe.html\nAnalytics: ButtonMoreGames {}\n" +
                        "OpenURL: http://studio-games.example/\nOpenURL: http://studio-games.example/privacy-policy.html", Output);
        Press(Action.SettingsAboutClose);
        Assert.True(Main.GuiAbout == null);

        Press(Action.SettingsReviewWindow);
        // Line breaks become spaces here, so the wrapped address shows a space where the line
        // broke.
        Assert.Equal("Tell us what you think! Write to support@studio- games.example.", Text(Main.GuiDialog, "Text"));
        Press(Action.SettingsReviewWindowEmail);
        Assert.Contains("OpenURL: mailto:support@studio-games.example?subject=Wizard%20Swipe%3A%20feedback&body=Hello%21", Output);
        // Declining the reset keeps the three open levels.
        Press(Action.ResetProgress);
        Assert.StartsWith("Reset all progress?", Text(Main.GuiDialog, "Text"));
        Press(Action.DialogNo);
        Assert.Equal(3, Save.UnlockedLevels);

        Press(Action.ExitApplication);
        Assert.Equal("Leave the game?", Text(Main.GuiDialog, "Text"));
        // Only DialogCloseGameYes requests quitting; No on the same dialog leaves QuitRequested
        // false.
        Press(Action.DialogNo);
        Assert.False(EngineHost.QuitRequested);
        Press(Action.ExitApplication);
        Press(Action.DialogCloseGameYes);
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void AboutOffersToResetProgressOnTheThirtiethTapInARowOnly()
    {
        StartOnMap(3);
        Press(Action.SettingsAboutOpen);
        // Closing About after twenty taps restarts the count. On reopening, 29 taps open no dialog
        // but the 30th does.
        for (int i = 0; i < 20; i++) Press(Action.AboutEasterEggResetProgress);
        Press(Action.SettingsAboutClose);
        Press(Action.SettingsAboutOpen);
        for (int i = 0; i < 29; i++) Press(Action.AboutEasterEggResetProgress);
        Assert.False(Main.DialogWindowActive);
        Press(Action.AboutEasterEggResetProgress);
        // The 30th tap closes About and opens the reset dialog. Yes leaves one open level, and the
        // logged event carries step 0.
        Assert.True(Main.GuiAbout == null);
        Press(Action.DialogResetProgressYes);
        Assert.Equal(1, Save.UnlockedLevels);
        Assert.Contains("Analytics: SecretButtonResetProgress {step_number=0}\n", Output);
    }

    [Fact]
    public void RateWindowShowsOnTheMapFromLevelSevenAndOpensTheWebsite()
    {
        StartOnMap(7);
        // With seven open levels the prompt appears on the map within a second, fully slid in with
        // its window at offset 0.
        GameHost.Wait(1f);
        Assert.Equal("Enjoying the game? Visit our website and tell us what you think!", Text(Main.GuiRateGameWindow, "Window/Text"));
        Assert.Equal(1f, Main.GuiRateGameWindow.GetComponent<RateWindowVisibility>().VisibilityProgress); // slid in
        Assert.Equal(0f, Main.GuiRateGameWindow.transform.Find("Window").GetComponent<GuiSpriteParent>().YByHeight);
        // Yes stores Rated, closes the prompt and opens the game's web page.
        Press(Action.RateGameYes);
        Assert.True(Main.GuiRateGameWindow == null);
        Assert.Contains("OpenURL: http://studio-games.example/games/wizard-swipe.html", Output);
        Assert.Equal(Reviews.GameRatedState.Rated, Save.GameRatedState);
    }

    [Theory]
    [InlineData(6, Reviews.GameRatedState.NotRated, false)]
    [InlineData(30, Reviews.GameRatedState.NotRated, true)]
    [InlineData(18, Reviews.GameRatedState.FirstRequestRefused, false)]
    [InlineData(19, Reviews.GameRatedState.FirstRequestRefused, true)]
    [InlineData(30, Reviews.GameRatedState.AllRequestsRefused, false)]
    [InlineData(30, Reviews.GameRatedState.Rated, false)]
    public void RateWindowAsksAtSevenLevelsThenLastAtNineteen(int unlockedLevels, Reviews.GameRatedState rated, bool shown)
    {
        // The rated state is stored before the start, so the game reads it at launch.
        PlayerPrefs.SetInt(Save.PlayerPrefsGameRatedState, (int) rated);
        StartOnMap(unlockedLevels);
        Press(Action.SelectLevelOnMap, (unlockedLevels - 2).ToString()); // a level the map shows; not while its window is open
        GameHost.Wait(0.5f);
        // No prompt appears while the level window is open; closing the window lets it show.
        Assert.True(Main.GuiRateGameWindow == null);
        Press(Action.ChooseLevelNo);
        GameHost.Wait(0.5f);
        // From the data rows: NotRated asks at 30 open levels but not at 6, FirstRequestRefused
        // asks at 19 but not at 18, and AllRequestsRefused or Rated never asks.
        Assert.Equal(shown, Main.GuiRateGameWindow != null);
        if (!shown) return;
        // Showing the prompt moves the stored state one enum step on. Only the second ask ends by
        // saying it will not ask again.
        Assert.Equal(rated + 1, Save.GameRatedState);
        Assert.Equal(rated == Reviews.GameRatedState.FirstRequestRefused, Text(Main.GuiRateGameWindow, "Window/Text").EndsWith("We won't ask again."));
        Press(Action.RateGameNo);
        Assert.True(Main.GuiRateGameWindow == null);
    }

    [Fact]
    public void AnalyticsEventsReachTheStandIn()
    {
        StartOnMap(2);
        Press(Action.SettingsReviewWindow);
        Press(Action.DialogNo);
        Press(Action.SettingsAboutOpen);
        Press(Action.SettingsAboutMoreGames);
        TestStore.ApproveNextPurchase();
        Press(Action.InAppPurchaseGold2);
        // Only lines starting with "Analytics: " are kept, in output order. The user id line comes
        // first, then one event per action, with the approved Gold2 purchase logged as BuyIap.
        Assert.Equal(new[]
        {
            "Analytics: user id " + SystemInfo.deviceUniqueIdentifier,
            "Analytics: LeaveReview {step_type=SettingsWindowOpen, market=Website}",
            "Analytics: ButtonMoreGames {}",
            "Analytics: BuyIap {iap_type=gold2}",
        }, Output.Split('\n').Where(line => line.StartsWith("Analytics: ")));
    }

    [Fact]
    public void DebugConsoleAndCheatsDoWhatDebugGameSays()
    {
        StartOnMap(2);
        // ShowConsole activates the DebugLogger window, and DebugConsoleHide toggles it off and
        // back on.
        Press(Action.DebugCheatShowConsole);
        var window = Object.FindObjectsOfType<DebugLogger>().Single().transform.Find("Window").gameObject;
        Assert.True(window.activeInHierarchy);
        Press(Action.DebugConsoleHide);
        Assert.False(window.activeSelf);
        Press(Action.DebugConsoleHide);
        Assert.True(window.activeSelf);

        // Adding and then decreasing gold takes 1 000 to 1 000 500.
        Press(Action.DebugCheatAddGold);
        Press(Action.DebugCheatDecreaseGold);
        Assert.Equal(1000500, Save.Gold);
        // Full upgrades set Magic_damage to 25 and Fire_damage to 10. The reset brings every
        // upgrade back to 0.
        Press(Action.DebugCheatFullUpgrades);
        Assert.Equal(25, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Magic_damage]); // no maximum
        Assert.Equal(10, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Fire_damage]);
        Press(Action.DebugCheatResetUpgrades);
        Assert.All(Save.UpgradeProgress, progress => Assert.Equal(0, progress));
        // The two unlock cheats together bring the open levels to 183.
        Press(Action.DebugCheatUnlockLevels);
        Press(Action.DebugCheatUnlockLevelsLarge);
        Assert.Equal(183, Save.UnlockedLevels);
        // Two ads add 100 gold together: 1 000 500 → 1 000 600.
        Press(Action.DebugCheatShowAd);
        Press(Action.DebugCheatShowAd);
        Assert.Equal(1000600, Save.Gold);
        // The debug offer fills bank segment 1 with the spellbook offer.
        Press(Action.DebugShowSpellbookSpecialOffer);
        Press(Action.TabBank);
        Assert.Equal(new[] {"IapSpellbook2"}, BankSegment(1));
        // The progress reset leaves one open level.
        Press(Action.DebugCheatResetProgress);
        Assert.Equal(1, Save.UnlockedLevels);

        // A second ShowConsole leaves the window inactive in the hierarchy.
        Press(Action.DebugCheatShowConsole);
        Assert.False(window.activeInHierarchy);
    }
}
