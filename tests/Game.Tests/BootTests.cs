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
}
