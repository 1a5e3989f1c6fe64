/*
 * Shows the summer super gift bag panel. It requests the event details and wraps each entry of
 * shopGoodJa in a SupperGoodInfo keyed by goods ID. A SummerSupperBagItemCtrl is created in the
 * grid for each goods whose buy count is zero or less. A buy click looks up the goods and asks the
 * platform host for an order number. On success the reply and goods go to GamePlatform.Pay and
 * CloseActDel is invoked; on failure code 10011 shows a cannot-pay tip.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
	/// <summary>
	/// 用于保存商品信息和物品信息
	/// </summary>
	public class SupperGoodInfo
	{
		public GoodsInfo mGoodInfo;
		public List<KnapsackItem> mItemDatas;

		/// <summary>
		/// Reads the same JSON twice: once into GoodsInfo for the ID and buy count, once into
		/// RewardInfo for the item list.
		/// </summary>
		public SupperGoodInfo(JsonValue json)
		{
			mGoodInfo = new GoodsInfo();
			mGoodInfo.Init(json);
			mItemDatas = new RewardInfo(json).GetItems();
		}
	}

	public class SummerSupperBagContentCtrl : OtherActContentBaseCtrl
	{	
		private const int DEFAULT_FIRST_DATY_INDEX = 1;
		private const string GUI_PATH = "SummerSupperBagContentObj";
		
		private UIGrid mGrid;
		private GameObject mGiftBagItem;
		
		protected JsonValue mData;
		/// <summary>
		/// Invoked with a null GameObject once an order number arrives.
		/// </summary>
		public SystemDelegate.GoDelegate CloseActDel;

		private JsonValue mShopGoodData;
		/// <summary>
		/// Rebuilt on each successful detail reply; a duplicate goods ID makes Add throw.
		/// </summary>
		private Dictionary<int,SupperGoodInfo> mSupperGoodDic = new Dictionary<int, SupperGoodInfo>();
		/// <summary>
		/// Tiles of displayed goods keyed by goods ID, replaced by a new dictionary on each
		/// Refresh.
		/// </summary>
		private Dictionary<int,SummerSupperBagItemCtrl> mItemDic;
		private GoodsInfo mBuyGoodInfo;

		public SummerSupperBagContentCtrl(LSharpBehavior behavior)
			:base(behavior)
		{
			mOActType=ActThemeType_.summerAct;
			// Sent as eventId together with mOActType as holidayType.
			aom=5;

			mGiftBagItem=mBehavior.GetCtrl("activityContentItem");
			// The tile template stays inactive and is only cloned.
			mGiftBagItem.SetActive(false);

			mGrid=mBehavior.GetGrid("activityContentGrid");		
		}
		
		public static SummerSupperBagContentCtrl Create(GameObject parent)
		{
			GameObject prefab = AssetBundleLoad.Instance.LoadObject<GameObject>(GUI_PATH, ".prefab");
			GameObject go = NGUITools.AddChild(parent, prefab);
			SummerSupperBagContentCtrl ctrl = BaseBehavior.GetControllerObj<SummerSupperBagContentCtrl>(go);
			ctrl.Init();
			return ctrl;
		}
		
		private void Init()
		{
			RequestEventData();
		}
		
		private void RequestEventData()
		{
			SocketNetCommand data=new SocketNetCommand(NetProtocol.OTHER_ACTIVITY_GET_VENT_DETAILS, HandlerData);
			data.AddField("holidayType",(int)this.mOActType);
			data.AddField("eventId",this.aom);
			SocketManager.GetInstance().Send(data);
			data=null;
		}
		
		private void HandlerData(JsonValue json)
		{
			if (json.Get("sc").GetInt() == 0)
			{
				mData=json.Get("eventJo");
				mShopGoodData = mData.Get("shopGoodJa");

				// Cleared first so a repeated reply does not hit duplicate keys from the previous
				// one.
				this.mSupperGoodDic.Clear();

				for(int i=0; i<mShopGoodData.GetLength(); i++)
				{
					SupperGoodInfo info = new SupperGoodInfo(mShopGoodData.Get(i));
					this.mSupperGoodDic.Add(info.mGoodInfo.GetID(),info);
				}

				Refresh();
			}
		}
		
		/// <summary>
		/// 根据倍增的量计算模板ID
		/// </summary>
		/// <returns>The mod identifier.</returns>
		/// <param name="mModId">M mod identifier.</param>
		private int ComputeModId(int mModId)
		{
			int targetId = 0;
			int defaultId = 0;
			int multi = 1;
			int count = 0;
			int indexI = 0;
			targetId = mModId;
			//计算当前模板ID的位数
			while(targetId != 0)
			{
				targetId = targetId/10;
				count++;
			}
			targetId = mModId;
			//从高位向地位计算，取得需要进行加倍的那个位数，计算结果
			while(indexI !=(count-2))
			{
				targetId = targetId/10;
				indexI++;
				multi *= 10;
				defaultId = (targetId*10*multi) + (mModId - targetId*multi);
			}

			return defaultId;
		}

		/// <summary>
		/// 刷新UI
		/// </summary>
		private void Refresh()
		{
			this.mItemDic = new Dictionary<int, SummerSupperBagItemCtrl>();
			foreach(KeyValuePair<int, SupperGoodInfo> kv in mSupperGoodDic)
			{
				// Only goods with a buy count of zero or less get a tile; for example, a goods
				// with a buy count of 1 is skipped.
				if(kv.Value.mGoodInfo.GetBuyTimes() <= 0)
				{
					SummerSupperBagItemCtrl ctrl = SummerSupperBagItemCtrl.Create(
					                                                              mGrid.gameObject, 
					                                                              mGiftBagItem, 
					                                                              kv.Value, 
					                                                              OnClickBuyDel);
					this.mItemDic.Add(kv.Value.mGoodInfo.GetID(),ctrl);
				}
			}
			// Lays out the grid again after the tiles are added.
			mGrid.repositionNow = true;
			mGrid.Reposition();
		}

		/// <summary>
		/// 获得购买的订单号
		/// </summary>
		/// <param name="info">Info.</param>
		private void RequestOrderNumber(GoodsInfo info)
		{
			// Stored so the success handler knows which goods to pay for; a second request before
			// the reply overwrites it.
			this.mBuyGoodInfo = info;
			
			// Goes to the platform host and port instead of the game server, carrying login,
			// server, account, goods, store and role fields.
			SocketNetCommand data=new SocketNetCommand(302, RequestOrderNumberSuccess, RequestOrderNumberFail);
			data.SetHost(PlatformMetaData.Instance.slbHost);
			data.SetPort(PlatformMetaData.Instance.slbPort);
			data.AddField("loginId", SessionManager.GetInstance().GetLoginId());
			data.AddField("areaId", SessionManager.GetInstance().GetCurrentServerId());
			data.AddField("accountType", SessionManager.GetInstance().GetAccountType());
			data.AddField("goodId", this.mBuyGoodInfo.GetID());
			data.AddField("storeId", GamePlatform.GetInstance().GetStoreId());
			data.AddField("roleName",PlayerInfo.GetInstance().GetName());
			SocketManager.GetInstance().Send(data);
		}
        
        private void RequestOrderNumberSuccess(JsonValue json)
		{
			GamePlatform.GetInstance().Pay(json,this.mBuyGoodInfo);
			if(CloseActDel != null)
			{
				// Passes null because this close is not tied to a clicked object.
				GameObject go = null;
				CloseActDel(go);
			}
		}       
        
        private void RequestOrderNumberFail(JsonValue json)
		{
			int errType = json.Get("sc").GetInt();
			// Other failure codes show nothing.
			if(errType == 10011){
				BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("account_can_not_pay"),true);	
			}
		}

		private void OnClickBuyDel(int id)
		{
			// Ids not found in mSupperGoodDic are ignored.
			if(mSupperGoodDic.ContainsKey(id))
			{
				this.RequestOrderNumber(this.mSupperGoodDic[id].mGoodInfo);
			}			
		}

		public void OnDestroy()
		{
		}

	}
}
