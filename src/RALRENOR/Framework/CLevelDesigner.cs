/*
 * Builds a level scene from a level data asset inside five child containers, each found by name or
 * created on first access and cached in a private field. LoadLevel clears the containers and
 * places tile prefabs from the parsed tile layout. It then creates objects from the text lines of
 * the level's object data, applies their component values and pushes the stored high score to the
 * game manager. The static inst, set in Start, feeds OrientXY.
 */
using System;
using System.Globalization;
using AdvancedInspector;
using UnityEngine;
using System.Collections;
using RALRENOR.App;

namespace RALRENOR.Framework
{
	[ExecuteInEditMode]
	[Serializable]
	public class CLevelDesigner : MonoBehaviour
	{
		[HideInInspector]
		public static CLevelDesigner inst;
		[SerializeField]
		public CLevelData m_CurrentLevel;

		private CTileMap _tileMap;
		private GameObject _goTiled;
		private GameObject _goDeco;
		private GameObject _goCharacters;
		private GameObject _goOutposts;
		private GameObject _goLights;
		private COutpostManager _outpostManager;

		[Inspect]
		public bool m_bOptimizeOnLoad;
		[Inspect]
		public BoxCollider[] m_BoundsColliders;

		/// <summary>
		/// False when no designer has started or it has no level; true only for XY-oriented levels.
		/// </summary>
		public static bool OrientXY { get { return inst == null ? false : inst.m_CurrentLevel == null ? false : inst.m_CurrentLevel.m_Orientation == CLevelData.Orientation.XY; } }

		public CTileMap m_TileMap { get { if (_tileMap == null)
				_tileMap = m_GoTiled.GetComponent<CTileMap>();
			return _tileMap; } }

		/// <summary>
		/// Finds the Tiled child or creates it with a CTileMap; the other container accessors
		/// follow this find-or-create pattern, only some adding a manager component.
		/// </summary>
		public GameObject m_GoTiled { get { if (_goTiled == null)
				{
					_goTiled = gameObject.FindChildPath("Tiled");
					if (_goTiled == null)
					{
						_goTiled = new GameObject("Tiled");
						_goTiled.transform.SetParent(transform);
						_goTiled.AddComponent<CTileMap>();
					}
					
				}
				return _goTiled;}}
		public GameObject m_GoDeco { get { if (_goDeco == null)
				{
					_goDeco = gameObject.FindChildPath("Deco");
					if (_goDeco == null)
					{
						_goDeco = new GameObject("Deco");
						_goDeco.transform.SetParent(transform);
					}
				}
			return _goDeco;
		} }
		public GameObject m_GoCharacters { get { if (_goCharacters == null)
				{
					_goCharacters = gameObject.FindChildPath("Characters");
					if (_goCharacters == null)
					{
						_goCharacters = new GameObject("Characters");
						_goCharacters.transform.SetParent(transform);
						_goCharacters.AddComponent<CAvatarManager>();
					}
				}
			return _goCharacters;
		} }
		public GameObject m_GoOutposts { get { if (_goOutposts == null)
				{
					_goOutposts = gameObject.FindChildPath("Outposts");
					if (_goOutposts == null)
					{
						_goOutposts = new GameObject("Outposts");
						_goOutposts.transform.SetParent(transform);
						_goOutposts.AddComponent<COutpostManager>();
					}
				}
			return _goOutposts;
		} }
		public GameObject m_GoLights { get { if (_goLights == null)
				{
					_goLights = gameObject.FindChildPath("Lights");
					if (_goLights == null)
					{
						_goLights = new GameObject("Lights");
						_goLights.transform.SetParent(transform);
						
					}
				}
			return _goLights;
		} }
		public COutpostManager m_OutpostManager { get { if (_outpostManager == null)
				{
					_outpostManager = m_GoOutposts.GetComponent<COutpostManager>();
				}
			return _outpostManager;} }

		void Start()
		{
			// Static handle used by OrientXY; stays null until this component's Start has run.
			inst = this;
		}

		void OnDestroy()
		{
			Clear();
		}

		[Inspect]
		public void Clear()
		{
			m_GoTiled.RemoveChildren();
			m_GoDeco.RemoveChildren();
			m_GoCharacters.RemoveChildren();
			m_GoOutposts.RemoveChildren();
			m_GoLights.RemoveChildren();
			m_TileMap.Clear();
			m_OutpostManager.Clear();
		}

		void TimeStamp(string logText)
		{
			Debug.Log(DateTime.Now + " -> " + logText);
		}

		[Inspect]
		public void LoadLevel()
		{
			try {
				TimeStamp("LevelLoad::Clear()");
				Clear();
				TimeStamp("LevelLoad::ImportTiled()");
				// LoadCurrentTiled has no yield return, so StartCoroutine runs it to completion
				// here before LoadContainers starts.
				ImportTiled();
				TimeStamp("LevelLoad::LoadContainers()");
				LoadContainers();
				TimeStamp("LevelLoad::SetHighScore()");
				SetHighScore();
				TimeStamp("LevelLoad::Completed...");
			} catch (Exception ex) {
				Debug.LogException(ex);
				Debug.LogError("--->> LEVEL LOAD FAILED! <<---");
			}
		}

