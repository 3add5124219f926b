/*
 * Drives menus, the pause panel, popups and audio settings through scripted input, and watches
 * gameManager events and popup button slots through subscriptions. Event lists are compared as
 * whole sequences, so the order of delivery matters. The order is set by the manager's own
 * handlers running before the test's. Popup and scene objects are checked with Unity's overloaded
 * null test, which reports destroyed objects as null. Settings persistence is checked by running
 * twice against one data path.
 */
using System.Collections.Generic;
using RALRENOR.Framework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UITests
{
	const string Help = "click LevelSelectMenu/OptionsButton\nclick LevelSelectMenu/Panel_Settings/Tabs/About\nclick LevelSelectMenu/Panel_Settings/About/HelpButton";

	[Fact]
	public void EscapeInALevelPausesItAndResumeRunsItAgain()
	{
		Start.Run(Start.Level1Playing);
		List<GameEvent> fired = new List<GameEvent>();
		// foreach gives each lambda its own copy of e, so each handler records the event it was
		// subscribed to.
		foreach (GameEvent e in new[] { GameEvent.BEGIN_PAUSE, GameEvent.PAUSED, GameEvent.RESUME, GameEvent.RUNNING })
			CServices.Instance.gameManager.Subscribe(e, data => fired.Add(e));
		Play.Device.Execute("key Escape");

		// The manager's own handler comes first and fires the next event before ours hears the first.
		Assert.Equal(new[] { GameEvent.PAUSED, GameEvent.BEGIN_PAUSE }, fired);
		Rigidbody body = Object.FindObjectOfType<CPauseSubscriber>().GetComponent<Rigidbody>();
		Assert.True(body.IsSleeping());
		Assert.False(Object.FindObjectOfType<EventSounds>().enabled);
		CPropertyFloat time = Play.Game.Prop<CPropertyFloat>("GameTime");
		float paused = time.Value;

		Play.Device.Execute("click Canvas_InGame/Panel_Pause/ResumeButton");
		// Indices 2 and 3 are the resume events, which come after the two pause events recorded by
		// the first Escape.
		Assert.Equal(new[] { GameEvent.RUNNING, GameEvent.RESUME }, fired.GetRange(2, 2));
		Assert.Null(GameObject.Find("Canvas_InGame/Panel_Pause"));
		Assert.True(Object.FindObjectOfType<EventSounds>().enabled);
		Assert.True(time.Value > paused);

		// A second Escape must pause the same level again rather than leave it.
		Play.Device.Execute("key Escape");
		Assert.Equal("Gameplay2D", Application.loadedLevelName);
		Assert.True(CServices.Instance.gameManager.IsPaused);
		Play.Device.Execute("click Canvas_InGame/Panel_Pause/ResumeButton");
		Assert.False(CServices.Instance.gameManager.IsPaused);
	}

	[Fact]
	public void LoadingALevelFiresNoPauseEventsWhileItResets()
	{
		Start.Run();
		List<GameEvent> fired = new List<GameEvent>();
		foreach (GameEvent e in new[] { GameEvent.INITIALIZING, GameEvent.BEGIN_PAUSE })
			CServices.Instance.gameManager.Subscribe(e, data => fired.Add(e));
		// The Level1 script is run one line at a time after subscribing, so events fired during
		// loading are caught; only INITIALIZING may appear.
		foreach (string line in Start.Level1.Split('\n')) Play.Device.Execute(line);

		Assert.Equal(new[] { GameEvent.INITIALIZING }, fired);
	}

	[Fact]
	public void EachPopupButtonCallsItsOwnListenerAndClosingHidesThenDestroysIt()
	{
		Start.Run(Help);
		CPopupDialogue popup = Object.FindObjectOfType<CPopupDialogue>();
		List<int> heard = new List<int>();
		// Slot -1 is paired with Button_CLOSE by the click order below, so the expected list
		// mirrors this order.
		foreach (int slot in new[] { 0, 1, 2, -1 }) popup.Subscribe(slot, (p, o) => heard.Add(slot), null);
		Assert.Equal("Help", GameObject.Find("LevelSelectMenu/PopupDialogue(Clone)/Panel_Header/Text").GetComponent<Text>().text);
		Assert.Equal(1, PlayerPrefs.GetInt("POPUP_VISBLE"));

		foreach (string button in new[] { "ButtonA", "ButtonB", "ButtonC", "Button_CLOSE" })
			Play.Device.Execute("click LevelSelectMenu/PopupDialogue(Clone)/" + button);
		Assert.Equal(new[] { 0, 1, 2, -1 }, heard);
		// The popup survives the close until the wait below; after it, Unity's overloaded ==
		// reports the destroyed object as null.
		Assert.True(popup != null);
		Play.Device.Execute("wait 0.5");
		Assert.True(popup == null);
		Assert.Equal(0, PlayerPrefs.GetInt("POPUP_VISBLE"));
	}

	[Fact]
	public void APopupLeftInPlaceWhenClosedHidesAndLetsEscapeGoBack()
	{
		Start.Run(Help);
		CPopupDialogue popup = Object.FindObjectOfType<CPopupDialogue>();
		// With this flag off, closing deactivates the popup instead of destroying it, and Escape
		// must then leave the settings panel without an exception.
		popup.destroyOnDeactivate = false;
		Play.Device.Execute("click LevelSelectMenu/PopupDialogue(Clone)/Button_CLOSE");
		Play.Device.Execute("wait 0.5");
		Play.Device.Execute("key Escape");

		Assert.False(popup.gameObject.activeSelf);
		Assert.Null(GameObject.Find("LevelSelectMenu/Panel_Settings"));
		Assert.DoesNotContain(Player.History, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void TheVolumeAndTurningTheMusicOffStayAfterARestart()
	{
		// Both runs share this data path, so the second run sees what the first one saved.
		string path = Start.NewDataPath();
		// The slide command sets the volume slider to 7.
		Start.Run("click LevelSelectMenu/OptionsButton\nslide LevelSelectMenu/Panel_Settings/Audio/Volume 7", path);
		Assert.Equal("7", GameObject.Find("LevelSelectMenu/Panel_Settings/Audio/Volume/Value").GetComponent<Text>().text);
		Play.Device.Execute("click LevelSelectMenu/Panel_Settings/Audio/MusicToggle");
		Play.Device.Execute("click LevelSelectMenu/Panel_Settings/BackButton");
		Assert.False(MasterAudio.IsPlaylistPlaying);
		Assert.Null(GameObject.Find("LevelSelectMenu/Panel_Settings"));

		Start.Run("click LevelSelectMenu/OptionsButton", path);
		Assert.False(MasterAudio.IsPlaylistPlaying);
		Assert.False(GameObject.Find("LevelSelectMenu/Panel_Settings/Audio/MusicToggle").GetComponent<Toggle>().isOn);
		Play.Device.Execute("click LevelSelectMenu/Panel_Settings/Audio/MusicToggle");
		Assert.Equal(7f, GameObject.Find("LevelSelectMenu/Panel_Settings/Audio/Volume").GetComponent<Slider>().value);
	}

	[Fact]
	public void TurningTheMusicBackOnPlaysOnlyTheOpenScenesPlaylist()
	{
		Start.Run(Start.Level1Playing + "\nkey Escape");
		// The history is cleared so only log lines written by the two music clicks are searched.
		Player.History.Clear();
		Play.Device.Execute("click Canvas_InGame/Panel_Pause/MusicButton");
		Play.Device.Execute("click Canvas_InGame/Panel_Pause/MusicButton");
		Assert.DoesNotContain(Player.History, l => l.Contains("StartPlaylist(Menu)"));

		Play.Device.Execute("key Escape");
		Play.Device.Execute("click LevelSelectMenu/OptionsButton");
		// Cleared again so the menu toggles are checked apart from the in-level ones.
		Player.History.Clear();
		Play.Device.Execute("click LevelSelectMenu/Panel_Settings/Audio/MusicToggle");
		Play.Device.Execute("click LevelSelectMenu/Panel_Settings/Audio/MusicToggle");
		Assert.DoesNotContain(Player.History, l => l.Contains("StartPlaylist(Chapter1)"));
	}

	[Fact]
	public void LeavingTheMenuResetsThePopupTexts()
	{
		// Opening the daily spin after the help popup and waiting one second leaves the menu,
		// which must clear PopupHeader to an empty string.
		Start.Run(Help + "\nclick LevelSelectMenu/DailySpinButton\nwait 1");
		Assert.Equal("", Play.Game.Prop<CPropertyString>("PopupHeader").Value);
	}
}
