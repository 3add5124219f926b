/*
 * Decides when a level is won or lost by inspecting the scene on every RUNNING tick of the
 * CGameManager. Start subscribes OnGameStart to INITIALIZING; that handler resets per-round state
 * and subscribes OnGameTick, and GameOver unsubscribes it again. After a pre-game wait, each tick
 * counts the live zombies. With none left, WinGame runs, possibly through an end cinematic. With
 * zombies left, the level is lost only once the ammo lineup is empty and no projectile, fire,
 * moving body or explosion remains for a short grace period. With one zombie left and a straight
 * projectile heading into it, time slows and the camera blends into a close-up.
 */
namespace RALRENOR.App
{
    using UnityEngine;
    using RALRENOR.Framework;
    using System.Collections.Generic;

//============================================================================
//      CGameOverCheck
//============================================================================
public class CGameOverCheck : RALRENORMonoBehaviour
{
	/// <summary>
	/// Status and BulletCount are written for display; no decision in this class reads them.
	/// </summary>
	public string Status;
	public int BulletCount;
	/// <summary>
	/// Seconds of slow physics after which AllBodiesSleeping stops waiting, even if bodies are
	/// still awake. It is compared with a running total that is reset only at game start.
	/// </summary>
	public int m_MaxWaitForPhysics;

	private CGameManager _gm;
	private CAmmoLineup _ammoLineup;
	private COrthoCameraSize _zoom;
	private Rigidbody[] _bodies;
	private CFlammable[] _flames;
	private CZombieController[] _zombies;
	private List<CProjectile> _bullets;
	/// <summary>
	/// The number of ticks still to skip after a start; see OnGameTick.
	/// </summary>
	private int _preGameWait;
	private float _elapsedWaitForPhysics;
	private bool _gameOver;
	/// <summary>
	/// The grace countdown for a loss. It is reset to 1 whenever a bullet is live or an explosion
	/// runs, and reduced by scaled frame time while physics settles or everything is quiet.
	/// </summary>
	private float _loseGameWait;
    /// <summary>
    /// Set once a win is under way, so later ticks with no zombies don't call WinGame again while
    /// an end cinematic plays. It is cleared whenever zombies are seen alive.
    /// </summary>
    private bool bWinGameSequenceStarted = false;
	
