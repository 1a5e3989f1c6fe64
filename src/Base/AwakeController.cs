/*
 * Drives the awake tab for the hero or one eidolon. Init attaches the tab prefab once, InitStart
 * looks up its widgets, and GetAwakeItemList binds one item row and one prop row for each
 * AwakeType value. SendAwakeCommand checks the level cap and material stock, stores the chosen
 * type, info and effect callback, and sends the request. AwakeSuccess uses that stored state when
 * the reply arrives: it updates the managers, redraws the matching rows and runs the callback. The
 * field type decides the request shape, and the value 2 selects the eidolon path.
 */
using UnityEngine;
using SystemDelegate;
using System;
using System.Collections.Generic;

namespace Base
{
	public class AwakeController
	{
		/// <summary>
		/// Object name of the tab prefab. Init both looks it up under the behaviour and loads it by
		/// this name, so finding it means the tab is already built.
		/// </summary>
		const string TAB_AWAKE_NAME = "eidolon_info_awake_content";
		public BJLanguageTextPair awakeTimceText_;
		public UILabel awakeCostNumLabel_;
		public GameObject playerIconParent_;
		public UILabel playerLevel_;
		public GameObject awakeItem_;
		public GameObject awakeItemGrid_;
		public UILabel playerStar_;
		public UILabel typeOrStar;
		public GameObject modleOffest_;
		public GameObject matPathBtnPrimary;
		public GameObject matPathBtnSenior;
		BJLanguageTextPair pressText;
		GameObject heroAwakeObj;
		GameObject eidolonAwakeObj;
		GameObject mTipCloseIcon;
		public GameObject[] itemObj;
		public GameObject[] propObj;
		public GameObject natureItemParent;
		public GameObject natureItem;
		GameObject scoll;
		GameObject mLightTipGo;		
		/// <summary>
		/// Row controllers in the order Enum.GetValues yields AwakeType values; GetAwakeItemList
		/// clears and refills both lists, and AwakeSuccess indexes them by the type's value minus
		/// one.
		/// </summary>
		List<AwakeItemController> itemList_ = new List<AwakeItemController>();
		List<AwakePropInfoItemController> propList_ = new List<AwakePropInfoItemController>();
		AwakeInfo info_;
		EidolonInfo eidolonInfo_;
		HeroInfo heroInfo;
		EidolonInfo mOldEidolonInfo;
		HeroInfo mOldHeroInfo;
		/// <summary>
		/// Looked up by eidolon id in AwakeSuccess, so a matching item receives the fresh info
		/// after an awake.
		/// </summary>
		Dictionary<int, AwakeEidolonItemController> itemDic_ = new Dictionary<int, AwakeEidolonItemController>();

