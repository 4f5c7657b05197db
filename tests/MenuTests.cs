/*
 * Drives the main menu from a saved game through GameHost presses and swipes, then reads back Save
 * fields, menu state and TextMesh texts. The screen tests cover the level map, the upgrade window,
 * the castle skin window and the wall between worlds. Each of them starts with SavedGame and
 * StartGameAndTap. The later rule tests instead call ResetStatics, write Save fields directly and
 * call the static Upgrades, LevelMap, Castle and Main methods.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using Xunit;
using Action = Assets.Scripts.GuiSprite.ButtonActions;
using Skin = Assets.Scripts.Castle.CastleSkins;
using Upgrade = Assets.Scripts.Upgrades.UpgradeType;

// The level map, the upgrades, the castle skins and the wall to the next world
public class MenuTests : GameTest
{
    private const string Thin = "\u2009"; // the game's thousands separator

    /// <summary>
    /// Reads the TextMesh text at a child path under a GUI object. If the path is missing, Find
    /// returns null and the test fails with a null reference rather than with an assertion.
    /// </summary>
    private static string Text(GameObject gui, string path) => gui.transform.Find(path).GetComponent<TextMesh>().text;

    /// <summary>
    /// Picks the map entry whose GuiLevel.Level matches and returns the GuiSprite of its Sprite
    /// child. Single fails the test if no entry, or more than one entry, carries that level.
    /// </summary>
    private static GuiSprite MapButton(int level) => Main.GuiLevelMap.transform.Find("Levels").Cast<Transform>()
        .Single(child => child.GetComponent<GuiLevel>().Level == level).Find("Sprite").GetComponent<GuiSprite>();

    [Fact]
    public void LevelMapShowsTheLevelWindowStartsOrClosesItKeepsLockedLevelsAndScrolls()
    {
        // Gold 0 and three level entries, so levels 0 to 2 are open: level 2 answers with
        // SelectLevelOnMap, while level 3 has no action and is not a registered button.
        SavedGame(0, 4, 4, 0);
        StartGameAndTap();
        Assert.Equal(Main.GameStates.MainMenu, Main.GameState);
        Assert.Equal(Action.SelectLevelOnMap, MapButton(2).ButtonAction);
        Assert.Equal(Action.None, MapButton(3).ButtonAction);
        Assert.DoesNotContain(MapButton(3).gameObject, Main.GuiButtons);

        GameHost.Press(Action.SelectLevelOnMap, "2");
        Assert.Equal("Level 1-2", Text(Main.GuiLevelSelect, "Title/Text"));
        Assert.Equal("Complete the level", Text(Main.GuiLevelSelect, "Objectives/1/Objective/Text"));
        Assert.Equal("2" + Thin + "100", Text(Main.GuiLevelSelect, "Objectives/1/Reward/Count"));
        Assert.Equal("New monster", Text(Main.GuiLevelSelect, "Features/Features_Shift/1/Text"));
        GameHost.Press(Action.ChooseLevelNo);
        Assert.False(Main.SelectLevelWindowActive);
        // Closing destroys the window object. The check uses == because Unity's overloaded
        // operator treats a destroyed object as null.
        Assert.True(Main.GuiLevelSelect == null);

        var scroll = Main.GuiLevelMap.GetComponent<GuiScroll>();
        float before = scroll.ScrollingPosition.y;
        // Swiping from (0.5, 0.3) to (0.5, 0.7) lowers ScrollingPosition.y, and the map buttons
        // keep their actions afterwards.
        GameHost.Swipe(0.5f, 0.3f, 0.5f, 0.7f);
        Assert.True(scroll.ScrollingPosition.y < before);
        Assert.Equal(Action.SelectLevelOnMap, MapButton(0).ButtonAction);

        GameHost.Press(Action.SelectLevelOnMap, "2");
        // Yes starts the chosen level: the state moves from MainMenu to Game and CurrentLevel
        // holds the pressed level.
        GameHost.Press(Action.ChooseLevelYes);
        Assert.Equal(Main.GameStates.Game, Main.GameState);
        Assert.Equal(2, Main.CurrentLevel);
    }

    [Fact]
    public void UpgradeWindowShowsCostAndRequirementAndBuysWithGoldOrRefuses()
    {
        // 4 000 gold and two level entries, the first with progress 4 and the second with none.
        SavedGame(4000, 4, 0);
        StartGameAndTap();
        GameHost.Press(Action.TabUpgrade);
        Assert.Equal(Main.MainMenuTabs.Upgrades, Main.MainMenuTab);
        // Armor shows its progress against a maximum of 5, while Magic_damage below shows only a
        // count.
        Assert.Equal("0/5", Text(Main.GuiUpgrades, "Upgrades/Armor/Text"));

        GameHost.Press(Action.SelectUpgrade, "Armor");
        Assert.Equal("Armor", Text(Main.GuiUpgradeWindow, "Upgrade_Name"));
        Assert.Equal("3" + Thin + "000", Text(Main.GuiUpgradeWindow, "Cost_Line/Gold_Count"));
        Assert.Equal("Requires: Magic Power", Text(Main.GuiUpgradeWindow, "Upgrade_Required"));
        GameHost.Press(Action.UpgradeYes); // the buy button is blocked
        // Progress stays at 0 even though 4 000 gold covers the 3 000 cost, because the required
        // upgrade is not bought.
        Assert.Equal(0, Save.UpgradeProgress[(int) Upgrade.Armor]);
        GameHost.Press(Action.UpgradeNo);

        GameHost.Press(Action.SelectUpgrade, "Magic_damage");
        Assert.StartsWith("Increases the damage", Text(Main.GuiUpgradeWindow, "Upgrade_Description"));
        // Two buys from 4 000 leave 1 000, so the first two Magic_damage levels cost 3 000
        // together. The window stays open between buys and refreshes to the next level's cost.
        GameHost.Press(Action.UpgradeYes);
        GameHost.Press(Action.UpgradeYes);
        Assert.Equal(2, Save.UpgradeProgress[(int) Upgrade.Magic_damage]);
        Assert.Equal(1000, Save.Gold);
        Assert.Equal("2", Text(Main.GuiUpgrades, "Upgrades/Magic_damage/Text"));
        Assert.Equal("3" + Thin + "000", Text(Main.GuiUpgradeWindow, "Cost_Line/Gold_Count"));

        GameHost.Press(Action.UpgradeYes); // 3 000 gold needed, 1 000 left: off to the bank
        Assert.Equal(2, Save.UpgradeProgress[(int) Upgrade.Magic_damage]);
        Assert.Equal(1000, Save.Gold);
        // A buy refused for lack of gold closes the window and switches to the Bank tab, leaving
        // gold and progress untouched.
        Assert.False(Main.SelectUpgradeWindowActive);
        Assert.Equal(Main.MainMenuTabs.Bank, Main.MainMenuTab);
    }

    [Fact]
    public void CastleSkinsUnlockByStarsOrGoldPreviewBanAndRealMoneyAnswersUnpaid()
    {
        // 61 levels, all objectives done: 153 stars; the walls (every 6th level) are broken
        SavedGame(150000, Enumerable.Range(0, 61).Select(level => level == 60 ? 0 : level % 6 == 0 && level != 0 ? 1 : 7).ToArray());
        // In the save above, indices 6, 12 … 54 hold 1, index 60 holds 0 and the other 51 entries
        // hold 7. That gives 51 × 3 = 153 stars, enough for a 150-star skin.
        StartGameAndTap();
        GameHost.Press(Action.TabUpgrade);

        GameHost.Press(Action.SelectCastleSkin, "Swamp"); // 150 stars: unlocked as the window opens
        Assert.Equal(1, Save.CastleSkinsUnlocks[(int) Skin.Swamp]);
        GameHost.Press(Action.CastleSkinYes);
        Assert.Equal((int) Skin.Swamp, Save.CastleSkin);
        // The ban toggle writes 1 into CastleSkinsRandomBans for the skin in the open window.
        GameHost.Press(Action.CastleSkinsRandomBanOnOff);
        Assert.Equal(1, Save.CastleSkinsRandomBans[(int) Skin.Swamp]);
        GameHost.Press(Action.CastleSkinNo);

        GameHost.Press(Action.SelectCastleSkin, "Wasteland");
        Assert.Equal("100" + Thin + "000", Text(Main.GuiCastleSkinWindow, "Requirements/Cost"));
        // Preview writes the skin into Save.CastleSkin and hides the main menu. Stopping the
        // preview restores the skin chosen before it, here Swamp.
        GameHost.Press(Action.PreviewCastleSkin);
        Assert.Equal((int) Skin.Wasteland, Save.CastleSkin);
        Assert.False(Main.GuiMainMenu.activeSelf);
        GameHost.Press(Action.StopPreviewCastleSkin);
        Assert.Equal((int) Skin.Swamp, Save.CastleSkin);
        // Buying with gold unlocks the skin and takes its price: 150 000 − 100 000 = 50 000.
        GameHost.Press(Action.CastleSkinYes);
        Assert.Equal(1, Save.CastleSkinsUnlocks[(int) Skin.Wasteland]);
        Assert.Equal(50000, Save.Gold);
        GameHost.Press(Action.CastleSkinNo);

        GameHost.Press(Action.SelectCastleSkin, "Inferno");
        GameHost.Press(Action.CastleSkinYes); // the store stand-in answers unpaid
        // After the press the purchaser reports itself initialised, yet the unpaid answer unlocks
        // nothing and PurchasedIapsList stays empty.
        Assert.True(IapPurchaser.IsInitialized());
        Assert.Equal(0, Save.CastleSkinsUnlocks[(int) Skin.Inferno]);
        Assert.Equal("", Save.PurchasedIapsList);
        GameHost.Press(Action.CastleSkinNo);

        GameHost.Press(Action.SelectCastleSkin, "Sand"); // 500 000 gold
        // 500 000 exceeds the 50 000 left, so the skin stays locked, gold is kept and the Bank tab
        // opens.
        GameHost.Press(Action.CastleSkinYes);
        Assert.Equal(0, Save.CastleSkinsUnlocks[(int) Skin.Sand]);
        Assert.Equal(50000, Save.Gold);
        Assert.Equal(Main.MainMenuTabs.Bank, Main.MainMenuTab);
    }

    [Theory]
    [InlineData(36000, true)]
    [InlineData(35999, false)]
    public void WallToTheNextWorldOpensForGoldOrSendsToTheBank(long gold, bool opens)
    {
        SavedGame(gold, 4, 4, 4, 0, 0, 0, 0); // 3 stars: the wall of world 1 wants 6, or 36 000 gold
        StartGameAndTap();
        // The argument -1 selects the wall, whose dialog shows its gold price.
        GameHost.Press(Action.SelectLevelOnMap, "-1");
        Assert.Equal("36" + Thin + "000", Text(Main.GuiDialog, "Gold/Count"));

        // Exactly 36 000 pays and leaves 0, while 35 999 is refused. The dialog closes in both
        // cases. Paying opens one more level (7 → 8) and keeps the Levels tab; refusal moves to
        // the Bank.
        GameHost.Press(Action.UnlockWallForGold);
        Assert.False(Main.DialogWindowActive);
        Assert.Equal(opens ? 8 : 7, Save.UnlockedLevels);
        Assert.Equal(opens ? 0 : gold, Save.Gold);
        Assert.Equal(opens ? Main.MainMenuTabs.Levels : Main.MainMenuTabs.Bank, Main.MainMenuTab);
        if (opens) Assert.Equal(Action.SelectLevelOnMap, MapButton(7).ButtonAction);
    }

    // The rules under the menus: upgrade costs and levels, stars, castle skin unlocks, gold

    [Fact]
    public void UpgradeCostsRiseLevelByLevelAndProgressStopsAtTheMaximum()
    {
        // Rule tests call ResetStatics instead of starting a game, then set Save fields directly.
        ResetStatics();
        Assert.Equal(5000, Upgrades.Cost(Upgrade.Magic_damage, 4));
        Assert.Equal(15000, Upgrades.Cost(Upgrade.Fire_damage, 1));
        Assert.Equal(500000, Upgrades.Cost(Upgrade.Fire_damage, 10));
        // Skip(1) leaves out the first enum value. For every other upgrade, the costs of levels 1
        // up to its maximum, or up to 20 where MaxProgress returns -1, must start above 0 and
        // never fall from one level to the next.
        foreach (var upgrade in System.Enum.GetValues<Upgrade>().Skip(1))
        {
            int last = Upgrades.MaxProgress(upgrade) == -1 ? 20 : Upgrades.MaxProgress(upgrade);
            var costs = Enumerable.Range(1, last).Select(level => Upgrades.Cost(upgrade, level)).ToList();
            Assert.True(costs[0] > 0 && costs.Zip(costs.Skip(1), (cost, next) => cost <= next).All(rising => rising), upgrade + ": " + string.Join(", ", costs));
        }

        // Adding 7 to Armor stops at its maximum of 5. Magic_damage has no such cap: after adding
        // 100 it is still not maxed.
        Upgrades.AddUpgradeProgress(Upgrade.Armor, 7);
        Assert.Equal(5, Save.UpgradeProgress[(int) Upgrade.Armor]);
        Assert.True(Upgrades.MaxUpgraded(Upgrade.Armor));
        Upgrades.AddUpgradeProgress(Upgrade.Magic_damage, 100);
        Assert.False(Upgrades.MaxUpgraded(Upgrade.Magic_damage));

        // Fire_damage is at progress 0, so level 1's 15 000 is the price. One gold short is not
        // buyable; the exact amount is.
        Save.Gold = Upgrades.Cost(Upgrade.Fire_damage, 1) - 1;
        Assert.False(Upgrades.Buyable(Upgrade.Fire_damage));
        Save.Gold++;
        Assert.True(Upgrades.Buyable(Upgrade.Fire_damage));
    }

    [Fact]
    public void StarsCountTheObjectivesDoneExceptOnWalls()
    {
        ResetStatics();
        // Each progress value 0 to 7 is stored for level 1. The three ObjectiveComplete flags must
        // sum to the star count, and turning the flags back into progress must return the same
        // value.
        for (int progress = 0; progress <= 7; progress++)
        {
            Save.LevelProgress = new List<int> {0, progress};
            var done = Enumerable.Range(1, 3).Select(objective => LevelMap.ObjectiveComplete(1, objective) ? 1 : 0).ToArray();
            Assert.Equal(done.Sum(), Main.GetStarsCountFromProgress(progress));
            Assert.Equal(progress, LevelMap.LevelProgressFromObjectivesProgress(done));
        }

        // Eight open levels: 4 counts 1 star, the five 7s count 3 each, the 1 at index 6 counts 0
        // because it is a wall, and 3 counts 2, giving 18.
        Save.UnlockedLevels = 8;
        Save.LevelProgress = new List<int> {4, 7, 7, 7, 7, 7, 1, 3};
        Assert.Equal(1 + 5 * 3 + 2, Main.CalculateProgressStars());
    }

    [Fact]
    public void CastleSkinsUnlockByTheirOwnResourceAndRandomPicksOnlyOpenSkins()
    {
        ResetStatics();
        // A skin's unlock resource decides its data: real money comes with an IAP, stars or gold
        // come with a positive price, and any other resource has neither.
        foreach (var skin in System.Enum.GetValues<Skin>())
        {
            var resource = Castle.ResourceForCastleSkinUnlock(skin);
            Assert.Equal(resource == Balance.GameResource.RealMoney, Castle.IapForCastleSkin(skin).HasValue);
            Assert.Equal(resource == Balance.GameResource.Stars || resource == Balance.GameResource.Gold, Castle.PriceForCastleSkinUnlock(skin) > 0);
        }

        // Swamp needs 150 stars: 149 fails and 150 passes. Once unlocked, it is no longer reported
        // as free.
        Main.ProgressStars = 149;
        Assert.False(Castle.SkinAvailableForFree(Skin.Swamp));
        Main.ProgressStars = 150;
        Assert.True(Castle.SkinAvailableForFree(Skin.Swamp));
        Save.CastleSkinsUnlocks[(int) Skin.Swamp] = 1;
        Assert.False(Castle.SkinAvailableForFree(Skin.Swamp));
        // Wasteland becomes buyable at exactly 100 000 gold.
        Save.Gold = 99999;
        Assert.False(Castle.CastleSkinBuyable(Skin.Wasteland));
        Save.Gold = 100000;
        Assert.True(Castle.CastleSkinBuyable(Skin.Wasteland));

        // Random is the current skin. Standard and Random are unlocked, Standard is banned and
        // Swamp was unlocked above, so Swamp is the only pick across 20 tries.
        Save.CastleSkin = (int) Skin.Random;
        Save.CastleSkinsUnlocks[(int) Skin.Standard] = 1;
        Save.CastleSkinsUnlocks[(int) Skin.Random] = 1;
        Save.CastleSkinsRandomBans[(int) Skin.Standard] = 1;
        for (int i = 0; i < 20; i++)
        {
            Castle.RandomizeCastleSkin();
            Assert.Equal(Skin.Swamp, Castle.CurrentRandomCastleSkin);
        }
        // With Swamp banned as well, every open skin is banned and the pick comes out as Standard.
        Save.CastleSkinsRandomBans[(int) Skin.Swamp] = 1;
        Castle.RandomizeCastleSkin();
        Assert.Equal(Skin.Standard, Castle.CurrentRandomCastleSkin);
    }

    [Fact]
    public void GoldCannotGoBelowZero()
    {
        ResetStatics();
        Save.Gold = 100;
        // A change is allowed while the result stays at or above 0: 100 − 100 passes, 100 − 101
        // does not.
        Assert.True(Main.GoldCanBeChanged(-100));
        Assert.False(Main.GoldCanBeChanged(-101));
        // A refused change leaves gold as it was.
        Main.ChangeGold(-101, false, false);
        Assert.Equal(100, Save.Gold);
        // Gold goes 100 → 150 → 0, and HistoryGold ends at 50, so only the gain is counted there.
        Main.ChangeGold(50, true, false);
        Main.ChangeGold(-150, true, false);
        Assert.Equal(0, Save.Gold);
        Assert.Equal(50, Save.HistoryGold);
    }
}
