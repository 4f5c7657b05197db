/*
 * Exercises the game's start-up flow: each test calls StartGame, advances time with GameHost.Wait,
 * sends taps or button presses, then checks Main's state and the Save fields. They cover the intro
 * ending or being skipped, whether the first tap opens the tutorial or the level map, saved
 * progress surviving a second StartGame until reset, and text following Save.Locale.
 */
using Assets.Scripts;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void IntroEndsInStartScreenAndFirstTapStartsTheTutorial()
    {
        StartGame();
        Assert.Equal(Main.GameStates.StartCinematic, Main.GameState);

        // At 3.5 seconds the intro has ended on its own, without any input.
        GameHost.Wait(3.5f);
        Assert.Equal(Main.GameStates.StartScreen, Main.GameState);
        Assert.True(Main.GuiGameName.activeSelf);
        foreach (var type in new[] {Monster.TypeOfMonster.Skeleton_heavy, Monster.TypeOfMonster.Skeleton_warrior, Monster.TypeOfMonster.Skeleton_runner})
        {
            Assert.Contains(Main.Monsters, monster => monster.GetComponent<Monster>().MonsterType == type);
        }

        // With no saved progress, the first tap starts level 0.
        GameHost.Tap(0.5f, 0.5f);
        Assert.Equal(Main.GameStates.Game, Main.GameState);
        Assert.Equal(0, Main.CurrentLevel);
    }

    [Fact]
    public void TapDuringIntroSkipsItAndLaterGamesOpenTheLevelMap()
    {
        StartGame();
        GameHost.Wait(1f);
        // A tap one second in cuts the intro short and goes straight to the start screen.
        GameHost.Tap(0.5f, 0.5f);
        Assert.Equal(Main.GameStates.StartScreen, Main.GameState);

        // With a second level unlocked and one progress entry, the next tap opens the level map
        // instead of starting level 0.
        Save.UnlockedLevels = 2;
        Save.LevelProgress.Add(0);
        GameHost.Tap(0.5f, 0.5f);
        Assert.Equal(Main.GameStates.MainMenu, Main.GameState);
        Assert.Equal(Main.MainMenuTabs.Levels, Main.MainMenuTab);
        Assert.True(Main.GuiLevelMap.activeSelf);
    }

    [Fact]
    public void ProgressSurvivesARestartUntilItIsReset()
    {
        StartGameAndTap();
        GameHost.Press(GuiSprite.ButtonActions.PauseGame);
        GameHost.Press(GuiSprite.ButtonActions.QuitGame);
        GameHost.Press(GuiSprite.ButtonActions.DialogQuitGameYes);
        GameHost.Press(GuiSprite.ButtonActions.DebugCheatUnlockLevels);
        GameHost.Press(GuiSprite.ButtonActions.SoundOnOff);
        Assert.Equal(0, Save.Gold);
        Save.Gold = 5000;
        GameHost.Press(GuiSprite.ButtonActions.TabUpgrade);
        GameHost.Press(GuiSprite.ButtonActions.SelectUpgrade, "Magic_damage");
        GameHost.Press(GuiSprite.ButtonActions.UpgradeYes);
        // Gold is recorded after the purchase, so the restart check does not depend on the
        // upgrade's price.
        long gold = Save.Gold;
        int unlockedLevels = Save.UnlockedLevels;
        Assert.Equal(2, unlockedLevels);
        Assert.Equal(1, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Magic_damage]);

        StartGame();
        Assert.Equal(gold, Save.Gold);
        Assert.Equal(unlockedLevels, Save.UnlockedLevels);
        Assert.Equal(1, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Magic_damage]);
        Assert.Equal(0f, Save.SoundVolume);

        GameHost.Wait(3.5f);
        GameHost.Tap(0.5f, 0.5f);
        // Reset returns every checked value to its first-start state: one level, zero gold, no
        // upgrade, full volume.
        GameHost.Press(GuiSprite.ButtonActions.ResetProgress);
        GameHost.Press(GuiSprite.ButtonActions.DialogResetProgressYes);
        StartGame();
        Assert.Equal(1, Save.UnlockedLevels);
        Assert.Equal(0, Save.Gold);
        Assert.Equal(0, Save.UpgradeProgress[(int) Upgrades.UpgradeType.Magic_damage]);
        Assert.Equal(1f, Save.SoundVolume);
    }

    [Fact]
    public void AKeyReadsInTheChosenLanguage()
    {
        StartGame();
        Save.Locale = (int) Localization.Languages.en;
        Assert.Equal("Wave 0 of 0", Main.WaveNumberName());
        // Changing Locale between calls is enough for WaveNumberName to return the other language.
        Save.Locale = (int) Localization.Languages.ru;
        Assert.Equal("Волна 0 из 0", Main.WaveNumberName());
    }
}
