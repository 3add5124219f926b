/*
 * Boots the game through Start.Run and checks that each manager exists exactly once, that the
 * level-select scene is loaded, and that the loading overlay is gone, including after a later
 * level load with game time stopped.
 */
using RALRENOR.App;
using RALRENOR.Framework;
using UnityEngine;
using Xunit;

public class BootTests
{
	[Fact]
	public void BootCreatesTheManagersOnceAndRemovesTheOverlay()
	{
		Start.Run();

		Assert.Single(Object.FindObjectsOfType<CGameManager>());
		Assert.Single(Object.FindObjectsOfType<CSceneManager>());
		Assert.Single(Object.FindObjectsOfType<CInventory>());
		Assert.NotNull(GameObject.Find("_Inventory"));
		Assert.Equal("LevelSelectSvZ", Application.loadedLevelName);
		Assert.Contains("CGameManager::FinishedLoading = LevelSelectSvZ", Player.History);
		Assert.Null(GameObject.Find("Canvas_LoadingOverlay"));
		Assert.NotNull(CRequired.Lookup<CSceneManager>());
	}

	[Fact]
	public void TheLoadingOverlayFadesOutWhileGameTimeIsStopped()
	{
		Start.Run();
		// With timeScale at zero, the overlay must still be gone after the one-second wait, so its
		// removal cannot depend on scaled time.
		Time.timeScale = 0f;
		foreach (string line in (Start.Level1 + "wait 1").Split('\n')) Play.Device.Execute(line);

		Assert.Equal("Gameplay2D", Application.loadedLevelName);
		Assert.Null(GameObject.Find("Canvas_LoadingOverlay"));
	}
}
