/*
 * Checks what loading a level builds and how its first moments run: tiles and characters placed
 * from the level data, the same placement under a decimal-comma culture, the tutorial popup's
 * paging and closing, and the start cinematic that a tap skips. Each test starts through Start.Run
 * with a command script and optional saved values, then reads the scene, game properties and
 * Player.History.
 */
using System.Globalization;
using System.Linq;
using RALRENOR.App;
using RALRENOR.Framework;
using UnityEngine;
using Xunit;

public class LevelTests
{
	const string Level1 = Start.Level1;
	const string Tutorial = "click Canvas_InGame/TutorialPopup/Background/";

	[Fact]
	public void LoadingALevelBuildsItsTilesAndObjectsFromItsData()
	{
		// 32 tiles in all, and four vertices per quad in the merged mesh; a tile at (7, 0) but
		// none above it at (7, 1).
		Start.Run(Level1 + "wait 5", Start.Saved(("level1_1_bestscore", 250)));

		Assert.Contains("<<< LEVEL LOAD COMPLETED >>>>", Player.History);
		Transform tiles = GameObject.Find("Level/Tiled").transform;
		Assert.Equal(32, tiles.childCount);
		Assert.Equal(34 * 4, tiles.Find("ComboMesh").GetComponent<MeshFilter>().mesh.vertexCount);
		Vector3[] at = tiles.Cast<Transform>().Select(t => t.position).ToArray();
		Assert.Contains(new Vector3(0f, 9f, 0f), at);
		Assert.Contains(new Vector3(7f, 0f, 0f), at);
		Assert.DoesNotContain(new Vector3(7f, 1f, 0f), at);
		Assert.Equal(new Vector3(2f, 1f, 0f), GameObject.Find("Level/Characters/Player").transform.position);
		CWalkingZombie[] zombies = Object.FindObjectsOfType<CWalkingZombie>();
		Assert.Equal(2, zombies.Length);
		Assert.All(zombies, z => Assert.Equal(2f, z.m_WalkSpeed));
		Assert.Equal(250, Play.Game.Prop<CPropertyInt>("LevelHighScore").Value);
		Assert.Equal(3, Object.FindObjectOfType<CAmmoLineup>().Count);
		Assert.Equal("Chapter1", MasterAudio.CurrentPlaylistName);
	}

	[Fact]
	public void ALevelsObjectDataPlacesTheSameUnderADecimalCommaCulture()
	{
		// The culture is set before the level is chosen, so its object data is parsed under de-DE,
		// where '.' is a group separator and a culture-dependent parse would read "4.2" as 42.
		Start.Run("", Start.Saved(("chapter2_unlockpurchased", 1), ("level2_1_starswon", 1)));
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		Play.Device.Execute("click LevelSelectMenu/Chapters/Badges/ChapterBadge(Clone)#2");
		Play.Device.Execute("click LevelSelectMenu/Levels/Patches/Group 1/Level2/Unlocked/Button");

		Assert.Equal(new Vector3(4.2f, 0.7f, 0f), GameObject.Find("Level/Deco/Plate").transform.localPosition);
		Assert.Equal(new Vector3(0f, 1.5f, 0f), GameObject.Find("Level/Deco/Door").GetComponent<CDoor>().m_Open.Position);
	}

	[Fact]
	public void TheTutorialPagesThroughAndClosingItStartsTheGameOverCheck()
	{
		// One Next click shows the second page; the GameOverCheck object must not exist until the
		// popup is closed.
		Start.Run(Level1 + "wait 5\n" + Tutorial + "NextButton");
		Transform container = GameObject.Find("Canvas_InGame/TutorialPopup/Background/Container").transform;
		Assert.False(container.GetChild(0).gameObject.activeSelf);
		Assert.True(container.GetChild(1).gameObject.activeSelf);
		Assert.Null(GameObject.Find("GameOverCheck"));

		Play.Device.Execute(Tutorial + "PrevButton");
		Assert.True(container.GetChild(0).gameObject.activeSelf);
		Play.Device.Execute(Tutorial + "CloseButton");
		Assert.NotNull(GameObject.Find("GameOverCheck"));
		Assert.Null(GameObject.Find("Canvas_InGame/TutorialPopup"));
	}

	[Fact]
	public void ACinematicHoldsTheZoomOutUntilATouchSkipsIt()
	{
		// Two seconds into level 2 the cinematic camera is live and the main camera is off, with
		// its zoom in cinematic mode.
		Start.Run(Start.Level2 + "wait 2", Start.Saved(("level1_1_starswon", 1)));
		Camera main = GameObject.Find("Main Camera").GetComponent<Camera>();
		Assert.False(main.enabled);
		Assert.True(GameObject.Find("Level/Deco/StartCinematic/CineCamera").GetComponent<Camera>().enabled);
		Assert.Contains("TriggerAnimation->Scout_V2:wave", Player.History);
		COrthoCameraSize zoom = main.GetComponent<COrthoCameraSize>();
		Assert.True(zoom.m_CinematicMode);

		Play.Device.Execute("tap 400 240");
		Assert.Contains("Skip Cinematic", Player.History);
		Assert.True(main.enabled);
		Assert.Null(GameObject.Find("Level/Deco/StartCinematic"));
		// After four more seconds the zoom has finished blending and the camera sits at its
		// gameplay position.
		Play.Device.Execute("wait 4");
		Assert.Equal(0f, zoom.m_PerspectiveBlend);
		Assert.Equal(new Vector3(7.5f, 4f, -20f), main.transform.position);
	}
}
