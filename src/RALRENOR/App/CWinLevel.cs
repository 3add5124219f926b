/*
 * Runs the screen shown after a level is won. Awake hides the panel and stars; Start lets leftover
 * ammo pay a bonus first. After set delays the coroutine plays win music, pauses the game, counts
 * stars from the level score, keeps the best star count and reports analytics and leaderboard
 * totals. It then shows the panel with stars appearing one by one beside a progress bar. ShareWin
 * separately posts the score to Facebook.
 */
namespace RALRENOR.App
{
	using UnityEngine;
	using System.Collections;
	using RALRENOR.Framework;
	using UnityEngine.UI;
	using System.Collections.Generic;

	public class CWinLevel : MonoBehaviour 
	{
		/// <summary>
		/// Delays in seconds used by the coroutine: before the panel, before the first star, and
		/// between stars.
		/// </summary>
		public float WaitOnLevelCleared;
		public float WaitBeforeStars;
		public float WaitBetweenStars;

		public CPropertyBool m_PowerupsInUse;
		public CPropertyBool m_MusicEnabled;

		public GameObject m_LevelClearedText;

		private Transform _Background;
		private Transform _Panel;
		private Text _Highscore;
		private GameObject _NewHighscore;
		private GameObject _Star1;
		private GameObject _Star2;
		private GameObject _Star3;

		private CAmmoLineup _AmmoLineup;
		private CScoring _Scoring; 
		private CLevelData _Level;
		private CChapterData _chapter;
		private int _bulletsRemaining;

		private CLevelDirectory _directory;
		private CStarsProgress _progress;

		private Animator _gameplayHUD;

		/// <summary>
		/// The named children, the CLevelLoader and the lineup are used without null checks, so
		/// they have to exist; only m_LevelClearedText is optional.
		/// </summary>
		private void Awake() 
		{
			_Background = transform.FindChild ("Background");
			_Panel = transform.FindChild ("Panel");

			_AmmoLineup = FindObjectOfType<CAmmoLineup>();
			_Scoring = CRequired.Lookup<CGameManager>().scoring;
			CLevelLoader loader = FindObjectOfType<CLevelLoader>();
			_Level = loader.CurrentLevel;
			_chapter = loader.CurrentChapter;
			_directory = loader.m_Directory;

			//AssignLabels 
			_NewHighscore = gameObject.FindChildPath("Panel/HighScore/NEW");
			_Star1 = gameObject.FindChildPath("Panel/Stars/Star1");
			_Star2 = gameObject.FindChildPath("Panel/Stars/Star2");
			_Star3 = gameObject.FindChildPath("Panel/Stars/Star3");

			if(m_LevelClearedText != null){
				m_LevelClearedText.SetActive(true);
			}

			_Background.gameObject.SetActive(false);
			_Panel.gameObject.SetActive(false);

			_NewHighscore.gameObject.SetActive(false);
			_Star1.SetActive(false);
			_Star2.SetActive(false);
			_Star3.SetActive(false);

			_progress = gameObject.FindChildPath("Panel/Progress").GetComponent<CStarsProgress>();

			_gameplayHUD = gameObject.FindPath("Canvas_InGame/Panel_HUD").GetComponent<Animator>();
		}

		private void OnEnable() 
		{

		}

		private void OnDisable()
		{
		}

		private void Start()
		{
			// The leftover count is read before AmmoBonus starts, so analytics gets the ammo left
			// at the moment of winning.
			_bulletsRemaining = _AmmoLineup.Count;
			if (_AmmoLineup.Count > 0) 
			{
				// With ammo left, ShowPanel is passed to AmmoBonus as its callback; otherwise the
				// panel sequence starts at once.
				_AmmoLineup.AmmoBonus(ShowPanel);
			}
			else 
			{
				ShowPanel();
			}
		}

		private void ShowPanel()
		{
			StartCoroutine(WinPanelSequence());
		}

