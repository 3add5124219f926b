// The start's set-up of a level's outcome: the win panel with stars and Next, the lose panel with continue, restart
// and quit, the HUD's power-ups, the in-game store they buy from, and the debug objectives.
using RALRENOR.App;
using RALRENOR.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
	public static partial class Game
	{
		static void MakeOutcomeAssets()
		{
			// The debug objective in AddOutcomeToGameplay writes its result to this property.
			NewProp<CPropertyBool>("ObjectiveDone");
			MakePrefab("BonusEffect", go => { });
		}

		/// <summary>A button that loads a scene through the game's navigation, or reloads this one when none is named.</summary>
		static CNavigation SceneButton(GameObject button, string scene)
		{
			CNavigation nav = button.AddComponent<CNavigation>();
			// Sets m_bSceneTransition so the navigation goes through a scene transition.
			nav.m_bSceneTransition = true;
			nav.m_SceneName = scene;
			return nav;
		}

		static void AddOutcomeToGameplay(Transform canvas)
		{
			// Game events read the current chapter and level from the shared index properties and
			// the directory.
			CGameEvents events = Obj("GameEvents").AddComponent<CGameEvents>();
			events.m_ChapterIndexProperty = Prop<CPropertyInt>("ChapterIndex");
			events.m_LevelIndexProperty = Prop<CPropertyInt>("LevelIndex");
			events.m_Directory = Directory;

			GameObject win = Path(canvas, "Panel_Win");
			Path(win.transform, "Background");
			Path(win.transform, "Panel/HighScore/NEW");
			for (int i = 1; i <= 3; i++) Path(win.transform, "Panel/Stars/Star" + i);
			StarsProgress(win.transform, "Panel/Progress");
			GameObject next = Path(win.transform, "Panel/NextButton", typeof(Button));
			// The Next button is wired both to a reload through SceneButton and to
			// AdvanceToNextLevel.
			Wire(next, SceneButton(next, null).Selected, events.AdvanceToNextLevel);
			win.SetActive(false);
			CWinLevel winLevel = win.AddComponent<CWinLevel>();
			winLevel.WaitOnLevelCleared = 0.5f;
			// The win sequence waits 0.5 after the clear, then 0.3 before the first star and 0.3
			// between stars.
			winLevel.WaitBeforeStars = winLevel.WaitBetweenStars = 0.3f;
			winLevel.m_PowerupsInUse = Prop<CPropertyBool>("PowerupsInUse");
			winLevel.m_MusicEnabled = Prop<CPropertyBool>("MusicEnabled");
			// Find needs the AmmoLineup that BuildGameplay makes before calling here. If it is
			// absent, Find returns null and GetComponent throws.
			canvas.Find("Panel_HUD/AmmoLineup").GetComponent<CAmmoLineup>().m_BonusEffectPrefab = Prefab("BonusEffect");

			GameObject lose = Path(canvas, "Panel_LoseLevel");
			GameObject carryOn = Path(lose.transform, "Continue");
			// The continue section and the HUD's add-ammo button both use the ExtraAmmo item: Use
			// reloads and Buy purchases a reload.
			CPowerup reload = Powerup(carryOn, "ExtraAmmo");
			Wire(Path(carryOn.transform, "Button_Use", typeof(Button)), reload.BUTTON_ReloadAmmo);
			Wire(Path(carryOn.transform, "Button_Buy", typeof(Button)), reload.BUTTON_PurchaseAmmoReload);
			Path<Text>(carryOn.transform, "Button_Buy/Cost");
			GameObject restart = Path(lose.transform, "Restart", typeof(Button));
			Wire(restart, events.RestartGame, SceneButton(restart, null).Selected);
			GameObject quit = Path(lose.transform, "Quit", typeof(Button));
			// Quit leaves for the LevelSelectSvZ scene. Restart passes null and so reloads this
			// one.
			Wire(quit, events.QuitGame, SceneButton(quit, "LevelSelectSvZ").Selected);
			lose.SetActive(false);

			// Each panel gets its own subscriber on the canvas: win on LevelCompleted and lose on
			// LevelFailed. The canvas stays active while both panels start hidden.
			foreach (GameObject panel in new[] { win, lose })
			{
				CPanelPropertySubscriber show = canvas.gameObject.AddComponent<CPanelPropertySubscriber>();
				show.m_RefProperty = Prop<CPropertyBool>(panel == win ? "LevelCompleted" : "LevelFailed");
				show.m_Panel = panel;
			}

			Transform hud = canvas.Find("Panel_HUD");
			GameObject killAll = Path(hud, "Powerups/KillAll", typeof(Button));
			Wire(killAll, Powerup(killAll, "KillAll").KillAll);
			GameObject laser = Path(hud, "Powerups/LaserSight", typeof(Button));
			Wire(laser, Powerup(laser, "LaserSight").ExtendLaserSight);
			GameObject add = Path(hud, "Powerups/AddAmmo", typeof(Button));
			CPowerup extra = Powerup(add, "ExtraAmmo");
			// The add-ammo power-up hands out s_Ammo[0], the arrow.
			extra.m_Ammo = s_Ammo[0];
			Wire(add, extra.Add);
			// The in-game canvas gets its own store, separate from the menu's.
			BuildStore(canvas);

			CDebugObjectives objectives = Path(hud, "DebugObjectives", typeof(Button)).AddComponent<CDebugObjectives>();
			// The objective holds when TotalKills is at least 2 and LevelCompleted is true. It
			// carries the singular and plural nouns for its "Kill {0}" text.
			objectives.m_Objectives = new[]
			{
				Player.CreateAsset<CObjective>(o =>
				{
					o.m_DisplayString = "Kill {0}";
					o.m_ResultProperty = Prop<CPropertyBool>("ObjectiveDone");
					o.m_Criteria = new[]
					{
						new COperator { m_Prop = Prop<CPropertyInt>("TotalKills"), m_CompareOp = COperator.eOperator.GREATER_EQUAL, m_Target = 2, m_Singular = "zombie", m_Plural = "zombies", m_ConditionalOp = COperator.eConditional.AND },
						new COperator { m_Prop = Prop<CPropertyBool>("LevelCompleted"), m_CompareOp = COperator.eOperator.TRUE },
					};
				}),
			};
			Wire(objectives.gameObject, objectives.Test);
		}

		/// <summary>A power-up button counting the owned item, with the look that CPowerup keeps.</summary>
		static CPowerup Powerup(GameObject button, string item)
		{
			Path<Text>(button.transform, "Owned/Text");
			Path(button.transform, "ClickToBuy");
			CPowerup powerup = button.AddComponent<CPowerup>();
			// Item throws for a name NewItem never stored, so SetupStore must run before the
			// gameplay scene is built.
			powerup.m_GameItem = Item(item);
			// The owned count is the item's own counter property.
			powerup.m_Owned = Item(item).m_CurrencyRef;
			powerup.m_LaserSight = Prop<CPropertyInt>("LaserSightExtension");
			powerup.m_PowerupsInUse = Prop<CPropertyBool>("PowerupsInUse");
			powerup.m_GamePauseProperty = Prop<CPropertyBool>("PauseProperty");
			powerup.m_FailedLevelProperty = Prop<CPropertyBool>("LevelFailed");
			powerup.m_PremiumCurrency = Prop<CPropertyInt>("PremiumCurrency");
			return powerup;
		}
	}
}
