/*
 * Drives the level-select menu by clicking object paths and checks level locking, paid chapter
 * unlocks, the unlock fanfare and the indices saved when a level is chosen. Badge, Level and Buy
 * are click-command prefixes: "#2" on Badge reaches the chapter logged as "Farm (1)", and Level
 * takes a level number followed by its Unlocked or Locked child.
 */
using RALRENOR.Framework;
using UnityEngine;
using Xunit;

public class LevelSelectTests
{
	const string Badge = "click LevelSelectMenu/Chapters/Badges/ChapterBadge(Clone)";
	const string Level = "click LevelSelectMenu/Levels/Patches/Group 1/Level";
	const string Buy = "click LevelSelectMenu/ChapterUnlockPopup/Panel/ButtonBuyUnlock";

	[Fact]
	public void ChoosingALevelSavesTheIndicesAndLoadsGameplay()
	{
		// Level 2 of chapter 1 is saved as LevelIndex 1, so both saved indices count from zero.
		Start.Run(Badge + "\n" + Level + "2/Unlocked/Button\nwait 1", Start.Saved(("level1_1_starswon", 1)));

		Assert.Contains("CHAPTER SELECTED: Graveyard (0)", Player.History);
		Assert.Equal(0, PlayerPrefs.GetInt("ChapterIndex"));
		Assert.Equal(1, PlayerPrefs.GetInt("LevelIndex"));
		Assert.Equal("Gameplay2D", Application.loadedLevelName);
		Assert.Contains("CGameManager::FinishedLoading = Gameplay2D", Player.History);
	}

	[Fact]
	public void ALevelStaysLockedWhileTheOneBeforeHasNoStars()
	{
		// With no saved stars, level 2 has only its Locked child, the click path finds no button
		// and the menu scene stays loaded.
		Start.Run(Badge + "\n" + Level + "2/Unlocked/Button\nwait 1");

		Assert.Null(GameObject.Find("LevelSelectMenu/Levels/Patches/Group 1/Level2/Unlocked"));
		Assert.NotNull(GameObject.Find("LevelSelectMenu/Levels/Patches/Group 1/Level2/Locked"));
		Assert.Equal("LevelSelectSvZ", Application.loadedLevelName);
	}

	[Fact]
	public void ALockedChapterOpensTheUnlockPopupAndWithoutBrainsTheStore()
	{
		// With no saved currency the purchase fails and the store opens on tab 2.
		Start.Run(Badge + "#2\n" + Buy);

		Assert.DoesNotContain("CHAPTER SELECTED: Farm (1)", Player.History);
		Assert.Contains("Insufficient IGC to buy Chapter Unlock!", Player.History);
		Assert.NotNull(GameObject.Find("LevelSelectMenu/Panel_Store"));
		Assert.Equal(2, Play.Game.Prop<CPropertyInt>("StoreTab").Value);
	}

	[Fact]
	public void BuyingAChapterUnlocksItAfterItsFanfare()
	{
		// 600 saved and 100 left means the unlock costs 500; the second badge click, a second
		// later, then selects the chapter.
		Start.Run(Badge + "#2\n" + Buy + "\nwait 1\n" + Badge + "#2", Start.Saved(("PremiumCurrency", 600)));

		Assert.Equal(1, PlayerPrefs.GetInt("chapter2_unlockpurchased"));
		Assert.Equal(100, Play.Game.Prop<CPropertyInt>("PremiumCurrency").Value);
		Assert.Contains("UNLOCK FANFARE COMPLETE", Player.History);
		Assert.Contains("CHAPTER SELECTED: Farm (1)", Player.History);
	}

	[Fact]
	public void EnoughStarsOpenTheNextChapterOnceItsFanfareHasPlayed()
	{
		// Four stars from chapter 1 open chapter 2: the first click plays the fanfare and saves
		// its flag, the second selects the chapter, and the purchase popup never appears.
		Start.Run(Badge + "#2\nwait 2\n" + Badge + "#2", Start.Saved(("level1_1_starswon", 3), ("level1_2_starswon", 1)));

		Assert.Equal(1, PlayerPrefs.GetInt("chapter2_unlockfanfare"));
		Assert.Single(Player.History.FindAll(l => l == "CHAPTER SELECTED: Farm (1)"));
		Assert.DoesNotContain("ShowUnlockPopup()", Player.History);
	}
}