		/// <summary>
		/// With bake set, a background prerender follows at the end of this frame.
		/// </summary>
		public void LoadLevel(bool bake)
		{
			LoadLevel();
			if (bake) {
				StartCoroutine(PrerenderBackground());
			}
		}

		IEnumerator PrerenderBackground()
		{
			// Waits so the freshly built level has been rendered once before the prerender
			// captures it.
			yield return new WaitForEndOfFrame();
			CScenePrerender prerender = UnityEngine.Object.FindObjectOfType<CScenePrerender>();
			if (prerender != null) {
				prerender.Prerender();
				prerender.HideObjects();
				
			}
		}

		/// <summary>
		/// Reads the object data as blocks: a line like "Deco {" opens the child transform with
		/// that name, "}" closes it, and each line inside creates one item. Lines outside a block
		/// without " {" are ignored.
		/// </summary>
		void LoadContainers()
		{

			string[] data = m_CurrentLevel.m_ObjectData;

			Transform currentContainer = null;
			bool zeroDepth = false;

			for (int d = 0, l = data.Length; d < l; d++) {
				var line = data[d];
				if (currentContainer == null) {

					int qm = line.IndexOf(" {");
					if (qm > 0) {
						currentContainer = transform.FindChild(line.Substring(0, qm));
						// Items in the Characters block get their z position forced to 0.
						zeroDepth = currentContainer.name.Equals("Characters");
					}
				}
				else if (data[d] == "}") {
					currentContainer = null;
				}
				else if (currentContainer != null) {
					// A failing item is logged as a warning and parsing continues with the next
					// line.
					try {
						CreateItem(d, currentContainer, zeroDepth);
					} catch (Exception ex) {
						Debug.LogWarning(ex.Message);
					}
				}
			}

			CLevelLoader loader = GetComponent<CLevelLoader>();
			CChapterData ch = loader.CurrentChapter;
			if (ch.m_BordersPrefab != null) {
				var go = Instantiate(ch.m_BordersPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				// Uses the cached _goDeco field, which Clear already filled through m_GoDeco
				// earlier in LoadLevel.
				go.transform.SetParent(_goDeco.transform);
			}

			Debug.Log("<<< LEVEL LOAD COMPLETED >>>>");
		}

		/// <summary>
		/// Parses one data line of ';'-separated segments. The first is id=N, an index into
		/// m_Prefabs whose name is loaded from Resources. Each further key=values segment sets a
		/// transform part, the name, or the values of one named component. Example:
		/// id=2;pos=1,3,5;name="Gate" instantiates prefab 2 at local position (1,3,5) named Gate.
		/// </summary>
		GameObject CreateItem(int line, Transform container, bool forceZeroDepth)
		{
			string[] segments = m_CurrentLevel.m_ObjectData[line].Split(';');
			string[] bits = segments[0].Split('=');

			if (bits[0] != "id") {
				Debug.LogError("Expected data line to begin \"id\" but got: \"" + segments[0] + "\"");
			}

			int id = int.Parse(bits[1]);

			var source = Resources.Load(m_CurrentLevel.m_Prefabs[id].name) as GameObject;
			GameObject go = null;
			// A missing prefab returns null without instantiating anything; LoadContainers ignores
			// the result.
			if (source == null) {
				Debug.LogError("PREFAB MISSING: \"" + m_CurrentLevel.m_Prefabs[id].name + "\"");

				return null;

			}
			else {
				go = Instantiate(source) as GameObject;
				go.name = source.name;
				for (int i = 1, l = segments.Length; i < l; i++) {
					bits = segments[i].Split('=');
					var values = bits[1].Split(',');

					switch (bits[0]) {
					case "pos":
						var v = Vec3Param(values);
						if (forceZeroDepth) {
							v.z = 0;
						}
						go.transform.localPosition = v;
						break;
					case "rot":
						go.transform.localEulerAngles = Vec3Param(values);
						break;
					case "scale":
						go.transform.localScale = Vec3Param(values);
						break;
					case "name":
						go.name = values[0].Replace("\"", string.Empty);
						break;
					case "CBreakable":
						SetValues<CBreakable>(go, values);
						break;
					
					case "CExplosive":
						SetValues<CExplosive>(go, values);
						break;
					
					case "CMoving":
						SetValues<CMoving>(go, values);
						break;
					
					case "Waypoint":
						SetValues<Waypoint>(go, values);
						break;
					
					case "CWalkingZombie":
						SetValues<CWalkingZombie>(go, values);
						break;
					
					case "CZombieController":
						SetValues<CZombieController>(go, values);
						break;

					case "CAirVent":
						SetValues<CAirVent>(go, values);
						break;

					case "CSwitch":
						SetValues<CSwitch>(go, values);
						break;

					case "CSequencer":
						SetValues<CSequencer>(go, values);
						break;

					case "CFlammable":
						SetValues<CFlammable>(go, values);
						break;

					case "CDoor":
						SetValues<CDoor>(go, values);
						break;

					case "CTurning":
						SetValues<CTurning>(go, values);
						break;

					case "CLootCrate":
						SetValues<CLootCrate>(go, values);
						break;

					case "CCinematic":
						SetValues<CCinematic>(go, values);
						break;

					case "CWeaponControl":
						SetValues<CWeaponControl>(go, values);
						break;

					default:
						Debug.LogError("Strange data \""+ bits[0]+ "\" in:  " + m_CurrentLevel.m_ObjectData[line]);
						break;
					}
				}
			}
			go.transform.SetParent(container, false);
			return go;
		}

		/// <summary>
		/// Needs at least three values; invariant culture makes "1.5" parse the same under any
		/// system locale.
		/// </summary>
		Vector3 Vec3Param(string[] val)
		{
			Vector3 v;
			v.x = float.Parse(val[0], CultureInfo.InvariantCulture);
			v.y = float.Parse(val[1], CultureInfo.InvariantCulture);
			v.z = float.Parse(val[2], CultureInfo.InvariantCulture);
			return v;
		}

		void SetValues<T>(GameObject go, string[] values) where T : CSavedBehaviour
		{
			// Searches the object and its children, so the component may sit on a child of the
			// prefab.
			var impl = go.GetComponentInChildren<T>();
			if (impl == null) {
				Debug.LogError("Missing component <" + typeof(T).ToString()+ "> in " + go.name);
			}
			else {
				impl.SetValues (values);
			}
		}

		[Inspect]
		public void ImportTiled()
		{
			StartCoroutine(LoadCurrentTiled());
		}

		/// <summary>
		/// Places one tile prefab per non-empty cell of the Layout layer, at integer grid
		/// coordinates.
		/// </summary>
		IEnumerator LoadCurrentTiled()
		{
			m_GoTiled.RemoveChildren();
			// This access through m_TileMap also fills _tileMap, which the following lines use
			// directly.
			m_TileMap.Clear();

			if (m_CurrentLevel.m_TilePrefabPack == null) {
				Debug.LogError("Tile Prefab Pack must be set in LevelData!");
				yield break;
			}

			m_CurrentLevel.Load();
			_tileMap.ParseTextFile(m_CurrentLevel.m_Layout);
			bool hiderenderer = m_CurrentLevel.m_bHideCollisionRenderer;
			var collisionIndex = _tileMap.GetLayerIndex("Layout");

			Vector3 pos = Vector3.zero;
			Quaternion rot = Quaternion.identity;

			for (int y = 0; y < _tileMap.m_Header.height; y++) {
				for (int x = 0; x < _tileMap.m_Header.width; x++) {
					// The modulo keeps the cell value below 256, so 0x105 and 0x05 pick the same
					// prefab; cells of 0 or less are skipped.
					var cell = _tileMap.GetCell(collisionIndex, x, y, true) % 0x100;
					if (cell > 0) {
						CTilePrefab prefab = m_CurrentLevel.m_TilePrefabPack.FindPrefab(cell);

						if (prefab != null) {
							// XZ lays the grid on the ground plane and turns prefabs about Y; XY
							// stands it upright and turns them about Z.
							switch (m_CurrentLevel.m_Orientation) {
								case CLevelData.Orientation.XZ:
									pos.x = x;
									pos.y = 0f;
									pos.z = y;
									rot = Quaternion.Euler(0f, prefab.Rotation, 0f);
									break;
								case CLevelData.Orientation.XY:
									pos.x = x;
									pos.y = y;
									pos.z = 0f;
									rot = Quaternion.Euler(0f, 0f, prefab.Rotation);
									break;
							}

							GameObject pgo = Instantiate(prefab.prefab, pos, rot) as GameObject;
							pgo.transform.SetParent(m_GoTiled.transform);
							// Disables the mesh renderers on the objects GetChildren returns for
							// "Invisible", hiding them while they stay in place.
							if (hiderenderer) {
								var ares = pgo.GetChildren("Invisible", true);
								for (int ai = 0; ai < ares.Length; ai++) {
									var mrs = ares[ai].GetComponents<MeshRenderer>();
									for (int mr = 0; mr < mrs.Length; mr++) {
										mrs[mr].enabled = false;
									}
								}
							}
						}
					}
				}
			}

			if (m_bOptimizeOnLoad) {
				_tileMap.Optimize();
			}

			// Bounds colliders are active only when optimizing on load; null entries are skipped.
			for (int bc = 0; bc < m_BoundsColliders.Length; bc++) {
				if (m_BoundsColliders[bc] != null) {
					m_BoundsColliders[bc].gameObject.SetActive(m_bOptimizeOnLoad);
				}

			}
		}

		/// <summary>
		/// Loads the level's stats first so GetHighScore reads current values; with no game manager
		/// found, nothing is written.
		/// </summary>
		void SetHighScore()
		{
			m_CurrentLevel.LoadStats();
			var gm = CRequired.Lookup<CGameManager>();
			if (gm != null) {
				gm.scoring.m_LevelHighScorePropRef.Value = m_CurrentLevel.GetHighScore();
			}
		}
	}
}
