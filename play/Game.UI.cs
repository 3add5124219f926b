// The start's set-up of the UI: pause, back keys and screen history (J10), popups (J11) and settings (J12).
using System;
using System.Reflection;
using RALRENOR.App;
using RALRENOR.Framework;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Play
{
	public static partial class Game
	{
		static partial void SetupUI()
		{
			// The two properties and the dialogue prefab are created inside Player.Suspend(), like
			// MakeAssets in Setup. Setup calls SetupUI last, so PauseProperty and the other
			// properties made in MakeAssets already exist by then.
			using (Player.Suspend())
			{
				NewProp<CPropertyInt>("SettingsTab");
				// MusicVolume persists across games and is limited to 0..10, starting at 10 in a
				// new game. The settings slider in AddUIToMenu uses the same top value of 10.
				NewProp<CPropertyInt>("MusicVolume", true, p => { p.m_Min = 0; p.m_Max = 10; p.m_ValueNewGame = 10; });
				NewProp<CPropertyString>("PopupHeader");
				NewProp<CPropertyString>("PopupBody");
				// Prefab reads s_Prefabs by name and throws KeyNotFoundException if the name is
				// missing, so a Zombie prefab with a Body child must be registered before this
				// line runs.
				Prefab("Zombie").transform.Find("Body").gameObject.AddComponent<CPauseSubscriber>();

				// Three buttons and a close icon; the Hide clip's event ends it.
				MakePrefab("PopupDialogue", go =>
				{
					CPopupDialogue dialogue = go.AddComponent<CPopupDialogue>();
					dialogue.m_HeaderProp = Prop<CPropertyString>("PopupHeader");
					dialogue.m_BodyProp01 = Prop<CPropertyString>("PopupBody");
					dialogue.m_Buttons = CPopupDialogue.eButtonStyle.TRIPLE;
					dialogue.m_bHasHeader = dialogue.m_bHasCloseIcon = true;
					// The header text and the body text point their CPropertyRef at the same two
					// properties the dialogue holds, so both reference one property object.
					Path(go.transform, "Panel_Header/Text", typeof(Text), typeof(CPropertyRef)).GetComponent<CPropertyRef>().m_RefProp = dialogue.m_HeaderProp;
					Path(go.transform, "Body", typeof(Text), typeof(CPropertyRef)).GetComponent<CPropertyRef>().m_RefProp = dialogue.m_BodyProp01;
					// The order of these actions fixes which button gets which one: index 0 goes
					// to ButtonA, 1 to ButtonB, and 2 to ButtonC. The same index is used for
					// m_ButtonPositions.
					UnityAction[] calls = { dialogue.PopupButtonA, dialogue.PopupButtonB, dialogue.PopupButtonC };
					dialogue.m_ButtonPositions = new Transform[calls.Length];
					for (int i = 0; i < calls.Length; i++)
					{
						// Adding a char to a string appends the letter itself, not its numeric
						// code: for i = 0, 1, 2 this gives ButtonA, ButtonB and ButtonC.
						GameObject button = Obj("Button" + (char)('A' + i), go.transform, typeof(Button));
						// The x position is 100 * (i - 1), which gives -100, 0 and 100, so the
						// three buttons sit in a row centred under the body at y = -80.
						button.transform.localPosition = new Vector3(100f * (i - 1), -80f, 0f);
						Wire(button, calls[i]);
						dialogue.m_ButtonPositions[i] = button.transform;
					}
					Wire(Obj("Button_CLOSE", go.transform, typeof(Button)), dialogue.PopupClose);
					go.AddComponent<Animator>().AddClip("Hide", 0.5f, "DestroyPopup");
					go.AddComponent<CPopupTransition>();
					go.AddComponent<CPopupController>();
				});
			}
		}

		/// <summary>
		/// Adds every action to the button's onClick as a persistent listener, in the order the
		/// actions are passed. The object must already carry a Button component, which every caller
		/// makes sure of by creating it with typeof(Button).
		/// </summary>
		static void Wire(GameObject button, params UnityAction[] calls)
		{
			foreach (UnityAction call in calls) button.GetComponent<Button>().onClick.AddPersistentListener(call);
		}

		/// <summary>
		/// Each call adds a separate CPropertySetBool to the given button, aimed at PauseProperty
		/// with a fixed value. The component is returned so the caller can wire its
		/// UpdatePropertySet into the same click.
		/// </summary>
		static CPropertySetBool SetPause(GameObject button, bool value)
		{
			CPropertySetBool set = button.AddComponent<CPropertySetBool>();
			set.m_RefProp = Prop<CPropertyBool>("PauseProperty");
			set.m_Value = value;
			return set;
		}

		/// <summary>Gameplay2D: the pause button (or Escape) opens the pause panel; resume goes back; the music button,
		/// the score count-up and a looping sound that pausing mutes.</summary>
		static void AddUIToGameplay(Transform canvas)
		{
			Obj("EventSystem").AddComponent<EventSystem>();
			// The canvas must already contain children named Panel_HUD and TutorialPopup; if Find
			// returns null, reading .gameObject throws.
			GameObject hud = canvas.Find("Panel_HUD").gameObject, tutorial = canvas.Find("TutorialPopup").gameObject;
			CUIManager ui = Obj("_UIManager").AddComponent<CUIManager>();
			ui.m_Panel_HUD = hud;
			tutorial.AddComponent<CPauseGame>().m_GamePausedFlag = Prop<CPropertyBool>("PauseProperty");

			GameObject panel = Path(canvas, "Panel_Pause");
			GameObject pause = Path(hud.transform, "PauseButton", typeof(Button));
			CNavigation nav = pause.AddComponent<CNavigation>();
			nav.m_TargetPanel = panel;
			// The objects listed in m_DisableBackButtonIfEnabled are the pause panel and the
			// tutorial popup.
			pause.AddComponent<CPauseButton>().m_DisableBackButtonIfEnabled = new[] { panel, tutorial };
			// One click registers two listeners in this order: first the navigation to the pause
			// panel, then setting PauseProperty to true.
			Wire(pause, nav.OnClick, SetPause(pause, true).UpdatePropertySet);
			GameObject resume = Path(panel.transform, "ResumeButton", typeof(Button));
			// Resume goes back through the UI manager and then clears PauseProperty. This mirrors
			// the pause button's two listeners.
			Wire(resume, ui.UIBack, SetPause(resume, false).UpdatePropertySet);
			CBackButton back = panel.AddComponent<CBackButton>();
			back.bSceneTransition = true;
			// This scene name must match the one registered in Setup, which builds the scene with
			// BuildLevelSelect.
			back.sceneName = "LevelSelectSvZ";

			GameObject music = Path(panel.transform, "MusicButton", typeof(Button));
			CPropertyToggle toggle = music.AddComponent<CPropertyToggle>();
			toggle.m_RefProp = Prop<CPropertyBool>("MusicEnabled");
			Wire(music, toggle.UpdatePropertyToggle);
			// When MusicEnabled changes, the button's On child is shown for true and its Off child
			// for false.
			CPropertyBoolToggleObjectsSubscriber icons = music.AddComponent<CPropertyBoolToggleObjectsSubscriber>();
			icons.m_RefProperty = Prop<CPropertyBool>("MusicEnabled");
			icons.m_ActivateOnTrue = new[] { Path(music.transform, "On") };
			icons.m_ActivateOnFalse = new[] { Path(music.transform, "Off") };
			// The panel is hidden only after all of its children have been found and wired, so it
			// starts closed.
			panel.SetActive(false);

			CUIPropertyCountUp score = Path<Text>(hud.transform, "Score").gameObject.AddComponent<CUIPropertyCountUp>();
			score.m_RefProp = Prop<CPropertyInt>("LevelScore");
			score.addedCurrencySound = "ScoreTally";
			CLoopingAudioController loop = Obj("Ambience").AddComponent<CLoopingAudioController>();
			loop.m_PausePropertyRef = Prop<CPropertyBool>("PauseProperty");
			loop.m_CompletedLevelPropertyRef = Prop<CPropertyBool>("LevelCompleted");
			Obj("Loop", loop.transform, typeof(EventSounds));
		}

		/// <summary>The menu: an options button opens the settings (tabs Audio and About), whose back button returns;
		/// the menu holds the game paused and resets the settings tab and popup texts.</summary>
		static void AddUIToMenu(GameObject menu)
		{
			// The CUIManager is added while the object is created, and the next line fetches it
			// back.
			GameObject manager = Obj("_UIManager", null, typeof(CUIManager));
			CUIManager ui = manager.GetComponent<CUIManager>();
			CLevelInfoScreen info = manager.AddComponent<CLevelInfoScreen>();
			info.m_PausePropertyRef = Prop<CPropertyBool>("PauseProperty");
			info.m_bDefault = true;
			CPropertyManager props = manager.AddComponent<CPropertyManager>();
			props.m_DefaultInts = new[] { Prop<CPropertyInt>("SettingsTab") };
			props.m_DefaultFlags = new[] { Prop<CPropertyBool>("MusicEnabled") };
			// These lists name the properties the menu's CPropertyManager treats as defaults: the
			// settings tab, the music flag and the two popup texts.
			props.m_DefaultStrings = new[] { Prop<CPropertyString>("PopupHeader"), Prop<CPropertyString>("PopupBody") };

			GameObject settings = Path(menu.transform, "Panel_Settings");
			GameObject options = Path(menu.transform, "OptionsButton", typeof(Button));
			options.AddComponent<CNavigation>().m_TargetPanel = settings;
			Wire(options, ui.UIOptions);
			GameObject back = Path(settings.transform, "BackButton", typeof(Button));
			// The back button is marked as a back button whose parent panel is the settings panel.
			CNavigation escape = back.AddComponent<CNavigation>();
			escape.m_ParentPanel = settings;
			escape.m_bIsBackButton = true;
			Wire(back, ui.UIBack);

			// A page's index is the value SettingsTab takes when its tab is clicked: Audio is 0
			// and About is 1. Each tab button is found under Tabs by the page's name.
			GameObject[] pages = { Path(settings.transform, "Audio"), Path(settings.transform, "About") };
			for (int i = 0; i < pages.Length; i++)
			{
				GameObject tab = Path(settings.transform, "Tabs/" + pages[i].name, typeof(Button));
				CPropertySetInt set = tab.AddComponent<CPropertySetInt>();
				set.m_RefProp = Prop<CPropertyInt>("SettingsTab");
				set.m_Value = i;
				Wire(tab, set.UpdatePropertySet);
				CPropertyIntToggleObjectsSubscriber show = tab.AddComponent<CPropertyIntToggleObjectsSubscriber>();
				show.m_RefProperty = Prop<CPropertyInt>("SettingsTab");
				show.m_Value = i;
				show.m_OnObjectSet = new[] { pages[i] };
				// pages[1 - i] only works with exactly two pages. Tab 0 hides About and tab 1
				// hides Audio; with a third page, i = 2 would give index -1 and throw.
				show.m_OffObjectSet = new[] { pages[1 - i] };
			}
			// About starts hidden, so the Audio page shows on its own, matching tab 0.
			pages[1].SetActive(false);

			Toggle music = Path<Toggle>(pages[0].transform, "MusicToggle");
			CSetPropertyFromToggle fromToggle = music.gameObject.AddComponent<CSetPropertyFromToggle>();
			fromToggle.m_Property = Prop<CPropertyBool>("MusicEnabled");
			music.onValueChanged.AddPersistentListener(fromToggle.OnValueChanged);
			music.gameObject.AddComponent<CPropertyRef>().m_RefProp = fromToggle.m_Property;
			Slider volume = Path<Slider>(pages[0].transform, "Volume");
			// The slider's top value of 10 matches MusicVolume's m_Max.
			volume.maxValue = 10f;
			CSetPropertyFromSlider fromSlider = volume.gameObject.AddComponent<CSetPropertyFromSlider>();
			fromSlider.m_Property = Prop<CPropertyInt>("MusicVolume");
			// fromSlider.OnValueChanged takes no argument, so the lambda drops the slider's float
			// value.
			volume.onValueChanged.AddPersistentListener(v => fromSlider.OnValueChanged());
			Path(volume.transform, "Value", typeof(Text)).AddComponent<CPropertyRef>().m_RefProp = fromSlider.m_Property;
			// The visibility of the volume slider follows MusicEnabled through this component on
			// the settings panel.
			CShowHideObjects showVolume = settings.AddComponent<CShowHideObjects>();
			showVolume.m_RefProperty = Prop<CPropertyBool>("MusicEnabled");
			showVolume.m_ObjectSet = new[] { volume.gameObject };

			CPopupDisplay help = Path(pages[1].transform, "HelpButton", typeof(Button)).AddComponent<CPopupDisplay>();
			// The help popup is made from the PopupDialogue prefab built in SetupUI and is placed
			// under the menu.
			help.m_PopupPrefab = Prefab("PopupDialogue");
			help.m_PopupSceneParent = menu.transform;
			help.m_Heading = "Help";
			help.m_Body01 = "Choose a chapter, then a level.";
			Wire(help.gameObject, help.OnClick);
			settings.SetActive(false);
		}

		/// <summary>The daily spin: Escape goes back to the menu, and so does its popup's button once the popup has hidden.</summary>
		static void AddBackToSpin()
		{
			Obj("_UIManager").AddComponent<CUIManager>();
			CChapterSelectBackButton back = Obj("BackKey").AddComponent<CChapterSelectBackButton>();
			back.bSceneTransition = true;
			back.sceneName = "LevelSelectSvZ";
			// An empty array, so no object is listed to disable this back key.
			back.m_DisableBackButtonIfEnabled = new GameObject[0];
		}

		/// <summary>Sets one of CPopup's inspector lists, private there, to a single entry with these fields.</summary>
		static void PopupList(CPopup popup, string list, string entryType, params (string field, object value)[] values)
		{
			// The nested type is searched only among non-public types. If it is not found, type is
			// null and CreateInstance throws.
			Type type = typeof(CPopup).GetNestedType(entryType, BindingFlags.NonPublic);
			object entry = Activator.CreateInstance(type);
			// GetField with no binding flags finds only public fields, so each named field must be
			// public on the entry type, and its value must match the field's type.
			foreach (var v in values) type.GetField(v.field).SetValue(entry, v.value);
			Array array = Array.CreateInstance(type, 1);
			array.SetValue(entry, 0);
			// The list field itself may be public or private. The array put into it always has
			// exactly one entry; for example, AddPopupClose writes Buttons as one ButtonSpec that
			// holds the OK button and the target scene.
			typeof(CPopup).GetField(list, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(popup, array);
		}

		static void AddPopupClose(GameObject go, string scene)
		{
			// go must already carry a CPopup, or the next calls fail on null.
			CPopup popup = go.GetComponent<CPopup>();
			GameObject ok = Obj("OK", go.transform, typeof(Button));
			Wire(ok, popup.CloseWithTransition);
			PopupList(popup, "Buttons", "ButtonSpec", ("component", ok.GetComponent<Button>()), ("gotoScene", scene));
			// The OK button calls CloseWithTransition, and the Hide clip here has the event name
			// CloseImmediate, unlike the dialogue prefab's DestroyPopup.
			go.AddComponent<Animator>().AddClip("Hide", 0.5f, "CloseImmediate");
			go.AddComponent<CPopupTransition>();
		}
	}
}
