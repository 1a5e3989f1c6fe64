/*
 * Drives the summon screen from opening to closing. The constructor binds the panel's controls and
 * labels and marks the guide as not ready. Through InitData and GetSummonInfo it shows the panel,
 * builds the 3D scene and asks the server for summon data. The reply fills SummonManager, binds
 * one SummonItemController per list child into mSummonItemList, and after 0.7 s DelayFinish marks
 * the guide ready. Button handlers share that list together with the isLock, isCanClick and
 * mIsExtendMode flags. Closing fades the panel out, restores the base panel and 3D camera,
 * destroys the 3D scene, then ends the UI component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Base
{
    public class SummonModuleController
    {
        protected const string TAG = "SummonModuleController";
        /// <summary>
        /// Format pattern for list item object names; {0} takes the item index.
        /// </summary>
        public const string LISTITEMGONAME = "summon_list_item{0}";
        protected LSharpBehavior mBehavior;
        protected UIComponent mRoot;
        protected BJLanguageTextPair mSummonTitle;
        protected GameObject containObj;
        protected GameObject listContainObj;
        protected SummonItemController mCurrentSummonCtrl;
        private Summon3DController m3DController;
        /// <summary>
        /// Set only by DelayFinish, once the post-load delay has passed or the tweens are forced to
        /// their end.
        /// </summary>
        private bool isInitFinish;
        private UILabel mTipLab;
        private UILabel mTestLookBtnLabel;
        private GameObject mTestBtn;
        private UIPanel mMaskPanel;
        private GameObject superItemObj; //超值礼包
        private GameObject mExtendBtn;   //切换表现
        private GameObject mStoreBtn;
        private UILabel mExtendBtnLab;
        private UILabel mExtendLevelLab; //切换表现开启等级label
        private UILabel mStoreBtnLab;
        /// <summary>
        /// Local positions of the list children, one slot per summon entry; filled in
        /// AddSummonContent.
        /// </summary>
        private Vector3[] mCardVec;
        /// <summary>
        /// Five slots, but only slot 0 is assigned here; ReverseTweens skips any slot left null.
        /// </summary>
        public GameObject[] tweenObjs = new GameObject[5];
        /// <summary>
        /// Hero level needed for the extend toggle; the constructor overwrites this default from
        /// the config of the second summon entry.
        /// </summary>
        private int mextendLevel = 30; //开启等级
        private bool mIsExtendMode = false;
        /// <summary>
        /// Cleared while ChangeExtend runs, so repeated taps on the extend button cannot start
        /// overlapping coroutines.
        /// </summary>
        private bool isCanClick= true;
        /// <summary>
        /// Set for 0.2 s by SetLock; while it is set, OntestLook ignores taps.
        /// </summary>
        private bool isLock;

        protected List<SummonItemController> mSummonItemList = new List<SummonItemController>();
        /// <summary>
        /// The panel object is hidden and marked not ready for the guide here; GetSummonInfo shows
        /// it again, and DelayFinish marks it ready.
        /// </summary>
        public SummonModuleController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            UIManager.GetInstance().AddUnClosePanel(behavior.gameObject);
            mBehavior.gameObject.SetActive(false);
            GuidePause.SetReady(mBehavior.gameObject, false);
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

            mExtendBtn = mBehavior.GetCtrl("ExtendBtn");
            mStoreBtn = mBehavior.GetCtrl("summonStoreBtn");
            mExtendBtnLab = mBehavior.GetLabel("ExtendBtn_label");
            // The initial suffix " II" matches mIsExtendMode == false, the same text ChangeExtend
            // writes for that state.
            mExtendBtnLab.text =LanguageManager.GetInstance().GetText("summon_extend_btn_lab") +" II";
            mExtendLevelLab = mBehavior.GetLabel("ExtendBtn_level_label");
            // Index 1 assumes SummonManager already holds at least two summon entries when the
            // panel is built; otherwise the list indexer throws.
            mextendLevel = SummonManager.GetInstance().GetSummonInfoes()[1].GetSummonConfig().GetExtendLevelLimit();
            mExtendLevelLab.text = "("+ string.Format(LanguageManager.GetInstance().GetText("hero_promote_notEnough"),mextendLevel)  +")";
            // The "not enough level" hint stays visible only below the limit: with a limit of 30,
            // a level-30 hero hides it.
            if(HeroManager.GetInstance().GetLevel() >= mextendLevel)
            {
                mExtendLevelLab.gameObject.SetActive(false);
            }
            mStoreBtnLab= mBehavior.GetLabel("summonStoreBtn_label");
            mStoreBtnLab.text = LanguageManager.GetInstance().GetText("E_S_store_name");
            mSummonTitle = mBehavior.GetTextPair("summon_title");
            containObj = mBehavior.GetCtrl("ModuleObj");
            listContainObj = mBehavior.GetCtrl("summon_list");
            mTipLab = mBehavior.GetLabel("tip_message_lab");
            mTipLab.text = LanguageManager.GetInstance().GetText("summon_tip");
            mTestLookBtnLabel = mBehavior.GetLabel("testLookBtn_label");
            mTestLookBtnLabel.text = LanguageManager.GetInstance().GetText("testLookBtn_lab");
            GameObject closeBtn = mBehavior.GetCtrl("exit_summon_panel_btn");
            UIEventListener.Get(closeBtn).onClick = CloseSummonModule;
            tweenObjs[0] = mBehavior.GetCtrl("top_container");
            superItemObj = mBehavior.GetCtrl("cost_SummonSuperItem_Obj");
            BJDebug.Log("init data summon module ");
            mSummonTitle.Refresh();
            UIManager.GetInstance().EnableBasePanel(false);

            // Sends the summon info request and opens the 3D scene; the list items are created
            // later, in the server callback.
            InitData();//加載召喚師內容

            mTestBtn = mBehavior.GetCtrl("testLookBtn");
            UIEventListener.Get(mTestBtn).onClick = OntestLook;
            UIEventListener.Get(mExtendBtn).onClick = SetSummonExtend;
            UIEventListener.Get(mStoreBtn).onClick = OnOpenStore;
            // The mask panel is optional; when the object is not found, OpenBlur only toggles the
            // 3D blur.
            GameObject go = GameObject.Find("MaskPanel(Clone)");
            if (go != null)
            {
                mMaskPanel = go.GetComponent<UIPanel>();
            }
            // Runs before the server reply arrives, so it only sets child visibility and tween
            // targets; the list container needs at least three children.
            IsShowExtrece();
        }
        /// <summary>
        /// 打开十连柜子
        /// </summary>
        /// <param name="go"></param>
        private void OnOpenStore(GameObject go)
        {
            // The store type is set before StoreController.Create so the store opens on that type.
            StoreManager.GetInstance().curStoreType = StoreType.EStoneStore;
            StoreController.Create();
        }
        /// <summary>
        /// 预览图鉴
        /// </summary>
        /// <param name="go"></param>
        private void OntestLook(GameObject go)
        {
            if (isLock) return;
            // Hides the list and buttons while the preview panel is open; the panel gets
            // SetIconIsLook as its callback to change them back.
            SetIconIsLook(false);
            SummonEidolonLookPanelController.Create().SetCallBack(SetIconIsLook);
        }

        /// <summary>
        /// 反播放进入动画
        /// </summary>
        public void ReverseTweens(EventDelegate.Callback callback)
		{
            // Every assigned slot of tweenObjs is used, and a TweenPosition is added where one is
            // missing; empty slots are skipped.
            for(int i=0;i	<tweenObjs.Length;i ++)
            {
                
                    if (tweenObjs[i] == null) continue;
                    // Adds a TweenPosition where the object has none, so PlayReverse always has a
                    // tween to run.
                    TweenPosition tweenPos = BJUtility.AddComponentIfNull<TweenPosition>(tweenObjs[i]);
                    tweenPos.PlayReverse();
            }
           
            this.FinallyTweenCallBack(callback);
		}
        public void RemoveTween()
        {
        }
        public void RefreshAllSummonTips()
        {
            foreach ( SummonItemController eachSummonController in mSummonItemList)
            {
            }
        }
        /// <summary>
        /// 初始化数据（把召唤师新增物体加入）
        /// </summary>
        protected void InitData()
        {
            GetSummonInfo();

        }
        /// <summary>
        /// 初始化3D场景
        /// </summary>
        private void Init3DScene()
        {
            //加载召唤师环境

            BJDebug.Log("init 3d scene ");
            m3DController = Summon3DController.Create();

            // Create and Init are separate calls; OpenBlur and GetSummonEidolonSite depend on
            // m3DController being set here.
            m3DController.Init();
        }
        public void OpenBlur(bool isOpen)
        {
            //打开模糊界面
            if (mMaskPanel != null)
            {
                mMaskPanel.enabled = isOpen;
            }
            // Unlike the mask panel, m3DController is not null-checked, so call this only after
            // Init3DScene has run.
            m3DController.OpenBlur(isOpen);

        }

        public void SummonAni(int selectId)
        {
            // These four objects must each carry a TweenPosition; reversing the tweens slides them
            // out while items animate.
            mTestBtn.GetComponent<TweenPosition>().PlayReverse();
            mExtendBtn.GetComponent<TweenPosition>().PlayReverse();
            mStoreBtn.GetComponent<TweenPosition>().PlayReverse();
            tweenObjs[0].GetComponent<TweenPosition>().PlayReverse();
            mTipLab.gameObject.SetActive(false);
            // i is incremented before the check, so it counts from 1 and i == 3 means the third
            // item. That item is skipped when the extra card is hidden, matching IsShowExtrece,
            // which deactivates the third child.
            int i = 0;
            foreach ( SummonItemController eachSummonController in mSummonItemList)
            {
                i++;
                if(i == 3&&!GlobalConfig.GetInstance().summonExtreceIsShow)
                {
                    continue;
                }
                eachSummonController.summonAni(selectId);
            }
            
        }

        /// <summary>
        /// Mirror of SummonAni: the tip and buttons slide back in, and every item except a hidden
        /// third one reverses its animation.
        /// </summary>
        public void RecoveredAni()
        {
            mTipLab.gameObject.SetActive(true);
            mTestBtn.GetComponent<TweenPosition>().PlayForward();
            mStoreBtn.GetComponent<TweenPosition>().PlayForward();
            mExtendBtn.GetComponent<TweenPosition>().PlayForward();
            tweenObjs[0].GetComponent<TweenPosition>().PlayForward();
            int i = 0;
            foreach ( SummonItemController eachSummonController in mSummonItemList)
            {
                i++;
                if (i == 3 && !GlobalConfig.GetInstance().summonExtreceIsShow)
                {
                    continue;
                }
                eachSummonController.ReverceAni();
            }
            
        }

        /// <summary>
        /// Returns null until the 3D scene is created, and stays non-null after ExitPanel destroys
        /// it, since the field is not cleared.
        /// </summary>
        public GameObject GetSummonEidolonSite()
        {
            if (m3DController != null)
            {
                return m3DController.GetBirthSite();
            }
            return null;
        }
        /// <summary>
        /// 开启界面
        /// </summary>
        protected void EnterPanel()
        {
            
            containObj.SetActive(true);
            // The 3D camera is turned off while the summon panel is open; ExitPanel turns it back
            // on.
            UIManager.GetInstance().Enable3DCamera(false);
            
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        protected void ExitPanel()
        {

            UIManager.GetInstance().EnableBasePanel(true);
            // On exit, SummonManager is asked to load network notifications before the 3D scene is
            // torn down.
            SummonManager.GetInstance().LoadNetNotif();
            UIManager.GetInstance().Enable3DCamera(true);
            if (m3DController != null)
            {
                m3DController.DestoryMe();
            }
        }
        /// <summary>
        /// 先请求召唤师信息，获取服务器时间
        /// </summary>
        protected void GetSummonInfo()
        {
            // Must come before OnOpenSummonPage and before the request, so the panel is active
            // while the 3D scene opens and when the reply coroutine starts.
            mBehavior.gameObject.SetActive(true);
            OnOpenSummonPage();

            // Only a success callback is passed here; OnFailGetSummonInfo is not registered with
            // this command.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_GET_SUMMONINFO, OnSuccessGetSummonInfo);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            SocketManager.GetInstance().Send(command);
        }

        public void SetLock()
        {
            isLock = true;
            // Runs on GameManager rather than mBehavior, so the unlock does not depend on this
            // panel's object staying active.
            GameManager.GetInstance().StartCoroutine(SetUnLock());
        }

        private IEnumerator SetUnLock()
        {
            yield return  new WaitForSeconds(0.2f);
            isLock = false;
        }

        /// <summary>
        /// 获取召唤师成功回调
        /// </summary>
        protected void OnSuccessGetSummonInfo(JsonValue json)
        {
            // The "extra" node replaces the summon data before AddSummonContent reads it back
            // through GetSummonInfoes.
            SummonManager.GetInstance().LoadSummonInfoes(json.Get("extra"));
             AddSummonContent();
            // The guide becomes ready 0.7 s after the items are bound, via Delay and DelayFinish.
            mBehavior.StartCoroutine(Delay());

        }

        protected IEnumerator Delay()
        {
            yield return new WaitForSeconds(0.7f);
            DelayFinish();
        }
        /// <summary>
        /// 最終tween回調
        /// </summary>
        /// <param name="callBack"></param>
		private void FinallyTweenCallBack(EventDelegate.Callback callBack)
		{
		}

        /// <summary>
        /// 召唤师tween结束回调
        /// </summary>
        private void DelayFinish()
        {
            // Paired with the SetReady(false) calls in the constructor and FowardTweens.
            GuidePause.SetReady(mBehavior.gameObject, true);
            BJDebug.Log("============================ guide  true");
            isInitFinish = true;
        }

        /// <summary>
        /// 获取召唤师失败回调
        /// </summary>
        protected void OnFailGetSummonInfo(JsonValue jsonValue)
        {
            Debug.Log("summon.. failture" + JsonUtility.ToStringForJS(jsonValue));
        }

        /// <summary>
        /// 当数据初始化之后加载召唤师内容
        /// </summary>
        protected void AddSummonContent()
        {
            mCurrentSummonCtrl = null;
            List<Summon> summonList = SummonManager.GetInstance().GetSummonInfoes();
            int i = 0;
            // Sized to the summon count; slots for summons that have no matching list child keep
            // Vector3.zero.
            mCardVec = new Vector3[summonList.Count];
            foreach ( Summon eachSummon in summonList)
            {
                // i advances for every summon, so summon N binds to child N. Summons beyond
                // childCount get no controller: with 4 summons and 3 children, only 3 items are
                // added.
                if (i < listContainObj.transform.childCount && listContainObj.transform.GetChild(i) != null)
                {
                    mCardVec[i] = listContainObj.transform.GetChild(i).transform.localPosition;
                    BJDebug.LogCG("i=="+i);
                    SummonItemController eachSummonItemCtrl = SummonItemController.Create(listContainObj.transform.GetChild(i).gameObject,eachSummon,this);
                    // Appends without clearing, and list order follows the summon order, so index
                    // 1 in ChangeExtend is the second bound item.
                    mSummonItemList.Add(eachSummonItemCtrl);
                    mBehavior.RecordUI(eachSummonItemCtrl.GetBehavior().transform);
                    BJDebug.Log("==================================== 111111111111");
                }
                i++;
            }

        }

        private void IsShowExtrece()
        {
            GameObject childOne = listContainObj.transform.GetChild(0).gameObject;
            GameObject childTwo = listContainObj.transform.GetChild(1).gameObject;
            GameObject childThree = listContainObj.transform.GetChild(2).gameObject;
            if (GlobalConfig.GetInstance().summonExtreceIsShow)
            {
                childThree.SetActive(true);
                superItemObj.SetActive(true);
                // With the extra card shown, the three children tween to x = -550, 0 and 550.
                // Otherwise the third is hidden and the two remaining ones tween to x = -375 and
                // 375.
                childOne.transform.GetComponent<TweenPosition>().to = new Vector3(-550, -26, 0);
                childTwo.transform.GetComponent<TweenPosition>().to = new Vector3(0, -26, 0);
                childThree.transform.GetComponent<TweenPosition>().to = new Vector3(550, -26, 0);
            }
            else
            {
                childThree.SetActive(false);
                superItemObj.SetActive(false);
                childOne.transform.GetComponent<TweenPosition>().to = new Vector3(-375, -26, 0);
                childTwo.transform.GetComponent<TweenPosition>().to = new Vector3(375, -26, 0);
            }
        }
        /// <summary>
        /// 设置表现（第二位）
        /// </summary>
        /// <param name="go"></param>
        private void SetSummonExtend(GameObject go)
        {
            if (!isCanClick) return;
            isCanClick = false;
            // The same index-1 limit as in the constructor is read again, so a config reload is
            // picked up. A blocked tap re-enables clicking at once.
            if (SummonManager.GetInstance().GetSummonInfoes()[1].GetSummonConfig().GetExtendLevelLimit() > HeroManager.GetInstance().GetLevel())
            {
                WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("no_level"), SummonManager.GetInstance().GetSummonInfoes()[1].GetSummonConfig().GetExtendLevelLimit()), true);
                isCanClick = true;
                return;
            }
            // isCanClick stays false until ChangeExtend finishes, about 1.2 s later (0.6 + 0.3 +
            // 0.3).
            mBehavior.StartCoroutine(ChangeExtend());
        }

        private IEnumerator ChangeExtend()
        {
            // Only the second item animates out; the mode flip and relabel happen after 0.6 s,
            // while it is hidden.
            mSummonItemList[1].summonAni(6);
            yield return new WaitForSeconds(0.6f);
            mIsExtendMode = !mIsExtendMode;
            mExtendBtnLab.text =LanguageManager.GetInstance().GetText("summon_extend_btn_lab") + (mIsExtendMode ? "I" : " II");
            // The level hint shows only when not in extend mode and the hero is below the limit.
            mExtendLevelLab.gameObject.SetActive(mIsExtendMode ? false : (HeroManager.GetInstance().GetLevel() >= mextendLevel ? false : true));
            foreach (SummonItemController eachSummonItemCtrl in mSummonItemList)
            {
                // Every bound item receives the new mode, not only the one that animated.
                eachSummonItemCtrl.SetExtendMode(mIsExtendMode);
            }
            mExtendBtn.GetComponent<UISprite>().spriteName = mIsExtendMode ? "icon_zh1" : "icon_zh2";
            mSummonItemList[1].ReverceAniT();
            yield return new WaitForSeconds(0.3f);
            mSummonItemList[1].ShowCard();
            yield return new WaitForSeconds(0.3f);
            isCanClick = true;
        }
        public void RefreshSummonEffect()
        {
            foreach (SummonItemController eachSummonItemCtrl in mSummonItemList)
            {
            }

        }

        /// <summary>
        /// 关闭召唤师模块
        /// </summary>
        /// <param name="go"></param>
        protected void CloseSummonModule(GameObject go)
        {
            // Enabling the TweenAlpha starts the fade-out, and its duration sets how long CloseEnd
            // waits: with a 0.3 s duration, teardown runs 0.3 s later.
            mBehavior.gameObject.GetComponent<TweenAlpha>().enabled = true;
            mBehavior.StartCoroutine(CloseEnd((mBehavior.gameObject.GetComponent<TweenAlpha>()).duration));
           
        }

        /// <summary>
        /// 关闭召唤师模块
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private IEnumerator CloseEnd(float time)
        {

            yield return new WaitForSeconds(time);
            OnCloseSummonPage();

            // The component ends only after the 3D scene and camera state have been restored by
            // OnCloseSummonPage.
            mRoot.End();
        }

        /// <summary>
        /// 获取召唤师卡牌数量
        /// </summary>
        /// <returns></returns>
        public int GetListCount()
        {
            return mSummonItemList.Count;
        }

        /// <summary>
        /// 隐藏该面板
        /// </summary>
        public void HideThis()
        {
            if (mRoot != null)
            {
                // Only the panel alpha changes; the object stays active and its controls keep
                // running.
                mRoot.GetPanel().alpha = 0.0f;
            }
        }

        /// <summary>
        /// 显示该面板 给新手引导引用
        /// </summary>
        public void ShowThis()
        {
            if (mRoot != null)
            {
                mRoot.GetPanel().alpha = 1.0f;
            }
            FowardTweens();
        }

        //强制tweens的end
        public void FowardTweens()
        {
            // The guide is marked not ready, then set ready again at once by DelayFinish, which
            // skips the 0.7 s wait.
            GuidePause.SetReady(mBehavior.gameObject, false);
            RemoveTween();
            BJDebug.Log("================================= guide false");
            DelayFinish();
        }

        /// <summary>
        /// 召喚師頁面開啟的時候調用
        /// </summary>
        public void OnOpenSummonPage()
        {
            UIManager.GetInstance().EnableBasePanel(false);
            this.Init3DScene();
            // The base panel is disabled and the 3D scene built before EnterPanel activates the
            // container.
            EnterPanel();
        }

        /// <summary>
        /// 召喚師頁面關閉的時候調用
        /// </summary>
        public void OnCloseSummonPage()
        {
            UIManager.GetInstance().EnableBasePanel(true);
            ExitPanel();
        }

        /// <summary>
        /// 设置图标是否是图鉴
        /// </summary>
        /// <param name="isLook">If set to <c>true</c> is look.</param>
        private void SetIconIsLook(bool isLook)
        {
            // One flag drives the list and all three buttons together; the tip label is hidden
            // alongside them.
            listContainObj.SetActive(isLook);
            mTestBtn.SetActive(isLook);
            mTipLab.gameObject.SetActive(isLook);
            mStoreBtn.SetActive(isLook);
            mExtendBtn.SetActive(isLook);
        }

        private IEnumerator FadeOubt()
        {
            yield return 0;
        }
    }

}
