/*
 * Drives one talent slot in the talent panel: it finds its widgets by name, draws the slot for the
 * gift's current state and sends upgrade requests to the server. DisposeState is the hub. With
 * isClick false it redraws labels, icon and buttons for the GiftState. With isClick true it runs
 * the action for that state, which is either a tip or an upgrade request through OnClickPromote. A
 * long press on the promote button counts planned steps on a timer and sends them as one request
 * on release. The server reply goes through TalentLvUpSuccess, which refreshes hero or eidolon
 * data and asks the owning controller for new state.
 */
using UnityEngine;
namespace Base
{
	public class EidolonTalentItemController
	{
		GameObject tipsIcon;

		private string mGrayAtlas = "eidolon_talent_icons_gray_atlas";
		private string mAtlas = "eidolon_talent_icons_atlas";
		public GameObject mIconParent;
		public GameObject mPromoteBtn;
		public GameObject mPromoteDisabledBtn;
		public GameObject mIconBtn;
		public GameObject mOpenLabelObj;
		public GameObject mPromoteObj;
		public GameObject mMaxLvObj;
		public UILabel mLvLabel;
		public UILabel mNameLabel;
		public UILabel mAddNatureLabel;
		public UILabel mAddNatureNumLabel;
		public UILabel mCoinLabel;
		public UILabel mPromoteLabel;
		public UILabel mPromoteDisabledLabel;
		public GameObject mNoOpenLabelObj;
		public UILabel mNoOpenLabel;
		public UISprite mIconSprite;
		public GameObject mTipObj;

		public BJLanguageTextPair mOpenLabel;

		LSharpBehavior mBehavior;
		/// <summary>
		/// Cleared while an upgrade request is pending so that clicks are ignored until
		/// UpgradeSuccess or UpgradeFail sets it again.
		/// </summary>
		bool mIsClick = true;
		/// <summary>
		/// Snapshots taken by GetOldInfo before a request, so the reply handler can broadcast the
		/// old and new battle props side by side.
		/// </summary>
		HeroInfo mOldHeroInfo;
		EidolonInfo mOldEidolonInfo;
		EidolonGiftInfo mGiftInfo;
		int mOpenLv;
		int mBattlePropGift;
		string mBattlePropGiftName;
		int mEidolonId;
		EidolonInfo mInfo;
		EidolonGiftPropConfig mPropConfig;
		int mCurTalentLv;
		int mCoinNum;
		EidolonTalentController mCtrl;
		//使用计时器
		Timer mPressPromoteTimer; 
		/// <summary>
		/// Long-press accumulators. mPressPromoteNum counts planned levels, mPressPromotePpNum
		/// counts planned steps (the num sent to the server), and mPressPromoteTotalCost is their
		/// summed coin cost. All are reset when the press ends.
		/// </summary>
		int totalStrengthen;
		int mPressPromoteNum;
		int mPressPromotePpNum;
		int mPressPromoteTotalCost;
		/// <summary>
		/// Looks up every widget by its control name on the behaviour, so these names must match
		/// the prefab. Both promote buttons share the click handler, but only the enabled button
		/// gets the press handler, so a long press only works while it is shown.
		/// </summary>
		public EidolonTalentItemController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mIconParent = mBehavior.GetCtrl("icon_parent");
			mPromoteBtn = mBehavior.GetCtrl("promote_btn");
			mPromoteDisabledBtn = mBehavior.GetCtrl("promote_disabled_btn");
			mIconBtn = mBehavior.GetCtrl("icon_bg");
			mOpenLabelObj = mBehavior.GetCtrl("open_label_obj");
			mNoOpenLabelObj = mBehavior.GetCtrl("no_open_label_obj");
			mPromoteObj = mBehavior.GetCtrl("promote_obj");
			mMaxLvObj = mBehavior.GetCtrl("lv_max_obj");
			
