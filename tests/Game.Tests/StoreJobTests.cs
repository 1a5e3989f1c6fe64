using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// Job 15: stores, VIP and recharge, activities and sign-in, from the main screen.
[Collection("net")]
public class StoreJobTests : System.IDisposable
{
	const string Row = "UI_Root/Camera/StorePanel/content_pos/ShopEStonePanel/store_item_scrollView/store_item_grid/store_item(Clone)/";
	const string Day = "UI_Root/Camera/ActivityBasePanel/activityBase_right/activityBase_ContentPos/SignInPanel(Clone)/signIn_item_scrollView/signIn_item_grid/signIn_item(Clone)";

	// The run's managers stay subscribed to the global events: a run ends with them.
	public void Dispose()
	{
		EventNotificationCenter.GetInstance().Cleanup();
		PlayerLoop.Reset();
	}

	// A tap once the object is there, as a typed line waits for it.
	static void Tap(string path)
	{
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find(path) != null));
		TestSupport.RunUntil(() => false, 300);
		PlayerInput.Tap(path);
	}

	static string Text(string path)
	{
		return PlayerInput.Find(path).GetComponent<UILabel>().text;
	}

	// The store opens on its soul crystal tab. The first good bought is marked sold, its price leaves the
	// currency bar and the good is in the bag; the next costs more than is left: the not-enough tip, no request.
	[Fact]
	public void StoreBuysAGoodThenTipsWhenTooLittleIsLeft()
	{
		TestSupport.EnterMainScreen();
		Tap("10027/opbtn_container/PreBaseTitle_Btn");
		string bar = "CurrencyShowItem_Obj/cost_ItemVal_Label";
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find(bar) != null && Text(bar) == "100"));
		Tap(Row + "store_buy_btn");
		Assert.True(TestSupport.RunUntil(() => Text(bar) == "20"));
		Assert.NotNull(PlayerInput.Find(Row + "store_item_sold_label"));
		Assert.Equal(10, KnapsackManager.GetInstance().GetItemNum(3035));

		PlayerInput.Tap(Row + "store_buy_btn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("weaktip_text_label") != null));
		Assert.Equal("knapsack_item_1_not_enough_tip", Text("weaktip_text_label"));
		Assert.Single(GameServerStandIn.GetLog(), l => l.StartsWith("22506 "));
		Assert.Equal("20", Text(bar));
	}

	// A purchase from the VIP screen asks for an order (302) and goes to the platform's pay, which on this
	// platform never grants it: the screen closes and the diamonds stay as they were, past the first recharge check.
	[Fact]
	public void VipPurchaseLeavesTheDiamondsUnchanged()
	{
		TestSupport.EnterMainScreen();
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("10027/opbtn_container/PreBaseTitle_Btn") != null));
		int diamonds = KnapsackManager.GetInstance().GetDiamond();
		Assert.Equal(500, diamonds);
		// What the diamond "+" of a currency bar does (PlayerMoneyItemController.OnClickRecharge).
		AssetBundleLoad.Instance.CreateGameObject("VipPanel");
		Tap("price_btn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("VipPanel") == null));
		PlayerLoop.RunSeconds(16f);
		Assert.Contains(GameServerStandIn.GetLog(), l => l.StartsWith("302 ") && l.Contains("\"goodId\":1"));
		Assert.Equal(diamonds, KnapsackManager.GetInstance().GetDiamond());
	}

	// The activities open on the sign-in tab: tapping today signs in (25201) and its reward is in the bag; a
	// second tap finds the day signed: no second request, the reward's detail shows what the bag holds.
	[Fact]
	public void SignInTodayOnceFromTheActivities()
	{
		TestSupport.EnterMainScreen();
		Tap("10029/opbtn_container/PreBaseTitle_Btn");
		Tap(Day);
		Assert.True(TestSupport.RunUntil(() => KnapsackManager.GetInstance().GetItemNum(1001) == 100));
		Tap(Day);
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("ItemDetailInfoPanel") != null));
		Assert.Equal("100", Text("item_detail_info_num_value"));
		Assert.Single(GameServerStandIn.GetLog(), l => l.StartsWith("25201 "));
	}
}
