// The start's set-up of the level objects that object data places: breakables, explosives, fire, switches and what
// they drive, pickups, a loot crate and a trap, with placeholder art; and the chapter 2 ammo: fire, ice, rocket, drone
// and weed slasher.
using System;
using System.Collections.Generic;
using RALRENOR.App;
using RALRENOR.Framework;
using UnityEngine;

namespace Play
{
	public static partial class Game
	{
		/// <summary>The chapter 2 levels' ammo, level by level.</summary>
		static CAmmo[][] s_ObjectAmmo;

		/// <summary>Placeholder art and a box collider on the object itself, with a body kept to the play plane; drag stands in for friction.</summary>
		static Rigidbody Solid(GameObject go, Vector3 size, string layer, bool dynamic)
		{
			go.AddComponent<BoxCollider>().size = size;
			go.AddComponent<MeshFilter>().mesh = new Mesh();
			go.AddComponent<MeshRenderer>();
			go.layer = LayerMask.NameToLayer(layer);
			Rigidbody body = go.AddComponent<Rigidbody>();
			body.isKinematic = !dynamic;
			body.drag = 2f;
			body.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
			return body;
		}

		/// <summary>A trigger volume with placeholder art, seen by no ray.</summary>
		static void Volume(GameObject go, Vector3 size)
		{
			BoxCollider c = go.AddComponent<BoxCollider>();
			c.size = size;
			c.isTrigger = true;
			go.AddComponent<MeshFilter>().mesh = new Mesh();
			go.AddComponent<MeshRenderer>();
			go.layer = LayerMask.NameToLayer("Ignore Raycast");
		}

		/// <summary>A pooled shot: kinematic body and trigger on the projectile layer.</summary>
		static CProjectile Shot(GameObject go)
		{
			go.AddComponent<Rigidbody>().isKinematic = true;
			SphereCollider c = go.AddComponent<SphereCollider>();
			c.isTrigger = true;
			c.radius = 0.3f;
			go.layer = LayerMask.NameToLayer("Projectile");
			return go.AddComponent<CProjectile>();
		}

		static CScoreItem Score(string name, int points, int brains = 0)
		{
			return Player.CreateAsset<CScoreItem>(s =>
			{
				s.name = name;
				s.m_Value = points;
				s.m_Currency = Prop<CPropertyInt>("PremiumCurrency");
				s.m_CurrencyAward = brains;
				s.m_CurrencyType = CFloater.eFloaterType.BRAINS;
			});
		}

		static CAmmo Ammo(string name, string prefab, Action<CAmmo> fill)
		{
			return Player.CreateAsset<CAmmo>(a =>
			{
				a.name = a.m_DisplayName = name;
				a.m_PathType = CAmmo.PathType.Straight;
				a.m_MuzzleVelocity = 3f;
				a.m_MaxRichochets = 2;
				a.m_Lifetime = 3f;
				a.m_Projectiles = 1;
				a.m_WeaponName = "Crossbow";
				a.m_ProjectilePrefab = Prefab(prefab);
				a.m_IconPrefab = Prefab("AmmoIcon");
				a.m_BonusPointsIfNotUsed = 50;
				fill(a);
			});
		}

