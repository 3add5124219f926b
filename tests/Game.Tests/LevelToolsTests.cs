using System.IO;
using System.Linq;
using RALRENOR.App;
using RALRENOR.Framework;
using UnityEngine;
using Xunit;

public class LevelToolsTests
{
	/// <summary>A reader over the digit layout in tests/Game.Tests/Data.</summary>
	static CTileMapCollider Digits()
	{
		GameObject go = new GameObject("Digits", typeof(CTileMap), typeof(CTileMapCollider));
		CTileMapCollider reader = go.GetComponent<CTileMapCollider>();
		reader.m_TileMap = go.GetComponent<CTileMap>();
		reader.m_TileMap.ParseTextFile(File.ReadAllText(Path.Combine(Application.dataPath, "digits.txt")));
		return reader;
	}

	[Fact]
	public void TheEditorsToolsBuildALevelAndReadTileMapsOutsidePlay()
	{
		Start.Run("click LevelSelectMenu/QuickPlay\nwait 2");
		PlayerPrefs.SetInt("level1_2_starswon", 2);
		Application.isPlaying = false;
		try
		{
			GameObject level = GameObject.Find("Level");
			CLevelDesigner designer = level.GetComponent<CLevelDesigner>();
			designer.Clear();
			Assert.All(level.transform.Cast<Transform>(), t => Assert.Equal(0, t.childCount));
			Assert.Null(designer.m_TileMap.m_Header);

			designer.m_CurrentLevel = Play.Game.Directory.m_Chapters[0].m_Levels[1];
			designer.m_bOptimizeOnLoad = false;
			designer.ImportTiled();
			Transform tiles = level.transform.Find("Tiled");
			Assert.Equal(38, tiles.childCount);
			Assert.Equal(0, level.transform.Find("Characters").childCount);
			designer.LoadLevel();
			Assert.Equal(38, tiles.childCount);
			Assert.Equal(new[] { "Player", "Zombie", "Zombie" }, level.transform.Find("Characters").Cast<Transform>().Select(t => t.name));
			Assert.Equal(2, designer.m_CurrentLevel.m_StarsWon);
			CTileMap map = designer.m_TileMap;
			Assert.Equal((int)CTileMap.ID.WALL00, map.GetCell(map.GetLayerIndex("Layout"), 9, 3));

			map.Optimize();
			Mesh combo = tiles.Find("ComboMesh").GetComponent<MeshFilter>().mesh;
			Assert.Equal(38 * 4, combo.vertexCount);
			Assert.Equal(new Vector3(15.5f, 9.5f, 0f), combo.bounds.max);
			Assert.Equal(38, tiles.Cast<Transform>().Count(t => t.name == "Block" && t.gameObject.isStatic));
			Assert.Single(tiles.GetComponentsInChildren<MeshRenderer>());

			CTileMapCollider reader = Digits();
			Assert.Equal(1, reader.m_TileMap.GetLayerIndex("Numbers"));
			Assert.Equal((int)CTileMap.ID.WALL00, reader.m_TileMap.GetCell(0, 1, 0));
			Assert.Equal(305, reader.GetIntValue("Numbers", 4, 0));

			CMapEditor editor = new GameObject("Map").AddComponent<CMapEditor>();
			editor.AddEnemy();
			editor.AddPickup();
			editor.AddTrap();
			Assert.Equal(new[] { CMapEditor.eMapNodeType.ENEMY, CMapEditor.eMapNodeType.PICKUP, CMapEditor.eMapNodeType.TRAP }, editor.m_EditableNodes.Select(n => n.m_MapNodeId));
			editor.m_Layer = new CMapEditor.CMapLayer { m_Width = 4, m_Height = 2, m_bCheckerboard = true };
			editor.SendMessage("OnDrawGizmos");
			Assert.DoesNotContain(Player.History, l => l.StartsWith("Exception") || l.StartsWith("Error"));
		}
		finally
		{
			Application.isPlaying = true;
		}
		GameObject played = new GameObject("Played", typeof(CMapEditor));
		Player.Frame();
		Assert.Null(played.GetComponent<CMapEditor>());
		Assert.Equal(36, GameObject.Find("Level/Tiled").transform.childCount);
	}

	[Fact]
	public void ANumberAtTheMapsLeftEdgeIsReadOnce()
	{
		Start.Run();
		Assert.Equal(24, Digits().GetIntValue("Numbers", 1, 1));
	}
}
