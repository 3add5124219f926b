// The start's set-up: Unity's part. It registers the scenes that the game's code loads and builds in each
// only the objects, components, inspector values and assets that the code looks up.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using RALRENOR.App;
using RALRENOR.Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Play
{
	public static partial class Game
	{
		/// <summary>
		/// Properties by id. NewProp writes with the indexer, so creating an id a second time
		/// replaces the earlier entry rather than throwing.
		/// </summary>
		static readonly Dictionary<string, CBaseProperty> s_Props = new Dictionary<string, CBaseProperty>();
		/// <summary>
		/// Prefabs by name. The stored value is what Player.Asset returned, not the object that was
		/// built.
		/// </summary>
		static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

		/// <summary>Registers the assets and scenes; the caller then calls Player.Launch().</summary>
		public static void Setup()
		{
			// Every registry is emptied first, so running Setup again starts from a clean state
			// instead of colliding with old entries.
			Player.Reset();
			s_Props.Clear();
			s_Prefabs.Clear();
			s_Items.Clear();
			// The data folder is set to the Data folder under the program's base directory.
			Application.dataPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Data");
			// Project layer names fill slots from 8 upward: SceneColliders goes to slot 8, Zombie
			// to 13, and Pickup to 15.
			for (int i = 0; i < Layers.Length; i++) LayerMask.Names[8 + i] = Layers[i];

			using (Player.Suspend())
			{
				MakeAssets();
			}
			Player.RegisterScene("LevelSelectSvZ", BuildLevelSelect);
			Player.RegisterScene("Bumper", () => { Required(); });
			Player.RegisterScene("Gameplay2D", BuildGameplay);
			Player.RegisterScene("AudioSetup", () => { Obj("MasterAudio").AddComponent<MasterAudio>(); });
			SetupSpin();
			SetupServices();
			SetupStore();
			// SetupUI runs last because it reads properties and prefabs that were created above.
			SetupUI();
		}

		// Each area of the game adds its own assets, scenes and menu entries in its own file.
		static partial void SetupSpin();
		static partial void SetupServices();
		static partial void SetupStore();
		static partial void SetupUI();
		static partial void AddSpinToMenu(GameObject menu);
		static partial void AddServicesToMenu(GameObject menu);
		static partial void AddServicesToGameManager(GameObject gameManager);

		/// <summary>The project's own layers, from 8 on.</summary>
		static readonly string[] Layers = { "SceneColliders", "DynamicSceneColliders", "StaticGeometry", "DynamicGeometry", "Projectile", "Zombie", "Player", "Pickup" };

		/// <summary>
		/// Throws KeyNotFoundException for an id that was never registered, and
		/// InvalidCastException if T does not match the type the property was created with.
		/// </summary>
		public static T Prop<T>(string id) where T : CBaseProperty { return (T)s_Props[id]; }
		public static GameObject Prefab(string name) { return s_Prefabs[name]; }

		static T NewProp<T>(string id, bool persist = false, Action<T> fill = null) where T : CBaseProperty
		{
			// The initializer fills the new asset's name and id, optionally its persistence flag
			// and string values, and finally runs the caller's fill, so fill can override anything
			// set before it.
			T prop = Player.CreateAsset<T>(p =>
			{
				p.name = id;
				p.m_Id = id;
				// Persistence is set only if the property type has a public m_bPersistAcrossGames
				// field.
				FieldInfo persistField = typeof(T).GetField("m_bPersistAcrossGames");
				if (persistField != null) persistField.SetValue(p, persist);
				// m_Value is looked up as a non-public field on the base type. Only string-typed
				// values have m_Value and m_ValueNewGame set here.
				FieldInfo value = typeof(T).BaseType.GetField("m_Value", BindingFlags.Instance | BindingFlags.NonPublic);
				if (value != null && value.FieldType == typeof(string)) { value.SetValue(p, ""); typeof(T).GetField("m_ValueNewGame").SetValue(p, ""); }
				if (fill != null) fill(p);
			});
			s_Props[id] = prop;
			return prop;
		}

		static GameObject Obj(string name, Transform parent = null, params Type[] components)
		{
			GameObject go = new GameObject(name, components);
			// Passing false keeps the object's local position, rotation and scale, instead of
			// keeping its world placement under the new parent.
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		static GameObject MakePrefab(string name, Action<GameObject> build)
		{
			GameObject go = Obj(name);
			// The build step finishes before registration, so the registered asset already holds
			// every component the build step added.
			build(go);
			s_Prefabs[name] = Player.Asset(go);
			// Returns the built object itself, not the registered asset; the loading overlay
			// passes this returned object to RegisterResource.
			return go;
		}

		static void MakeAssets()
		{
			NewProp<CPropertyBool>("PauseProperty");
			NewProp<CPropertyBool>("LevelFailed");
			NewProp<CPropertyBool>("LevelCompleted");
			NewProp<CPropertyBool>("PowerupsInUse");
			NewProp<CPropertyInt>("LaserSightExtension");
			NewProp<CPropertyInt>("TotalKills");
			NewProp<CPropertyInt>("Lives");
			NewProp<CPropertyInt>("LevelScore");
			NewProp<CPropertyInt>("LevelHighScore");
			NewProp<CPropertyFloat>("GameTime");
			NewProp<CPropertyInt>("LevelTime");
			NewProp<CPropertyString>("CurrentLevelName");
			// Only PremiumCurrency and PlayerXP persist across games, and a new game starts with
			// 100 premium currency.
			NewProp<CPropertyInt>("PremiumCurrency", true, p => p.m_ValueNewGame = 100);
			NewProp<CPropertyInt>("PlayerXP", true);

			MakePrefab("GameManager", go =>
			{
				CGameManager gm = go.AddComponent<CGameManager>();
				gm.Gravity = new Vector3(0f, -9.81f, 0f);
				gm.CurrentLevelName = Prop<CPropertyString>("CurrentLevelName");
				gm.m_LaserSightExtension = Prop<CPropertyInt>("LaserSightExtension");
				gm.m_PowerupsInUse = Prop<CPropertyBool>("PowerupsInUse");
				gm.m_RefTotalKillsProperty = Prop<CPropertyInt>("TotalKills");
				gm.m_RefPauseProperty = Prop<CPropertyBool>("PauseProperty");
				gm.m_FailedLevelProperty = Prop<CPropertyBool>("LevelFailed");
				gm.m_CompletedLevelProperty = Prop<CPropertyBool>("LevelCompleted");
				gm.m_LivesProp = Prop<CPropertyInt>("Lives");
				CScoring scoring = go.AddComponent<CScoring>();
				scoring.m_LevelScorePropRef = Prop<CPropertyInt>("LevelScore");
				scoring.m_LevelHighScorePropRef = Prop<CPropertyInt>("LevelHighScore");
				go.AddComponent<CMetrics>();
				CTimer timer = go.AddComponent<CTimer>();
				timer.m_GameTimeProp = Prop<CPropertyFloat>("GameTime");
				timer.m_LevelTimeProp = Prop<CPropertyInt>("LevelTime");
				go.AddComponent<CAnalytics>();
				AddServicesToGameManager(go);
			});
			MakePrefab("AvatarManager", go => go.AddComponent<CAvatarManager>());
			MakePrefab("SceneManager", go => go.AddComponent<CSceneManager>());
			MakePrefab("_ResourceLoader", go => go.AddComponent<CResourceLoader>());
			MakePrefab("_SceneSwitcher", go => go.AddComponent<CSceneSwitcher>().m_RemappedScenes = new CSceneSwitcher.CRemappedScene[0]);
			MakePrefab("Inventory", go =>
			{
				CInventory inv = go.AddComponent<CInventory>();
				inv.m_PremiumCurrencyProp = Prop<CPropertyInt>("PremiumCurrency");
				inv.m_PlayerXPProp = Prop<CPropertyInt>("PlayerXP");
				inv.m_NewGameItems = new CInventory.CPlayerItem[0];
				// The chained assignment gives all six inventory lists one shared empty array.
				inv.m_PremiumCurrency = inv.m_CraftingCurrency = inv.m_WearablesInventory = inv.m_AmmoInventory = inv.m_UpgradesInventory = inv.m_BoostersInventory = new CGameItem[0];
				inv.m_PlayerItems = new List<CInventory.CPlayerItem>();
			});

			GameObject overlay = MakePrefab("Canvas_LoadingOverlay", go =>
			{
				go.AddComponent<Canvas>();
				CLoadingScreen screen = go.AddComponent<CLoadingScreen>();
				screen.m_FadePanels = new[] { Obj("Fade", go.transform).AddComponent<Image>() };
				screen.m_FadeTime = 0.5f;
			});
			Player.RegisterResource("SvZ/Canvas_LoadingOverlay", overlay);
			MakeDirectory();
		}

		/// <summary>The CRequired that every scene holds: it instantiates the persistent managers once, in this order.</summary>
		static void Required()
		{
			CRequired required = Obj("_Required").AddComponent<CRequired>();
			List<CRequired.RequiredItem> items = new List<CRequired.RequiredItem>();
			// Items are added in this order, and GameManager comes first.
			foreach (string name in new[] { "GameManager", "SceneManager", "AvatarManager", "_ResourceLoader", "_SceneSwitcher" })
				items.Add(new CRequired.RequiredItem { prefab = s_Prefabs[name] });
			required.RequiredItems = items.ToArray();
		}

		/// <summary>Build index 0: the bootstrap starts here, in the level-select scene.</summary>
		static void BuildLevelSelect()
		{
			// The level-select scene gets the same CRequired as every other scene, and its
			// bootstrap references the same registered prefabs.
			Required();
			CBootstrap boot = Obj("_Bootstrap").AddComponent<CBootstrap>();
			boot.m_bStartHereOnPlay = true;
			boot.m_GameManagerPrefab = s_Prefabs["GameManager"];
			boot.m_SceneManagerPrefab = s_Prefabs["SceneManager"];
			boot.m_InventoryPrefab = s_Prefabs["Inventory"];
			GameObject startUp = Obj("StartUp");
			startUp.AddComponent<StartUp>();
			startUp.AddComponent<CAppConfig>();
			Obj("EventSystem").AddComponent<EventSystem>();
			GameObject menu = Obj("LevelSelectMenu", null, typeof(Canvas));
			BuildMenu(menu);
			AddSpinToMenu(menu);
			AddServicesToMenu(menu);
		}
	}
}
