/*
 * Plays chapter 2's levels 1 and 2 through input commands and checks how their objects behave:
 * crates, pickups, traps, burning hay, exploding barrels and rockets, switches, lifts, freezing
 * shots, timers and drones. Open navigates to a level with save data from Bought and appends a
 * test's own commands after a five-second wait. Once the level is up, Deco, Run and Score read
 * objects under Level/Deco, send further command lines to Play.Device one at a time, and read the
 * LevelScore property. OpenSaved loads the save first and rewrites level 2's stored object data
 * before navigating, so a test can alter one saved value and watch what it does.
 */
using System.Collections.Generic;
using System.Globalization;
using RALRENOR.App;
using RALRENOR.Framework;
using UnityEngine;
using Xunit;

/// <summary>
/// Chapter 2, bought open. Level 1: a loot crate on the floor, hay stacked by the right wall behind the walkers, a pickup
/// and a trap on the way up to the right wall, a coin that flies to the player. Level 2: a target switch and a timer
/// over the player, a blower, a crate and a plate to the left, a lift with cargo to the right, barrels and hay on the
/// ledge, hay under a flame vent by the right wall.
/// </summary>
public class LevelObjectTests
{
	/// <summary>
	/// Both begin with a newline so they can be appended straight after another command line; the
	/// same drag is repeated in several tests to fire more than once.
	/// </summary>
	const string Up = "\ndrag 160 400 160 460";
	const string AtTarget = "\ndrag 204 300 204 371";

	/// <summary>
	/// The string ends at "Level" so Open can append the level number and the rest of the path,
	/// e.g. level 2 gives ".../Group 1/Level2/Unlocked/Button"; the "#2" badge is the one
	/// LevelSelectTests sees logged as "Farm (1)".
	/// </summary>
	const string Chapter2 = "click LevelSelectMenu/Chapters/Badges/ChapterBadge(Clone)#2\nclick LevelSelectMenu/Levels/Patches/Group 1/Level";

	/// <summary>
	/// Marks chapter 2 as bought and gives its level 1 a star; without that star level 2 stays
	/// locked, as LevelSelectTests checks for chapter 1.
	/// </summary>
	static string Bought() { return Start.Saved(("chapter2_unlockpurchased", 1), ("level2_1_starswon", 1)); }

	/// <summary>
	/// commands must be empty or start with a newline, since they are glued onto "wait 5"; Open(2,
	/// Up) ends "...Level2/Unlocked/Button\nwait 5\ndrag 160 400 160 460".
	/// </summary>
	static void Open(int level, string commands)
	{
		Start.Run(Chapter2 + level + "/Unlocked/Button\nwait 5" + commands, Bought());
	}

	/// <summary>
	/// Throws if the object is gone, because GetComponent is then called on null; tests that expect
	/// an object destroyed call GameObject.Find directly instead.
	/// </summary>
	static T Deco<T>(string name) where T : Component
	{
		return GameObject.Find("Level/Deco/" + name).GetComponent<T>();
	}

	/// <summary>
	/// Lines run in order; a leading newline, as in AtTarget, yields an empty first line that is
	/// passed on as well.
	/// </summary>
	static void Run(string commands)
	{
		foreach (string line in commands.Split('\n')) Play.Device.Execute(line);
	}

	static int Score { get { return Play.Game.Prop<CPropertyInt>("LevelScore").Value; } }

	[Fact]
	public void ACrateCountsItsHitsThenBreaksWithEffectScoreAndLoot()
	{
		// The first shot comes from Open, so the crate is checked after one hit and the identical
		// second drag is the one that breaks it.
		Open(1, "\ndrag 291 200 291 87");
		Assert.Equal(1, Deco<CBreakable>("LootCrate").m_HitsToDestroy);
		int score = Score;

		Play.Device.Execute("drag 291 200 291 87");
		Assert.Null(GameObject.Find("Level/Deco/LootCrate"));
		Assert.NotNull(Object.FindObjectOfType<CAutoDestroyParticles>());
		Assert.Equal(score + 50, Score);
		// The currency is read after the crate breaks, so the figure includes whatever its loot
		// added.
		Assert.Equal(105, Play.Game.Prop<CPropertyInt>("PremiumCurrency").Value);
		Assert.True(Play.Game.Directory.m_Chapters[1].m_Levels[0].m_LootCollected);
	}