		int eiId_;
		int type;
		/// <summary>
		/// Prop type of the request in flight, read by AwakeSuccess to pick which row to redraw.
		/// </summary>
		AwakeType newType_;
		LSharpBehavior behavior_;
		GameObject tipsIcon;
		/// <summary>
		/// Effect callback kept from SendAwakeCommand until the reply reaches AwakeSuccess.
		/// </summary>
		VoidDelegate playEffectFun_;
		GameObject propList;
		UISprite mAwakePanelBg;
		GameObject testBtn;
		public AwakeController(LSharpBehavior behavior)
		{
			behavior_ = behavior;
			GuidePause.SetReady(behavior_.gameObject, false);
		}
		public static AwakeController Create(int eidolonId, GameObject awakeObj,int awakeType)
		{
			var c = BaseBehavior.GetControllerObj<AwakeController>(awakeObj);
			// An id of 0 hides the tab object, but Init still runs for it.
			if(eidolonId == 0)
			{
				awakeObj.SetActive(false);
			}
			c.Init(eidolonId);
			c.type = awakeType;
		    return c;
		}
		public void InitStart()
		{
			awakeTimceText_ = behavior_.GetTextPair("awake_item_level_label");
			awakeCostNumLabel_ = behavior_.GetLabel("awake_item_cost_stone_label");
			playerIconParent_ = behavior_.GetCtrl("awake_player_item_icon_parent");
			playerLevel_ = behavior_.GetLabel("awake_player_item_level");
			awakeItem_ = behavior_.GetCtrl("awake_right_middle_item");
			awakeItemGrid_ = behavior_.GetCtrl("awake_right_middle_grid");
			playerStar_ = behavior_.GetLabel("awake_player_star_item");
			typeOrStar = behavior_.GetLabel("awake_star_or_type_label");
			matPathBtnPrimary = behavior_.GetCtrl("cost_mat_get_path_btn_primary");
			matPathBtnSenior = behavior_.GetCtrl("cost_mat_get_path_btn_senior");
			pressText = behavior_.GetTextPair("awake_bottom_press_label");
			heroAwakeObj = behavior_.GetCtrl("hero_awake_obj");
			eidolonAwakeObj = behavior_.GetCtrl("eidolon_awake_obj");
			natureItemParent = behavior_.GetCtrl("eidolon_nature_grid");
			natureItem = behavior_.GetCtrl("eidolon_nature_item");
			scoll = behavior_.GetCtrl("eidolon_item_scoll");
			propList = behavior_.GetCtrl("prop_list");
			tipsIcon = behavior_.GetCtrl("awake_tip_icon");
			mTipCloseIcon = behavior_.GetCtrl("btn_tip_close");
			mAwakePanelBg = behavior_.GetSprite("awake_panel_bg");
			modleOffest_ = behavior_.GetCtrl("awake_modle_offest");
			// Array sizes follow the child counts, and each slot is found by name with its index
			// appended; for example, index 2 looks up awake_right_middle_item_2.
			itemObj = new GameObject[awakeItemGrid_.transform.childCount];
			propObj = new GameObject [propList.transform.childCount];
			for(int i = 0; i < awakeItemGrid_.transform.childCount; i++)
			{
				itemObj[i] = behavior_.GetCtrl("awake_right_middle_item_" + i);
			}
			for(int i = 0; i < propList.transform.childCount; i++)
			{
				propObj[i] = behavior_.GetCtrl ("awake_prop_info_item" + i);
			}
		}
		void InitText()
		{
			pressText.Refresh();
			awakeTimceText_.Refresh();
		}
		void Init(int eiId)
		{
			eiId_ = eiId;

			// Stop unless the id is the hero's own character id or has an eidolon config; in that
			// case nothing is loaded or refreshed.
			if(eiId_ != HeroManager.GetInstance().GetHeroInfo().GetCharactorId() && EidolonManager.GetInstance().GetEidolonConfig(eiId_) == null)
			{
				return;
			}

			// The prefab is created and the widgets are looked up only on the first Init; later
			// calls reuse them and only refresh text and rows.
			if(behavior_.GetCtrl(TAB_AWAKE_NAME) == null)
			{
				var objParent = AssetBundleLoad.Instance.CreateGameObject(TAB_AWAKE_NAME);
				NGUIUtility.SetParent(objParent, behavior_.gameObject);
				behavior_.RecordUI(objParent.transform, true);
				behavior_.SetTabDepth();
				// Runs after the new tab is parented and recorded, so its lookups run against the
				// tab just attached.
				InitStart();
			}

			InitText();
			GetAwakeItemList(eiId_, type);
		}
		void OnPlayerInit(GameObject go)
		{
		}
		public void RefreshEidolonModleText(EidolonInfo eInfo)
		{
		}
		/// <summary>
		/// Stores the id and type that later sends use, then rebinds every row with the current id.
		/// </summary>
		public void GetAwakeItemList(int charactorId, int awakeType)
		{
			this.type = awakeType;
			this.eiId_ = charactorId;

			int index = 0;
			itemList_.Clear();
			propList_.Clear();

			// Row index pairs with the index-th enum value, so itemObj and propObj need at least as many
			// children as AwakeType has values, or indexing throws.
			foreach (AwakeType key in Enum.GetValues(typeof(AwakeType)))
			{
				var item = BaseBehavior.GetControllerObj<AwakeItemController>(itemObj[index]);
				item.Init(key, this, index, GetCurEidolonId());
				itemList_.Add(item);

				var propItem = BaseBehavior.GetControllerObj<AwakePropInfoItemController>(propObj[index]);
				propItem.Init(key, GetCurEidolonId());
				propList_.Add(propItem);

				index++;
			}
		}
		/// <summary>
		/// Returns quietly when the owner's level does not exceed the current awake level of
		/// propType, or when stock is short; a tip appears only when isClick is true. Example: an
		/// eidolon at level 30 with attack awake level 30 is refused with the max-level tip.
		/// </summary>
		public void SendAwakeCommand(AwakeType propType, AwakeInfo info, int costNumPrimary,int costNumSenior, int awakeNum, bool isClick, VoidDelegate playEffectFun)
		{	
			// Snapshots the hero or eidolon info before sending, so AwakeSuccess can broadcast the
			// old battle props next to the new ones.
			GetOldInfo ();
			if(awakeNum == 0)
			{
				awakeNum = 1;
			}
			// Only type 2 looks up the eidolon; any other type, or an id with no eidolon info, is
			// checked against the hero's level.
			EidolonInfo curEidolonInfo = type == 2 ? EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eiId_) : null;
			if(curEidolonInfo != null)
			{
				if(curEidolonInfo.GetLevel() <= info.GetAwakeLevel((int)propType))
				{
					if(isClick)
					{
						BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("awake_max_level_tip"), true);
					}
					return;
				}
			}
			else
			{
				if(HeroManager.GetInstance().GetHeroInfo().GetLevel() <= info.GetAwakeLevel((int)propType))
				{
					if(isClick)
					{
						BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("awake_max_level_tip"), true);
					}
					return;
				}
			}
			if(!KnapsackManager.GetInstance().IsAwakeCoinEnough(costNumPrimary, costNumSenior))
			{
				if(isClick)
				{
					BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("no_enough_props"), true);
				}
				return;
			}
			// When both materials cost zero, nothing is sent, even though the stock check above
			// passed.
			if(costNumPrimary <= 0 && costNumSenior <= 0)
			{
				return;
			}
			// Kept in fields because AwakeSuccess is invoked by the reply, not from here.
			playEffectFun_ = playEffectFun;
			info_ = info;
			newType_ = propType;
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_SEND_AWAKE, new NetDelegate(AwakeSuccess));
			cmd.AddField("battlePropType",(int)propType);
			cmd.AddField("type", type);
			// The eidolon id goes into the request only for type 2.
			if(type == 2)
			{
				cmd.AddField("eidolonId", eiId_);
			}
			cmd.AddField("num", awakeNum);
			SocketManager.GetInstance().Send(cmd);
		}
		/// <summary>
		/// Credits currency and shows a success tip, then updates whichever of hero or eidolon the
		/// reply carries. json ends up as the last of those present and feeds the row refresh.
		/// </summary>
		void AwakeSuccess(JsonValue jsonData)
		{
			RewardManager.GetInstance().ProcessCurrency(jsonData, false, false);
			BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("awake_success_tip"), true);

			JsonValue json = null;

			if(jsonData.Get("hero") != null && !jsonData.Get("hero").IsNull())
			{
				HeroInfo tempInfo = new HeroInfo(jsonData);
				// Broadcasts the old props from the snapshot taken in SendAwakeCommand against the
				// new ones, before the manager is updated.
				EventNotificationCenter.GetInstance().Broadcast<JsonValue, JsonValue>("refresh_hero_prop", mOldHeroInfo.GetBattleProp().GetPropJson(), tempInfo.GetBattleProp().GetPropJson());
				HeroManager.GetInstance().HeroInfoPropChange(tempInfo);
				json = jsonData.Get("hero");
			}
			if(jsonData.Get("eidolon") != null && !jsonData.Get("eidolon").IsNull())
			{
				EidolonInfo tempInfo = new EidolonInfo();
				tempInfo.Init(jsonData.Get("eidolon"));
				// The old props are read from the manager here, so this broadcast must come before
				// ChangeEidolonInfo below.
				EventNotificationCenter.GetInstance ().Broadcast<JsonValue, JsonValue>("refresh_hero_prop",EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID (tempInfo.GetEidolonID ()).GetBattleProp ().GetPropJson(), tempInfo.GetBattleProp().GetPropJson());
				json = jsonData.Get("eidolon");
				EidolonManager.GetInstance().ChangeEidolonInfo(tempInfo);

				if(itemDic_.ContainsKey(tempInfo.GetEidolonID()))
				{
					itemDic_[tempInfo.GetEidolonID()].ReplaceEidolonInfo(tempInfo);
				}
			}
			if(json != null)
			{
				AwakeInfo info = new AwakeInfo(json);
				// The row is found at the enum value minus one. This matches GetAwakeItemList's
				// fill order when the values start at 1 and run consecutively, since
				// Enum.GetValues returns them in ascending numeric order.
				itemList_[(int)newType_ - 1].RefreshAwakeInfo(info, newType_, this, GetCurEidolonId());
				itemList_[(int)newType_ - 1].CreateEffect();
				propList_[(int)newType_ - 1].RefreshAwakeInfo(info, newType_, GetCurEidolonId());
				AwakeManager.GetInstance().RefreshLocalAwakeDic(info, eiId_);
			}
			var json1 = jsonData.Get("costInfo");
			int costPrimary = AwakeManager.GetInstance().GetCurAwakeMaterialNum(json1)[0];
			int costSenior = AwakeManager.GetInstance().GetCurAwakeMaterialNum(json1)[1];
			// The effect callback from the last SendAwakeCommand runs last, after all rows are
			// updated.
			if(playEffectFun_ != null)
			{
				playEffectFun_();
			}
		}
		public int GetCurEidolonId()
		{
			return eiId_;
		}
		public void OnDestroy()
		{
			// The Unity object test is also false for an object already destroyed; nulling the
			// field makes a second call do nothing.
			if(mLightTipGo)
			{
				UnityEngine.Object.Destroy(mLightTipGo);
				mLightTipGo = null;
			}
		}
		void GetOldInfo()
		{
			// With no eidolon info held, the hero info is snapshotted as mOldHeroInfo; otherwise
			// the eidolon's current info is.
			if(eidolonInfo_ == null)
			{
				mOldHeroInfo = HeroManager.GetInstance ().GetHeroInfo ();
			}
			else
			{
				mOldEidolonInfo = EidolonManager.GetInstance ().GetEidolonInfoMapByEidolonID(eidolonInfo_.GetEidolonID ());
			}
		}
	}
}
