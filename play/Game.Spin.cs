// The start's set-up for the daily spin (J15): its scene, the popup that shows the prize, and the menu's way in.
using RALRENOR.App;
using RALRENOR.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
	public static partial class Game
	{
		const string SpinScene = "DailySpin";

		static partial void SetupSpin()
		{
			using (Player.Suspend())
			{
				MakePrefab("SpinPopup", go =>
				{
					CPopup popup = go.AddComponent<CPopup>();
					PopupList(popup, "TextFields", "TextSpec", ("id", "body"), ("component", Obj("Body", go.transform, typeof(Text)).GetComponent<Text>()));
					AddPopupClose(go, "LevelSelectSvZ");
				});
			}
			Player.RegisterScene(SpinScene, BuildSpin);
		}

		/// <summary>The wheel turns about z in place; the head waits above it until the drop.</summary>
		static void BuildSpin()
		{
			Required();
			AddBackToSpin();
			GameObject spinner = Obj("Spinner", null, typeof(Rigidbody), typeof(ConstantForce), typeof(BoxCollider));
			Rigidbody spinnerBody = spinner.GetComponent<Rigidbody>();
			spinnerBody.useGravity = false;
			spinnerBody.angularDrag = 1f;
			spinnerBody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
			spinner.GetComponent<BoxCollider>().size = new Vector3(4f, 4f, 1f);
			for (int i = 1; i <= 8; i++) Obj("Slot" + i, spinner.transform, typeof(SpriteRenderer));
			GameObject head = Obj("Head", null, typeof(Rigidbody), typeof(SphereCollider), typeof(HeadInSlot));
			head.transform.position = new Vector3(0f, 4f, 0f);
			Obj("Pegs");
			GameObject canvas = Obj("Canvas", null, typeof(Canvas));
			DailySpin spin = Obj("DailySpin").AddComponent<DailySpin>();
			spin.popupPrefab = s_Prefabs["SpinPopup"];
			spin.spinnerBody = spinnerBody;
			spin.headBody = head.GetComponent<Rigidbody>();
			Obj("DropButton", canvas.transform, typeof(Button)).GetComponent<Button>().onClick.AddListener(spin.Spin);
		}

		static partial void AddSpinToMenu(GameObject menu)
		{
			GameObject button = Obj("DailySpinButton", menu.transform, typeof(Button));
			CNavigation nav = button.AddComponent<CNavigation>();
			nav.m_bSceneTransition = true;
			nav.m_SceneName = SpinScene;
			// onClick calls CNavigation.OnClick, which goes through the menu's CUIManager to Selected.
			button.GetComponent<Button>().onClick.AddPersistentListener(nav.OnClick);
		}
	}
}