	[Fact]
	public void AShotCollectsAPickupAndSetsOffATrapAndACoinFliesToThePlayer()
	{
		// A single shot followed by half a second; the expected score below is the sum of three
		// separate awards.
		Open(1, "\ndrag 706 300 706 371\nwait 0.5");

		Assert.Null(GameObject.Find("Level/Deco/MagnetPickup"));
		Assert.Null(GameObject.Find("Level/Deco/Pickup"));
		Assert.Contains("Trap::Activate", Player.History);
		Assert.Equal(25 + 25 + 100, Score);
		Assert.Equal(101, Play.Game.Prop<CPropertyInt>("PremiumCurrency").Value);
	}

	[Fact]
	public void AFireArrowLightsHayThatSpreadsAndBurnsOutAndBurnsTheArmedWalker()
	{
		Open(1, Up + Up + "\ndrag 684 200 684 109");
		CFlammable walker = GameObject.Find("Level/Characters/ArmedZombie").GetComponent<CFlammable>();
		CFlammable top = Deco<CFlammable>("TopHay");
		List<CFlammable.State> states = new List<CFlammable.State> { top.m_State };
		// Steps at most 300 frames and stops early once TopHay is destroyed; only changes are
		// recorded, so the list holds each state once in the order reached.
		for (int i = 0; i < 300 && top != null; i++)
		{
			Player.Frame();
			// top is checked again because the frame just run may have destroyed it.
			if (top != null && top.m_State != states[states.Count - 1]) states.Add(top.m_State);
		}

		Assert.Equal(new[] { CFlammable.State.UNLIT, CFlammable.State.IGNITING, CFlammable.State.IGNITED, CFlammable.State.BURNING }, states);
		Assert.Null(GameObject.Find("Level/Deco/Hay"));
		// Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
		// see.
		Assert.True(top == null);
		Assert.Equal(CFlammable.State.BURNING, walker.m_State);
		Assert.Equal(2, CServices.Instance.metrics.GetCounter("LevelZombiesKilled"));
	}

	[Fact]
	public void ARocketSetsOffABarrelWhoseBlastSetsOffTheNextKillingPushingLightingAndSwitching()
	{
		Open(2, Up);
		Vector3 cargo = Deco<Transform>("Cargo").position;
		Run("drag 466 300 466 240\nwait 0.6");
		// Checked part way through the blast chain: after 0.6 seconds the cargo must already be
		// more than one unit higher, and the remaining 0.4 seconds let the chain finish.
		Assert.True(Deco<Transform>("Cargo").position.y > cargo.y + 1f);
		Run("wait 0.4");

		Assert.Null(GameObject.Find("Level/Deco/Barrel"));
		Assert.Equal(2, CServices.Instance.metrics.GetCounter("LevelZombiesKilled"));
		Assert.Equal(CFlammable.State.BURNING, Deco<CFlammable>("LedgeHay").m_State);
		Assert.True(Deco<CSwitch>("BlastSwitch").CurrentState);
		Assert.Equal("BLOWING", Deco<CAirVent>("Blower").m_Status);
	}

