/*
 * Spins the daily wheel, then works out the slot from where the head sits around the spinner and
 * checks that the log and the popup name that slot.
 */
using RALRENOR.Framework;
using UnityEngine;
using Xunit;

public class DailySpinTests
{
	[Fact]
	public void TheSpinSettlesAndNamesTheSlotTheHeadStopsIn()
	{
		Start.Run("click LevelSelectMenu/DailySpinButton\nclick DropButton\nwait 5");

		Transform head = GameObject.Find("Head").transform, spinner = GameObject.Find("Spinner").transform;
		Vector3 dir = head.position - spinner.position;
		float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - spinner.localEulerAngles.z;
		// The 337.5 offset makes each 45-degree sector an index: an angle of 0 gives 337.5 / 45 =
		// 7.5, floor 7, slot 2; an angle of 22.5 wraps to 0, index 0, slot 5.
		int slot = new[] { 5, 1, 8, 4, 7, 3, 6, 2 }[Mathf.FloorToInt(Mathf.Repeat(angle + 337.5f, 360f) / 45f)];
		Assert.NotEqual(0f, spinner.localEulerAngles.z);
		Assert.Contains("Winning Slot: " + slot, Player.History);
		CPopup popup = Object.FindObjectOfType<CPopup>();
		Assert.Equal(GameObject.Find("Canvas").transform, popup.transform.parent);
		Assert.Equal("WINNING SLOT IS... " + slot, popup.GetTextFieldByID("body").text);
	}
}
