/*
 * Extension methods on GameObject for hierarchy work: setting layers down a subtree, building a
 * collision layer mask, searching components up the parent chain, listing, finding and destroying
 * children, and resolving slash-separated paths. The path lookups split on '/' and resolve one
 * name per segment. Several methods scan every loaded object, so their cost grows with scene size.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RALRENOR.Framework {
public static class GameObjectExtensions 
{
	public static void SetLayerRecursively(this GameObject gameObject, int layer)
	{
		gameObject.layer = layer;
		foreach(Transform transform in gameObject.transform)
		{
			SetLayerRecursively(transform.gameObject, layer);
		}
	}
	
	/// <summary>
	/// The default of -1 means the object's own layer. Bit i is set when that layer collides with
	/// layer i; for example, if only layer 2 is ignored, the result is ~(1 &lt;&lt; 2).
	/// </summary>
	public static int GetCollisionMask(this GameObject gameObject, int layer =-1) {
		if (layer == -1) {
			layer = gameObject.layer;
		}
		int mask = 0;
		for (int i = 0; i < 32; i++) {
			mask |= (Physics.GetIgnoreLayerCollision(layer, i) ? 0 : 1) << (i & 31);
		}

		return mask;
	}

	public static T GetComponentInParents<T> (this GameObject gameObject) where T : Component {
		// The walk starts at the object itself, so its own component is found before any parent's.
		for (Transform parent = gameObject.transform; parent != null; parent = parent.parent) {
			T t = parent.GetComponent<T>();
			if (t != null) {
				return t;
			}
		}
		return default(T);
	}

	/// <summary>
	/// Results run from the object outward to the root, with at most one entry per level.
	/// </summary>
	public static T [] GetComponentsInParents<T> (this GameObject gameObject) where T : Component {
		List<T> list = new List<T>();

		for (Transform parent = gameObject.transform; parent != null; parent = parent.parent) {
			T t = parent.GetComponent<T>();
			if (t != null) {
				list.Add(t);
			}
		}

		return list.ToArray();
	}

	public static GameObject GetChildGameObject(this GameObject gameObject, string childName)
		{
			// GetComponentsInChildren includes the object itself and skips inactive children, so a
			// matching own name returns the object.
			Transform[] possibleChildren=gameObject.GetComponentsInChildren<Transform>();
			GameObject child=null;
		
			for (int i=0; i<possibleChildren.Length; i++)
			{
				 if (possibleChildren[i].gameObject.name!=childName)
				 {
					continue;
				 }
				child=possibleChildren[i].gameObject;
				break;
			}
		
		return child;
	}
	
	public static void RemoveChildren( this GameObject gameObject ) {
		Transform container = gameObject.transform;
		while (container.childCount > 0) {
			var tr = container.GetChild(0);
			tr.transform.SetParent(null);
			GameObject.DestroyImmediate(tr.gameObject);
		}
	}
	public static void RemoveChildrenUndoable( this GameObject gameObject ) {
	}

	public static GameObject[] GetChildren( this GameObject gameObject ) {
		Transform t = gameObject.transform;
		var len = t.childCount;
		GameObject[] res = new GameObject[len];
		for ( int i = 0; i < len; ++i ) {
			res[i] = t.GetChild(i).gameObject;
		}
		return res;
	}

	/// <summary>
	/// Depth-first: each tagged child is added before its own tagged descendants.
	/// </summary>
	public static GameObject[] GetChildren( this GameObject gameObject, string tag, bool recursive ) {
		Transform t = gameObject.transform;
		var len = t.childCount;
		List<GameObject> res = new List<GameObject>();
		for ( int i = 0; i < len; ++i ) {
			var g = t.GetChild(i).gameObject;
			if (g.tag == tag) {
				res.Add(g);
			}
			if (recursive && g.transform.childCount > 0) {
				res.AddRange(GetChildren(g, tag, true));
			}
		}
		return res.ToArray();
	}

	/// <summary>
	/// Builds the path root-first; for example, an object C under B under A gives A/B/C.
	/// </summary>
	public static string GetPath(this GameObject go)
	{
		string path = go.name;
		Transform t = go.transform;
		while ( t.parent != null){
			t = t.parent;
			path = t.name + "/" + path;
		}
		return path;
	}
	
	static List<Transform> FindRoots() {
		List<Transform> roots = new List<Transform>();
		Transform[] trans = GameObject.FindObjectsOfType<Transform>();
		for ( int i = 0, e = trans.Length; i < e; ++i ) {
			if ( trans[i].parent == null ) roots.Add(trans[i]);
		}
		return roots;
	}
	
	static List<Transform> FindChildrenByName( Transform parent, string name ) {
		List<Transform> res = new List<Transform>();
		for (int i = 0, e = parent.childCount; i < e; ++i ) {
			Transform t = parent.GetChild(i);
			if ( t.name == name ) res.Add(t);
		}
		return res;
	}
	
	/// <summary>
	/// Unlike FindPath, starts from scene roots and keeps every branch whose names match, so
	/// duplicate sibling names give several results; go is not used.
	/// </summary>
	public static GameObject[] FindPathMultiple( this GameObject go, string path ) {
		var names = path.Split(new char[]{'/'});
		
		List<Transform> roots = FindRoots();
		
		for (int i = roots.Count -1; i >= 0; --i) {
			if (roots[i].name != names[0]) roots.RemoveAt(i);
		}
		
		// Each pass replaces the candidates with their matching children, and an empty set ends
		// the search early.
		for ( int i = 1; roots.Count > 0 && i < names.Length; ++i ) {
			var newRoots = new List<Transform>();
			for ( int j = 0, e = roots.Count; j < e; ++j ) {
				var children = FindChildrenByName(roots[j].transform, names[i]);
				if ( children.Count > 0 ) newRoots.AddRange(children);
			}
			roots = newRoots;
		}
		
		var result = new GameObject[roots.Count];
		for (int i = 0, e = roots.Count; i < e; ++i ) result[i] = roots[i].gameObject;

		return result;		
	}

	public static GameObject FindPath(this GameObject go, string path)
	{
		var names = path.Split(new char[]{'/'});
		
		// GameObject.Find returns any active object with that name, not only a root; after that,
		// the first child with each name is followed.
		var root = GameObject.Find(names[0]);
		if ( root == null ) return null;
		
		var t = root.transform;
		
		for ( int i = 1; i < names.Length; ++i ) {
			t = t.FindChild(names[i]);
			if ( t == null ) return null;
		}
		
		return t.gameObject;
	}
	
	public static GameObject FindChildPath(this GameObject go, string path)
	{
		var names = path.Split(new char[]{'/'});
		
		// The path is relative: its first segment is looked up among the object's direct children.
		var root = go.transform.FindChild(names[0]);
		if ( root == null ) {
			return null;
		}
	
		var t = root.transform;
		
		for ( int i = 1; i < names.Length; ++i ) {
			t = t.FindChild(names[i]);
			if ( t == null ) return null;
		}
		
		return t.gameObject;
	}
	
	public static GameObject[] FindObjectsInLayers(this GameObject ignored, LayerMask mask)
	{
		var gameObjects = GameObject.FindObjectsOfType<GameObject>();
		
		var list = new System.Collections.Generic.List<GameObject>();
		var count = gameObjects.Length;
		
		for (int i = 0; i < count; ++i)
		{
			var gameObject = gameObjects[i];
			// A layer matches when its bit is set in the mask; for example, layer 8 tests bit 256.
			int layerBit = (1 << gameObject.layer);
			var matches = layerBit & mask.value;
			if ( matches != 0) list.Add(gameObject);
		}
		
		return list.ToArray();
	}
}
}
