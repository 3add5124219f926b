/*
 * Drives the store screen through newline-separated click scripts run by Start.Run or
 * Play.Device.Execute, then checks brains, scrap, inventory, the log history and the store
 * widgets. The path constants build on the Store prefix, so each step names one widget under the
 * store panel. Start.Saved seeds currency values before a run. GoogleIAB.testPaid decides whether
 * the currency pack purchase succeeds. Its reset in a finally block keeps the default unpaid for
 * every other test.
 */
using System.Linq;
using Play;
using Prime31;
using RALRENOR.App;
using RALRENOR.Framework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests
{
	const string Open = "click LevelSelectMenu/StoreButton\n";
	const string Store = "click LevelSelectMenu/Panel_Store/";
	const string Stetson = Store + "Page0/Wearables/StoreItem(Clone)/";
	const string Craft = Store + "Page0/Upgrades/CraftItem(Clone)/Buy\n";
	/// <summary>
	/// Opens the third tab, buys the brains pack there and confirms the IAP dialog; there is no
	/// trailing newline, so it must end a script.
	/// </summary>
	const string BuyPack = Store + "Tabs/Tab3\n" + Store + "Page2/Brains/StoreItem(Clone)/Buy\nclick LevelSelectMenu/IAPDialog(Clone)/ButtonA";

	static int Brains { get { return Game.Prop<CPropertyInt>("PremiumCurrency").Value; } }

	static bool Wears(string item)
	{
		CInventory.CPlayerItem owned;
		// Short-circuiting means owned is read only when the item is owned, and the item must also
		// be equipped to count.
		return CInventory.instance.DoesPlayerOwnItem(Game.Item(item), out owned) && owned.m_bIsEquipped;
	}

	[Fact]
	public void BrainsBuyAndEquipAWearableWhileTheCurrencyPackEndsUnpaid()
	{
		// Seeded with 400 brains, buying the Stetson (cost 300) leaves 100; the pack purchase then
		// fails unpaid, so the balance stays 100.
		Start.Run(Open + Stetson + "Buy\nclick LevelSelectMenu/PurchaseDialog(Clone)/Item/StoreItem(Clone)/Buy\n" + Store + "Tabs/Tab2\n" + Store + "Tabs/Tab1\n" + Stetson + "Equip\n" + BuyPack, Start.Saved(("PremiumCurrency", 400)));

		Assert.True(Wears("Stetson"));
		Assert.Equal("Stetson", Object.FindObjectOfType<SkinnedMeshRenderer>().sharedMaterial.name);
		Assert.Contains("Warning: Purchase result - False", Player.History);
		Assert.Equal(100, Brains);
	}

	[Fact]
	public void TilesFromPrefabsWithoutAnItemOrAPartImageShowTheItemsTheStoreGivesThem()
	{
		// Hand-run steps are given without trailing newlines, which is why Open is trimmed below.
		Start.Run("", Start.Saved(("Scrap", 1)));
		// The prefabs are altered only after the run starts and before the store opens, so the new
		// tiles are cloned from the stripped prefabs.
		Game.Prefab("StoreItem").GetComponent<CStoreItem>().m_ItemRef = null;
		Object.DestroyImmediate(Game.Prefab("CraftItem").transform.Find("Crafting/Part").GetComponent<RawImage>());
		Play.Device.Execute(Open.Trim());

		Assert.DoesNotContain(Player.History, l => l.StartsWith("Exception"));
		Assert.Equal("300", GameObject.Find("LevelSelectMenu/Panel_Store/Page0/Wearables/StoreItem(Clone)/Cost").GetComponent<Text>().text);
	}

	[Fact]
	public void APaidCurrencyPackGrantsItsBrains()
	{
		// Restored in finally even if the run throws, so later tests still see an unpaid purchase.
		GoogleIAB.testPaid = true;
		try
		{
			Start.Run(Open + BuyPack);
		}
		finally
		{
			GoogleIAB.testPaid = false;
		}

		Assert.Contains("Warning: Purchase result - True", Player.History);
		// With no saved balance the player starts at 100, as the refusal test shows, so 600 means
		// the paid pack added 500.
		Assert.Equal(600, Brains);
	}

	[Fact]
	public void AnUnaffordableItemIsRefusedAndTheBrainsTabOpens()
	{
		// The unseeded balance is 100, below the Stetson's 300, so the purchase is refused.
		Start.Run(Open + Stetson + "Buy");

		Assert.False(Wears("Stetson"));
		Assert.Equal(100, Brains);
		Assert.Equal(2, Game.Prop<CPropertyInt>("StoreTab").Value);
	}

	[Fact]
	public void CraftingConsumesTheScrapByTheDialogueAndByThePlan()
	{
		// Two scrap pay for two crafts, once through the dialog's ButtonA and once through the
		// plan's Craft button.
		Start.Run(Open + Craft + "click LevelSelectMenu/CraftDialog(Clone)/ButtonA\n" + Craft + "click LevelSelectMenu/CraftDialog(Clone)/Plan/Craft", Start.Saved(("Scrap", 2)));

		Assert.Equal(2, Player.History.Count(line => line.StartsWith("CRAFTED: ExplosiveArrows")));
		Assert.Equal(0, Game.Item("Scrap").m_CurrencyRef.Value);
		Assert.Equal(2, Game.Item("ExplosiveArrows").m_CurrencyRef.Value);
		// With no scrap left, the tab's Craftable badge is hidden by scaling it to zero, and the
		// part image below is greyed.
		Assert.Equal(Vector3.zero, GameObject.Find("LevelSelectMenu/Panel_Store/Tabs/Tab1/Craftable").transform.localScale);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f), GameObject.Find("LevelSelectMenu/Panel_Store/Page0/Upgrades/CraftItem(Clone)/Crafting/Part").GetComponent<RawImage>().color);
	}

	[Fact]
	public void OnAScaledCanvasTheCraftPlanAndItsIconsKeepTheirOwnSize()
	{
		Start.Run(Open.Trim(), Start.Saved(("Scrap", 1)));
		// The menu is shrunk after the store opens but before the craft dialog is created, so the
		// dialog is built under a scaled parent.
		GameObject.Find("LevelSelectMenu").transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		Play.Device.Execute(Craft.Trim());

		Transform plan = GameObject.Find("LevelSelectMenu/CraftDialog(Clone)/Plan").transform;
		Assert.Equal(Vector3.one, plan.parent.localScale);
		Assert.All(plan.GetComponentsInChildren<CStoreItem>(), icon => Assert.Equal(Vector3.one, icon.transform.localScale));
	}

	[Fact]
	public void CraftingWithoutScrapIsRefused()
	{
		Start.Run(Open + Craft);

		Assert.DoesNotContain(Player.History, line => line.StartsWith("CRAFTED"));
		Assert.Equal("Missing Crafting Parts!", Game.Prop<CPropertyString>("PopupBody01").Value);
	}
}