	private Transform _killerBullet;
	private Transform _lastZombie;
	/// <summary>
	/// The blend of the last-zombie close-up, from 0 to 1. It rises over 2 unscaled seconds and
	/// falls over 4.
	/// </summary>
	private float _zoomTransition;
	private Vector3 _zoomFocus;
	private Vector3 _zoomVelocity;
	
	
//============================================================================
//		Start ()                                        
//============================================================================
private void Start()
{
	// A CGameManager must be in the scene when Start runs. OnDestroy checks _gm to tell whether
	// anything was subscribed.
	_gm = FindObjectOfType<CGameManager>();
	_gm.Subscribe(GameEvent.INITIALIZING, OnGameStart);
}

private void OnDestroy()
{
	if (_gm == null) return;
	_gm.Unsubscribe(GameEvent.INITIALIZING, OnGameStart);
	_gm.Unsubscribe(GameEvent.RUNNING, OnGameTick);
}


//============================================================================
//		OnGameStart ()                                        
//============================================================================
public void OnGameStart(GameEventData gameEvent)
{
	Debug.Log("<<< GAME START! >>>");
	
	Status = "Game Starting...";
	
	// With 100 here, OnGameTick returns on its first 99 ticks and does its checks from the 100th
	// tick on.
	_preGameWait = 100;
	_elapsedWaitForPhysics = 0f;
	_gameOver = false;
	
	_zoom = FindObjectOfType<COrthoCameraSize>();
	// Clears any slow motion left over from a previous round.
	Time.timeScale = 1f;
	
	_gm.Subscribe(GameEvent.RUNNING, OnGameTick);
	
	// The loading screen is faded in here only when no CLevelLoader is present.
	if (FindObjectOfType<CLevelLoader>() == null) {
		CLoadingScreen loadingScreen = FindObjectOfType<CLoadingScreen>();
		if (loadingScreen != null) {
			loadingScreen.FadeIn();
		} else {
			Debug.Log("Attempting to use CLoadingScreen but it doesn't exist!");
		}
	}
	
	if (_ammoLineup == null) {
		_ammoLineup = FindObjectOfType<CAmmoLineup>();
	}

	// The cached lists are dropped so the next ticks search the scene again for this round;
	// _ammoLineup is kept across rounds.
	_zombies = null;
	_lastZombie = null;
	_bodies = null;
	_bullets = new List<CProjectile>();
	_killerBullet = null;
	_zoomTransition = 0f;
}


//============================================================================
//		OnGameTick ()                                        
//============================================================================
private void OnGameTick(GameEventData gameEvent)
{
	if (--_preGameWait > 0) {
		return;
	}
	if (_gameOver) {
		return;
	}
	
	//Find zombies
	if (_zombies == null) {
		// Zombies are found once per round, so ones spawned later are not counted. Destroyed ones
		// read as null and are ignored.
		_zombies = FindObjectsOfType<CZombieController>();
	}
	int zombiesRemaining = 0;
	CZombieController remaining = null;
	bool anyDead = false;
	for (int i = 0; i < _zombies.Length; i++) {
		CZombieController zombie = _zombies[i];
		if (zombie != null) {
			if (zombie.m_IsDead) {
				anyDead = true;
			} else {
				zombiesRemaining++;
				remaining = zombie;
			}
		}
	}
	
	
	// Dead zombies that still exist keep anyDead true, so a win comes only after every dead zombie
	// object has been destroyed.
	if (zombiesRemaining == 0) {
		// A started win waits for its end cinematic; the lose checks below must not run meanwhile.
		if (bWinGameSequenceStarted) return;
		// A high-priority CFloater in the scene holds off the win.
		CFloater floater = FindObjectOfType<CFloater>();
		if (floater != null && floater.m_bHighPriority)
		{
			return;
		}

		//Wait for final zombie death animation
		if (anyDead) {
			Status = "Wait for Zombie Death";
			Time.timeScale = 1f;
			return;
		}
        else
        {
            // The win also waits while an active GameObject named Panel_ItemCollected exists,
            // since GameObject.Find returns only active objects.
            GameObject itemCollectedPanel = GameObject.Find("Panel_ItemCollected");
            if (itemCollectedPanel == null)
            {
                bWinGameSequenceStarted = true;
                WinGame();
                Status = "Game Won!";
                return;
            }
            else
            {
                Debug.Log("Waiting for Panel_ItemCollected to be canceled");
            }
        }
	} else {
        bWinGameSequenceStarted = false;
    }
        

	//Get a list of all active projectiles in the scene
	CProjectile.GetLiveInstances(ref _bullets);
	BulletCount = _bullets.Count;
	
	//Check for "last zombie"
	if (zombiesRemaining == 1) {
		// Both branches below set the time scale again in this same tick, so this value is
		// replaced straight away.
		Time.timeScale = 0.5f;
		if (LastZombieDoomed(remaining)) {
			LastZombieEffect(remaining);
			Status = "LAST ZOMBIE!";
			return;
		} else {
			NotLastZombie();
		}
	}
	
	// While ammo is left in the lineup, the level can't be lost.
	if (_ammoLineup.Count > 0) {
		Status = "Zombies Remaining: " + zombiesRemaining;
		return;
	}

	if (_bullets.Count > 0) {
		_loseGameWait = 1f;
		Status = "Last Bullet!";
		return;
	}
	
	if (FiresBurning()) {
		Status = "Waiting for fire... " + Mathf.CeilToInt(_elapsedWaitForPhysics);
		return;
	}
	
	// Each check returns before the ones after it. A loss therefore needs no live bullet, no
	// burning fire, settled physics and no explosion, and then the grace countdown reaching zero.
	if (!AllBodiesSleeping()) {
		_loseGameWait -= Time.deltaTime;
		Status = "Waiting for Physics... " + Mathf.CeilToInt(_elapsedWaitForPhysics);
		return;
	}
	
	if (ExplosionInProgress()) {
		_loseGameWait = 1f;
		Status = "Explosion in Progress...";
		return;
	}

	// Example: after the last bullet resets the countdown to 1, about one second of scaled time
	// with everything quiet or settling brings it to zero, and the level is lost.
	_loseGameWait -= Time.deltaTime;
	if (_loseGameWait <= 0f) {
		Status = "Game Lost!";
		LoseGame();
	}
}
	
	
//============================================================================
//        ExplosionInProgress ()
//============================================================================
private bool ExplosionInProgress()
{
	// Searches all CExplosive objects on each call; any whose blast coroutine is still running
	// counts.
	CExplosive[] explosives = FindObjectsOfType<CExplosive>();
	for (int i = 0; i < explosives.Length; i++) {
		if (explosives[i].IsExploding) {
			return true;
		}
	}
	return false;
}


//============================================================================
//        FiresBurning ()
//============================================================================
private bool FiresBurning()
{
	// The cached list is searched again from the scene once every one of its entries has been
	// cleared.
	if (_flames != null) {
		bool anyLeft = false;
		for (int i = 0, imax = _flames.Length;  i < imax;  i++) {
			if (_flames[i] != null) {
				anyLeft = true;
				break;
			}
		}
		if (!anyLeft) {
			_flames = null;
		}
	}
	
	if (_flames == null) {
		_flames = FindObjectsOfType<CFlammable>();
	}
	for (int i = 0, imax = _flames.Length;  i < imax;  i++) {
		CFlammable flammable = _flames[i];
		// Flammables with no burn time left are cleared from the cache. One that still has burn
		// time counts only in the BURNING, IGNITED or IGNITING states.
		if (flammable != null && flammable.m_TimeToBurn > 0f) {
			switch (flammable.m_State) {
				case CFlammable.State.BURNING:
				case CFlammable.State.IGNITED:
				case CFlammable.State.IGNITING:
					return true;
			}
		} else {
			_flames[i] = null;
		}
	}
	
	return false;
}
	
	
//============================================================================
//        AllBodiesSleeping ()
//============================================================================
private bool AllBodiesSleeping()
{
	// All rigidbodies are found once per round and cached.
	if (_bodies == null) {
		_bodies = FindObjectsOfType<Rigidbody>();
	}
	
	int awake = 0;
	float fastestVelocity = 0f;
	float fastestSpin = 0f;
	
	for (int i = 0, imax = _bodies.Length;  i < imax;  i++) {
		Rigidbody body = _bodies[i];
		// Null, kinematic and sleeping bodies, and bodies whose names start with jt_, are skipped
		// for this call only.
		if (body == null || body.isKinematic || body.IsSleeping()) {
			continue;
		}

		if (body.name.StartsWith("jt_"))	// Ignore zombie body parts
			continue;

        // Any awake body not tagged ZombieKiller is removed from the cache for good, so only
        // ZombieKiller bodies can hold up a loss.
        if (!body.gameObject.CompareTag("ZombieKiller")) {
			_bodies[i] = null;
			Debug.Log("PURGED: " + body.name);
			continue;
		}

		float spin = body.angularVelocity.magnitude;
		// Only a body both slow to spin and slow to move is damped and not counted as awake.
		if (spin <= body.sleepAngularVelocity && body.velocity.magnitude <= body.sleepVelocity) {
			//Damp slow-moving bodies quickly in order to encourage sleeping
			body.angularVelocity = Vector3.Lerp(body.angularVelocity, Vector3.zero, 0.025f);
			// Each call keeps 97.5% of the speed, so after 100 calls about 8% of it remains.
			body.velocity = Vector3.Lerp(body.velocity, Vector3.zero, 0.025f);
			continue;
		}
		
		awake++;
		float speed = body.velocity.magnitude;
		fastestVelocity = Mathf.Max(fastestVelocity, speed);
		fastestSpin = Mathf.Max(fastestSpin, spin);
	}
	
	// Any awake body moving or spinning faster than 1 keeps the wait going without adding to the
	// timer.
	if (fastestVelocity > 1f || fastestSpin > 1f) {
		return false;
	}
	
	// Example: with m_MaxWaitForPhysics at 5, once calls with only slow bodies have added up to 5
	// seconds, the bodies count as settled even if some are still awake.
	_elapsedWaitForPhysics += Time.deltaTime;
	if (_elapsedWaitForPhysics >= m_MaxWaitForPhysics) {
		return true;
	}
	
	return (awake == 0);
}


//============================================================================
//        WinGame ()
//============================================================================
private void WinGame()
{
	if (_gameOver) {
		Debug.Log("Game Over already set! Why we calling this again!?!?!?");
		return;
	}
	
	// Only the first CCinematic marked m_PlayAtEnd is used, and the win is then finished by
	// WinGamePostCinematic when it ends. If that cinematic is already playing, nothing more is
	// done here.
	CCinematic[] cins = FindObjectsOfType<CCinematic>();
	for (int i = 0; i < cins.Length; i++) {
		if (cins[i].m_PlayAtEnd) {
			if (!cins[i].isPlaying)
            {
                cins[i].OnCinematicEnd += WinGamePostCinematic;
                cins[i].BeginCinematic();
			}
			return;
		}
	}
	
	// Without an end cinematic, the win is completed at once.
	Debug.LogWarning("WIN!");
	GameOver();
	_gm.m_CompletedLevelProperty.Value = true;
}

//============================================================================
//        WinGamePostCinematic ()
//============================================================================
private void WinGamePostCinematic()
{
    Debug.LogWarning("WIN! Post Cinematic");
    GameOver();
    _gm.m_CompletedLevelProperty.Value = true;

    // Unsubscribes from every end cinematic, so a later end of the same cinematic does not finish
    // the win again.
    CCinematic[] cins = FindObjectsOfType<CCinematic>();
    for (int i = 0; i < cins.Length; i++)
    {
        if (cins[i].m_PlayAtEnd)
        {
            cins[i].OnCinematicEnd -= WinGamePostCinematic;
        }
    }
}

//============================================================================
//        LoseGame ()
//============================================================================
private void LoseGame()
{
	Debug.LogWarning("LOSE!");
	GameOver();
	_gm.m_FailedLevelProperty.Value = true;
}


//============================================================================
//        GameOver ()
//============================================================================
private void GameOver()
{
	Debug.Log("<<< GAME OVER! >>>");
	
	// Restores normal time in case slow motion was active. MasterAudio then fades all playlists to
	// silence over 2 seconds.
	Time.timeScale = 1f;
	_gameOver = true;
	
	//Stop listening for game ticks because the game is now over
	_gm.Unsubscribe(GameEvent.RUNNING, OnGameTick);
	MasterAudio.FadeAllPlaylistsToVolume(0f, 2f);
}


//============================================================================
//        LastZombieDoomed ()
//============================================================================
private bool LastZombieDoomed(CZombieController zombie)
{
	// The close-up applies only to a zombie at health 1 or less.
	if (_bullets == null || _bullets.Count == 0) {
		return false;
	}
	if (zombie._currentHealth > 1f) {
		return false;
	}

	RaycastHit hitInfo;
	for (int i = 0, imax = _bullets.Count;  i < imax;  i++) {
		CProjectile bullet = _bullets[i];
		// Only powered (straight) projectiles are tested; other path types never set off the
		// slow-motion kill.
		if (bullet._ammo.m_PathType == CAmmo.PathType.Straight) {
			Vector3 posA = bullet.transform.position;
			Vector3 vel = bullet.GetVelocity().normalized;
			Vector3 posB = posA + vel * 6f;
			// Three lines are cast from each bullet: one 6 units ahead, and two 6 ahead shifted 4
			// sideways in the XY plane. For a bullet moving along +x they end at (6, 0), (6, 4)
			// and (6, −4) from it, a fan of about 34 degrees to each side.
			Vector3 side = new Vector3(-vel.y, vel.x, 0f) * 4f;
			
			if (linecast(posA, posB, bullet.transform, out hitInfo)) {
				return true;
			}
			if (linecast(posA, posB + side, bullet.transform, out hitInfo)) {
				return true;
			}
			if (linecast(posA, posB - side, bullet.transform, out hitInfo)) {
				return true;
			}
		}
	}
	// The killer is cleared when no line hits. LastZombieEffect, which reads its position,
	// therefore runs only after a hit in the same tick.
	_killerBullet = null;
	
	return false;
}


//============================================================================
//        linecast ()
//============================================================================
private bool linecast(Vector3 posA, Vector3 posB, Transform bulletXform, out RaycastHit hitInfo)
{
	bool hitSomething = Physics.Linecast(posA, posB, out hitInfo);
	// Only a zombie still alive counts; the first hit line sets _killerBullet for the camera.
	CZombieController hitZombie = hitSomething ? hitInfo.collider.GetComponentInParent<CZombieController>() : null;
	if (hitZombie != null && !hitZombie.m_IsDead) {
		if (_killerBullet != bulletXform) {
			_killerBullet = bulletXform;
		}
		return true;
	}
	return false;
}


//============================================================================
//        LastZombieEffect ()
//============================================================================
private void LastZombieEffect(CZombieController zombie)
{
	Time.timeScale = 0.1f;
	if (_lastZombie == null) {
		// The head bone is looked up once and cached until the next game start.
		_lastZombie = zombie.transform.FindChildRecursive("jt_Head");
	}
	
	Vector3 zpos = _lastZombie.position;
	Vector3 ppos = _killerBullet.position;
	// The camera aims midway between the head and the bullet, pulled to z = −24.
	Vector3 pos = (zpos + ppos) * 0.5f;
	pos.z = -24f;
	
	//Make sure the camera is refocused on the event happening
	if (_zoom.m_PerspectiveBlend > 0.02f) {
		// Once the blend is visible, the focus follows smoothly with a damping time of 0.25
		// seconds and a top speed of 10. Before that, it jumps straight to the target.
		_zoom.m_PerspectivePosition = Vector3.SmoothDamp(_zoom.m_PerspectivePosition, pos, ref _zoomVelocity, 0.25f, 10f, Time.deltaTime);
	} else {
		_zoomVelocity = Vector3.zero;
		_zoom.m_PerspectivePosition = pos;
	}
	
	_zoom.m_PerspectiveRotation = Vector3.zero;
	_zoom.m_FieldOfView = 18f;
	_zoom.m_LinearBlend = true;
	
	// Unscaled time is used so the 0.1 time scale doesn't slow the camera. At 0.5 per second, the
	// blend is full after 2 seconds.
	_zoomTransition = Mathf.Clamp01(_zoomTransition + Time.unscaledDeltaTime * (1f/2f));
	_zoom.m_PerspectiveBlend = CEase.Cubic.InOut(_zoomTransition);
}


//============================================================================
//        NotLastZombie ()
//============================================================================
private void NotLastZombie()
{
	_zoomTransition = Mathf.Clamp01(_zoomTransition - Time.unscaledDeltaTime * (1f/4f));
	_zoom.m_PerspectiveBlend = CEase.Cubic.InOut(_zoomTransition);
	// The time scale follows the blend back: at a transition of 0.5 it is 1 − 0.5 × 0.9 = 0.55.
	Time.timeScale = Mathf.Lerp(1f, 0.1f, _zoomTransition);
}


//============================================================================
//        Update ()
//============================================================================
private void Update()
{
	if (_gameOver && _zoom != null) {
		// After the game ends, the close-up keeps blending out at 0.25 per unscaled second.
		_zoom.m_PerspectiveBlend -= Time.unscaledDeltaTime * (1f/4f);
	}
}

} // class CGameOverCheck
} // namespace
