// The start's set-up of the level-select scene: the level directory, the chapter badges and the level slots.
using System;
using RALRENOR.App;
using RALRENOR.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
	public static partial class Game
	{
		/// <summary>
		/// Set by MakeDirectory. BuildMenu, AddOutcomeToGameplay and the level loader all read it,
		/// so MakeDirectory must run before any of them.
		/// </summary>
		public static CLevelDirectory Directory;

		/// <summary>Finds or makes each object along the path under root, and adds the components to the last.</summary>
		static GameObject Path(Transform root, string path, params Type[] components)
		{
			Transform t = root;
			// Each segment is looked up by name and made only when absent, so later paths reuse
			// earlier objects. For example, "Unlocked/Button" and "Unlocked/Number" share one
			// Unlocked.
			foreach (string part in path.Split('/'))
				t = t.Find(part) ?? Obj(part, t).transform;
			// Components go on the last object on every call, whether it was found or made. Only
			// the first call for a path should name them.
			foreach (Type type in components) t.gameObject.AddComponent(type);
			return t.gameObject;
		}

		static T Path<T>(Transform root, string path) where T : Component
		{
			GameObject go = Path(root, path);
			// Returns the component already on the object, or adds one.
			return go.GetComponent<T>() ?? go.AddComponent<T>();
		}

		/// <summary>A stars progress bar with the children it looks up.</summary>
		static CStarsProgress StarsProgress(Transform parent, string path)
		{
			CStarsProgress progress = Path<CStarsProgress>(parent, path);
			// The mask is made here, and the FillBar path below then resolves under it by name.
			progress.m_FillBarMask = (RectTransform)Obj("FillBarMask", progress.transform, typeof(RectTransform)).transform;
			Path(progress.transform, "FillBarMask/FillBar", typeof(Image));
			// m_Counter is the pin's parent, the Counter object, not the pin itself.
			progress.m_Counter = Path(progress.transform, "Counter/Tear Drop Pin", typeof(Image)).transform.parent;
			progress.m_CounterText = Path<Text>(progress.transform, "Counter/Text");
			progress.m_Total = Path<Text>(progress.transform, "Total");
			return progress;
		}

		static void MakeDirectory()
		{
			NewProp<CPropertyInt>("ChapterIndex", true);
			NewProp<CPropertyInt>("LevelIndex", true);
			NewProp<CPropertyBool>("MusicEnabled", true, p => p.m_ValueNewGame = true);
			NewProp<CPropertyInt>("StoreTab");

			// Level assets come first because MakeLevel below needs the tile pack, the ammo and
			// the prefab list they build.
			MakeLevelAssets();
			Directory = Player.CreateAsset<CLevelDirectory>(d => d.name = "LevelDirectory");
			Directory.m_Chapters = new CChapterData[2];
			// Two chapters of two levels each. For c = 1 this gives Chapter2, named Farm, with
			// music Chapter2, holding Level2_1 and Level2_2.
			for (int c = 0; c < 2; c++)
			{
				CChapterData chapter = Player.CreateAsset<CChapterData>(ch =>
				{
					ch.name = "Chapter" + (c + 1);
					ch.m_ChapterName = c == 0 ? "Graveyard" : "Farm";
					ch.m_Music = "Chapter" + (c + 1);
					ch.m_StarsNeeded = 4;
					ch.m_Badge = new Sprite();
				});
				chapter.m_Levels = new CLevelData[2];
				for (int l = 0; l < 2; l++) chapter.m_Levels[l] = MakeLevel(c + 1, l + 1);
				Directory.m_Chapters[c] = chapter;
			}

			// A chapter unlock costs 500 of the game currency. BuildMenu reads it back from
			// s_Items under the same key.
			s_Items["ChapterUnlock"] = Player.CreateAsset<CGameItem>(i =>
			{
				i.name = "ChapterUnlock";
				i.m_DisplayName = "Chapter unlock";
				i.m_Path = CGameItem.eAcquisition.SPEND_GAME_CURRENCY;
				i.m_Amount = 500;
			});

			MakePrefab("ChapterBadge", go =>
			{
				CChapterSelector selector = go.AddComponent<CChapterSelector>();
				selector.m_Badge = go.AddComponent<Button>();
				go.AddComponent<Animator>().AddClip("State=1", 1f, "UnlockFanfareComplete");
				selector.m_Title = Path<Text>(go.transform, "Title");
				selector.m_BadgeImage = Path<SpriteRenderer>(go.transform, "BadgeImage");
				selector.m_ArrowToNext = Path(go.transform, "Arrow");
				selector.m_Progress = StarsProgress(go.transform, "Progress");
			});
		}

		/// <summary>The level-select menu: chapter strip, level grid of 20 slots, unlock popup, store and a quick-play button.</summary>
		static void BuildMenu(GameObject menu)
		{
			Transform root = menu.transform;
			// One background per chapter, so two chapters give Background_World01 and
			// Background_World02.
			for (int i = 1; i <= Directory.m_Chapters.Length; i++) Path(root, "Background_World0" + i, typeof(CanvasGroup));
			GameObject chapters = Path(root, "Chapters", typeof(CanvasGroup), typeof(ScrollRect));
			Path(chapters.transform, "GauzeBackground");
			GameObject badges = Obj("Badges", chapters.transform, typeof(RectTransform), typeof(GridLayoutGroup));
			GameObject levels = Path(root, "Levels", typeof(CanvasGroup), typeof(ScrollRect));
			Path(levels.transform, "Red Background");
			Path(levels.transform, "Chapter Label/Label", typeof(Text));
			Path(levels.transform, "Chapter Label/Close", typeof(Button));
			// Twenty slots in groups of ten. For i = 13 the path is Patches/Group 2/Level14.
			for (int i = 0; i < 20; i++)
			{
				Transform slot = Path(levels.transform, "Patches/Group " + (i / 10 + 1) + "/Level" + (i + 1), typeof(CLevelSelector)).transform;
				Path(slot, "Unlocked/Button", typeof(Button));
				Path(slot, "Unlocked/Number", typeof(Text));
				for (int s = 1; s <= 3; s++)
				{
					Path(slot, "Unlocked/Star" + s + "/Empty");
					Path(slot, "Unlocked/Star" + s + "/Patch");
				}
				Path(slot, "Locked/Number", typeof(Text));
				// Each slot starts with its Unlocked part hidden.
				slot.Find("Unlocked").gameObject.SetActive(false);
			}
			// The level grid starts hidden behind the chapter strip.
			levels.SetActive(false);

			CLevelSelectMenu select = menu.AddComponent<CLevelSelectMenu>();
			select.m_Music = "Menu";
			select.m_ChapterIndexProperty = Prop<CPropertyInt>("ChapterIndex");
			select.m_LevelIndexProperty = Prop<CPropertyInt>("LevelIndex");
			select.m_Directory = Directory;
			select.m_MusicEnabled = Prop<CPropertyBool>("MusicEnabled");
			select.m_ChapterSelectorPrefab = Prefab("ChapterBadge");
			select.m_Chapters = chapters.transform;
			select.m_ChapterBadges = badges.transform;
			select.m_Levels = levels.transform;
			select.m_LevelPatches = levels.transform.Find("Patches");
			select.m_ChapterUnlockItem = s_Items["ChapterUnlock"];

			GameObject popup = Path(root, "ChapterUnlockPopup");
			Path<Button>(popup.transform, "Panel/ButtonBuyUnlock").onClick.AddPersistentListener(select.PurchaseChapter);
			Button cancel = Path<Button>(popup.transform, "Panel/ButtonCancel");
			// Cancel first calls the menu's CancelPurchaseChapter, then hides the popup.
			cancel.onClick.AddPersistentListener(select.CancelPurchaseChapter);
			cancel.onClick.AddPersistentListener(() => popup.SetActive(false));
			popup.SetActive(false);
			select.m_ChapterUnlockPopup = popup;
			select._store = BuildStore(root);

			CLevelSetter quick = Path(root, "QuickPlay", typeof(Button)).AddComponent<CLevelSetter>();
			// Quick play sets index 0.
			quick.IndexToSet = 0;
			quick.ChapterIndexProperty = Prop<CPropertyInt>("ChapterIndex");
			quick.LevelIndexProperty = Prop<CPropertyInt>("LevelIndex");
			AddUIToMenu(menu);
		}
	}
}
