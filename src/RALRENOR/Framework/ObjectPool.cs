/*
 * Keeps inactive, pre-made instances of each listed prefab and hands them out by prefab name.
 * Pool[i] holds the spare instances for Entries[i], and GetObjectForType and PoolObject both match
 * on the GameObject name. That is why every instance is renamed to its prefab's name. Start fills
 * the pool and claims the static instance, so only one ObjectPool may start per run.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RALRENOR.Framework
{
	[AddComponentMenu("Gameplay/ObjectPool")]
	public class ObjectPool : MonoBehaviour
	{
		[System.Serializable]
		public class ObjectPoolEntry
		{
			[SerializeField]
			public GameObject Prefab;
	 
			[SerializeField]
			public int Count;
		}
		
		public ObjectPoolEntry[] Entries;
		
		/// <summary>
		/// Index-aligned with Entries and built in Start, so using it before Start runs finds it
		/// null.
		/// </summary>
		[HideInInspector]
		public List<GameObject>[] Pool;
	
		public static ObjectPool instance { get; private set; }
 
		private void Start ()
		{
			if(instance != null)
			{
			    // A second ObjectPool throws instead of replacing the first.
			    throw new System.Exception("ObjectPool singleton has all ready been instantiated!");
			}	 
			instance = this;
	 
			Pool = new List<GameObject>[Entries.Length];

			for(int i = 0; i < Entries.Length; i++)
			{
				ObjectPoolEntry entry = Entries[i];
				Pool[i] = new List<GameObject>();
				
				for(int j = 0; j < entry.Count; j++)
				{
					GameObject pooledObject = Instantiate(entry.Prefab) as GameObject;
					// Instantiate adds "(Clone)" to the name, and this rename lets PoolObject
					// match the object back to its entry.
					pooledObject.name = entry.Prefab.name;
					this.PoolObject(pooledObject);
				}
			}
		}
	 
		/// <summary>
		/// Uses the first entry whose prefab name equals objectType and takes the front instance of
		/// its list. Returns null when no entry matches, or when that pool is empty and onlyPooled
		/// is true.
		/// </summary>
		public GameObject GetObjectForType(string objectType, Vector3 pos, Quaternion rot, bool onlyPooled)
		{
			for(int i=0; i < Entries.Length; i++)
			{
				GameObject prefab = Entries[i].Prefab;
				if(prefab.name != objectType)
				{
					continue;
				}
				
				if(Pool[i].Count > 0)
				{
		            GameObject pooledObject = Pool[i][0]; 
		            Pool[i].RemoveAt(0);
					
					// change parent from ObjectPool back to NULL to operate as normal
					pooledObject.transform.parent = null;
					
		            pooledObject.SetActive(true);
		            // With the parent cleared above, local position and rotation act as world
		            // values.
		            pooledObject.transform.localPosition = pos;
		            pooledObject.transform.localRotation = rot;
					
		            return pooledObject;
		        } 
				else 
				{
		            if(!onlyPooled) 
					{
		                // The extra instance is not recorded in Pool; it joins the pool only if
		                // later passed to PoolObject.
		                GameObject pooledObject = Instantiate(Entries[i].Prefab) as GameObject;
						pooledObject.name = objectType;
		                pooledObject.transform.localPosition = pos;
		                pooledObject.transform.localRotation = rot;
		                return pooledObject;
		            }
		        } // never found match, return null
		    }
		    return null;
		}
	 
		/// <summary>
		/// Deactivates the object and stores it under the first entry whose prefab name matches. An
		/// object whose name matches no entry is left active and untouched.
		/// </summary>
		public void PoolObject(GameObject obj)
		{
			for(int i=0; i < Entries.Length; i++)
			{
				if(Entries[i].Prefab.name != obj.name)
				{
					continue;
				}
				
				obj.SetActive(false);
				// setting the parent to the ObjectPool will reduce the # of root objects
				obj.transform.SetParent(this.transform);
	            Pool[i].Add(obj);
				return;
			}
		}
	}
}
