using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// Stores, VIP and recharge, activities and sign-in, from the main screen.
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

	// The store opens on its soul crystal tab. The first good bought is marked sold, its price leaves the
	// currency bar and the good is in the bag; the next costs more than is left: the not-enough tip, no request.
	[Fact]
	public void StoreBuysAGoodThenTipsWhenTooLittleIsLeft()
	{
		TestSupport.EnterMainScreen();
		TestSupport.Tap("10027/opbtn_container/PreBaseTitle_Btn");
		string bar = "CurrencyShowItem_Obj/cost_ItemVal_Label";
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find(bar) != null && TestSupport.Text(bar) == "100"));
		TestSupport.Tap(Row + "store_buy_btn");
		Assert.True(TestSupport.RunUntil(() => TestSupport.Text(bar) == "20"));
		Assert.NotNull(PlayerInput.Find(Row + "store_item_sold_label"));
		Assert.Equal(10, KnapsackManager.GetInstance().GetItemNum(3035));

		TestSupport.Tap(Row + "store_buy_btn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("weaktip_text_label") != null));
		Assert.Equal(LanguageManager.GetInstance().GetText("knapsack_item_1_not_enough_tip"), TestSupport.Text("weaktip_text_label"));
		Assert.Single(GameServerStandIn.GetLog(), l => l.StartsWith("22506 "));
		Assert.Equal("20", TestSupport.Text(bar));
	}

	// The normal store's currency bar shows the diamonds; its "+" opens the VIP screen. A purchase there asks
	// for an order (302) and goes to the platform's pay, which on this platform never grants it: the screen
	// closes and the diamonds stay as they were, past the first recharge check.
	[Fact]
	public void VipPurchaseLeavesTheDiamondsUnchanged()
	{
		TestSupport.EnterMainScreen();
		TestSupport.Tap("10027/opbtn_container/PreBaseTitle_Btn");
		TestSupport.Tap("StorePanel/Grid/111");
		string diamonds = "UI_Root/Camera/StorePanel/store_currencypos_go/CurrencyShow_Obj/CurrencyShow_Grid/CurrencyShowItem_Obj/";
		Assert.True(TestSupport.RunUntil(() => TestSupport.Text(diamonds + "cost_ItemVal_Label") == "500"));
		TestSupport.Tap(diamonds + "cost_ItemAdd_Sprite");
		TestSupport.Tap("price_btn");
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("VipPanel") == null));
		PlayerLoop.RunSeconds(16f);
		Assert.Contains(GameServerStandIn.GetLog(), l => l.StartsWith("302 ") && l.Contains("\"goodId\":1"));
		Assert.Equal(500, KnapsackManager.GetInstance().GetDiamond());
		Assert.Equal("500", TestSupport.Text(diamonds + "cost_ItemVal_Label"));
	}

	// The activities open on the sign-in tab: tapping today signs in (25201) and its reward is in the bag; a
	// second tap finds the day signed: no second request, the reward's detail shows what the bag holds.
	[Fact]
	public void SignInTodayOnceFromTheActivities()
	{
		TestSupport.EnterMainScreen();
		TestSupport.Tap("10029/opbtn_container/PreBaseTitle_Btn");
		TestSupport.Tap(Day);
		Assert.True(TestSupport.RunUntil(() => KnapsackManager.GetInstance().GetItemNum(1001) == 100));
		TestSupport.Tap(Day);
		Assert.True(TestSupport.RunUntil(() => PlayerInput.Find("ItemDetailInfoPanel") != null));
		Assert.Equal("100", TestSupport.Text("item_detail_info_num_value"));
		Assert.Single(GameServerStandIn.GetLog(), l => l.StartsWith("25201 "));
	}

	// A good sent with extra properties in its "data" keeps each one, name and value, for the item's detail.
	[Fact]
	public void StoreGoodKeepsItsExtraProperties()
	{
		var good = new Base.StoreItemInfo(JsonCSTool.JsonValue.Parse("{\"id\":3,\"type\":800101,\"num\":1,\"currency\":50,\"currencyType\":1,\"isBuy\":0,\"data\":{\"attack\":12,\"hp\":40}}"));
		Assert.Equal(new[] { "attack:12", "hp:40" }, good.GetAdditonProp().Select(p => p.Key + ":" + p.Value));
	}
}
