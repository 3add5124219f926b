using System.Collections.Generic;
using RALRENOR.Framework;
using UnityEngine;
using Xunit;

public class GameManagerTests
{
	[Fact]
	public void PausePropertyDrivesThePauseAndResumeEvents()
	{
		Player.Reset();
		Player.RegisterScene("Test", () => { });
		Player.Launch();
		CGameManager manager;
		using (Player.Suspend())
		{
			manager = new GameObject("GameManager").AddComponent<CGameManager>();
			manager.m_RefPauseProperty = ScriptableObject.CreateInstance<CPropertyBool>();
			manager.m_FailedLevelProperty = ScriptableObject.CreateInstance<CPropertyBool>();
			manager.m_CompletedLevelProperty = ScriptableObject.CreateInstance<CPropertyBool>();
			manager.m_PowerupsInUse = ScriptableObject.CreateInstance<CPropertyBool>();
			manager.m_LaserSightExtension = ScriptableObject.CreateInstance<CPropertyInt>();
			manager.m_RefTotalKillsProperty = ScriptableObject.CreateInstance<CPropertyInt>();
		}
		Player.Frame();

		List<GameEvent> fired = new List<GameEvent>();
		foreach (GameEvent e in new[] { GameEvent.BEGIN_PAUSE, GameEvent.PAUSED, GameEvent.RESUME, GameEvent.RUNNING })
		{
			GameEvent seen = e;
			manager.Subscribe(e, data => fired.Add(seen));
		}
		Assert.True(manager.IsPaused);

		// The manager's own RESUME handler, subscribed first, fires RUNNING before later listeners hear RESUME.
		manager.m_RefPauseProperty.Value = false;
		Assert.Equal(new[] { GameEvent.RUNNING, GameEvent.RESUME }, fired);
		Assert.False(manager.IsPaused);

		fired.Clear();
		manager.m_RefPauseProperty.Value = true;
		Assert.Equal(new[] { GameEvent.PAUSED, GameEvent.BEGIN_PAUSE }, fired);
		Assert.True(manager.IsPaused);
	}
}
