using UnityEngine;
using System.Collections.Generic;

namespace RALRENOR.Framework
{
	/// <summary>
	/// Instantiates required prefabs once. When a second CRequired has the same path, the items go
	/// to it and this object is destroyed.
	/// </summary>
	public class CRequired : MonoBehaviour
	{
		[System.Serializable]
		public class RequiredItem
		{
			public GameObject prefab;
			public bool enabled = true;
			
			// Single items within the CRequired object (if Duplicates aren't allowed)
			public bool Singleton = true;
			
			// GameObjects you will destory between scene loads should be instantiated at root level (in this case)
			public bool DoNotDestroy = true;
		}
		
		public RequiredItem[] RequiredItems;
		
		private bool _complete = false;
		private bool _initialized = false;
		
		public delegate void InitEvent();
		
		public interface IInit
		{
			event InitEvent OnInitialized;
			bool IsInitialized { get; }
			void Initialize(CRequired required);
		}
		
		/// <summary>
		/// Gets called when the CRequired object is placed into the scene.
		/// It will take a list of prefabricated GameObjects to instantiate. 
		/// IE: CGameManager, CInputManager, etc.
		/// </summary>
		private void Awake()
		{
			// Here we track the top level required items (RequiredItems[])
			// When they are instantiated they will have an optional reference to a new CRequired for their children.
			// If the reference is not null we need to pass in our references to the nested CRequired item
			
			// Additionally there can be cases where we need to modify the top level reference list with the possibly modified child reference list
			
			GameObject parent = gameObject;
			List<RequiredItem> RequiredItemsModified = null;
			CRequired NestedRequired = null;
			
			// If we have more than one path attempt to find a nested CRequired GameObject
			GameObject[] rpaths = this.gameObject.FindPathMultiple(this.gameObject.GetPath());
			// A nested CRequired is used only when exactly two objects share this path.
			if(rpaths.Length == 2)
			{
				// There is alwasy at least one result with the path of (this) CRequired
				GameObject nestedObject = (rpaths[0] == gameObject ? rpaths[1] : rpaths[0]);
				NestedRequired = nestedObject.GetComponent<CRequired>();
				if(NestedRequired)
				{
					parent = NestedRequired.gameObject;
					RequiredItemsModified = new List<RequiredItem>();
					for(int i = 0; i < NestedRequired.RequiredItems.Length; i++)
					{
						if(NestedRequired.RequiredItems[i].enabled)
							RequiredItemsModified.Add(NestedRequired.RequiredItems[i]);
					}
				}
			}
			
			for(int i = 0, j = RequiredItems.Length; i < j; i++)
			{
				RequiredItem ri = RequiredItems[i];
				if(!ri.enabled)
					continue;
				GameObject item = ri.prefab;
				// The cache is static, so singleton instances carry over from one scene to the
				// next.
				bool passed = cache.ContainsKey(item.name);
				
				// Even if we have a value within the cache, we need to check to make sure it's
				// existing in the scene
				if(passed)
				{
					if(cache[item.name] == null)
					{
						passed = false;
						cache.Remove(item.name);
					}
					else
					{
						FindInitializers(cache[item.name]);
					}
				}
				
				// Singleton items are searched for anywhere by name, and other items only among
				// the parent's direct children.
				if(!passed && ri.Singleton)
				{
					passed |= GameObject.Find(item.name) != null;
				}
				else
				{
					passed |= parent.transform.FindChild(item.name) != null;
				}
				
				if(!passed)
				{
					GameObject inst = Instantiate(item) as GameObject;
					FindInitializers(inst);
					inst.name = item.name;
					// Items that don't persist stay at the root, so the next load destroys them.
					inst.transform.SetParent(ri.DoNotDestroy ? parent.transform : null);
					if(ri.DoNotDestroy)
						DontDestroyOnLoad(inst);
					if(ri.Singleton)
					{
						// Only singleton items are cached, so Lookup never finds a non-singleton.
						cache.Add(item.name, inst);
					}
					
					// If we are modifying parent reference, we need to maintain
					// the same list
					if(RequiredItemsModified != null)
						RequiredItemsModified.Add(ri);
				}
				
			}
			if(RequiredItemsModified != null)
			{
				NestedRequired.RequiredItems = RequiredItemsModified.ToArray();
				// The nested CRequired now owns the merged list, so this duplicate removes itself
				// right away.
				DestroyImmediate(gameObject);
			}
			else
			{
				DontDestroyOnLoad(gameObject);
				_initialized = true;
				if(m_OnComplete != null)
					m_OnComplete();
				_ready = true;
				if(s_OnReady != null)
					s_OnReady();
			}
		}
		
		void OnLevelWasLoaded(int level)
		{
			// Ready and Initialized return to false after every scene load.
			_ready = _initialized = false;
		}
		
		private List<IInit> WaitForInitialization = new List<IInit>();
			
		private void FindInitializers(GameObject inst)
		{
			MonoBehaviour[] mb = inst.GetComponents<MonoBehaviour>();
			for(int i = 0, j = mb.Length; i < j; i++)
			{
				IInit v = mb[i] as IInit;
				if(v != null) WaitForInitialization.Add(v);
			}
		}
		
		private static bool _ready = false;
		private static InitEvent s_OnReady;
		
		public static event InitEvent OnReady
		{
			add { s_OnReady += value; }
			remove { s_OnReady -= value; }
		}
		
			
		private InitEvent m_OnComplete;
		
		public event InitEvent OnComplete
		{
			add { m_OnComplete += value; }
			remove { m_OnComplete -= value; }
		}
		
		private InitEvent m_OnInitialized;
		
		public event InitEvent OnInitialized
		{
			add { m_OnInitialized += value; }
			remove { m_OnInitialized -= value; }
		}
		
		public static bool Ready
		{
			get { return _ready; }
		}		
		
		public bool Complete
		{
			get { return _complete; }
		}
		
		public bool Initialized
		{
			get { return _initialized; }
		}
		
		private static Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();
		public static GameObject Lookup(string name)
		{
			// Throws if the name is not cached.
			return cache[name];
		}
		
		/// <summary>
		/// Gives the first cached object carrying T, in dictionary order, or null.
		/// </summary>
		public static T Lookup<T>() where T : MonoBehaviour
		{
			if(cache != null)
			{
				foreach (var kvp in cache)
				{
				    GameObject o = kvp.Value;
					if(o != null)
					{
						T t = o.GetComponent<T>();
						if(t) return t;
					}
				}
			}
			return null;
		}
	}
}
