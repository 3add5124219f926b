/*
 * Each test runs against a local HTTP server for the web connection check. The constructor finds a
 * free port by binding a TcpListener to port 0, points Game.WebCheckURL there and starts an
 * HttpListener that answers every request with an empty response. xUnit builds a new instance for
 * each test and calls Dispose after it, which closes the listener and restores the original ping
 * address and check URL. The tests cover purchase reporting, the Facebook button logging in and
 * then posting, Play Games sign-out saved across a restart, connection checks failing when nothing
 * answers, and the buttons of the DebugScreens scene.
 */
using System;
using System.Net;
using System.Net.Sockets;
using Play;
using Prime31;
using RALRENOR.Framework;
using UnityEngine;
using Xunit;

/// <summary>Analytics, Facebook, Play Games, connection checks and debug screens, with the web check served on this machine.</summary>
public class ServicesTests : IDisposable
{
	readonly HttpListener m_Web = new HttpListener();
	/// <summary>
	/// The original values, kept so Dispose can restore them after a test changes them.
	/// </summary>
	readonly string m_PingAddress = Game.PingAddress, m_WebCheckURL = Game.WebCheckURL;

	public ServicesTests()
	{
		// Port 0 lets the OS choose a free port, which is read back and released so the
		// HttpListener can take it.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		Game.WebCheckURL = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		m_Web.Prefixes.Add(Game.WebCheckURL);
		m_Web.Start();
		Serve();
	}

	async void Serve()
	{
		// Closing each response sends an empty reply; once Dispose closes the listener,
		// GetContextAsync throws and the catch ends the loop.
		try { while (true) (await m_Web.GetContextAsync()).Response.Close(); }
		catch (Exception) { }
	}

	public void Dispose()
	{
		m_Web.Close();
		Game.PingAddress = m_PingAddress;
		Game.WebCheckURL = m_WebCheckURL;
	}

	[Fact]
	public void PurchaseIsRecordedThroughTheReportingServices()
	{
		DeltaDNA.DDNA ddna = DeltaDNA.Singleton<DeltaDNA.DDNA>.Instance;
		// The DDNA instance is a singleton, so its events are cleared to leave only this test's
		// purchase.
		ddna.RecordedEvents.Clear();
		Start.Run();

		// The AppsFlyer service reports through the AppsFlyerService in the scene, or throws.
		CServices.Instance.analytics.Purchase("brains_100", "USD", 99, "SCRAP", "PREMIUM", 100, "ORDER-1");
		// Assert.Single returns the lone event, which is split into its name and parameters.
		var (name, parameters) = Assert.Single(ddna.RecordedEvents);
		Assert.Equal("transaction", name);
		Assert.Equal("ORDER-1", parameters["transactionReceipt"]);
	}

	[Theory]
	[InlineData(false, "[FB stand-in] Feed http://www.movie-site.example/")]
	[InlineData(true, "Warning: RALRENOR.Framework.RALRENORFakeFacebookService::Feed()")]
	public void FacebookButtonLogsInThenPosts(bool fake, string posted)
	{
		// Logging out first makes the first click log in and the second one post.
		FB.Logout();
		Game.FakeFacebook = fake;
		Start.Run("click LevelSelectMenu/FacebookButton\nclick LevelSelectMenu/FacebookButton");
		// Reset before the asserts, so a failing assert cannot leave the setting on for other
		// tests.
		Game.FakeFacebook = false;

		Assert.True(CServices.Instance.facebookServicePrefab.IsLoggedIn);
		Assert.Contains(posted, Player.History);
	}

	[Fact]
	public void SignOutIsRememberedAcrossARestart()
	{
		PlayGameServices.shownViews.Clear();
		// The same data path is used for both runs, so the sign-out saved by the first must be
		// read back by the second.
		string data = Start.NewDataPath();
		Start.Run("click LevelSelectMenu/GameCenterButton\nclick Sign Out", data);
		Assert.Contains(Player.History, l => l.EndsWith("AndroidGameServices::OnAuthenticationSucceededEvent"));
		Assert.Contains("AndroidGameCenterService::OnLicenseCheckFailedEvent", Player.History);
		Assert.False(PlayGameServices.isSignedIn());

		Start.Run("click LevelSelectMenu/GameCenterButton\nclick LevelSelectMenu/AchievementsButton", data);
		Assert.Contains("Play Game Services - Player Logged Out Previously!", Player.History);
		Assert.Equal(new[] { "achievements" }, PlayGameServices.shownViews);
	}

	[Fact]
	public void ConnectionChecksPassOnThisMachineAndFailWhenNothingAnswers()
	{
		Start.Run("click LevelSelectMenu/MovieTrailerTicket");
		Assert.Contains("Link to movie URL!", Player.History);

		// 0.0.0.1 answers nothing and sends nothing out; nothing listens on port 1.
		Game.PingAddress = "0.0.0.1";
		Game.WebCheckURL = "http://127.0.0.1:1/";
		Start.Run("click LevelSelectMenu/MovieTrailerTicket\nwait 2\nclick LevelSelectMenu/FacebookButton");
		Assert.DoesNotContain("Link to movie URL!", Player.History);
		// One NO INTERNET alert from each of the two clicks.
		Assert.Equal(2, Player.History.FindAll(line => line.Contains("showAlert \"NO INTERNET\"")).Count);
	}

	[Fact]
	public void DebugScreensRunTheirButtons()
	{
		FB.Logout();
		// The third argument starts the DebugScreens scene instead of the menu.
		Start.Run("click Init Purchase\nclick Buy Test\nclick Login\nclick Post Hello World!\nclick App Request", null, "DebugScreens");

		Assert.Contains("InitService() done. - True", Player.History);
		Assert.Contains(Player.History, line => line.StartsWith("Purchase Product - False."));
		Assert.Contains("[FB stand-in] Feed http://www.studio-site.example/", Player.History);
		Assert.Contains(Player.History, line => line.StartsWith("[FB stand-in] answer {\"request\":"));
	}
}
