using UnityEngine;
using Xunit;

// The bag, from the main screen.
[Collection("net")]
public class BagJobTests
{
	const string Num = "warehouse_item_3041/warehouse_itemnum_label";

	// The bag opens on its consumables: using one stamina potion (20016) takes it from the cell and gives the
	// stamina; selling one (28300) takes the next and the reward tip shows its price.
	[Fact]
	public void BagUsesThenSellsAnItem()
	{
		TestSupport.EnterMainScreen();
		TestSupport.Tap("10016/opbtn_container/PreBaseTitle_Btn");
		Assert.Equal("3", TestSupport.Text(Num));
		TestSupport.Tap("warehouse_item_3041");
		TestSupport.Tap("guild_standconfirm1_btn");
		TestSupport.Tap("wis_affirm_sell_btn");
		Assert.True(TestSupport.RunUntil(() => TestSupport.Text(Num) == "2"));
		Assert.Equal(10, KnapsackManager.GetInstance().GetPp());

		TestSupport.Tap("guild_standconfirm2_btn");
		TestSupport.Tap("wis_affirm_sell_btn");
		Assert.True(TestSupport.RunUntil(() => TestSupport.Text("RewardTipPanel/reward_list/reward_item(Clone)/knapsack_item_num_lab") == "10"));
		Assert.Equal(LanguageManager.GetInstance().GetText("knapsack_item_1001"), TestSupport.Text("reward_item(Clone)/knapsack_item_name_lab"));
		Assert.Equal("1", TestSupport.Text(Num));
		Assert.Equal(10, KnapsackManager.GetInstance().GetItemNum(1001));
	}

	// An item with no sell price: its sell button is refused by the code's own tip; no sale dialog opens.
	[Fact]
	public void BagRefusesToSellAnItemWithNoPrice()
	{
		TestSupport.EnterMainScreen();
		TestSupport.Tap("10016/opbtn_container/PreBaseTitle_Btn");
		TestSupport.Tap("warehouse_item_3005");
		TestSupport.Tap("guild_standconfirm2_btn");
		Assert.True(TestSupport.RunUntil(() => TestSupport.Text("weaktip_text_label") == LanguageManager.GetInstance().GetText("sell_item_fail")));
		Assert.Null(PlayerInput.Find("WarehouseItemSellPanel"));
	}
}
