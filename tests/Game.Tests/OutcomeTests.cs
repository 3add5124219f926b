/*
 * Plays level 1 or 2 to a win or a loss and checks what follows: stars and best score saved,
 * submitted scores and events, moving on to the next level or the level select, continuing with
 * extra ammo or through the store, restarting, and the KillAll and LaserSight powerups. Level1
 * starts level 1 in play and ends in a newline so a test's commands can follow. ShotsAtTheWall
 * fires the same drag three times with waits of 3, 3 and 6 seconds, spending all the ammo without
 * killing anyone and so losing the level. Prop is shorthand for reading a game property by id.
 */
using Prime31;
using RALRENOR.App;
using RALRENOR.Framework;
using UnityEngine;
using Xunit;

public class OutcomeTests
{
	const string Level1 = Start.Level1Playing + "\n";
	const string ShotsAtTheWall = "drag 94 262 94 262\nwait 3\ndrag 94 262 94 262\nwait 3\ndrag 94 262 94 262\nwait 6";
	const string Powerups = "click Canvas_InGame/Panel_HUD/Powerups/";

	static T Prop<T>(string id) where T : CBaseProperty { return Play.Game.Prop<T>(id); }

	[Fact]
	public void KillingBothZombiesWinsWithStarsSavedAndNextLoadsLevelTwo()
	{
		// One drag kills both zombies; six seconds later the win panel is up.
		Start.Run(Level1 + "drag 465 200 465 109\nwait 6\nclick Canvas_InGame/Panel_HUD/DebugObjectives");

		Assert.NotNull(GameObject.Find("Canvas_InGame/Panel_Win/Panel/Stars/Star3"));
		Assert.Equal(3, PlayerPrefs.GetInt("level1_1_starswon"));
		Assert.Equal(310, PlayerPrefs.GetInt("level1_1_bestscore"));
		Assert.Contains(PlayGameServices.submittedScores, s => s.score == 310);
		Assert.Contains(Start.Events(), e => e.name == "levelCompleted");
		Assert.Equal("Win", MasterAudio.CurrentPlaylistName);
		Assert.True(Prop<CPropertyBool>("ObjectiveDone").Value);
		Assert.False(Object.FindObjectOfType<CPlayerIK>().ikActive);

		// The history is cleared so that only the next level's start is counted, which must happen
		// exactly once.
		Player.History.Clear();
		Play.Device.Execute("click Canvas_InGame/Panel_Win/Panel/NextButton");
		Play.Device.Execute("wait 1");
		Assert.Equal(1, Prop<CPropertyInt>("LevelIndex").Value);
		Assert.Equal("Level 1-2", Prop<CPropertyString>("CurrentLevelName").Value);
		Assert.Equal(0, Prop<CPropertyInt>("TotalKills").Value);
		Assert.Single(Player.History.FindAll(l => l == "<<< GAME START! >>>"));
	}

	[Fact]
	public void AWinThatWaitsForTheEndCinematicCannotBeLostMeanwhile()
	{
		// KillAll is saved as owned, so using it needs no purchase.
		Start.Run(Level1, Start.Saved(("KillAll", 1)));
		GameObject end = (GameObject)Object.Instantiate(Play.Game.Prefab("StartCinematic"));
		end.name = "StartCinematic";
		// The copy is named and placed under Level/Deco like a level's own cinematic, with
		// m_PlayAtEnd set so it plays once the zombies are dead.
		end.GetComponent<CCinematic>().m_PlayAtEnd = true;
		end.transform.SetParent(GameObject.Find("Level/Deco").transform);
		Play.Device.Execute(Powerups + "KillAll");
		Play.Device.Execute("wait 3");
		// Three seconds after every zombie is killed the cinematic is still running and the level
		// has not failed.
		Assert.True(end.GetComponent<CCinematic>().isPlaying);
		Assert.False(Prop<CPropertyBool>("LevelFailed").Value);

		Play.Device.Execute("wait 3");
		Assert.True(Prop<CPropertyBool>("LevelCompleted").Value);
		Assert.False(Prop<CPropertyBool>("LevelFailed").Value);
	}