		private IEnumerator WinPanelSequence()
		{
			yield return new WaitForSeconds(WaitOnLevelCleared);
			//PlayMusic
			if (m_MusicEnabled.Value)
			{
				MasterAudio.ChangePlaylistByName("Win", true);
				MasterAudio.StartPlaylist("Win");
				MasterAudio.FadeAllPlaylistsToVolume(1.0f, 0f);
			}

			CRequired.Lookup<CGameManager>().m_RefPauseProperty.Value = true;

			_Scoring.AddPoints(0);
			int score = _Scoring.m_LevelScorePropRef.Value;
			

			// Each threshold reached adds one on its own: thresholds 1000, 2000, 3000 with score
			// 2500 give 2.
			int stars 		= (score < _Level._ScoreForOneStar ? 0 : 1)
							+ (score < _Level.ScoreForTwoStars ? 0 : 1)
							+ (score < _Level.ScoreForThreeStars ? 0 : 1);
			// Only the best result is kept: 1 star after an earlier 3 stays at 3.
			_Level.m_StarsWon = Mathf.Max(stars, _Level.m_StarsWon);
			_Level.SaveStats();
			
			_NewHighscore.SetActive (_Scoring.BeatHighScore);

			if (m_LevelClearedText != null)
			{
				m_LevelClearedText.gameObject.SetActive (false);
			}
			_Background.gameObject.SetActive(true);
			_Panel.gameObject.SetActive(true);

			_gameplayHUD.SetBool("In", false);
			CServices.Instance.analytics.LevelCompleted(score, stars, _bulletsRemaining, m_PowerupsInUse.Value);

			//GameCenter - Update the TOTAL SCORE
			if (CServices.Instance.gameCenterService.IsLoggedIn(false))
			{
				string lbID = GameCenterPrefabScript.TOTAL_SCORE_LEADERBOARD_ID;
				lbID = GameCenterPrefabScript.TOTAL_SCORE_LEADERBOARD_ID_ANDROID;
				CServices.Instance.gameCenterService.ReportScores(lbID, _directory.TotalPoints);
			}

			// The bar starts at the directory total minus this run's stars and gains one per star
			// as each is shown: total 10 with 2 won shows 8, then 9, then 10.
			int totalStars = _directory.TotalStars - stars;
			int starsNeeded = _directory.StarsToUnlock(_chapter, true);
			_progress.SetValues(totalStars, starsNeeded, true);

			//show animated stars for each star earned
			if (stars >= 1)
			{
				// Each deeper star waits for the previous one, so stars appear in order, spaced by
				// the configured delays.
				yield return new WaitForSeconds(WaitBeforeStars);
				_Star1.SetActive(true);
				_progress.SetValues(totalStars + 1, starsNeeded, true);

				if (stars >= 2)
				{
					yield return new WaitForSeconds(WaitBetweenStars);
					_Star2.SetActive(true);
					_progress.SetValues(totalStars + 2, starsNeeded, true);

					if (stars >= 3)
					{
						yield return new WaitForSeconds(WaitBetweenStars);
						_Star3.SetActive(true);
						_progress.SetValues(totalStars + 3, starsNeeded, true);
					}
				}
			}
		}

		//Share Win Experience on Facebook
		public void ShareWin()
		{
			// Posts only if already logged in; otherwise it calls Login and ends without posting,
			// since sharingPlatform is set only in the logged-in branch.
			bool sharingPlatform = false;

			if (!CServices.Instance.facebookServicePrefab.IsLoggedIn)
			{
				CServices.Instance.facebookServicePrefab.Login();

				if (!CServices.Instance.facebookServicePrefab.IsLoggedIn)
				{
					return;
				}
			}else
			{
				Debug.Log("Facebook: logged in");
				sharingPlatform = true;
			}

			if(sharingPlatform){
				Debug.Log("Share on Facebook how awesome we are!");
				// N0 adds group separators and no decimals in the current culture, so 12345
				// becomes 12,345.
				string score = _Scoring.currentScore.ToString("N0");
				string message = "I just scored " + score + " in " + _Level.m_DisplayName + " in Scouts Guide to The Zombie Apocalypse. " +
					"Think you can do better?";
				CServices.Instance.facebookServicePrefab.Feed(
					string.Empty, 
					"http://www.movie-site.example/", 
					"Scouts Vs. Zombies", 
					"Sample Studio", 
					message,
					string.Empty,
					string.Empty, 
					string.Empty,
					string.Empty, 
					string.Empty,
					null,
					null
				);
			}
		}
	}
}