			//UILabel
			mLvLabel = mBehavior.GetLabel("lv_label");
			mNameLabel = mBehavior.GetLabel("name_label");
			mAddNatureLabel = mBehavior.GetLabel("add_nature_label");
			mCoinLabel = mBehavior.GetLabel("coin_label");
			mPromoteLabel = mBehavior.GetLabel("promote_label");
			mPromoteDisabledLabel = mBehavior.GetLabel("promote_disabled_label");
			mAddNatureNumLabel = mBehavior.GetLabel("add_nature_num_label");
			mNoOpenLabel = mBehavior.GetLabel("no_open_label");
			mOpenLabel = mBehavior.GetTextPair("open_label");
			mTipObj = mBehavior.GetCtrl("tip_box_parent");
			
			//UISprite
			mIconSprite = mBehavior.GetSprite("icon_c");

			tipsIcon = mBehavior.GetCtrl("talent_tip_icon");
			mOpenLabel.label.gameObject.SetActive(false);
			tipsIcon.SetActive(false);
       		
 			//对象监听事件
			UIEventListener.Get(mPromoteBtn).onClick = OnClickPromoteBtn;
			UIEventListener.Get(mPromoteDisabledBtn).onClick = OnClickPromoteBtn;
			UIEventListener.Get(mIconBtn).onClick = OnClickIconBtn;
			UIEventListener.Get(mPromoteBtn).onPress = OnPressPromoteBtn;
		}
		/// <summary>
		/// Must run before any redraw, because DisposeState reads mGiftInfo. A press timer left
		/// from an earlier binding is stopped and dropped, so the next press creates a fresh one.
		/// </summary>
		public void Init(int eidolonId,EidolonGiftInfo gift,EidolonTalentController ctrl)
		{
			mCtrl = ctrl;
			mEidolonId = eidolonId;
			mGiftInfo = gift;
			DisposeState();
			
			// The gift type suffix gives each slot a distinct object name.
			mBehavior.gameObject.name = "talent_item(Clone)" + gift.GetGiftType();
			if(mPressPromoteTimer!=null)
				{mPressPromoteTimer.StopTimer();}
			mPressPromoteTimer = null;
		}
		bool PointIsMeet()
		{
			return true;
		}
		/// <summary>
		/// 状态处理
		/// </summary>
		void DisposeState(bool isClick = false, int num = 1)
		{
			// Resets the promote and max-level areas first, because the open_allMeet branch swaps
			// them and a later redraw in another state must undo that.
			mPromoteObj.SetActive(true);
			mMaxLvObj.SetActive(false);
			switch(mGiftInfo.GetCurGiftState())
			{
				case GiftState.open_talentMeet_CoinMeet:
					if(isClick)
					{
						mPromoteBtn.GetComponent<Collider>().enabled = false;
						OnClickPromote(num);
					}
					else
					{
						OpenBasicSet();
						SetBtnState(true,true);
					}
					break;
				case GiftState.open_talentDissatisfy_CoinMeet:
					if(isClick)
					{
						WeakTip();
					}
					else
					{
						OpenBasicSet();
						SetBtnState(false,true);
					}
					break;
				case GiftState.open_talentMeet_CoinDissatisfy:
					if(isClick)
					{
						WeakTip(true);
					}
					else
					{
						OpenBasicSet();
						SetBtnState(false,false);
					}
					break;
				case GiftState.open_talentDissatisfy_CoinDissatisfy:
					if(isClick)
					{
						WeakTip();
					}
					else
					{
						OpenBasicSet();
						SetBtnState(false,false);
					}
					break;
				case GiftState.open_allMeet:
					if(isClick)
					{
						WeakTipController.Create(LanguageManager.GetInstance().GetText("talent_meet_level"));
					}
					else
					{
						OpenBasicSet();
						SetBtnState(false,false);
						mMaxLvObj.SetActive(true);
						mPromoteObj.SetActive(false);
						mCoinLabel.text = LanguageManager.GetInstance().GetText("talent_meet_level");
						mPromoteLabel.text = LanguageManager.GetInstance().GetText("talent_the_highest");
						mPromoteDisabledLabel.text = LanguageManager.GetInstance().GetText("talent_the_highest");
					}
					break;
				// A click in this state does nothing. Only the redraw path handles it.
				case GiftState.cannotOpen:
					if(!isClick)
					{
						NotOpenBasicSet();
						NotOpenSpecialSet();
					}
					break;
				// BasicSet sets the button captions to the prompt text, so these lines overwrite
				// them with the open caption.
				case GiftState.mayOpen_CoinMeet:
					if(isClick)
					{
						mPromoteBtn.GetComponent<Collider>().enabled = false;
						OnClickPromote(num);
					}
					else
					{
						NotOpenBasicSet();
						mPromoteLabel.text = LanguageManager.GetInstance().GetText("open_label");
						mPromoteDisabledLabel.text = LanguageManager.GetInstance().GetText("open_label");
						SetBtnState(true,true);
					}
					break;
				case GiftState.mayOpen_CoinDissatisfy:
					if(isClick)
					{
						WeakTip(true);
					}
					else
					{
						NotOpenBasicSet();
						mPromoteDisabledLabel.text = LanguageManager.GetInstance().GetText("open_label");
						SetBtnState(false,false);
					}
					break;
				case GiftState.open_intervalLvDissatisfy_CoinMeet:
					if(isClick)
					{
						WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("talent_intervalLv"),mGiftInfo.GetPromoteIntervalLv()));
					}
					else
					{
						OpenBasicSet();
						SetBtnState(false,true);
						// The disabled button shows the level needed for the next promotion
						// instead of the prompt text.
						mPromoteDisabledLabel.text = string.Format(LanguageManager.GetInstance().GetText("awake_item_level_label"),mGiftInfo.GetPromoteIntervalLv().ToString());
					}
					break;
				case GiftState.open_intervalLvDissatisfy_CoinDissatisfy:
					if(isClick)
					{
						WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("talent_intervalLv"),mGiftInfo.GetPromoteIntervalLv()));
					}
					else
					{
						OpenBasicSet();
						SetBtnState(false,false);
						mPromoteDisabledLabel.text = string.Format(LanguageManager.GetInstance().GetText("awake_item_level_label"),mGiftInfo.GetPromoteIntervalLv().ToString());
					}
					break;
			}
		}
		/// <summary>
		/// Coin shortfalls use the knapsack not-enough tip from GlobalConfig. Every other failed
		/// check shows the generic not-enough-level text.
		/// </summary>
		void WeakTip(bool isCoin = false)
		{
			if(isCoin)
			{
				//货币不足弹出提示
				WeakTipController.Create(GlobalConfig.GetKnapsackNotEnoughTip(1001, true), true);
			}
			else
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("talent_no_lv"));
			}
		}
		/// <summary>
		/// Any click runs the state's click action. The state decides whether this becomes a tip or
		/// a request.
		/// </summary>
		void OnClickPromoteBtn(GameObject go)
		{
			if(!mIsClick)
				{return;}
			DisposeState(true);
		}
		//长按加点事件
		void OnPressPromoteBtn(GameObject go,bool canPress)
		{
			//长按升级
			if(canPress)
			{
				if(mPressPromoteTimer == null)
				{
					//检测按下屏幕时间
					mPressPromoteTimer = Timer.Create(mPromoteBtn,PressThing,0.3f,0.1f);
				}
				mPressPromoteTimer.StartTimer();
			}
			else
			{
				if(mPressPromoteTimer!=null)
				{
					mPressPromoteTimer.StopTimer();
				}
				if(mPressPromotePpNum!=0)
				{
					DisposeState(true, mPressPromotePpNum);
				}
				mPressPromoteNum = 0;
				mPressPromotePpNum = 0;
				mPressPromoteTotalCost = 0;
				totalStrengthen = 0;
				
			}
		}
		//长按天赋提高的效果
		void PressThing(float time)
		{
			mPressPromotePpNum ++;
			mPressPromoteNum = mPressPromoteNum + mGiftInfo.GetIntervalLv();
			int NowlevenNum = mGiftInfo.GetCurTalentLv() + mPressPromoteNum;
			int oldTotalCost = mPressPromoteTotalCost;
			mPressPromoteTotalCost = mPressPromoteTotalCost + mGiftInfo.GetNeedCostCoinNum(NowlevenNum);
			
			if(mPressPromoteTotalCost > KnapsackManager.GetInstance().GetCoin()
			|| NowlevenNum > mGiftInfo.GetEidolonLevel())
			{
				mPressPromoteTotalCost = oldTotalCost;
				mPressPromoteNum = mPressPromoteNum - mGiftInfo.GetIntervalLv();
				mPressPromotePpNum --;
				NowlevenNum = mGiftInfo.GetCurTalentLv() + mPressPromoteNum;
			}
			mLvLabel.text = string.Format(LanguageManager.GetInstance().GetText("awake_item_level_label"),NowlevenNum);
			string jdpropValue = BattleExtraProp.JudgeRate(mGiftInfo.GetCurLvStrengthen(NowlevenNum).ToString(),mGiftInfo.GetGiftType());
			mAddNatureNumLabel.text = "+" + jdpropValue;
			mCoinLabel.text = mPressPromoteTotalCost.ToString();
			TotalLvDesc(mGiftInfo.GetPromoteIntervalLv()+mPressPromoteNum,mGiftInfo.GetGiftType(),mGiftInfo.GetGiftName());
		}
		/// <summary>
		/// 下一级的属性描述(数值，属性类型，属性名)
		/// </summary>
		/// <param name="talenLv"></param>
		/// <param name="giftType"></param>
		/// <param name="name"></param>
		void NextLvDesc(int talenLv,int giftType,string name)
		{
			int levelUpLimit = GlobalConfig.GetInstance().GetEidolonMaxLevel();
			mPropConfig = EidolonManager.GetInstance().GetEidolonGiftPropMapByKey(giftType,talenLv);
			mNameLabel.text = LanguageManager.GetInstance().GetText(mPropConfig.GetNmaeKey());
			if(talenLv < levelUpLimit)
			{
				string jdpropValue = BattleExtraProp.JudgeRate(mPropConfig.GetStrengthen().ToString(),giftType);
				mAddNatureNumLabel.text = LanguageManager.GetInstance().GetText("battle_prop_"+name);
				mAddNatureNumLabel.text = mAddNatureNumLabel.text +"+"+ jdpropValue;
				mAddNatureNumLabel.gameObject.SetActive(true);
				mAddNatureLabel.text = LanguageManager.GetInstance().GetText("talent_next_level");
			}
			else
			{
				mAddNatureLabel.text = LanguageManager.GetInstance().GetText("talent_meet_level");
				mAddNatureNumLabel.gameObject.SetActive(false);
			}
		}
		/// <summary>
		/// 长按提升 总的属性加成
		/// TotalLvDesc(期望等级，属性类型，属性名)
		/// </summary>
		/// <param name="futureTalentLv"></param>
		/// <param name="giftType"></param>
		/// <param name="name"></param>
		void TotalLvDesc(int futureTalentLv,int giftType,string name)
		{
			int levelUpLimit = GlobalConfig.GetInstance().GetEidolonMaxLevel();
			int checkFutL = futureTalentLv;
			if((checkFutL <= levelUpLimit)&&(checkFutL <= HeroManager.GetInstance().GetLevel()))
			{
				EidolonGiftPropConfig propConfig1 = EidolonManager.GetInstance().GetEidolonGiftPropMapByKey(giftType,futureTalentLv);
				//这里要发现天赋最终总带来的加成
				totalStrengthen = totalStrengthen + mPropConfig.GetStrengthen();
	
				mPropConfig = EidolonManager.GetInstance().GetEidolonGiftPropMapByKey(giftType,checkFutL);
				mNameLabel.text = LanguageManager.GetInstance().GetText(mPropConfig.GetNmaeKey());
			}
		}
		
		/// <summary>
		/// 激活成功
		/// </summary>
		/// <param name="json"></param>
		void DeblockingSuccess(JsonValue json)
		{
			mPromoteLabel.text = LanguageManager.GetInstance().GetText("talent_prompt");
			mIconSprite = NGUIUtility.SetAtlas(mAtlas,mIconSprite.transform,mGiftInfo.GetGiftType().ToString());
			TalentLvUpSuccess(json);
			//播放特效
			GameObject effect = AssetBundleLoad.Instance.CreateGameObject("Tishendianji_effect");
			Transform effectTran = effect.transform;
			effectTran.SetParent(mBehavior.gameObject.transform);
			effectTran.localPosition = Vector3.zero;
			effectTran.localScale = Vector3.one;
			EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel",mEidolonId);
		}
		/// <summary>
		/// 激活失败
		/// </summary>
		/// <param name="json"></param>
		void DeblockingFail(JsonValue json)
		{
		}
		/// <summary>
		/// 升级成功
		/// </summary>
		/// <param name="json"></param>
		void TalentLvUpSuccess(JsonValue json)
		{
			RewardManager.GetInstance().ProcessCurrency(json,false,false);
			if (IsHero()) 
			{
				HeroInfo heroInfo = new HeroInfo(json);
				EventNotificationCenter.GetInstance().Broadcast<JsonValue,JsonValue>("refresh_hero_prop",mOldHeroInfo.GetBattleJson(),heroInfo.GetBattleJson());
				HeroManager.GetInstance().HeroInfoPropChange(heroInfo);
			}
			else
			{
				EidolonInfo eidolonInfo = new EidolonInfo();
				eidolonInfo.Init(json.Get("eidolon"));
				EventNotificationCenter.GetInstance().Broadcast<JsonValue,JsonValue>("refresh_hero_prop",mOldEidolonInfo.GetBattleProp().GetPropJson(),eidolonInfo.GetBattleProp().GetPropJson());
	    		EidolonManager.GetInstance().ChangeEidolonInfo(eidolonInfo);
	    	}
			EventNotificationCenter.GetInstance().Broadcast("eidolon_info_refresh");
			mCtrl.GetNewState();
			mPromoteBtn.GetComponent<Collider>().enabled = true;
  		}
  		/// <summary>
  		/// 外部控件重新赋值
  		/// </summary>
  		public void SetNewState()
  		{
  			if (IsHero()) 
			{
				mGiftInfo = HeroManager.GetInstance().GetHeroInfo().GetGiftInfoByGiftType(mGiftInfo.GetGiftType());
			}
			else
			{
	    		mGiftInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId).GetGiftInfoByGiftType(mGiftInfo.GetGiftType());
	    	}
  			DisposeState();
  		}
		/// <summary>
		/// 点击升级按钮
		/// </summary>
		void OnClickPromote(int num = 1)
		{
			GetOldInfo();
			mIsClick = false;
			SocketNetCommand socket = new SocketNetCommand(NetProtocol.ON_UPGRADE_TALENT,UpgradeSuccess,UpgradeFail);
			socket.AddField("battlePropType",mGiftInfo.GetGiftType());
			socket.AddField("eidolonId",mEidolonId);
			socket.AddField("num", num);
		   	SocketManager.GetInstance().Send(socket);
		}
		/// <summary>
		/// Also sets mIsClick back to true, because TalentLvUpSuccess only re-enables the collider.
		/// </summary>
		void UpgradeSuccess(JsonValue json)
		{
			TalentLvUpSuccess(json);
			//播放特效
			GameObject effect = AssetBundleLoad.Instance.CreateGameObject("Tishendianji_effect");
			Transform effectTran = effect.transform;
			effectTran.SetParent(mBehavior.gameObject.transform);
			effectTran.localPosition = Vector3.zero;
			effectTran.localScale = Vector3.one;
			mPromoteBtn.GetComponent<Collider>().enabled = true;
			mIsClick = true;
			EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel",mEidolonId);
		}
		//获取数据
		void GetOldInfo()
		{
			if (IsHero()) 
			{
				mOldHeroInfo = HeroManager.GetInstance().GetHeroInfo();
			}
			else
			{
				mOldEidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId);
			}
		}
		/// <summary>
		/// Only restores input. The slot is not redrawn, so it keeps showing the state from before
		/// the request.
		/// </summary>
		void UpgradeFail(JsonValue json)
		{
			mPromoteBtn.GetComponent<Collider>().enabled = true;
			mIsClick = true;
		}
		/// <summary>
		/// 点击Icon
		/// </summary>
		void OnClickIconBtn(GameObject go)
		{
			EidolonTalentTipController.Create(mEidolonId,mTipObj,mGiftInfo.GetGiftType(),
			mGiftInfo.GetCurTalentLv(),mGiftInfo.GetGiftName(),mGiftInfo.GetCurGiftState(),mGiftInfo);
		}

		/// <summary>
		/// 已经开启
		/// </summary>
		void OpenBasicSet()
		{
			BasicSet();
			
			mLvLabel.text = LanguageManager.GetInstance().GetText("talent_level")+" "+mGiftInfo.GetCurTalentLv().ToString();
			int tt = mGiftInfo.GetCurTalentLv();
			mLvLabel.text = string.Format(LanguageManager.GetInstance().GetText("awake_item_level_label"),tt);

			mOpenLabelObj.SetActive(false);
		}
		/// <summary>
		/// 未开启
		/// </summary>
		void NotOpenBasicSet()
		{
			BasicSet();

			mLvLabel.text = string.Empty;
			mAddNatureLabel.text = string.Format(LanguageManager.GetInstance().GetText("eidolon_level_lv_"+mGiftInfo.GetOpenLvQuality()),mGiftInfo.GetOpenLvStep().ToString());
			mAddNatureNumLabel.text = LanguageManager.GetInstance().GetText("open_label");

			//LanguageTextPair拉起刷新
			mOpenLabelObj.SetActive(true);
			mOpenLabel.Refresh();
			
			
		}
		/// <summary>
		/// 未开启特殊设置
		/// </summary>
		void NotOpenSpecialSet()
		{
			mIconSprite = NGUIUtility.SetAtlas(mGrayAtlas,mIconSprite.transform,mGiftInfo.GetGiftType().ToString());

			mNoOpenLabelObj.SetActive(true);
			mPromoteObj.SetActive(false);
			mMaxLvObj.SetActive(false);
			mPromoteDisabledBtn.SetActive(false);
			mNoOpenLabel.text = LanguageManager.GetInstance().GetText("no_open_label");
		}
		/// <summary>
		/// 基本设置
		/// </summary>
		void BasicSet()
		{
			mIconSprite.spriteName = mGiftInfo.GetGiftType().ToString();
			mCoinNum = mGiftInfo.GetNeedCostCoinNum();
			NextLvDesc(mGiftInfo.GetPromoteIntervalLv(),mGiftInfo.GetGiftType(),mGiftInfo.GetGiftName());
			mCoinLabel.text = mCoinNum.ToString();
			mPromoteLabel.text = LanguageManager.GetInstance().GetText("talent_prompt");
			mPromoteDisabledLabel.text = LanguageManager.GetInstance().GetText("talent_prompt");
			mAddNatureLabel.color = Color.white;
			mAddNatureNumLabel.color = Color.white;
			
			mNoOpenLabelObj.SetActive(false);
			mPromoteObj.SetActive(true);
			mMaxLvObj.SetActive(false);
			
			mIconSprite = NGUIUtility.SetAtlas(mAtlas,mIconSprite.transform,mGiftInfo.GetGiftType().ToString());
		}
		/// <summary>
		/// 根据满足条件设置按钮状态
		/// </summary>
		void SetBtnState(bool isMeet, bool isCoin = false)
		{
			if (isMeet) 
			{
				mPromoteBtn.SetActive(true);
				mPromoteDisabledBtn.SetActive(false);
			}
			else
			{
				mPromoteBtn.SetActive(false);
				mPromoteDisabledBtn.SetActive(true);
			}
			if(isCoin)
			{
				mCoinLabel.color = Color.white;
			}
			else
			{
				mCoinLabel.color = new Color(208f/255f,77f / 255f,77f/255f);	
			}
		}
		/// <summary>
		/// 判断是否是英雄 
		/// </summary>
		/// <returns></returns>
		bool IsHero()
		{
			if (mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
