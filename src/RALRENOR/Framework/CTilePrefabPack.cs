/** Purpose: Creates a list of item prefabs that can be selected in drop-down menus
 * When you have new item prefabs, just drag/drop them into new entries of this class here
 */


using UnityEngine;

namespace RALRENOR.Framework
{
    /// <summary>
    /// One catalogue entry; ids are looked up by exact match and should be unique.
    /// </summary>
    [System.Serializable]
	public class CTilePrefab
	{
		[SerializeField]
		public int id;
		[SerializeField]
		public GameObject prefab;
        [SerializeField]
        public float Rotation;
	}

    [System.Serializable]
    public class CTilePrefabPack : ScriptableObject
    {
        [SerializeField]
        public CTilePrefab[] tilePrefabs;

        /// <summary>
        /// Returns the first entry with the id, or null when none matches.
        /// </summary>
        public CTilePrefab FindPrefab(int id) {
            int len = tilePrefabs.Length;
            for( int p = 0; p < len; ++p ) {
                if (tilePrefabs[p].id == id) return tilePrefabs[p];
            }
            return null;
        }
    }
}
