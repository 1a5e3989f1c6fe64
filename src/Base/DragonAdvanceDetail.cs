/*
 * Drives the dragon advance panel: RefreshData loads the dragon into a DragonItemBLL and rebuilds
 * the icon, the button group, the stone count text and slider, and the material navigation list.
 * An owned dragon gets the advance buttons and an unowned one gets the unlock buttons, each with
 * an enabled and a disabled variant. Clicks send socket commands whose success handlers store the
 * returned DragonInfo, process currency, run the callbacks and refresh the panel. The guide system
 * treats the panel as not ready until the first RefreshData finishes.
 */
using UnityEngine;

namespace Base
{
    public class DragonAdvanceDetail
    {

        public UISprite icon;
        public UISlider stoneSlider;
        public UILabel stoneValLab;
        public UILabel advTitleLab;

        public GameObject stoneAdvSite;
        public GameObject notifyObj;
        public GameObject tabNotifyObj;
       

        public GameObject advBtns;
        public GameObject advBtn;
        public GameObject cannotAdvBtn;
        public GameObject advLab;
        public GameObject nocheckadvLab;

        public GameObject unlockBtns;
        public GameObject unlockBtn;
        public GameObject cannotUnlockBtn;
        public GameObject unlockLab;
        public GameObject nocheckUnlockLab;
        
        public BJLanguageTextPair[] texs = new BJLanguageTextPair[3];
      

        private LSharpBehavior mBehavior;

        /// <summary>
        /// Multicast delegate filled by AddAdvCallBack; it receives the dragon id after a
        /// successful advance or summon.
        /// </summary>
        private SystemDelegate.IntDelegate mAdvCallBack;

        
        private KnapsackIconView mView;
        private DragonConfig mConfig;
        private DragonItemBLL mBLL;
        private MatNavListController mNavListCtrl;
      


        public DragonAdvanceDetail(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            GuidePause.SetReady(mBehavior.gameObject, false);
            InitModel();
            ListenerEvent();
        }

        private void InitModel()
        {
            icon = mBehavior.GetSprite("dragon_adv_icon");
            stoneSlider = mBehavior.GetSlider("dragon_adv_slider");
            stoneValLab = mBehavior.GetLabel("dragon_adv_stoneval_lab");
            advTitleLab = mBehavior.GetLabel("dragon_adv_title_lab");

            stoneAdvSite = mBehavior.GetCtrl("dragon_stonenav_site");
            notifyObj = mBehavior.GetCtrl("dragon_adv_notify_sprite");
            tabNotifyObj = mBehavior.GetCtrl("dragon_advtab_notify_sprite");
           

            advBtns = mBehavior.GetCtrl("dragon_adv_btns");
            advBtn = mBehavior.GetCtrl("dragon_adv_btn");
            cannotAdvBtn = mBehavior.GetCtrl("dragon_cannot_adv_btn");
            advLab = mBehavior.GetCtrl("dragon_advtab_check_lab");
            nocheckadvLab = mBehavior.GetCtrl("dragon_advtab_Nocheck_lab");
            unlockBtns = mBehavior.GetCtrl("dragon_Unlock_btns");
            unlockBtn = mBehavior.GetCtrl("dragon_unlock_btn");
            cannotUnlockBtn = mBehavior.GetCtrl("dragon_cannot_unlock_btn");
            unlockLab = mBehavior.GetCtrl("dragon_unlocktab_check_lab");
            nocheckUnlockLab = mBehavior.GetCtrl("dragon_unlocktab_Nocheck_lab");

            // The material navigation list lives on a child object, and RefreshNavList refreshes
            // it with the advance cost item id.
            mNavListCtrl = BaseBehavior.GetControllerObj<MatNavListController>(mBehavior.GetCtrl("mat_nav_list"));


        }

        private void ListenerEvent()
        {
            // Handlers are assigned with = rather than added, so each button has exactly one click
            // handler from this class.
            UIEventListener.Get(advBtn).onClick = OnAdvance;
            UIEventListener.Get(cannotAdvBtn).onClick = OnCannotAdvance;
            UIEventListener.Get(unlockBtn).onClick = OnUnlock;
            UIEventListener.Get(cannotUnlockBtn).onClick = OnCannotUnlock;
        }



        public  static DragonAdvanceDetail Create(GameObject go)
        {
            DragonAdvanceDetail detailInfo = BaseBehavior.GetControllerObj<DragonAdvanceDetail>(go);
            return detailInfo;
        }


        /// <summary>
        /// 提供结构配置数据 刷新显示
        /// </summary>
        /// <param name="id"></param>
        public void RefreshData(int id)
        {
            // The BLL is created once and reused; later calls only reload it for the new id.
            // RefreshData must run before any click handler or refresh method, because they all
            // dereference mBLL.
            if (mBLL == null)
            {
                mBLL = new DragonItemBLL();
            }
            mBLL.RefreshData(id);
            RefrehIcon();

            RefreshBtnState();

            RefreshText();

            RefreshNavList();

            GuidePause.SetReady(mBehavior.gameObject, true);
        }

        public void RefrehIcon()
        {
            // The KnapsackIconView is built under the icon's parent at the icon's depth, and the
            // placeholder sprite is hidden; later calls reuse the view and only change the id.
            GameObject parent = icon.transform.parent.gameObject;

            icon.gameObject.SetActive(false);
            if (mView == null)
            {
                mView = KnapsackManager.GetInstance().CreateIconBgView(mBLL.GetDragonId(), parent);
                mView.SetDepth(icon.depth);
            }
            else
            {
                mView.Refresh(mBLL.GetDragonId());
            }
        }


