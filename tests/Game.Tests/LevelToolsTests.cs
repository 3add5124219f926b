using System.IO;
using RALRENOR.App;
using UnityEngine;
using Xunit;

public class LevelToolsTests
{
	/// <summary>The scene's tile map reader over the digit layout in tests/Game.Tests/Data.</summary>
	static CTileMapCollider Digits()
	{
		CTileMapCollider reader = GameObject.Find("Level/Tiled").GetComponent<CTileMapCollider>();
		reader.m_TileMap.ParseTextFile(File.ReadAllText(Path.Combine(Application.dataPath, "digits.txt")));
		return reader;
	}

	[Fact]
	public void TheEditorsToolsBuildALevelAndReadTileMapsOutsidePlay()
	{
		string data = Start.Saved(("LevelIndex", 1));
		Start.Run("call Level CLevelDesigner.LoadLevel\nshow Level/Characters\ncall Level CLevelDesigner.Clear\nshow Level/Tiled\n" +
			"call Level CLevelDesigner.ImportTiled\nshow Level/Tiled\ncall Level/Tiled CTileMap.Optimize\n" +
			"call MapEditor CMapEditor.AddEnemy\ncall MapEditor CMapEditor.AddTrap\nshow MapEditor", data, "--edit", "Gameplay2D");
		Assert.Contains("  children: Player, Zombie x2", Player.History);
		Assert.Contains("  CTileMap: m_Header null, m_Tilesets [0], m_Layers [0], depth 0", Player.History);
		Assert.Contains("  children: Wall(Clone) x38", Player.History);
		Assert.Equal(0, GameObject.Find("Level/Characters").transform.childCount);
		Assert.Equal(38 * 4, GameObject.Find("Level/Tiled/ComboMesh").GetComponent<MeshFilter>().mesh.vertexCount);
		Assert.Contains(Player.History, l => l.Contains("m_EditableNodes [2]"));
		Assert.DoesNotContain(Player.History, l => l.StartsWith("Exception") || l.StartsWith("Error"));
		Digits();
		Play.Device.Execute("call Level/Tiled CTileMapCollider.GetIntValue Numbers 4 0");
		Assert.Contains("CTileMapCollider.GetIntValue returned 305", Player.History);

		Start.Run("", data, "Gameplay2D");
		Assert.Null(GameObject.Find("MapEditor").GetComponent<CMapEditor>());
	}

	[Fact]
	public void TheDesignerMakesAMissingContainerAndLoadsTheLevelIntoIt()
	{
		Start.Run("", null, "--edit", "Gameplay2D");
		Object.DestroyImmediate(GameObject.Find("Level/Characters"));
		Play.Device.Execute("call Level CLevelDesigner.LoadLevel");
		Assert.Equal(3, GameObject.Find("Level/Characters").transform.childCount);
	}

	[Fact]
	public void ANumberAtTheMapsLeftEdgeIsReadOnce()
	{
		Start.Run("", null, "--edit", "Gameplay2D");
		Assert.Equal(24, Digits().GetIntValue("Numbers", 1, 1));
	}
}
