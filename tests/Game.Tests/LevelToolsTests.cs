/*
 * Exercises the level editing tools in the Gameplay2D scene started with "--edit": "call" invokes
 * a named component method on an object and "show" logs a summary of it to Player.History. The
 * tests load, clear and import a level, merge tiles with Optimize (twice, and on a moved and
 * scaled map), add editor nodes, copy the map editor and read numbers from a tile map. Digits
 * loads a digit layout into the scene's tile map reader so GetIntValue can be checked.
 */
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
		// The text replaces whatever the reader's tile map held; it is read from
		// Application.dataPath.
		reader.m_TileMap.ParseTextFile(File.ReadAllText(Path.Combine(Application.dataPath, "digits.txt")));
		return reader;
	}

	[Fact]
	public void TheEditorsToolsBuildALevelAndReadTileMapsOutsidePlay()
	{
		string data = Start.Saved(("LevelIndex", 1));
		// The script's order matters: the characters are logged right after LoadLevel, the empty
		// map right after Clear, then 38 walls after ImportTiled, and Optimize merges those 38
		// into one mesh; nothing reloads the characters, so the container ends empty.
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
		Assert.Equal("numbers.png,32,32,0,0", Digits().m_TileMap.m_Tilesets[0].tileset);
		// Reads through the call command, which logs the return value.
		Play.Device.Execute("call Level/Tiled CTileMapCollider.GetIntValue Numbers 4 0");
		Assert.Contains("CTileMapCollider.GetIntValue returned 305", Player.History);

		// A run without "--edit" must have no CMapEditor on the MapEditor object.
		Start.Run("", data, "Gameplay2D");
		Assert.Null(GameObject.Find("MapEditor").GetComponent<CMapEditor>());
	}

	[Fact]
	public void OptimizeMergesAMovedMapsTilesWhereTheyStandAndCanBePressedAgain()
	{
		Start.Run("call Level CLevelDesigner.ImportTiled", null, "--edit", "Gameplay2D");
		Transform tiled = GameObject.Find("Level/Tiled").transform;
		tiled.localPosition = new Vector3(1f, 2f, 0f);
		tiled.localScale = new Vector3(2f, 2f, 2f);
		MeshFilter[] tiles = tiled.GetComponentsInChildren<MeshFilter>();
		MeshFilter last = tiles[tiles.Length - 1];
		// The world position of the last tile's first vertex, taken before merging.
		Vector3 corner = last.transform.TransformPoint(last.sharedMesh.vertices[0]);

		Play.Device.Execute("call Level/Tiled CTileMap.Optimize");
		Transform combo = GameObject.Find("Level/Tiled/ComboMesh").transform;
		Mesh merged = combo.GetComponent<MeshFilter>().mesh;
		// That vertex must be the first of the last block of four in the merged mesh and land on
		// the same world point; ToString rounds components, so tiny float differences do not fail
		// the comparison.
		Assert.Equal(corner.ToString(), combo.TransformPoint(merged.vertices[tiles.Length * 4 - 4]).ToString());

		// Optimizing again must keep the map object and the same vertex count.
		Play.Device.Execute("call Level/Tiled CTileMap.Optimize");
		Assert.NotNull(GameObject.Find("Level/Tiled"));
		Assert.Equal(tiles.Length * 4, GameObject.Find("Level/Tiled/ComboMesh").GetComponent<MeshFilter>().mesh.vertexCount);
	}

	[Fact]
	public void AMapEditorsNodesSurviveItsCopy()
	{
		Start.Run("call MapEditor CMapEditor.AddEnemy", null, "--edit", "Gameplay2D");
		GameObject copy = (GameObject)Object.Instantiate(GameObject.Find("MapEditor"));
		Assert.Single(copy.GetComponent<CMapEditor>().m_EditableNodes);
	}

	[Fact]
	public void TheDesignerMakesAMissingContainerAndLoadsTheLevelIntoIt()
	{
		Start.Run("", null, "--edit", "Gameplay2D");
		// DestroyImmediate removes the container at once, so LoadLevel really finds it missing;
		// Destroy would wait until the end of the frame.
		Object.DestroyImmediate(GameObject.Find("Level/Characters"));
		Play.Device.Execute("call Level CLevelDesigner.LoadLevel");
		// Three children: the player and two zombies, as the earlier show log lists.
		Assert.Equal(3, GameObject.Find("Level/Characters").transform.childCount);
	}

	[Fact]
	public void ANumberAtTheMapsLeftEdgeIsReadOnce()
	{
		Start.Run("", null, "--edit", "Gameplay2D");
		Assert.Equal(24, Digits().GetIntValue("Numbers", 1, 1));
	}
}
