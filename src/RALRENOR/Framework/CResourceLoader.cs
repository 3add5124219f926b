/*
 * Loads assets from Resources under a context folder and is reached as a scene singleton found by
 * object name. Load puts the context and a slash in front of the path when the context is not
 * empty, so with context "A", "Hero" loads "A/Hero". A missing asset is logged and returns null.
 */
using UnityEngine;
using AdvancedInspector;

namespace RALRENOR.Framework
{
	[AdvancedInspector]
	public class CResourceLoader : MonoBehaviour 
	{
		static CResourceLoader m_Inst;
		
		string m_Context = "SvZ";



		public string context
		{
			get { return this.m_Context; }
			set { this.m_Context = value; }
		}
		
		void Awake()
		{
		}

		void Start()
		{
		}

		void Update()
		{			
		}
		
		public Object Load <T>(string file) where T : UnityEngine.Object
		{
			if (!string.IsNullOrEmpty(m_Context))
			{
				file = m_Context + "/" + file;
			}

			Debug.Log ("Loading Resource:" + file + " :: (" + typeof(T) + ")");
			T obj = Resources.Load<T>(file);


			if (obj == null)
			{
				Debug.Log ("Failed to locate Resource: " + file);
			}
			return obj;
		}

		public static CResourceLoader instance
		{
			get
			{
				// The search by name runs again on every access until an object named
				// _ResourceLoader with this component exists, and the found component is cached
				// after that.
				if (m_Inst == null)
				{
					GameObject obj = GameObject.Find ("_ResourceLoader");
					if (obj != null)
					{
						m_Inst = obj.GetComponent<CResourceLoader>();
					}
				}
				return m_Inst;
			}
		}



		[System.Serializable]
		public class CRemappedScene
		{
			public string key;
			public string value;
		}
	}
}