	[Fact]
	public void AfterAChaptersLastLevelNextReportsTheAchievementAndGoesToLevelSelect()
	{
		// Static list; cleared so achievements from earlier tests do not count.
		PlayGameServices.unlockedAchievements.Clear();
		Start.Run(Start.Level2 + Start.Playing + "\ndrag 465 200 465 109\nwait 6\nclick Canvas_InGame/Panel_Win/Panel/NextButton\nwait 3", Start.Saved(("level1_1_starswon", 3)));

		Assert.Equal("LevelSelectSvZ", Application.loadedLevelName);
		Assert.Contains("ACHIEVEMENT_ID_1", PlayGameServices.unlockedAchievements);
		Assert.Equal(1, PlayerPrefs.GetInt("chapter2_unlockfanfare"));
		Assert.DoesNotContain(Player.History, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void RunningOutOfShotsLosesOnceAndContinueResumes()
	{
		// The one saved extra ammo is spent by Continue: the lineup is back to 3, the item count
		// drops to 0 and only one levelLost event is sent.
		Start.Run(Level1 + ShotsAtTheWall, Start.Saved(("ExtraAmmo", 1)));
		Assert.True(Prop<CPropertyBool>("LevelFailed").Value);
		Assert.True(CServices.Instance.gameManager.IsPaused);
		Assert.NotNull(GameObject.Find("Canvas_InGame/Panel_LoseLevel"));

		Play.Device.Execute("click Canvas_InGame/Panel_LoseLevel/Continue/Button_Use");
		Assert.False(CServices.Instance.gameManager.IsPaused);
		Assert.Null(GameObject.Find("Canvas_InGame/Panel_LoseLevel"));
		Assert.Equal(3, Object.FindObjectOfType<CAmmoLineup>().Count);
		Assert.Equal(0, Play.Game.Item("ExtraAmmo").m_CurrencyRef.Value);
		Assert.Single(Start.Events().FindAll(e => e.name == "levelLost"));
	}

	[Fact]
	public void WithNoExtraAmmoContinueOnlyBuysOneInTheStoreAndReloadsWhenItCloses()
	{
		// With no extra ammo, Use leaves the game paused on the lose panel.
		Start.Run(Level1 + ShotsAtTheWall + "\nclick Canvas_InGame/Panel_LoseLevel/Continue/Button_Use");
		Assert.True(CServices.Instance.gameManager.IsPaused);
		Assert.Equal(0, Play.Game.Item("ExtraAmmo").m_CurrencyRef.Value);

		Play.Device.Execute("click Canvas_InGame/Panel_LoseLevel/Continue/Button_Buy");
		Play.Device.Execute("click Canvas_InGame/Panel_Store/Page1/PowerUps/StoreItem(Clone)/Buy#3");
		Play.Device.Execute("click Canvas_InGame/PurchaseDialog(Clone)/Item/StoreItem(Clone)/Buy");
		Play.Device.Execute("click Canvas_InGame/Panel_Store/Close");
		// The item is bought and used at once, so the lineup is refilled while the count stays at
		// 0.
		Assert.Contains("USE IT!", Player.History);
		Assert.False(CServices.Instance.gameManager.IsPaused);
		Assert.Equal(3, Object.FindObjectOfType<CAmmoLineup>().Count);
		Assert.Equal(0, Play.Game.Item("ExtraAmmo").m_CurrencyRef.Value);
	}

	[Fact]
	public void RestartAfterALossPlaysTheLevelAgainWithOnePlayer()
	{
		Start.Run(Level1 + ShotsAtTheWall + "\nclick Canvas_InGame/Panel_LoseLevel/Restart\n" + Start.Playing + "\ndrag 465 200 465 109");
		// One shot fired after the restart leaves two in a fresh lineup of three.
		Assert.Equal(2, Object.FindObjectOfType<CAmmoLineup>().Count);
		Assert.True(GameObject.Find("Level/Characters/Zombie").GetComponent<CZombieController>().m_IsDead);
	}

	[Fact]
	public void KillAllBoughtWithBrainsKillsEveryZombieAndEmptiesTheLineup()
	{
		// The first KillAll click opens a purchase dialog because none is owned; the second click
		// uses the one bought.
		Start.Run(Level1 + Powerups + "KillAll\nclick Canvas_InGame/PurchaseDialog(Clone)/Item/StoreItem(Clone)/Buy\n" + Powerups + "KillAll\nwait 2");

		// Read after the purchase, so this is the currency left once it was paid for.
		Assert.Equal(50, Prop<CPropertyInt>("PremiumCurrency").Value);
		Assert.Equal(0, Play.Game.Item("KillAll").m_CurrencyRef.Value);
		Assert.True(Prop<CPropertyBool>("LevelCompleted").Value);
		Assert.Equal(0, GameObject.Find("Canvas_InGame/Panel_HUD/AmmoLineup/Ammo").transform.childCount);
	}

	[Fact]
	public void AnOwnedLaserSightLengthensTheReticle()
	{
		// The saved LaserSight is used up: its count falls to 0 and the reticle extension becomes
		// 2.
		Start.Run(Level1 + Powerups + "LaserSight", Start.Saved(("LaserSight", 1)));

		Assert.Equal(2, Prop<CPropertyInt>("LaserSightExtension").Value);
		Assert.Equal(0, Play.Game.Item("LaserSight").m_CurrencyRef.Value);
		Assert.True(Prop<CPropertyBool>("PowerupsInUse").Value);
	}
}
