// The start's set-up for the services: analytics, Facebook, Play Games, the connection checks and the
// OnGUI debug screens (scene "DebugScreens", loaded by name).
using System;
using RALRENOR.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
	public static partial class Game
	{
		/// <summary>Where the connection checks ping and fetch: this machine, not the addresses the code names.</summary>
		public static string PingAddress = "127.0.0.1";
		public static string WebCheckURL = "http://127.0.0.1:8080/";
		/// <summary>FacebookPrefabScript.m_useFakeService; false runs the SDK service over the FB stand-in.</summary>
		public static bool FakeFacebook;

		static partial void SetupServices()
		{
			CInternetConnectionTester.pingAddress = PingAddress;
			CInternetConnectionTester.webCheckURL = WebCheckURL;
			Player.RegisterScene("DebugScreens", () =>
			{
				GameObject iap = Obj("IAPExample", null, typeof(MBIAPService));
				iap.AddComponent<IAPExample>().m_iapService = iap.GetComponent<MBIAPService>();
				GameObject fb = Obj("FBExample", null, typeof(MBFacebookService));
				fb.AddComponent<FBExamplePrefabController>().m_facebookService = fb.GetComponent<MBFacebookService>();
			});
		}

		static partial void AddServicesToGameManager(GameObject gameManager)
		{
			gameManager.AddComponent<AppsFlyerService>();
			gameManager.AddComponent<FacebookPrefabScript>().m_useFakeService = FakeFacebook;
			gameManager.AddComponent<GameCenterPrefabScript>();
		}

		static partial void AddServicesToMenu(GameObject menu)
		{
			Button facebook = MenuButton(menu, "FacebookButton");
			facebook.onClick.AddListener(facebook.gameObject.AddComponent<FacebookButtonClick>().OnClick);
			Button gameCenter = MenuButton(menu, "GameCenterButton", typeof(CInternetConnectionTester));
			GameCenterButtonClick pgs = gameCenter.gameObject.AddComponent<GameCenterButtonClick>();
			gameCenter.onClick.AddListener(pgs.OnClick);
			MenuButton(menu, "AchievementsButton").onClick.AddListener(pgs.OnClickAchievements);
			MenuButton(menu, "LeaderboardsButton").onClick.AddListener(pgs.OnClickLeaderboards);
			Button trailer = MenuButton(menu, "MovieTrailerTicket", typeof(CInternetConnectionTester));
			trailer.onClick.AddListener(trailer.gameObject.AddComponent<CMovieTrailerTicket>().Selected);
		}

		static Button MenuButton(GameObject menu, string name, params Type[] components)
		{
			return Obj(name, menu.transform, components).AddComponent<Button>();
		}
	}
}
