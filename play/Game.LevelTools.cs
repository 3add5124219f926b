// The start's part for the level tools (J21): the tiles' placeholder mesh. A tile holds its collider and its mesh
// in two children, as CTileMap.Optimize expects when it merges the meshes and keeps the colliders. Gameplay2D holds
// what the level's editor scene holds for the tools.
using RALRENOR.App;
using RALRENOR.Framework;
using UnityEngine;

namespace Play
{
	public static partial class Game
	{
		/// <summary>A unit quad centred on its object, facing -z.</summary>
		static Mesh TileMesh()
		{
			Mesh mesh = new Mesh();
			mesh.vertices = new[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f), new Vector3(0.5f, -0.5f, 0f) };
			mesh.triangles = new[] { 0, 1, 2, 0, 2, 3 };
			return mesh;
		}

		/// <summary>The designer's level when opened for editing (the saved chapter and level, as play picks them), the map editor and a reader of the tile map.</summary>
		static void AddLevelToolsToGameplay(GameObject level)
		{
			if (!Application.isPlaying)
			{
				CChapterData chapter = level.GetComponent<CLevelLoader>().CurrentChapter;
				level.GetComponent<CLevelDesigner>().m_CurrentLevel = chapter.m_Levels[Prop<CPropertyInt>("LevelIndex").Value % chapter.m_Levels.Length];
			}
			Obj("MapEditor").AddComponent<CMapEditor>();
			GameObject tiled = level.transform.Find("Tiled").gameObject;
			tiled.AddComponent<CTileMapCollider>().m_TileMap = tiled.GetComponent<CTileMap>();
		}
	}
}
