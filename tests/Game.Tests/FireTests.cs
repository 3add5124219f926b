/*
 * Plays level 1 through scripted drags and single-frame steps, checking that shots leave the pool,
 * bounce, arc, kill and score, slow time near the end, delay ragdolls, and stop being scanned
 * after the level is left.
 */
using System.Collections.Generic;
using RALRENOR.App;
using RALRENOR.Framework;
using UnityEngine;
using Xunit;

/// <summary>Level 1: the player at x=2 and, on the floor, a walker at x=9 and an armed walker at x=12.</summary>
public class FireTests
{
	const string Level1 = Start.Level1Playing;
	const string AtFirstZombie = "drag 465 200 465 109";

	/// <summary>
	/// Presses, moves and releases with a frame after each, so each input phase is seen on its own
	/// frame.
	/// </summary>
	static void Release(Vector2 from, Vector2 to)
	{
		Input.Press(from);
		Player.Frame();
		Input.Move(to);
		Player.Frame();
		Input.Release(to);
		Player.Frame();
	}

	[Fact]
	public void ADragFromAboveFiresOneShotFromThePoolAndReportsIt()
	{
		Start.Run(Level1);
		// Cleared so that only events from the shot below are counted.
		Start.Events().Clear();
		CAmmoLineup lineup = Object.FindObjectOfType<CAmmoLineup>();
		int pooled = GameObject.Find("ObjectPool").transform.childCount;

		Play.Device.Execute(AtFirstZombie);

		// The lineup starts with three shots, as the next test asserts, so one shot leaves it.
		Assert.Equal(2, lineup.Count);
		Assert.Equal(pooled - 1, GameObject.Find("ObjectPool").transform.childCount);
		Assert.Single(Start.Events().FindAll(e => e.name == "ammoFired"));
	}

	[Fact]
	public void ADragThatStartsInTheBottomOfTheScreenDoesNotFire()
	{
		// The drag starts at y = 40, and the lineup must keep all three shots.
		Start.Run(Level1 + "\ndrag 465 40 465 60");
		Assert.Equal(3, Object.FindObjectOfType<CAmmoLineup>().Count);
	}

	[Fact]
	public void AStraightShotBouncesOffAWall()
	{
		Start.Run(Level1);
		// Press and release at one point still fire; the least x over 20 frames must fall within
		// 0.4 to 1, and the final x must then be more than 1 past it, so the arrow turned back.
		Release(new Vector2(94f, 262f), new Vector2(94f, 262f));
		CProjectile arrow = Object.FindObjectOfType<CProjectile>();
		float least = arrow.transform.position.x;
		for (int i = 0; i < 20; i++)
		{
			Player.Frame();
			least = Mathf.Min(least, arrow.transform.position.x);
		}
		Assert.InRange(least, 0.4f, 1f);
		Assert.True(arrow.transform.position.x > least + 1f);
	}

	[Fact]
	public void ALobbedShotFallsToTheFloor()
	{
		Start.Run(Level1);
		CAmmoLineup lineup = Object.FindObjectOfType<CAmmoLineup>();
		// Adds the level's third ammo entry, which the next assert expects to fly a parabolic
		// path.
		lineup.AddAmmo(Play.Game.Directory.m_Chapters[0].m_Levels[0].m_Ammo[2], true);
		Release(new Vector2(300f, 400f), new Vector2(300f, 400f));
		CProjectile grenade = Object.FindObjectOfType<CProjectile>();
		Assert.Equal(CAmmo.PathType.Parabolic, grenade._ammo.m_PathType);
		float highest = grenade.transform.position.y, lowestAfter = highest, last = highest;
		bool headsUpOrDownAsItGoes = true;
		for (int i = 0; i < 60; i++)
		{
			Player.Frame();
			float y = grenade.transform.position.y;
			// On every frame where y changed, the shot's up vector must point the way it moved
			// vertically.
			if (y != last) headsUpOrDownAsItGoes &= (y > last) == (grenade.transform.up.y > 0f);
			last = y;
			// A new peak resets lowestAfter, so it keeps only the lowest point reached after the
			// highest.
			if (y > highest) highest = lowestAfter = y;
			lowestAfter = Mathf.Min(lowestAfter, y);
		}
		Assert.True(highest > 4f);
		Assert.InRange(lowestAfter, 0.4f, 1.2f);
		Assert.True(headsUpOrDownAsItGoes);
	}