		static partial void MakeObjectAssets()
		{
			CGameEffect burst = Player.CreateAsset<CGameEffect>(e => e.m_VFXPrefab = MakePrefab("Burst", go => go.AddComponent<CAutoDestroyParticles>().m_OnlyDeactivate = true));
			CScoreItem hit = Score("ObjectHit", 10), broken = Score("ObjectBroken", 50);
			// Walkers catch fire, and die once burning.
			foreach (string zombie in new[] { "Zombie", "ArmedZombie" }) Prefab(zombie).AddComponent<CFlammable>();

			Action<CBreakable> scores = b =>
			{
				b.m_HitEffect = b.m_DestroyEffect = burst;
				b.m_ScoreItemOnHit = hit;
				b.m_ScoreItemOnDestroy = broken;
			};
			MakePrefab("Crate", go =>
			{
				Solid(go, Vector3.one, "DynamicGeometry", true);
				scores(go.AddComponent<CBreakable>());
			});
			MakePrefab("LootCrate", go =>
			{
				Solid(go, Vector3.one, "DynamicGeometry", true);
				scores(go.AddComponent<CBreakable>());
				go.AddComponent<CLootCrate>().m_LootOptions = new[] { new CLootCrate.LootItem { CurrentlyOwned = Prop<CPropertyInt>("PremiumCurrency"), FloaterType = CFloater.eFloaterType.BRAINS, Amount = 5 } };
			});
			MakePrefab("Barrel", go =>
			{
				Solid(go, Vector3.one, "DynamicGeometry", true);
				scores(go.AddComponent<CExplosive>());
			});
			MakePrefab("Explosion", go =>
			{
				CExplosion blast = go.AddComponent<CExplosion>();
				blast.m_ExplosionFXPrefab = Prefab("Burst");
				blast.m_KillRadius = 1.5f;
				blast.m_ForceRadius = 3f;
			});
			// Frozen before it is put out, so a freezing shot leaves it able to burn again.
			MakePrefab("Hay", go =>
			{
				go.AddComponent<CFreezable>();
				Solid(go, Vector3.one, "DynamicGeometry", true);
				go.AddComponent<CFlammable>();
				scores(go.AddComponent<CBreakable>());
			});

			// A switch holds still but is a body that a blast finds; a plate is a trigger that bodies and walkers stand in.
			MakePrefab("Switch", go =>
			{
				Rigidbody body = Solid(go, new Vector3(0.6f, 0.6f, 1f), "DynamicSceneColliders", true);
				body.constraints = RigidbodyConstraints.FreezeAll;
				body.useGravity = false;
				go.AddComponent<CFreezable>();
				go.AddComponent<CSwitch>();
			});
			MakePrefab("Plate", go =>
			{
				Volume(go, new Vector3(1.5f, 0.4f, 1f));
				go.AddComponent<CSwitch>();
			});
			MakePrefab("Sequencer", go =>
			{
				Volume(go, new Vector3(0.6f, 0.6f, 1f));
				go.AddComponent<Rigidbody>().isKinematic = true;
				go.AddComponent<CSequencer>();
				go.AddComponent<CFreezable>();
			});
			MakePrefab("Door", go =>
			{
				go.AddComponent<Rigidbody>().isKinematic = true;
				CDoor door = go.AddComponent<CDoor>();
				door.m_Open = new CDoor.DoorSettings();
				door.m_Close = new CDoor.DoorSettings();
				door.m_Subject = Box("Gate", go.transform, new Vector3(0.5f, 2f, 1f), "DynamicSceneColliders").transform;
				go.AddComponent<CFreezable>();
			});
			MakePrefab("Turner", go =>
			{
				go.AddComponent<Rigidbody>().isKinematic = true;
				go.AddComponent<CTurning>().m_Subject = Box("Paddle", go.transform, new Vector3(2f, 0.25f, 1f), "DynamicSceneColliders").transform;
				go.AddComponent<CFreezable>();
			});
			MakePrefab("Platform", go =>
			{
				go.AddComponent<Waypoint>().m_Nodes = new Waypoint.Node[0];
				Solid(go, new Vector3(0.4f, 0.4f, 1f), "DynamicSceneColliders", false);
				GameObject deck = Box("Deck", go.transform, new Vector3(2f, 0.3f, 1f), "DynamicSceneColliders");
				deck.AddComponent<Rigidbody>().isKinematic = true;
				go.AddComponent<CMoving>().m_Subject = deck.transform;
				go.AddComponent<CFreezable>();
			});
			MakePrefab("Vent", go =>
			{
				Solid(go, new Vector3(1f, 0.4f, 1f), "DynamicSceneColliders", false);
				go.AddComponent<CAirVent>();
				go.AddComponent<CFreezable>();
			});

			MakePrefab("Pickup", go =>
			{
				Volume(go, new Vector3(0.8f, 0.8f, 1f));
				CPickup pickup = go.AddComponent<CPickup>();
				pickup.m_Id = "Brain";
				pickup.m_ScoreItem = Score("Pickup", 25, 1);
				pickup.m_SFXItem = burst;
				go.AddComponent<CPickupProjectileCollect>();
			});
			MakePrefab("MagnetPickup", go =>
			{
				go.AddComponent<MeshFilter>().mesh = new Mesh();
				go.AddComponent<MeshRenderer>();
				CPickup pickup = go.AddComponent<CPickup>();
				pickup.m_Id = "Coin";
				pickup.m_ScoreItem = Score("Coin", 25);
				go.AddComponent<CPickupMagnetCollect>();
			});
			MakePrefab("Trap", go =>
			{
				Volume(go, new Vector3(1f, 1f, 1f));
				go.AddComponent<CTrapActivateControl>().m_bActivateWithProjectile = true;
				CTrap trap = go.AddComponent<CTrap>();
				trap.m_Id = "Snare";
				trap.m_ScoreItem = Score("Trap", 100);
				trap.m_SFXItem = burst;
			});

			MakePrefab("Rocket", go => Shot(go).m_ExplosionPrefab = Prefab("Explosion"));
			// The drone rides a shot, sticks where it lands and shows its turret; later shots leave from the turret.
			MakePrefab("DroneShot", go =>
			{
				Shot(go);
				CDrone drone = Obj("Drone", go.transform, typeof(MeshFilter), typeof(MeshRenderer)).AddComponent<CDrone>();
				drone.m_MountedTurret = drone.m_TurretRotator = Obj("Turret", drone.transform, typeof(MeshFilter), typeof(MeshRenderer)).transform;
				drone.m_MountedTurret.localPosition = new Vector3(0.5f, 0f, 0f);
				drone.m_MountedTurret.gameObject.SetActive(false);
				drone.m_TurretRotationAxis = CDrone.Axis.Z;
			});
			// The blade kills the walkers it touches; once it lands it spins about under its own power.
			MakePrefab("SlasherShot", go =>
			{
				go.tag = "ZombieKiller";
				Shot(go);
				// The killing reach goes past the blade, so what the blade runs into is cut down.
				go.GetComponent<SphereCollider>().radius = 0.6f;
				go.GetComponent<Rigidbody>().drag = 10f;
				go.AddComponent<CWeedSlasher>();
				Box("Blade", go.transform, new Vector3(0.8f, 0.8f, 1f), "Projectile");
			});

			CAmmo fire = Ammo("FireArrow", "Arrow", a =>
			{
				a.m_FireStarter = true;
				a.m_MaxRichochets = 0;
			});
			CAmmo ice = Ammo("IceArrow", "Arrow", a =>
			{
				a.m_FreezeTime = 3f;
				a.m_BouncesOffZombies = true;
			});
			CAmmo rocket = Ammo("Rocket", "Rocket", a =>
			{
				a.m_ExplodesOnImpact = true;
				a.m_WeaponName = "Launcher";
			});
			CAmmo drone = Ammo("Drone", "DroneShot", a => a.m_WeaponName = "Launcher");
			CAmmo slasher = Ammo("WeedSlasher", "SlasherShot", a =>
			{
				a.m_MaxRichochets = 10;
				a.m_Lifetime = 6f;
				a.m_WeaponName = "Launcher";
			});
			s_ObjectAmmo = new[]
			{
				new[] { s_Ammo[0], s_Ammo[0], fire, drone, slasher },
				new[] { s_Ammo[0], rocket, ice, ice, s_Ammo[0] },
			};
			s_LevelPrefabs.AddRange(new[] { "Crate", "LootCrate", "Barrel", "Hay", "Switch", "Plate", "Sequencer", "Door", "Turner", "Platform", "Vent", "Pickup", "MagnetPickup", "Trap" });
		}

		/// <summary>The pool's entries for the objects' own shots.</summary>
		static void PoolObjectShots(ObjectPool pool)
		{
			List<ObjectPool.ObjectPoolEntry> entries = new List<ObjectPool.ObjectPoolEntry>(pool.Entries);
			foreach (string shot in new[] { "Rocket", "DroneShot", "SlasherShot" })
				entries.Add(new ObjectPool.ObjectPoolEntry { Prefab = Prefab(shot), Count = 1 });
			pool.Entries = entries.ToArray();
		}
	}
}
