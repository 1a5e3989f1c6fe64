/*
 * Runs the pillage panel built from the ConsortiumPillagePanel prefab. Create instantiates it
 * under a parent, and Init shows it, refreshes its texts and asks the server for plunder targets.
 * The success reply fills a grid of PillageItemController rows and releases the guide pause that
 * the constructor holds. The batch button requests targets again and swaps itself for an mm:ss
 * cooldown label until the configured wait has passed. Closing runs the opener's callback and then
 * destroys the panel's GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
	//主界面右侧统一标记为Cd_ConsortiumDarknessController
    //打劫界面
	public class ConsortiumDarknessController
	{
		public const string PREFAB_NAME = "ConsortiumPillagePanel";

        public GameObject inBatchBtnObj;
        public GameObject pillageParent;
        public GameObject pillageItem;
        public GameObject closeBtn;
        public GameObject cdTimeObj;

        public UILabel cdTimeLabel;

        public BJLanguageTextPair descLabel;
        public BJLanguageTextPair inBatchText;

        private float mTime;
        private LSharpBehavior mBehavior;

        private const string DATEFORMATE = "mm:ss";

        /// <summary>
        /// Set through SetCloseCallBack; OnClose skips it when it was never set.
        /// </summary>
        private SystemDelegate.VoidDelegate mCallBackClose;

        /// <summary>
        /// Rows are kept across reloads so that LoadPillageInfo can reuse them by index.
        /// </summary>
        private List<PillageItemController> mItemList = new List<PillageItemController>();

		public ConsortiumDarknessController(LSharpBehavior behavior)
		{
            mBehavior = behavior;
            // The guide stays not ready until SearchPillageObjSucceed has filled the rows.
            GuidePause.SetReady(mBehavior.gameObject, false);
            inBatchBtnObj = mBehavior.GetCtrl("cd_in_batch_btn");
            pillageParent = mBehavior.GetCtrl("cd_pillage_grid");
            pillageItem = mBehavior.GetCtrl("cd_pillage_item");
            cdTimeObj = mBehavior.GetCtrl("cd_time_boj");

            cdTimeLabel = mBehavior.GetLabel("cd_time_label");

            descLabel = mBehavior.GetTextPair("cd_desc_label");
            inBatchText = mBehavior.GetTextPair("cd_in_batch_btn_label");

            closeBtn = mBehavior.GetCtrl("cst_close_btn");

            // The row template stays hidden; only its clones are activated.
            pillageItem.SetActive(false);

            UIEventListener.Get(closeBtn.gameObject).onClick = OnClose;
            UIEventListener.Get(inBatchBtnObj).onClick = OnClickInBatchBtn;
        }

        public static ConsortiumDarknessController Create(GameObject par)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(PREFAB_NAME);
            NGUIUtility.SetParent(go, par);
            ConsortiumDarknessController csdController = BaseBehavior.GetControllerObj<ConsortiumDarknessController>(go);
            csdController.Init();
            return csdController;
        }

		public void Init()
		{
            mBehavior.gameObject.SetActive(true);
            Refresh();
			// Targets arrive later, through SearchPillageObjSucceed or SearchPillageObjFail.
			SendSearchPillageObjRequest();
		}

        private void Refresh() {
            inBatchText.Refresh();
            descLabel.Refresh();
        }

        //发送请求掠夺信息
        public void SendSearchPillageObjRequest()
        {
            SocketNetCommand request = new SocketNetCommand(NetProtocol.SEARCH_PLUNDER_OBJ, SearchPillageObjSucceed, SearchPillageObjFail);
            SocketManager.GetInstance().Send(request);
        }

        //请求掠夺信息成功
        public void SearchPillageObjSucceed(JsonValue json)
        {
            LoadPillageInfo(json.Get("targets"));
            GuidePause.SetReady(mBehavior.gameObject, true);
        }
        //请求掠夺信息失败
        public void SearchPillageObjFail(JsonValue json)
        {
            int sc = json.Get("sc").GetInt();
            // Only this status code shows a tip; other failure codes show nothing here.
            if (sc == NetStatusCode.PILLAGE_RECOVER_IS_NOT_OK)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("pillage_recover_isNotOk"), true);
            }
        }

        /// <summary>
        /// On the first load, one row is cloned per target. Later loads reuse the existing rows by
        /// index and clone new rows for any targets beyond them.
        /// </summary>
        private void LoadPillageInfo(JsonValue json)
        {
            for (int i = 0; i < json.GetLength(); i++)
            {
                PillageTargetsInfo info = new PillageTargetsInfo();
                info.Init(json.Get(i));
                if (i < mItemList.Count)
                {
                    mItemList[i].Init(info, this);
                }
                else
                {
                    GameObject go = NGUITools.AddChild(pillageParent, pillageItem);
                    go.SetActive(true);
                    PillageItemController controller = BaseBehavior.GetControllerObj<PillageItemController>(go);
                    controller.Init(info, this);
                    // Rows are named by index, for example cd_pillage_item0 and cd_pillage_item1.
                    controller.GetGameObject().name = "cd_pillage_item" + i;
                    mItemList.Add(controller);
                }
            }
            // Makes the UIGrid lay out its children again, including any rows just added.
            pillageParent.GetComponent<UIGrid>().repositionNow = true;
        }

		public ConsortiumInfo GetInfo()
		{
			return ConsortiumManager.GetInstance().Info;
		}

        //点击剩余时间掠夺按钮
        public void OnClickInBatchBtn(GameObject go)
        {
            // The request is sent first and the cooldown starts at once, without waiting for the
            // reply.
            RefreshPillageItem();
            RefreshCDTime();
        }
        //刷新掠夺cd时间
        private void RefreshCDTime()
        {
            inBatchBtnObj.SetActive(false);
            cdTimeObj.SetActive(true);
            // The end time is the configured wait added to the current time. With a wait of 90 the
            // label starts at 01:30 and counts down.
            long stime = long.Parse(GlobalConfig.InBatchDownObjTime.ToString()) + GameManager.GetInstance().GetCurrentTime();
            mBehavior.StartCoroutine(RefreshTime(stime));
        }
        private IEnumerator RefreshTime(long time)
        {
            while (true)
            {
                mTime = float.Parse((time - GameManager.GetInstance().GetCurrentTime()).ToString());
                if (mTime <= 0)
                {
                    // Once time is up, waits 0.2 seconds, restores the batch button, hides the
                    // cooldown and ends the coroutine.
                    yield return new WaitForSeconds(0.2f);
                    inBatchBtnObj.SetActive(true);
                    cdTimeObj.SetActive(false);
                    yield break;
                }
                System.DateTime dateTime = new System.DateTime(0);
                dateTime = dateTime.AddSeconds(mTime);
                string strTime = string.Empty;
                strTime = string.Format(dateTime.ToString(DATEFORMATE));
                cdTimeLabel.text = strTime;
                GlobalConfig.GetInstance().DecTime(Time.deltaTime, mTime);
                yield return null;
            }
        }

        //刷新掠夺Item群
        public void RefreshPillageItem()
        {
            SendSearchPillageObjRequest();
        }

        //设置回调方法
        public void SetCloseCallBack(SystemDelegate.VoidDelegate callBackCall)
        {
            mCallBackClose = callBackCall;
        }

		public void OnClose(GameObject go)
		{
            // Runs the opener's callback first (ConsortiumController passes the 3D camera reset),
            // then destroys the panel.
            if(mCallBackClose != null) {
                mCallBackClose();
            }
			if (mBehavior.gameObject != null)
			{
                UnityEngine.Object.Destroy(mBehavior.gameObject);
			}
		}
	}
}