        public void RefreshBtnState()
        {
            // Owned dragons show the advance group and unowned ones the unlock group. Within each
            // group, the can-advance or can-summon flag chooses which of the two buttons is
            // active, and both notify markers follow the same flag.
            if (mBLL.IsOwned())
            {

                bool isCanAdv = mBLL.IsCanAdvance();

                advBtn.SetActive(isCanAdv);
                cannotAdvBtn.SetActive(!isCanAdv);

                tabNotifyObj.SetActive(isCanAdv);
                notifyObj.SetActive(isCanAdv);

                advBtns.SetActive(true);
                advLab.SetActive(true);
                nocheckadvLab.SetActive(true);

                unlockBtns.SetActive(false);
                unlockLab.SetActive(false);
                nocheckUnlockLab.SetActive(false);
            }
            else
            {
                bool isCanUnlock = mBLL.IsCanSummon();

                unlockBtn.SetActive(isCanUnlock);
                cannotUnlockBtn.SetActive(!isCanUnlock);

                tabNotifyObj.SetActive(isCanUnlock);
                notifyObj.SetActive(isCanUnlock);

                advBtns.SetActive(false);
                advLab.SetActive(false);
                nocheckadvLab.SetActive(false);

                unlockBtns.SetActive(true);
                unlockLab.SetActive(true);
                nocheckUnlockLab.SetActive(true);
            }
        }


        void OnUnlock(GameObject go)
        {


            // The server response goes to SussessSummonDragon; only dragonId is sent.
            SocketNetCommand sock = new SocketNetCommand(NetProtocol.ON_SUMMON_DRAGON, SussessSummonDragon);
            sock.AddField("dragonId", mBLL.GetDragonId()); 
            SocketManager.GetInstance().Send(sock);

        }


        public void SussessSummonDragon(JsonValue json)
        {


            // The manager receives the new DragonInfo before NotifyDragon and before this panel
            // refreshes. The callback fires before RefreshData, so listeners run while the panel
            // still shows the old state.
            DragonInfo info = new DragonInfo(json.Get("dragon"));
            DragonManager.GetInstance().SetDragonInfo(info);

            DragonManager.GetInstance().NotifyDragon();

            RewardManager.GetInstance().ProcessCurrency(json, false, false);

            if (mAdvCallBack != null)
            {
                mAdvCallBack(mBLL.GetDragonId());
            }

            RefreshData(mBLL.GetDragonId());

            // 请求成功 创建飘字
            RewardCharactorController.CreateDragon(mBLL.GetDragonId());
        }




        void OnCannotUnlock(GameObject go)
        {


            // The unlock tip does not tell reasons apart; this handler always shows the stone
            // shortage text.
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("stone_noenough_tip"), true);

        }

        public void RefreshNavList()
        {
            mNavListCtrl.RefreshData(mBLL.GetAdvCostItemId());
        }

        public void RefreshText()
        {

            advTitleLab.text = mBLL.GetDragonName();

            // Example: 30 owned stones with 50 needed show "30/50" and set the slider to 0.6; the
            // float cast keeps the division from truncating to 0.
            stoneValLab.text = mBLL.OwnStoneNum() + "/" + mBLL.GetAdvNeedCostNum();

            stoneSlider.value = mBLL.OwnStoneNum() / (float)mBLL.GetAdvNeedCostNum();
        }


        public void AddAdvCallBack(SystemDelegate.IntDelegate callBack)
        {
            // Uses +=, so each call adds another listener, and none are removed here.
            mAdvCallBack += callBack;
        }

        public void OnCannotAdvance(GameObject go)
        {

            // The max star message takes precedence over the stone shortage message.
            if (mBLL.IsMaxStar())
            {

                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("dragon_max_star"),true);
            }
            else
            {
                 BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("stone_noenough_tip"),true);
            }
        }

        public void OnAdvance(GameObject go)
        {
            // Checks again on click and sends ON_ADVANCE_DRAGON only when advancing is allowed;
            // otherwise it shows the same tips as OnCannotAdvance.
            if (mBLL.IsCanAdvance())
            {
                // 进阶
                SocketNetCommand sock = new SocketNetCommand(NetProtocol.ON_ADVANCE_DRAGON, SuccessAdvance);
                sock.AddField("dragonId", mBLL.GetDragonId());
                SocketManager.GetInstance().Send(sock);

            }
            else
            {

                if (mBLL.IsMaxStar())
                {

                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("dragon_max_star"), true);
                }
                else
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("stone_noenough_tip"), true);
                }
            }
        }


        private void SuccessAdvance(JsonValue json)
        {

            // Follows the same sequence as SussessSummonDragon, except that currency is processed
            // before NotifyDragon.
            DragonInfo info = new DragonInfo(json.Get("dragon"));

   
          
            DragonManager.GetInstance().SetDragonInfo(info);
            RewardManager.GetInstance().ProcessCurrency(json, false, false);

            DragonManager.GetInstance().NotifyDragon();


            if (mAdvCallBack != null)
            {
                mAdvCallBack(mBLL.GetDragonId());
            }

            this.RefreshData(mBLL.GetDragonId());

            // 请求成功 创建飘字
            RewardCharactorController.CreateDragon(mBLL.GetDragonId());
        }


    }
}
