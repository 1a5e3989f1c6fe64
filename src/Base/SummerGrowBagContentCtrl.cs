/*
 * Shows the summer growth-bag activity panel. Create loads the prefab, attaches this controller
 * and calls Init, which stores the refresh callback and requests the event details. The panel
 * stays hidden until HandlerData gets a success reply, caches the buy state, required VIP level,
 * target count and end time, and runs Refresh, which builds one SummerGrowItemCtrl per target in
 * the grid. The buy button and a claimable item both send OTHER_ACTIVITY_GET_REWARD, told apart by
 * the isBuy field. Their replies update the button and item states and tell the owner through
 * mRefreshCallBack whether any reward can still be claimed.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
	//[活动期间]夏日成长礼
	public class SummerGrowBagContentCtrl : OtherActContentBaseCtrl
	{	
		private const int DEFAULT_FIRST_DATY_INDEX = 1;		
		private const string GUI_PATH = "SummerGrowBagContentObj";
		
		protected UILabel mTitleTimeDes;
		protected UILabel mTitleTimeLabel;
		protected UILabel mCenterTitle;
		protected UILabel mRuleTitle;
		protected UILabel mRuleLabel;		
		
		private UILabel mVipDes;
		private UILabel mBuyBtnLabel;
		private UILabel mUnAbleBuyBtnLabel;
		private UILabel mCostValueLabel;
		
		private GameObject mBuyAbleBtn;
		private GameObject mBuyUnAbleBtn;
		private GameObject mBuyedBtn;	

		private UIGrid mGird;
		private GameObject mRewardItemPre;
		
		/// <summary>
		/// Event object from the last successful detail reply. Refresh and its helpers read
		/// targets, costMoney and beginTime from it, so none of them may run before HandlerData has
		/// set it.
		/// </summary>
		protected JsonValue mData;
		private bool mIsBuy;
		private int mTargetVipLv;
		private int mDays;
		private long mEndEventTime;
		private UIScrollView mScrollView;

		/// <summary>
		/// Item controllers keyed by each target's targetIndex. It is null until the first
		/// RefreshRewardItems builds the grid; later refreshes only update existing keys. A
		/// duplicate targetIndex in the reply makes Dictionary.Add throw.
		/// </summary>
		private Dictionary<int, SummerGrowItemCtrl> mItemCtrlList;
       	/// <summary>
       	/// targetIndex of the last claim request, read back in ReceiveRewardCallBack to mark that
       	/// item received; a second claim sent before the first reply overwrites it.
       	/// </summary>
       	private int mCatchReceivedId;

		public SummerGrowBagContentCtrl(LSharpBehavior behavior)
			: base(behavior)
		{
			// mOActType and aom are sent as holidayType and eventId in every request this panel
			// makes.
			mOActType = ActThemeType_.summerAct;
			aom=4;

			// Stays hidden until the first successful detail reply has filled in every label.
			mBehavior.gameObject.SetActive(false);

			mTitleTimeDes=mBehavior.GetLabel("activityContentActTime");
			mTitleTimeLabel=mBehavior.GetLabel("activityContentActTimeLabel");
			mCenterTitle=mBehavior.GetLabel("activityContenCenterTitleLabel");
			mRuleTitle=mBehavior.GetLabel("activityContenBottomTitleLabel");
			mRuleLabel=mBehavior.GetLabel("activityContentRuleLabel");
			
			mVipDes=mBehavior.GetLabel("activityContentCanBuyLabel");
			mBuyBtnLabel=mBehavior.GetLabel("activityContentBuyBtnAbleLabel");
			mUnAbleBuyBtnLabel=mBehavior.GetLabel("activityContentBuyBtnUnableLabel");
			mCostValueLabel=mBehavior.GetLabel("activityContentCostValue");

			mBuyAbleBtn=mBehavior.GetCtrl("activityContentBuyBtnAble");
			mBuyUnAbleBtn=mBehavior.GetCtrl("activityContentBuyBtnUnable");
			mBuyedBtn=mBehavior.GetCtrl("activityContentBuyBtnBuyed");

			mRewardItemPre=mBehavior.GetCtrl("activityContentItem");
			// The item template stays inactive; SummerGrowItemCtrl.Create clones it and the
			// clone's Init activates the copy.
			mRewardItemPre.SetActive(false);
			mGird=mBehavior.GetGrid("activityContentGrid");		

			mCenterTitle.text=LanguageManager.GetInstance().GetText("summer_act_growbg_title");
			mRuleTitle.text=LanguageManager.GetInstance().GetText("summer_act_pay_return_rule_title");
			mBuyBtnLabel.text = LanguageManager.GetInstance().GetText("summer_act_growbg_buy_label");
			// Both buy buttons share one caption, but only mBuyAbleBtn gets a click handler below.
			mUnAbleBuyBtnLabel.text = LanguageManager.GetInstance().GetText("summer_act_growbg_buy_label");
			mTitleTimeDes.text = LanguageManager.GetInstance().GetText ("activityContentItemTimeDesLabel") + ":";

			mScrollView = mBehavior.GetCtrl("activityContentScrollview").GetComponent<UIScrollView>();

			UIEventListener.Get(mBuyAbleBtn).onClick=OnClickBuy;
		}

		public static SummerGrowBagContentCtrl Create(GameObject parent, SystemDelegate.BoolIntDelegate cb)
		{
			GameObject prefab = AssetBundleLoad.Instance.LoadObject<GameObject>(GUI_PATH, ".prefab");
			GameObject go = NGUITools.AddChild(parent, prefab);
			SummerGrowBagContentCtrl ctrl = BaseBehavior.GetControllerObj<SummerGrowBagContentCtrl>(go);
			ctrl.Init(cb);
			return ctrl;
		}
		
		private void Init(SystemDelegate.BoolIntDelegate cb)
		{
			mRefreshCallBack=cb;
			RequestEventData();
		}

		private void RequestEventData()
		{
			// The reply goes to HandlerData; the same request is sent again after a successful
			// purchase to reload the event.
			SocketNetCommand data=new SocketNetCommand(NetProtocol.OTHER_ACTIVITY_GET_VENT_DETAILS, HandlerData);
			data.AddField("holidayType",(int)this.mOActType);
			data.AddField("eventId",this.aom);
			SocketManager.GetInstance().Send(data);
			data=null;
		}
		
		private void HandlerData(JsonValue json)
		{
			// An sc of 0 means success; any other code leaves the panel and the cached fields
			// untouched.
			if (json.Get("sc").GetInt() == 0)
			{
				mData=json.Get("eventJo");
				// Any buyTime above zero counts as bought.
				mIsBuy=mData.Get("buyTime").GetLong()>0?true:false;
				mTargetVipLv=mData.Get("vipLevel").GetInt();
				// The number of targets, used only in the rule text.
				mDays=mData.Get("targets").GetLength();
				mEndEventTime=mData.Get("endEventTime").GetLong();	
				Refresh();
				mBehavior.gameObject.SetActive(true);
			}
		}
		
		/// <summary>
		/// 刷新总体UI
		/// </summary>
		private void Refresh()
		{
			RefreshTitleUI();
			RefreshBuyInfoView();
			RefreshRewardItems();
			RefreshEffectClip();
			// Rule 1 takes the VIP level and the target count, rule 2 the target count. Each rule
			// gets its number as a prefix, and the two are joined by a newline.
			string rule1=string.Format(LanguageManager.GetInstance().GetText("summer_act_growbg_rule1"),mTargetVipLv,mDays);	
			string rule2=string.Format(LanguageManager.GetInstance().GetText("summer_act_growbg_rule2"),mDays);	
			mRuleLabel.text="1、"+rule1+"\n"+"2、"+rule2;
		}

		/// <summary>
		/// Hides all three buttons first so that only one state shows. At or above mTargetVipLv it
		/// shows the bought or buy button, and the VIP hint only while unbought. Below that level
		/// only the unable button shows, and mVipDes keeps whatever visibility it had. Example:
		/// target 5, player 6, isBuy false gives the buy button plus the hint.
		/// </summary>
		private void RefreshBuyBtnState(bool isBuy)
		{
			mBuyedBtn.SetActive(false);
			mBuyAbleBtn.SetActive(false);
			mBuyUnAbleBtn.SetActive(false);
			if(VipManager.GetInstance().GetVipLevel()>=mTargetVipLv)
			{
				mBuyedBtn.SetActive(isBuy);
				mBuyAbleBtn.SetActive(!isBuy);	
				mVipDes.gameObject.SetActive(!isBuy);	
			}
			else
				mBuyUnAbleBtn.SetActive(true);	
		}

		/// <summary>
		/// 刷新标题的UI
		/// </summary>
		private void RefreshTitleUI()
		{
			mTitleTimeLabel.text =GetTimeRangeStr();
		}

		protected void RefreshEffectClip()
		{
			// Binds each WidgetRenderQueueModifier under the scroll view to the scroll view's
			// panel through a PanelClipForCustom and swaps its shaders, so effects inside the list
			// clip with the panel. AddComponentIfNull keeps repeated calls from stacking
			// components.
			WidgetRenderQueueModifier[] clips=mScrollView.GetComponentsInChildren<WidgetRenderQueueModifier>();
			for(int i=0;i<clips.Length;i++)
			{
				PanelClipForCustom modifier=BJUtility.AddComponentIfNull<PanelClipForCustom>(clips[i].gameObject);
				ResetShaderImpl(clips[i].gameObject);
				modifier.clipPanel=mScrollView.panel;
				modifier.xoffsetCustom=0.007f;
				modifier.yoffsetCustom=-0.02f;
			}
		}

		protected void ResetShaderImpl(GameObject go)
		{
			// Renderer.materials returns per-renderer material instances, so the shader change
			// leaves the shared material asset alone.
			Renderer[] views=go.GetComponentsInChildren<Renderer>();
			foreach (Renderer r in views)
			{
				foreach (Material m in r.materials)
				{
					m.shader=Shader.Find("Galrotra/Particles/Additive Clip 1");
				}
			}
		}	
		
		private void RefreshRewardItems()
		{	
			JsonValue targets=mData.Get("targets");
			// On the first call it clears the grid and creates one item per target, each wired to
			// OnReciveReward. On later calls it only sets the receive state of items whose
			// targetIndex already exists, so targets that appear later get no item.
			if(mItemCtrlList==null)
			{
				BJUtility.PurgeChildren(mGird.gameObject,true);	
				mItemCtrlList=new Dictionary<int, SummerGrowItemCtrl>();
				for(int i=0;i<targets.GetLength();i++)
				{
					SummerGrowItemCtrl prizeCtrl=SummerGrowItemCtrl.Create(mRewardItemPre,mGird.gameObject,targets.Get(i),OnReciveReward);
					mItemCtrlList.Add(targets.Get(i).Get("targetIndex").GetInt(),prizeCtrl);
				}
			}
			else
			{	
				for(int i=0;i<targets.GetLength();i++)
				{
					int id=targets.Get(i).Get("targetIndex").GetInt();
					if(mItemCtrlList.ContainsKey(id))
						mItemCtrlList[id].Refresh((ActRecStateType)targets.Get(i).Get("receiveState").GetInt());
				}
			}
		}
		
		/// <summary>
		/// 刷新购买界面的状态
		/// </summary>
		private void RefreshBuyInfoView()
		{
			mVipDes.text = string.Format(LanguageManager.GetInstance().GetText("summer_act_growbg_buy_des"),mTargetVipLv);
			mCostValueLabel.text = mData.Get("costMoney").GetInt()+"";
			RefreshBuyBtnState(mIsBuy);
		}		
		
		/// <summary>
		/// 获取标题的时间信息格式
		/// </summary>
		/// <returns>The time range string.</returns>
		private string GetTimeRangeStr()
		{
			// Chinese uses the Chinese format joined by 至, other languages a dash. The start comes
			// from beginTime, the end from the cached endEventTime.
			if(LanguageManager.GetInstance().IsChinese())
				return GetTimeStr(mData.Get("beginTime").GetInt(), CHINESE_TIME_FORMAT) + "至" + GetTimeStr(mEndEventTime, CHINESE_TIME_FORMAT);
			else
				return GetTimeStr(mData.Get("beginTime").GetInt(), OTHER_TIME_FORMAT) + "-" + GetTimeStr(mEndEventTime, OTHER_TIME_FORMAT);
		}
			
		private void OnClickBuy(GameObject go)
		{
			// An already bought bag ignores the click; after endEventTime a tip is shown and
			// nothing is sent.
			if(mIsBuy)
			{
				return; 
			}
			if(GameManager.GetInstance().GetCurrentTime()>mEndEventTime)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("grow_bg_has_end"),true);
				return;
			}
			SocketNetCommand data=new SocketNetCommand(NetProtocol.OTHER_ACTIVITY_GET_REWARD, BuyCallBack);
			data.AddField("holidayType",(int)mOActType);
			data.AddField("eventId",aom);
			data.AddField("isBuy",1);
			data.SetBlockType(BlockType.no_mask);
			SocketManager.GetInstance().Send(data);
		}
       
        private void OnReciveReward(int id)
		{
			// Cached before sending because the reply handler gets only the JSON, not the id.
			mCatchReceivedId=id;
			SocketNetCommand data=new SocketNetCommand(NetProtocol.OTHER_ACTIVITY_GET_REWARD, ReceiveRewardCallBack);
			data.AddField("holidayType",(int)mOActType);
			data.AddField("eventId",aom);
			// isBuy 0 with a targetIndex claims one target, while isBuy 1 without it is the
			// purchase.
			data.AddField("isBuy",0);
			data.AddField("targetIndex",id);
			data.SetBlockType(BlockType.no_mask);
			SocketManager.GetInstance().Send(data);
		}
		
		private void BuyCallBack(JsonValue json)
		{
			if (json.Get("sc").GetInt() == 0)
			{
				// Reports true because the purchase makes the first target claimable below.
				if(mRefreshCallBack!=null)
					mRefreshCallBack(true,aom);
				ActivityDataManager.instance.RefreshSingleEventNotif((int)mOActType,aom);
				WeakTipController.Create(LanguageManager.GetInstance().GetText("grow_bg_buy_success"),true);
				// A fresh detail request is sent, and until it returns the state is patched
				// locally: marked bought, button redrawn, target 1 set claimable. When the reply
				// arrives, Refresh updates items in place because mItemCtrlList already exists.
				RequestEventData();
				mIsBuy=true;
				RefreshEffectClip();
				RefreshBuyBtnState(mIsBuy);
				if(mItemCtrlList.ContainsKey(1))
					mItemCtrlList[1].Refresh(ActRecStateType.canReceive);
			}						
		}
        
        private void ReceiveRewardCallBack(JsonValue json)
		{
			if (json.Get("sc").GetInt() == 0)
			{
				RewardManager.GetInstance().ProcessCurrency(json,true,false);
				if(mItemCtrlList.ContainsKey(mCatchReceivedId))
					mItemCtrlList[mCatchReceivedId].Refresh(ActRecStateType.cantReceive_received);
				// Reports true if any item is still canReceive, else false. Example: targets 1 and
				// 2 are claimable and 1 is claimed; item 2 is still canReceive, so the callback
				// gets true.
				foreach(var v in mItemCtrlList)
				{
					if(v.Value.GetReceiveState()==ActRecStateType.canReceive)
					{
						mRefreshCallBack(true,aom);
						return ;
					}
				}
				mRefreshCallBack(false,aom);
			}						
		}

		public void OnDestroy()
		{
		}
		
		public void Close()
		{
			// Unity's Destroy only takes effect later in the frame, so deactivating first hides
			// the panel at once.
			if(mBehavior!=null && mBehavior.gameObject != null)
			{
				mBehavior.gameObject.SetActive(false);
				GameObject.Destroy(mBehavior.gameObject);
			}
		}
	}
}