	[Fact]
	public void SwitchesDriveADoorALiftWithCargoATurnerAndVentsAndChainToEachOther()
	{
		// No input at all: the checks before the shot cover the level's starting state, where the
		// plate, the zombie plate and the burning hay are already active.
		Open(2, "");
		Transform lift = Deco<CMoving>("Lift").m_Subject, turner = Deco<CTurning>("Turner").m_Subject;
		Assert.True(Deco<CSwitch>("Plate").CurrentState);
		Assert.True(Deco<Transform>("Cargo").position.y > lift.position.y);
		Assert.True(Deco<CSwitch>("ZombiePlate").CurrentState);
		Assert.Equal(CFlammable.State.BURNING, Deco<CFlammable>("Hay").m_State);
		float lifted = lift.position.y, turned = turner.eulerAngles.z;

		// Hitting the target and waiting three seconds must move the lift and turner, open the
		// door to 1.5 and release the plate.
		Run(AtTarget + "\nwait 3");
		Assert.NotEqual(lifted, lift.position.y);
		Assert.NotEqual(turned, turner.eulerAngles.z);
		Assert.Equal(1.5f, Deco<CDoor>("Door").m_Subject.localPosition.y);
		Assert.True(Deco<CSwitch>("BlastSwitch").CurrentState);
		Assert.Equal("BLOWING", Deco<CAirVent>("Blower").m_Status);
		Assert.False(Deco<CSwitch>("Plate").CurrentState);
		// A second later the lift must be at rest.
		lifted = lift.position.y;
		Play.Device.Execute("wait 1");
		Assert.Equal(lifted, lift.position.y);
	}

	[Fact]
	public void FreezingShotsForceASwitchAndATimerOffStopWalkersAndPutOutHayUntilTheyThaw()
	{
		Open(2, AtTarget + Up + AtTarget + "\ndrag 466 200 466 122\nwait 0.5");
		Transform walker = GameObject.Find("Level/Characters/Zombie/Body").transform;
		float x = walker.position.x;
		Assert.False(Deco<CSwitch>("Target").CurrentState);
		Assert.True(Deco<CFreezable>("Target").IsFrozen);
		Assert.False(Deco<CSequencer>("Timer").CurrentState);
		Assert.True(Deco<CFreezable>("Timer").IsFrozen);
		Assert.True(Deco<CSequencer>("Flicker")._paused);
		Assert.Equal(CFlammable.State.FROZEN, Deco<CFlammable>("Hay").m_State);
		// After one second the frozen walker has not moved; five more seconds let everything thaw,
		// so it walks again and the hay burns.
		Play.Device.Execute("wait 1");
		Assert.Equal(x, walker.position.x);

		Play.Device.Execute("wait 5");
		Assert.NotEqual(x, walker.position.x);
		Assert.Equal(CFlammable.State.BURNING, Deco<CFlammable>("Hay").m_State);
	}

	[Fact]
	public void ATimersStepTimesSaveAndLoadTheSameUnderADecimalCommaCulture()
	{
		Open(2, "");
		CSequencer flicker = Deco<CSequencer>("Flicker");
		// The culture is switched only after the level has loaded, so it affects just GetValues
		// and SetValues; the saved text must still use '.' and read back as 0.5.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		string[] saved = flicker.GetValues();
		Assert.Equal("0.5|T|#0.5|F|", saved[0]);
		flicker.SetValues(saved);
		Assert.Equal(0.5f, flicker.m_Sequence[0].time);
	}

