// The start's part for the level tools (J21): the tiles' placeholder mesh. A tile holds its collider and its mesh
// in two children, as CTileMap.Optimize expects when it merges the meshes and keeps the colliders.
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
	}
}
