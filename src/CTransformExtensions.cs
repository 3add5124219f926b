/*
 * Extension methods on Transform for hierarchy work: a sibling index (-1 for a root), upward and
 * depth-first downward searches by name, toggling the active state of direct children, and
 * destroying all children.
 */
using UnityEngine;
 
public static class CTransformExtensions {
     
    public static int GetIndex(this Transform transform) {
        Transform parent = transform.parent;
        if (parent == null) return -1;
        for (int i = 0, len = parent.childCount; i < len; ++i) {
            if (parent.GetChild(i) == transform) {
                return i;
            }
        }
        return -1;
    }
 
    public static Transform FindAncestor(this Transform transform, string name)
	{	
		while(transform != null)
		{
			if (transform.name == name)
			{
				return transform;
			}
			transform = transform.parent;
		}
		
		return null;
    }
 
	/// <summary>
	/// The transform itself is never compared, and each child's whole subtree is searched before
	/// its next sibling, so the first match in that order wins.
	/// </summary>
	public static Transform FindChildRecursive(this Transform transform, string name)
	{	
	 
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (child.name == name)
			{
				return child;
			}

			child = child.FindChildRecursive(name);

			if (child != null)
			{
				return child;
			}
		}

		return null;
    }
	
	public static void SetChildrenActive(this Transform transform, bool active)
	{
		for(int i = 0; i < transform.childCount; ++i)
		{
			transform.GetChild(i).gameObject.SetActive(active);
		}	
	}
	
	public static void RemoveChildren( this Transform container ) {
		// Index 0 is detached before being destroyed, so childCount drops on every pass and the
		// loop ends.
		while (container.childCount > 0) {
			var tr = container.GetChild(0);
			tr.transform.SetParent(null);
			GameObject.DestroyImmediate(tr.gameObject);
		}
	}
}