	[Fact]
	public void ADroneSticksToAWallAndTheWeedSlasherFiredFromItsTurretCutsDownTheWalkers()
	{
		Open(1, Up + Up + Up + "\ndrag 706 300 706 240\nwait 0.5");
		CDrone drone = Object.FindObjectOfType<CDrone>();
		Assert.False(drone.InFlight);
		Assert.True(drone.m_MountedTurret.gameObject.activeSelf);
		Assert.Same(drone, Object.FindObjectOfType<CWeaponControl>().m_Drone);

		Play.Device.Execute("drag 596 200 596 87");
		CWeedSlasher slasher = Object.FindObjectOfType<CWeedSlasher>();
		Assert.False(slasher.rigidbody.isKinematic);
		// DeltaAngle maps the angle into -180..180, so an euler z of 350 counts as -10 and passes
		// the ±45 check.
		Assert.InRange(Mathf.DeltaAngle(0f, slasher.transform.eulerAngles.z), -45f, 45f);
		// Right after the shot exactly one kill has been logged; the second is counted only after
		// the further second of waiting.
		Assert.Single(Player.History.FindAll(line => line.Contains("zombieKilled")));
		Assert.Contains(Player.History, line => line.Contains("\"zombieType\":\"ArmedZombie\""));
		Play.Device.Execute("wait 1");
		Assert.Equal(2, CServices.Instance.metrics.GetCounter("LevelZombiesKilled"));

		// In slow motion, with two frames to a physics step, the blade runs no faster than at full speed (4 to 5).
		Time.timeScale = 0.5f;
		float fastest = 0f;
		for (int i = 0; i < 100; i++)
		{
			Player.Frame();
			fastest = Mathf.Max(fastest, Mathf.Abs(slasher.rigidbody.velocity.x));
		}
		// The 4 to 5 range with 0.5 of tolerance on each side.
		Assert.InRange(fastest, 3.5f, 5.5f);
	}

	[Fact]
	public void ADroneFiredStraightUpSticksToTheLevelsTopBoundAndTheNextShotFires()
	{
		Open(1, Up + Up + Up + Up + "\nwait 0.5");
		CDrone drone = Object.FindObjectOfType<CDrone>();
		Assert.False(drone.InFlight);
		// Compared within 0.01.
		Assert.Equal(9.5f, drone.transform.position.y, 0.01f);

		Play.Device.Execute("drag 596 200 596 87");
		// Four Up shots have already been fired, so this drag must still produce an ammoFired
		// event for the WeedSlasher.
		Assert.Contains(Start.Events(), e => e.name == "ammoFired" && (string)e.parameters["ammoType"] == "WeedSlasher");
	}

	/// <summary>Level 2 with its object data saved otherwise: each line's text changed as given.</summary>
	static void OpenSaved(string from, string to, string commands)
	{
		Start.Run("", Bought());
		// The array is changed in place, which reaches the level only because navigation to it
		// happens afterwards; a from text that matches nothing leaves the data unchanged.
		string[] data = Play.Game.Directory.m_Chapters[1].m_Levels[1].m_ObjectData;
		for (int i = 0; i < data.Length; i++) data[i] = data[i].Replace(from, to);
		Run(Chapter2 + "2/Unlocked/Button\nwait 5" + commands);
	}

	[Fact]
	public void ATimerSavedWithNoStepsLoadsAndKeepsItsOutputOn()
	{
		// Empties the timer's saved step list.
		OpenSaved("CSequencer=2|F|#2|T|,", "CSequencer=,", "");
		Assert.Empty(Deco<CSequencer>("Timer").m_Sequence);
		Assert.True(Deco<CSequencer>("Timer").CurrentState);
	}

	[Fact]
	public void ABarrelsBlastBreaksTheNextBarrelInItsKillRadiusBeyondItsForceRadius()
	{
		// Changes the middle value of each matching triple from 5 to 1.
		OpenSaved("0.25,5,3", "0.25,1,3", "\ndrag 466 300 466 240\nwait 1");
		Assert.Null(GameObject.Find("Level/Deco/Barrel"));
	}

	[Fact]
	public void ARocketsBlastBreaksABarrelInItsKillRadiusBeyondItsForceRadius()
	{
		OpenSaved("0.25,5,3", "0.25,5,1", Up);
		// These lines change the prefab itself, so explosions spawned afterwards in this test use
		// these radii.
		CExplosion blast = Play.Game.Prefab("Explosion").GetComponent<CExplosion>();
		blast.m_ForceRadius = 1f;
		blast.m_KillRadius = 3f;
		Run("drag 466 300 466 240\nwait 1");
		Assert.Null(GameObject.Find("Level/Deco/Barrel"));
	}
}
