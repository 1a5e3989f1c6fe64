/*
 * Runs the explore panel. Create loads the panel prefab, builds a controller with the scene id,
 * remaining count and time, binds it to a behaviour and calls Start. Start registers one handler
 * per scene type, finds the UI controls and shows the first scene. SetObjState is where scenes
 * change: it stores the scene config on ExploreDataManager, updates the count button, shows the
 * panel group for the scene type and passes the config to that type's handler. Replies to load,
 * reset and action requests update the count, scene id and timer, then call SetObjState again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SystemDelegate;

namespace Base
{
    public class ExploreController
    {
        public LSharpBehavior behavior_;
		const string EXPLORE_PANEL = "ExplorePanel";
		public int mSceneId = -1;
		private GameObject mPreTitleBtn;
		public int mTime = 600;
		/// <summary>
		/// True when mTime came from the server, so the next prison scene keeps it instead of using
		/// the config value; SetObjState clears it after each scene.
		/// </summary>
		private bool mTimeFromServer;
		private Dictionary<int, ExploreModel> mMapList = new Dictionary<int, ExploreModel>();
		private OpButton                    mReturnButton;
		private UIButton                    mNumBtn;
		private GameObject mBg1 ;
		public int mAvailableCount;
		private static ExploreController sExploreController;
		
		public ExploreController()
		{

		}
		
		public ExploreController(int sceneId, int availableCount, int time)
		{
			mTime = time;
			// A negative time means the server sent none, so the prison scene will fall back to
			// the config value.
			mTimeFromServer = time >= 0;
			BJDebug.LogCG("eventId:" + sceneId);
			mSceneId = sceneId;
			mAvailableCount = availableCount;
			
			// MAXCout is the total explore count, shown as used/total and assumed after a reset.
			MAXCout = int.Parse (GlobalConfig.GetInstance ().GetGameValueByKey ("playerExploreMaxCount"));
			string costinfo = JsonUtility.UnEscapeJavascriptString(GlobalConfig.GetInstance().GetGameValueByKey("playerResetAvailableCountCostInfo"));
			// Strips every square bracket so a config value holding a one-element array parses as
			// the single reset cost object.
			costinfo = costinfo.Replace("[",string.Empty);
			costinfo = costinfo.Replace("]",string.Empty);
	        JsonValue json         = JsonUtility.ToObject(costinfo);
	        mCostInfo                       = new KnapsackItem();
	        mCostInfo.Init(json);
		}

        public ExploreController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
        }

		public static ExploreController instance
		{
			get { return sExploreController; }
		}

        public static void Create(int sceneId, int availableCount, int time)
        {
	        GameObject mObj = AssetBundleLoad.Instance.CreateGameObject(EXPLORE_PANEL);
	        ExploreController mController = new ExploreController(sceneId, availableCount, time);
	        // behavior_ must be set before Start, which passes it to every handler and reads all
	        // controls from it.
	        LSharpBehavior mB = BaseBehavior.Create(mObj, mController);
	        
	        mController.behavior_ = mB;
	        mB.CallMethod("Start", true);

        }
        
		private GameObject mExplorePanel_Content;
		private GameObject mExplorePanel_btns;
		private GameObject mExplorePanel_Arrow;
		private GameObject mExplorePanel_Prison;
		private UILabel    mExplorePanel_NumBtn_Label;
		private int        MAXCout;
		private KnapsackItem mCostInfo;
		private UIButton   mExplorePanel_NumBtn             = null;
	
    
		public void Start()
		{
 
			// The static instance is set here, not at construction.
			sExploreController = this;
			ExploreCommon mModel = new ExploreCommon(behavior_);
			// Keys are scene types, and 2 and 3 share one arrow handler. SetObjState looks up the
			// handler by sceneType, so a type with no key here throws.
			mMapList.Add(0, mModel);//通用按钮
			
			ExploreBattle mBoss = new ExploreBattle(behavior_);
			mMapList.Add(1, mBoss);//战斗
			
			ExploreArrow mArrowScript = new ExploreArrow(behavior_);
			mMapList.Add(2, mArrowScript);//选择链接点
			mMapList.Add(3, mArrowScript);//前往链接点
			ExplorePrison mPrison = new ExplorePrison(behavior_);
			mMapList.Add(4, mPrison);//关押区

		 
			mBg1 = behavior_.GetCtrl("ExplorePanel_bg_Background");
			mExplorePanel_btns = behavior_.GetCtrl("ExplorePanel_btns");
			mExplorePanel_Arrow = behavior_.GetCtrl("ExplorePanel_Arrow");

			mPreTitleBtn = behavior_.GetCtrl("ExplorePanel_PreTitleBtn");
			UIEventListener.Get(mPreTitleBtn.gameObject).onClick = OnHide3D;
			mExplorePanel_Content = behavior_.GetCtrl("ExplorePanel_Content");
			mExplorePanel_Prison = behavior_.GetCtrl("ExplorePanel_Prison");
			mExplorePanel_Arrow = behavior_.GetCtrl("ExplorePanel_Arrow");


 
			mNumBtn                    = behavior_.GetBtn("ExplorePanel_NumBtn");
  
			UIEventListener.Get(mNumBtn.gameObject).onClick = CallBuy;
			mExplorePanel_NumBtn_Label = behavior_.GetLabel("ExplorePanel_NumBtn_Label");
			mExplorePanel_NumBtn       = behavior_.GetButton("ExplorePanel_NumBtn");

			SetObjState(mSceneId);
		}
		/// <summary>
		/// Only scenes without a texture hide the 3D view; the next ui_close event brings it back.
		/// </summary>
		public void OnHide3D(GameObject go )
		{
			// 没有3D图片的时候才触发关闭3D切换2D
			if(ExploreDataManager.instance.ExploreData.texture.Equals(string.Empty))
			{
				BJDebug.LogCG("3D_Del");
				EventNotificationCenter.GetInstance().AddListener("ui_close", EmbattleClose);
				mMapList[0].Set3DActive(false);
			}
		}
		public void EmbattleClose()
		{
			BJDebug.LogCG("3D_Del_Close");
			// The listener removes itself, so each hide is matched by one restore, and the restore
			// also applies only to scenes without a texture.
			EventNotificationCenter.GetInstance().RemoveListener("ui_close", EmbattleClose);
			if(ExploreDataManager.instance.ExploreData.texture.Equals(string.Empty))
			{
				mMapList[0].Set3DActive(true); 
			}
		}
    
		public void SetObjState(int EventId)
		{
			mSceneId = EventId;
			ExploreData exploreData = ExploreDataManager.instance.GetExploreDataConfig(EventId);
			if (exploreData != null)
			{
				ExploreDataManager.instance.ExploreData = exploreData;
				
				
				// An empty background name only logs, and no new background is loaded.
				if(exploreData.background.Equals(string.Empty))
				{
					
					BJDebug.LogCG("ExploreData background is Empty");
				}
				else
				{
					ExploreResUtility.Load(mBg1, exploreData.background, string.Empty);
				}
				
				// A count of 0 turns the button into an enabled reset button. Otherwise it shows
				// used/total and is disabled; e.g. total 10 with 3 left shows "7/10".
				if (mAvailableCount == 0)
				{
					mExplorePanel_NumBtn_Label.text = LanguageManager.GetInstance().GetText("explore_reset");

					mExplorePanel_NumBtn.isEnabled = true;
					//按钮可点击
				}
				else
				{
					mExplorePanel_NumBtn_Label.text = ((MAXCout) - mAvailableCount) + "/" + MAXCout;
					//按钮不可点击
					mExplorePanel_NumBtn.isEnabled = false;
				}
				
				int type = exploreData.sceneType;
				// Type 1 leaves the panel groups as they were.
				if (type == 1)
				{
				}
				else if( type==2 || type==3)
				{
					mExplorePanel_Prison.gameObject.SetActive(false);
					mExplorePanel_Content.gameObject.SetActive(false);
					mExplorePanel_Arrow.gameObject.SetActive(true);
					mExplorePanel_btns.gameObject.SetActive(true);
					
				}
				else if (type == 4) // 关押区
				{
					// Without a server time, the prison time is the config value times 60; e.g. 5
					// gives 300.
					if (!mTimeFromServer)
						mTime = int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("playerLockedTimeByEvilWitch"))*60;
					mExplorePanel_Prison.gameObject.SetActive(true);
					mExplorePanel_Arrow.gameObject.SetActive(false);
					mExplorePanel_Content.gameObject.SetActive(false);
					mExplorePanel_btns.gameObject.SetActive(false);
				}
				else // 隐藏掉Content
				{
					mExplorePanel_Prison.gameObject.SetActive(false);
					mExplorePanel_Arrow.gameObject.SetActive(false);
					mExplorePanel_Content.gameObject.SetActive(true);
					mExplorePanel_btns.gameObject.SetActive(true);
					
				}
			
				// Cleared so that a server time applies only to the scene shown right after it
				// arrived.
				mTimeFromServer = false;
				mMapList[type].Initialize(exploreData);
			}
			else
			{
				BJDebug.LogCR("ExploreData is null");
			}
			
		}
		
		
		
		
		
		// 请求探索登陆
		public void CallDel(JsonValue json)
		{
			// resetID stays -1 unless the reply carries a redirect, so only a redirect switches
			// the scene here.
			int resetID = -1;
			int sc=0;
			if (json != null)
			{
				sc = json.Get("sc").GetInt();
				if(sc==0)
				{
					
					if(!json.Get("battleParam").IsNull())
					{
						// A reply with battle parameters goes straight to the battle handler and
						// skips the rewards, count and redirect.
						ExploreBattle boss = (ExploreBattle)mMapList[1];
						boss.StartBattle(json);
					}
					else
					{
						RewardInfo reward = new RewardInfo(json);
						RewardManager.GetInstance().ProcessCurrency(reward, true, false);
						
						if (!json.Get("redirectSceneId").IsNull())//需要重定向的Id
						{
							int newEventId = json.Get("redirectSceneId").GetInt();
							resetID = newEventId;
						}
						
						if (!json.Get("availableCount").IsNull())//探索次数
						{
							// The new count is stored, but the button label changes only on the
							// next SetObjState.
							mAvailableCount = json.Get("availableCount").GetInt();
								
									
						}
					}
					
				}
				else
				{
					// The error text key is built from network_error_ and the status code.
					WeakTipController.Create(LanguageManager.GetInstance().GetText("network_error_"+sc),true);
				}
				
			}
			if (resetID > 0)
			{
				
				
				mSceneId = resetID;
				SetObjState(mSceneId);
			}
			
			
			
		}

		// 请求重置
		public void CallBuy(GameObject obj)
		{
			BJDebug.LogCR("mAvailableCount:" + mAvailableCount);
			// With nothing left, the cost is confirmed before a reset. Otherwise the button
			// reloads the current explore type, and both success and failure go to Call28200.
			if (mAvailableCount == 0)
			{
				// 重置
				BJDebug.LogCR("mCostInfo.GetNum():" + mCostInfo.GetNum());
				
				string costFormat = LanguageManager.GetInstance().GetText("explore_cost");
				string tip = string.Format(costFormat,mCostInfo.GetNum());
				BasicWidgetFactory.GetInstance().CreateConfirmDlg(ConfirmBuy, null, tip);	
			}
			else
			{
				SocketNetCommand mCommand = new SocketNetCommand(NetProtocol.EXPLORE_LOAD, Call28200, Call28200);
				mCommand.AddField("exploreType",ExploreDataManager.instance.ExploreData.exploreType);
				SocketManager.GetInstance().Send(mCommand);
			}
		}
	
		private void ConfirmBuy(GameObject go)
		{	
			
			// The reset request is sent only when the player holds enough of the cost item.
			if(KnapsackManager.GetInstance().IsItemEnough(mCostInfo)){
				
				SocketNetCommand mCommand = new SocketNetCommand(NetProtocol.EXPLORE_BUY, Call28204, Call28204);
				SocketManager.GetInstance().Send(mCommand);		
			}
			else
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackNotEnoughTip( 1002,true)),true);
			}
		}
	
		private void Call28204(JsonValue json)
		{
			int sc = json.Get("sc").GetInt();
			if (sc == 0)
			{
			
				// Assumes a full count, then takes the server's count when the reply has one.
				mAvailableCount = MAXCout;
				
				RewardInfo reward = new RewardInfo(json);
				RewardManager.GetInstance().ProcessCurrency(reward, true, false);
				
				if (!json.Get("availableCount").IsNull())//探索次数
				{
					mAvailableCount = json.Get("availableCount").GetInt();

				}
				
				SetObjState(mSceneId);
			}
			else
			{
				//重置失败 请求探索事件
				SocketNetCommand mCommand = new SocketNetCommand(NetProtocol.EXPLORE_LOAD, Call28200, Call28200);
				mCommand.AddField("exploreType",ExploreDataManager.instance.ExploreData.exploreType);
				SocketManager.GetInstance().Send(mCommand);
			}
		}
	
		private void Call28200(JsonValue json)
		{
			int sc = json.Get("sc").GetInt();
			if (sc == 0)
			{
				// A server time sets mTimeFromServer so the prison branch keeps it.
				if (!json.Get("remainingTime").IsNull())//刷新时间
				{
					mTime = json.Get("remainingTime").GetInt();
					mTimeFromServer = true;
				}
				
				if (!json.Get("sceneId").IsNull())///返回的场景id 用于替换
				{
					mSceneId = json.Get("sceneId").GetInt();
				}

				if (!json.Get("availableCount").IsNull())//探索次数
				{
					mAvailableCount = json.Get("availableCount").GetInt();
				}
				// Runs even without a sceneId in the reply, re-showing the current scene with the
				// new count.
				SetObjState(mSceneId);

			}
			else
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("rune_level_tip2"), true);
			}
		}
    }
}
