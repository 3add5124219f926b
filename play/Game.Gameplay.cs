// The start's set-up of play: the levels' assets, the prefabs that their object data names, and the Gameplay2D scene.
using System;
using System.IO;
using RALRENOR.App;
using RALRENOR.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
	public static partial class Game
	{
		/// <summary>
		/// The tile pack that MakeLevelAssets fills and every level from MakeLevel shares. It has
		/// one entry, which pairs the WALL00 id with the Wall prefab.
		/// </summary>
		static CTilePrefabPack s_Tiles;
		/// <summary>The prefabs that level object data names by index ("id=N").</summary>
		static readonly System.Collections.Generic.List<string> s_LevelPrefabs = new System.Collections.Generic.List<string>();

		// The level objects (breakables, explosives, switches...) add their prefabs to s_LevelPrefabs in their own file.
		static partial void MakeObjectAssets();
		/// <summary>
		/// Index 0 is the arrow and index 1 the grenade. MakeLevel builds its default lineup from
		/// these positions, and AddOutcomeToGameplay its extra-ammo power-up, so the order must
		/// stay.
		/// </summary>
		static CAmmo[] s_Ammo;

		/// <summary>A plain box: a collider and a placeholder mesh.</summary>
		static GameObject Box(string name, Transform parent, Vector3 size, string layer)
		{
			GameObject go = Obj(name, parent, typeof(BoxCollider), typeof(MeshFilter), typeof(MeshRenderer));
			go.GetComponent<BoxCollider>().size = size;
			// The mesh is empty, so the box's size lives only in its collider.
			go.GetComponent<MeshFilter>().mesh = new Mesh();
			go.layer = LayerMask.NameToLayer(layer);
			return go;
		}

		/// <summary>
		/// A wall of the levels' bounds on the tiles' layer, off until the designer's optimize on load switches it on.
		/// The bounds lie over the 16 x 10 layouts' side and floor tiles, some of whose colliders the optimize drops (those
		/// at x 4 or y 7), and over their open top.
		/// </summary>
		static BoxCollider Bound(string name, Transform level, Vector3 position, Vector3 size)
		{
			GameObject go = Obj(name, level, typeof(BoxCollider));
			go.transform.localPosition = position;
			go.GetComponent<BoxCollider>().size = size;
			go.layer = LayerMask.NameToLayer("StaticGeometry");
			// Made inactive here. BuildGameplay hands it to the designer through
			// m_BoundsColliders.
			go.SetActive(false);
			return go.GetComponent<BoxCollider>();
		}

		static void MakeLevelAssets()
		{
			NewProp<CPropertyBool>("PlayerDead");
			// The new-game value and the live Value are both set to 2, so the count holds in the
			// running session as well as after a new game.
			NewProp<CPropertyInt>("ReticleReflectCount", false, p => p.m_ValueNewGame = 2);
			Prop<CPropertyInt>("ReticleReflectCount").Value = 2;

			// The wall's collider child and its root both sit on the StaticGeometry layer. Only
			// the separate Mesh child renders.
			GameObject wall = MakePrefab("Wall", go =>
			{
				Obj("Block", go.transform, typeof(BoxCollider)).layer = LayerMask.NameToLayer("StaticGeometry");
				Obj("Mesh", go.transform, typeof(MeshFilter), typeof(MeshRenderer)).GetComponent<MeshFilter>().mesh = TileMesh();
				go.layer = LayerMask.NameToLayer("StaticGeometry");
			});
			s_Tiles = Player.CreateAsset<CTilePrefabPack>(p => p.tilePrefabs = new[] { new CTilePrefab { id = (int)CTileMap.ID.WALL00, prefab = wall } });

			// The ammo entries below and the ObjectPool in BuildGameplay find these two shot
			// prefabs by name.
			MakePrefab("Arrow", go => Shot(go));
			MakePrefab("Grenade", go => Shot(go));
			MakePrefab("AmmoIcon", go => go.AddComponent<Image>());
			s_Ammo = new[]
			{
				Ammo("Arrow", "Arrow", a => { }),
				Ammo("Grenade", "Grenade", a =>
				{
					// The arrow keeps the CAmmo defaults. The grenade flies a parabolic path with
					// muzzle velocity 10 and one ricochet. Its weapon name matches the
					// Weapon/Launcher child that the player model gets below.
					a.m_PathType = CAmmo.PathType.Parabolic;
					a.m_MuzzleVelocity = 10f;
					a.m_MaxRichochets = 1;
					a.m_WeaponName = "Launcher";
				}),
			};

			MakePrefab("Player", go =>
			{
				go.AddComponent<BoxCollider>().size = new Vector3(1f, 2f, 1f);
				go.layer = LayerMask.NameToLayer("Player");
				CPlayerAvatar avatar = go.AddComponent<CPlayerAvatar>();
				// The avatar shares the LevelCompleted and LevelFailed property objects with the
				// panel subscribers in AddOutcomeToGameplay, which show the win or lose panel from
				// them.
				avatar.m_IsDead = Prop<CPropertyBool>("PlayerDead");
				avatar.m_LevelComplete = Prop<CPropertyBool>("LevelCompleted");
				avatar.m_LevelFailed = Prop<CPropertyBool>("LevelFailed");
				go.AddComponent<CWeaponControl>();
				GameObject model = Obj("Model", go.transform, typeof(Animator));
				model.AddComponent<CPlayerIK>();
				// Each Path call makes the named bone or weapon under the model, with any
				// intermediate Weapon object made on first use.
				Path(model.transform, "jt_Shoulder_LT");
				Path(model.transform, "Weapon/Crossbow");
				Path(model.transform, "Weapon/Launcher");
				Path(model.transform, "Weapon/Weapon_WalkieTalkie");
			});

			// Every zombie, armed or not, gets the same two score items: 100 for a kill and 10 for
			// a hit.
			CScoreItem kill = Player.CreateAsset<CScoreItem>(s => { s.name = "ZombieKill"; s.m_Value = 100; });
			CScoreItem hit = Player.CreateAsset<CScoreItem>(s => { s.name = "ZombieHit"; s.m_Value = 10; });
			// Each enum member's name goes into the prefab name, so POINTS gives FloaterPOINTS.
			// BuildGameplay looks these up by name in this same order.
			foreach (CFloater.eFloaterType type in new[] { CFloater.eFloaterType.POINTS, CFloater.eFloaterType.BRAINS, CFloater.eFloaterType.HEADSHOT })
				MakePrefab("Floater" + type, go =>
				{
					CFloater floater = go.AddComponent<CFloater>();
					floater.m_Type = type;
					floater.m_FloatMotion = CFloater.Motion.RISE_UP;
					Obj("Text", go.transform, typeof(Text));
				});
			// A walker on its waypoints; the armed kind takes two hits and loses its arm to the first.
			foreach (bool armed in new[] { false, true })
				MakePrefab(armed ? "ArmedZombie" : "Zombie", go =>
				{
					go.AddComponent<Waypoint>().m_Nodes = new Waypoint.Node[0];
					CWalkingZombie zombie = go.AddComponent<CWalkingZombie>();
					// The armed kind has 2 health against 1. The ragdoll is delayed by 0.5 for
					// both kinds.
					zombie.m_Health = armed ? 2f : 1f;
					zombie.m_DelayRagdoll = 0.5f;
					zombie.m_ScoreItemOnKill = kill;
					zombie.m_ScoreItemOnHit = hit;
					GameObject body = Box("Body", go.transform, new Vector3(1f, 2f, 1f), "Zombie");
					body.AddComponent<Rigidbody>().isKinematic = true;
					body.AddComponent<Animator>();
					Path(body.transform, "jt_Head");
					// The plain zombie ends here. Only the armed kind goes on to get detachable
					// limbs.
					if (!armed) return;
					CDetachable detachable = go.AddComponent<CDetachable>();
					detachable.m_NonVitalLimbsFirst = true;
					GameObject severed = Obj("ArmSevered", go.transform, typeof(Rigidbody));
					severed.SetActive(false);
					// The arm is tied to its ArmJoint and to the inactive ArmSevered object, and
					// it carries the hit score item as its bonus. The hat is marked invulnerable
					// and is detached when the zombie dies.
					detachable.m_Limbs = new[]
					{
						new CDetachable.Limb { Mesh = Path<MeshRenderer>(body.transform, "Z_left_arm"), Joint = Path<CharacterJoint>(body.transform, "ArmJoint"), Severed = severed.transform, Bonus = hit },
						new CDetachable.Limb { Mesh = Path<MeshRenderer>(body.transform, "Z_hat"), Invulnerable = true, DetachWhenDead = true },
					};
				});
			MakePrefab("StartCinematic", go =>
			{
				CCinematic cine = go.AddComponent<CCinematic>();
				go.AddComponent<StartCine>();
				Animator clips = go.AddComponent<Animator>();
				// Both events go on the Play clip, at 0.5 and at 3.
				clips.AddClip("Play", 0.5f, "TriggerAnimation", "Scout_V2:wave");
				clips.AddClip("Play", 3f, "EndCinematic");
				Transform scout = Obj("Scout_V2", go.transform, typeof(Animator)).transform;
				scout.localPosition = new Vector3(6f, 1f, 0f);
				cine.m_CinematicCamera = Obj("CineCamera", go.transform, typeof(Camera)).GetComponent<Camera>();
				cine.m_CinematicCamera.enabled = false;
				CTargetPlayerCamera target = cine.m_CinematicCamera.gameObject.AddComponent<CTargetPlayerCamera>();
				// The camera targets the scout at (6, 1, 0), aiming one unit up from its origin,
				// from distance 6, elevation 1 and angle -90.
				target.m_Target = scout;
				target.m_TargetDelta = Vector3.up;
				target.m_Distance = 6f;
				target.m_Elevation = 1f;
				target.m_AngleAround = -90f;
			});
			// The list is static and the set-up can run many times in one process. Clearing it
			// stops the names from piling up. A name's position is the id that object data uses:
			// Player 0, Zombie 1, StartCinematic 2, ArmedZombie 3, then the object prefabs. New
			// names must therefore go at the end.
			s_LevelPrefabs.Clear();
			s_LevelPrefabs.AddRange(new[] { "Player", "Zombie", "StartCinematic", "ArmedZombie" });
			// These two run before registration, so the prefabs they add are registered along with
			// the four above.
			MakeObjectAssets();
			MakeOutcomeAssets();
			foreach (string name in s_LevelPrefabs) Player.RegisterResource(name, Prefab(name));
		}

		static CLevelData MakeLevel(int chapter, int level)
		{
			// For chapter 1, level 2, file is "Levels/level1_2". The tile layout is then
			// "Levels/level1_2.txt", and the objects come from "Levels/level1_2.objects.txt" under
			// Application.dataPath.
			string file = "Levels/level" + chapter + "_" + level;
			return Player.CreateAsset<CLevelData>(d =>
			{
				d.name = "Level" + chapter + "_" + level;
				d.m_DisplayName = "Level " + chapter + "-" + level;
				d.m_Filename = file + ".txt";
				d.m_Orientation = CLevelData.Orientation.XY;
				d.m_TilePrefabPack = s_Tiles;
				// Built from s_LevelPrefabs when the level is made, so MakeLevelAssets must
				// already have filled the list. Each array position is the id the object data
				// names.
				d.m_Prefabs = s_LevelPrefabs.ConvertAll(name => new CLevelData.Prefab(Prefab(name))).ToArray();
				// File.ReadAllLines throws when the file is absent, so every level needs its
				// objects file.
				d.m_ObjectData = File.ReadAllLines(System.IO.Path.Combine(Application.dataPath, file + ".objects.txt"));
				// The default lineup is two arrows then a grenade. Chapter 2 levels take theirs
				// from s_ObjectAmmo instead, with level 1 reading index 0.
				d.m_Ammo = new[] { s_Ammo[0], s_Ammo[0], s_Ammo[1] };
				if (chapter == 2) d.m_Ammo = s_ObjectAmmo[level - 1];
				d._ScoreForOneStar = 100;
				d.ScoreForTwoStars = 200;
				d.ScoreForThreeStars = 300;
				d.m_ZoomedPosition = new Vector3(2f, 2f, -8f);
				d.m_ZoomedFOV = 30f;
				// Only level 1-1 gets tutorial pages. Every other level gets an empty array rather
				// than null.
				d.m_Tutorial = chapter == 1 && level == 1 ? new[] { MakePrefab("TutorialPage1", go => { }), MakePrefab("TutorialPage2", go => { }) } : new GameObject[0];
			});
		}

		static void BuildGameplay()
		{
			Required();
			GameObject cam = Obj("Main Camera", null, typeof(Camera));
			cam.tag = "MainCamera";
			COrthoCameraSize zoom = cam.AddComponent<COrthoCameraSize>();
			// The same ortho size of 5.5 is used for both 4:3 and 16:9 screens.
			zoom.m_Size_4x3 = zoom.m_Size_16x9 = 5.5f;
			zoom.m_NearClip = 0.3f;
			zoom.m_FarClip = 100f;
			zoom.m_FieldOfView = 60f;
			// x 7.5 is the middle of columns 0 to 15, the same centre the top and bottom bounds
			// use.
			zoom.m_OrthoPosition = new Vector3(7.5f, 4f, -20f);
			zoom.m_LockBlends = true;
			CReticleRenderer reticle = cam.AddComponent<CReticleRenderer>();
			reticle.m_ReticleReflectCount = Prop<CPropertyInt>("ReticleReflectCount");
			reticle.m_ReticleReflectExtension = Prop<CPropertyInt>("LaserSightExtension");
			cam.AddComponent<CC_Grayscale>();
			Obj("SniperReticle");

			GameObject canvas = Obj("Canvas_InGame", null, typeof(Canvas));
			Path(canvas.transform, "LastAimPosition");
			GameObject hud = Path(canvas.transform, "Panel_HUD", typeof(Animator));
			Path(hud.transform, "ReadyGo/ReadyGo", typeof(Animator));
			CAmmoLineup lineup = Path(hud.transform, "AmmoLineup", typeof(CAmmoLineup)).GetComponent<CAmmoLineup>();
			Path(lineup.transform, "Hilight Box", typeof(Image));
			Path(lineup.transform, "Ammo");
			lineup.m_ScorePosition = Path(hud.transform, "Score").transform;
			lineup.m_Spacing = 50f;
			// The order matches the floater prefabs made in MakeLevelAssets: points, brains,
			// headshot.
			Obj("FloaterManager", canvas.transform).AddComponent<CFloaterManager>().m_FloaterPrefabs = new[] { Prefab("FloaterPOINTS"), Prefab("FloaterBRAINS"), Prefab("FloaterHEADSHOT") };

			GameObject tutorial = Path(canvas.transform, "TutorialPopup");
			Path(tutorial.transform, "Background/Container");
			Path(tutorial.transform, "Background/PrevButton", typeof(Button));
			Path(tutorial.transform, "Background/NextButton", typeof(Button));
			// The close button hides the popup, which also starts hidden.
			Path<Button>(tutorial.transform, "Background/CloseButton").onClick.AddPersistentListener(() => tutorial.SetActive(false));
			tutorial.SetActive(false);

			ObjectPool pool = Obj("ObjectPool").AddComponent<ObjectPool>();
			// Three arrows and three grenades are pooled, found by the prefab names made in
			// MakeLevelAssets.
			pool.Entries = new[] { new ObjectPool.ObjectPoolEntry { Prefab = Prefab("Arrow"), Count = 3 }, new ObjectPool.ObjectPoolEntry { Prefab = Prefab("Grenade"), Count = 3 } };
			PoolObjectShots(pool);
			Obj("GameOverCheck").AddComponent<CGameOverCheck>().m_MaxWaitForPhysics = 1;

			GameObject level = Obj("Level");
			Obj("Tiled", level.transform).AddComponent<CTileMap>();
			Obj("Deco", level.transform);
			Obj("Characters", level.transform);
			Obj("Outposts", level.transform).AddComponent<COutpostManager>();
			Obj("Lights", level.transform);
			CLevelDesigner designer = level.AddComponent<CLevelDesigner>();
			// A level loaded in play has its tiles merged; in the editor the tile map's Optimize button does that.
			designer.m_bOptimizeOnLoad = Application.isPlaying;
			// Bounds in numbers: the bottom one at (7.5, 0) with size 18 x 1 spans x from -1.5 to
			// 16.5 and y from -0.5 to 0.5. The left one at (0, 5) with size 1 x 12 spans y from -1
			// to 11.
			designer.m_BoundsColliders = new[]
			{
				Bound("BoundsBottom", level.transform, new Vector3(7.5f, 0f, 0f), new Vector3(18f, 1f, 1f)),
				Bound("BoundsTop", level.transform, new Vector3(7.5f, 10f, 0f), new Vector3(18f, 1f, 1f)),
				Bound("BoundsLeft", level.transform, new Vector3(0f, 5f, 0f), new Vector3(1f, 12f, 1f)),
				Bound("BoundsRight", level.transform, new Vector3(15f, 5f, 0f), new Vector3(1f, 12f, 1f)),
			};
			CLevelLoader loader = level.AddComponent<CLevelLoader>();
			loader.m_Directory = Directory;
			loader.m_TransitionTime = 1f;
			// The loader drives the HUD's Animator for its 1-second transition.
			loader.m_HUD_Transition = hud.GetComponent<Animator>();
			loader.m_CurrentChapterIndex = Prop<CPropertyInt>("ChapterIndex");
			loader.m_CurrentLevelIndex = Prop<CPropertyInt>("LevelIndex");
			loader.m_TutorialPopup = tutorial.transform;
			loader.m_MusicEnabled = Prop<CPropertyBool>("MusicEnabled");
			// These calls come last because they look up canvas children made above, such as
			// Panel_HUD/AmmoLineup.
			AddUIToGameplay(canvas.transform);
			AddOutcomeToGameplay(canvas.transform);
			AddLevelToolsToGameplay(level);
		}
	}
}