	[Fact]
	public void AShotKillsScoresAndTakesTheArmedZombiesArmBeforeItsRicochetKillsIt()
	{
		Start.Run(Level1);
		Start.Events().Clear();
		Transform walker = GameObject.Find("Level/Characters/Zombie/Body").transform;
		float before = walker.position.x;
		// The walker must have moved within half a second, so it is live before the shot.
		Play.Device.Execute("wait 0.5");
		Assert.NotEqual(before, walker.position.x);

		Play.Device.Execute(AtFirstZombie);
		Play.Device.Execute("wait 3");
		Play.Device.Execute("show Canvas_InGame/Panel_HUD/Score");

		// Both walkers must be dead, giving a count of 2 in both the metric and the events.
		Assert.All(Object.FindObjectsOfType<CWalkingZombie>(), z => Assert.True(z.m_IsDead));
		Assert.Equal(2, CServices.Instance.metrics.GetCounter("LevelZombiesKilled"));
		Assert.Equal(2, Start.Events().FindAll(e => e.name == "zombieKilled").Count);
		// Two kills of 100, the arm's 10, and 50 for each unused shot once the level is won.
		Assert.Contains(Player.History, l => l.StartsWith("  Text: text \"310\""));
		Assert.Contains("leftarm DETACHED!", Player.History);
		Assert.Equal("Characters", GameObject.Find("ArmSevered").transform.parent.name);
	}

	[Fact]
	public void TheLastZombieOneHitFromDeathSlowsTimeForTheShotHeadingAtIt()
	{
		Start.Run(Level1);
		Play.Device.Execute(AtFirstZombie);
		// Checked once before stepping as well, since timeScale may already be 0.1 right after the
		// drag.
		bool slowed = Time.timeScale == 0.1f;
		for (int i = 0; i < 60 && !slowed; i++)
		{
			Player.Frame();
			slowed = Time.timeScale == 0.1f;
		}
		Assert.True(slowed);
	}

	[Fact]
	public void AKilledZombieTurnsRagdollOnlyAfterItsDelay()
	{
		Start.Run(Level1);
		CZombieController walker = GameObject.Find("Level/Characters/Zombie").GetComponent<CZombieController>();
		Release(new Vector2(465f, 200f), new Vector2(465f, 109f));
		while (!walker.m_IsDead) Player.Frame();
		float died = Time.time;
		while (walker != null) Player.Frame();
		float delay = Play.Game.Prefab("Zombie").GetComponent<CZombieController>().m_DelayRagdoll;
		Assert.InRange(Time.time - died, delay - 0.06f, delay + 0.06f);
	}

	[Fact]
	public void TheShotsOfALevelLeftAreNoLongerScannedForLiveOnes()
	{
		Start.Run(Start.Level1);
		// GetLiveInstances sizes the list to the shots it scans.
		List<CProjectile> live = new List<CProjectile>();
		CProjectile.GetLiveInstances(ref live);
		// Capacity after the first scan is the baseline.
		int scanned = live.Capacity;

		// Two Escape presses leave the level, and Level1 loads it again; an unchanged capacity
		// means the first level's shots are not scanned again.
		foreach (string line in ("key Escape\nkey Escape\n" + Start.Level1).Split('\n')) Play.Device.Execute(line);
		Assert.Equal("Gameplay2D", Application.loadedLevelName);
		CProjectile.GetLiveInstances(ref live);
		Assert.Equal(scanned, live.Capacity);
	}

	[Fact]
	public void AWalkerOnALoopedPathWalksRoundItBackwardAndStopsTurningOnceItFacesItsYaw()
	{
		Start.Run();
		// Replaces the first level's third object entry before the script loads the level, so the
		// walker defined there takes the given path settings.
		Play.Game.Directory.m_Chapters[0].m_Levels[0].m_ObjectData[2] = "id=1;pos=9,1,0;Waypoint=0,F,F,T,2,-1|0|0|,1|0|0|;CWalkingZombie=0,2,T,-90,90";
		foreach (string line in (Level1 + "\nwait 3").Split('\n')) Play.Device.Execute(line);
		GameObject body = GameObject.Find("Level/Characters/Zombie/Body");
		// No exception may appear in the log during the three seconds of walking.
		Assert.DoesNotContain(Player.History, l => l.StartsWith("Exception"));
		Assert.InRange(body.transform.position.x, 8f, 10f);
		Assert.False(body.GetComponent<Animator>().GetBool("turning"));
	}
}
