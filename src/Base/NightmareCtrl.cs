/*
 * Runs the main nightmare panel: it shows the title and the remaining reward count, embeds a mini
 * chat, and activates one item for each stage type found as a named child of the item parent. The
 * remaining-count label is refreshed by a broadcast event, by the OnResume event and after a
 * successful purchase. Buying a count first checks the item 1002 balance, confirms through a cost
 * dialog, and then sends the request. The two notification-centre listeners are added in the
 * constructor and removed in OnDestroy, so these must run in pairs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Base
{
	public class NightmareCtrl
	{
		private LSharpBehavior mBehavior;
		private UIComponent mRoot;
        private UILabel titleLabel;
        private Transform itemObjParent;
        private GameObject exitBtn_;
        private GameObject openNightmareFromBattleBtn;
        private UILabel mRemainCount;
        private GameObject mAddRemainBtn;
        private GameObject miniChatPos;

        private const string GUI_PATH = "NightmarePanel";

		public NightmareCtrl(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mRoot = mBehavior.GetComponent<UIComponent> ();
            titleLabel = mBehavior.GetLabel("title_label");
            exitBtn_ = mBehavior.GetCtrl("exit_btn");
            itemObjParent = mBehavior.GetCtrl("item_obj_parent").transform;
            openNightmareFromBattleBtn = mBehavior.GetCtrl("open_nightmare_from_battle_btn");
            miniChatPos = mBehavior.GetCtrl("miniChatPos");
            mRemainCount = mBehavior.GetLabel("remain_count_val");
            mAddRemainBtn = mBehavior.GetCtrl("add_remain_count_btn");
            UIEventListener.Get(mAddRemainBtn).onClick = OnAddCount;
            mRemainCount.text = NightmareManager.GetInstance().RewardRemainCount.ToString();
            // The listener is keyed by this object's instance id, which ties it to this panel
            // instance.
            mRoot.AddEventListener("OnResume", OnResume, mBehavior.gameObject.GetInstanceID().ToString());

            UIEventListener.Get(exitBtn_).onClick = ExitPanel;
            UIEventListener.Get(openNightmareFromBattleBtn).onClick = OnOpenNightmareFromBattle;
            EventNotificationCenter.GetInstance().AddListener<bool>("show_chat_panel", SetChatPanel);
            EventNotificationCenter.GetInstance().AddListener("refresh_nightnare_count", RefreshCount);
            InitData();
		}

		#region 静态方法 创建移除
        public static NightmareCtrl Create()
		{
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            NightmareCtrl ctrl = BaseBehavior.GetControllerObj<NightmareCtrl>(obj);
			return ctrl;
		}
		#endregion

        private void RefreshCount()
        {
            mRemainCount.text = NightmareManager.GetInstance().RewardRemainCount.ToString();
        }
        private void OnResume(GameObject go)
        {
            mRemainCount.text = NightmareManager.GetInstance().RewardRemainCount.ToString();
        }

        private void OnAddCount(GameObject go)
        {
            string contentStr = LanguageManager.GetInstance().GetText("nightmare_buy_count_tip");
            int needNum = NightmareManager.GetInstance().GetBuyMoney();
            // Compares the price with the count of item 1002 before asking, so the dialog opens
            // only when the player can pay.
            if(needNum > KnapsackManager.GetInstance().GetItemNum(1002))
            {
                WeakTipController.Create(GlobalConfig.GetKnapsackNotEnoughTip(1002, true), true);
                return;
            }
            // Buy is passed as the dialog's confirm callback, so the request is sent only after
            // confirmation.
            CostDialogController.Create(contentStr, needNum, Buy, 1002).SetAutoClose(true);
        }

        private void Buy(GameObject go)
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_BUY_COUNT, OnBuySuccess, OnBuyFail);
            SocketManager.GetInstance().Send(command);
        }

        private void OnBuySuccess(JsonValue json)
        {
            // Both counters are increased locally rather than read from the reply, which keeps the
            // label in step without another request.
            NightmareManager.GetInstance().RewardRemainCount++;
            NightmareManager.GetInstance().BuyRewardCount++;
            mRemainCount.text = NightmareManager.GetInstance().RewardRemainCount.ToString();
        }
        private void OnBuyFail(JsonValue json)
        {
            int sc = json.Get("sc").GetInt();
            // Only this one status code shows a tip. Other failures show nothing in this class.
            if (sc == 8946)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("nightmare_buy_count_vip_tip"), true);
            }
        }
        private void InitData()
        {
            titleLabel.text = LanguageManager.GetInstance().GetText("nightmare_name");
            CreateMiniChat();
            InitItems();
        }
        private void SetChatPanel(bool isShow)
        {
            miniChatPos.SetActive(isShow);
        }

        private void CreateMiniChat()
        {
            GameObject miniObj = AssetBundleLoad.Instance.LoadObject<GameObject>("miniPanelobj", ".prefab");
            GameObject miniChatObj = NGUITools.AddChild(miniChatPos, miniObj);
            // Places the mini chat 41 depth levels above this panel so it draws on top, and
            // registers its collider to stay active when the panel disables colliders.
            NGUIUtility.AdjustPanelDepth(miniChatObj, mBehavior.GetComponent<UIPanel>().depth + 41, false);
            mBehavior.GetComponent<UIComponent>().AddColliderDontDisable(miniChatObj.GetComponentInChildren<BoxCollider>());
        }

        /// <summary>
        /// 加载静态数据
        /// </summary>
        private void InitItems()
        {
            Dictionary<int, Dictionary<int, NightmareConfig>> list = NightmareManager.GetInstance().GetNightmareDic();
            foreach(var item in list)
            {
                // Each stage type has a child named by its type id. Types without a matching child
                // are skipped.
                Transform config = itemObjParent.transform.Find(item.Key.ToString());
                if (config)
                {
                    if (!config.gameObject.activeSelf)
                    {
                        config.gameObject.SetActive(true);
                    }
                    NightmareItemCtrl ctrl = BaseBehavior.GetControllerObj<NightmareItemCtrl>(config.gameObject);
                    ctrl.Init(item.Key);
                }
            }
        }

        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<bool>("show_chat_panel", SetChatPanel);
            EventNotificationCenter.GetInstance().RemoveListener("refresh_nightnare_count", RefreshCount);
        }

        public void ExitPanel(GameObject obj)
		{
            mRoot.End();
		}

        private void OnOpenNightmareFromBattle(GameObject go)
        {
            UIButton btn = go != null ? go.GetComponent<UIButton>() : null;
            if (btn != null && !String.IsNullOrEmpty(btn.GuideData))
            {
                // GuideData is expected in the form type,floor. Both parts are parsed as integers
                // and used to open the level panel for that config.
                string[] temp = btn.GuideData.Split(',');
                int type = int.Parse(temp[0]);
                int floor = int.Parse(temp[1]);
               NightmareConfig configTemp = NightmareManager.GetInstance().GetLevelConfig(type,floor);
                NightmareLevelCtrl ctrl = NightmareLevelCtrl.Create(type, configTemp);
            }
        }
    }
}
