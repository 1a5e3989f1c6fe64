/*
 * Builds the VIP purchase page: on construction it binds the named controls and wires button
 * handlers, then waits for a "NextFrame" event before asking the server for the store's goods.
 * When the goods arrive, the VIP info header is created, the down container is switched off a
 * frame later, the goods are handed to VipManager, and one row per visible item is built from the
 * month-card template. Rows are ordered so type 2 comes first, then type 3, then the rest by
 * ascending price. Several rows are hidden depending on QA status, a game-config switch and cards
 * the player already owns. The header buttons can swap to the detail panel, close this panel, or
 * open a platform-specific payment chooser.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Object=UnityEngine.Object;
namespace Base
{
    public class VipController
    {
        public BJLanguageTextPair titleLabel;
        public GameObject vipInfoItem;
        public UIWidget downContainer;
        public UIGrid container;
        public GameObject preMonthCard;
        public GameObject preNormalItem;
        public GameObject upper;
        public GameObject rightBtn;
        public GameObject preVipDetailItem;
        List<GameObject> firstPayRewards_ = new List<GameObject>();
        /// <summary>
        /// Holds the row controllers built by the latest RefreshDown; it is cleared together with
        /// the grid's children so it never refers to destroyed rows.
        /// </summary>
        List<GoodItemController> goodsControllers_ = new List<GoodItemController>();
        private UIComponent root_;
        private LSharpBehavior behavior_;
        private Camera mCamera;
        private GameObject mExitBtn;
        private GameObject mExitBg;
        private GameObject moreBtn;
        private UILabel velvonexMoreBtnLabel;

        /// <summary>
        /// InitStart runs right away, so the behaviour passed in must already carry every named
        /// control that it looks up.
        /// </summary>
        public VipController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart();
        }

        public void InitStart()
        {
            root_ = behavior_.gameObject.GetComponent<UIComponent>();
            mCamera = UIManager.GetInstance().camera3D;
            titleLabel = behavior_.GetTextPair("vip_title");
            titleLabel.Refresh();
            vipInfoItem = behavior_.GetCtrl("vip_info_item");
            downContainer = behavior_.GetWidget("down_container_widget");
            container = behavior_.GetGrid("down_container_grid");
            preMonthCard = behavior_.GetCtrl("pre_month_card_obj");
            upper = behavior_.GetCtrl("vip_upper");
            rightBtn = behavior_.GetCtrl("vip_own_info_right_btn");
            mExitBtn = behavior_.GetCtrl("ReturnButton");
            mExitBg = behavior_.GetCtrl("exit_bg");
            moreBtn = behavior_.GetCtrl("more_btn");
            velvonexMoreBtnLabel = behavior_.GetLabel("velvonex_more_btn_label");
            // The label text comes straight from the language table under the same key as the
            // control name.
            velvonexMoreBtnLabel.text = LanguageManager.GetInstance().GetText("velvonex_more_btn_label"); 
            UIEventListener.Get(rightBtn).onClick = OnShowVipDetail;
            UIEventListener.Get(mExitBtn).onClick = OnExit;
            UIEventListener.Get(mExitBg).onClick = OnExit;
            UIEventListener.Get(moreBtn).onClick = OnMore;
            // Init runs last because it reads rightBtn and moreBtn, which are assigned above.
            Init();
        }

        private void CreateVipView()
        {
            VipInfoView vipInfoView = BaseBehavior.GetControllerObj<VipInfoView>(vipInfoItem);
            vipInfoView.Init(true);
        }

        private void Init()
        {
            // The listener is keyed by this behaviour's instance id, and the goods request is only
            // sent once that event fires rather than during construction.
            root_.AddEventListener("NextFrame",NextFrame,behavior_.GetInstanceID().ToString());
            // Only x is changed below; y and z of the right button keep their scene values.
            Vector3 pos = rightBtn.transform.localPosition;
            if (GamePlatform.GetInstance().IsIndonesia() || GamePlatform.GetInstance().IsBJThailand() || GamePlatform.GetInstance().IsGalrotra())
            {
                // The more button appears only when all of these hold: the platform is one of the
                // three checked above, the hero has reached moreBtnOpenLevel, the session is not
                // QA, and moreBtnAndroidOpen is 1. In every other case it is hidden, and the right
                // button sits at x = 520 instead of 440.
                if (GlobalConfig.GetInstance().moreBtnOpenLevel <= HeroManager.GetInstance().GetHeroInfo().GetLevel() &&
                    !SessionManager.GetInstance().IsForQA())
                {
                    moreBtn.SetActive(true);
                    pos.x = 440f;
                    if (GlobalConfig.GetInstance().moreBtnAndroidOpen == 1)
                    {
                        moreBtn.SetActive(true);
                        pos.x = 440f;
                    }
                    else
                    {
                        moreBtn.SetActive(false);
                        pos.x = 520f;
                    }
                }
                else
                {
                    moreBtn.SetActive(false);
                    pos.x = 520f;
                }
            }
            else
            {
                moreBtn.SetActive(false);
                pos.x = 520f;
            }
            rightBtn.transform.localPosition = pos;
        }

        private void NextFrame(GameObject go)
        {
            RequestGoods();
        }

        private void RequestGoods()
        {
            // Command 301 is answered through RequestGoodsSuccess and sent signed to the
            // platform's host and port, carrying the store id of the current platform.
            SocketNetCommand net = new SocketNetCommand(301,RequestGoodsSuccess);
            net.SetHost(PlatformMetaData.Instance.slbHost);
            net.SetPort(PlatformMetaData.Instance.slbPort);
            net.UseSign();
            if (GamePlatform.GetInstance().IsBJHome())
            {
                net.AddField("storeId", "weixin");
            }
            else
            {
                net.AddField("storeId",GamePlatform.GetInstance().GetStoreId());
            }
            SocketManager.GetInstance().Send(net);
        }

        private void RequestGoodsSuccess(JsonValue jsonData)
        {
            // The header view and the delayed container switch-off are set up before the goods are
            // stored, and RefreshDown then reads those goods back from VipManager.
            this.CreateVipView();
            this.RefreshTablePos();
            VipManager.GetInstance().SetGoods(jsonData.Get("goods"));
            this.RefreshDown();
        }

        private void RefreshDown()
        {
            // Rebuilding starts from an empty grid. The template is hidden so it never shows as a
            // row of its own; each clone is activated one by one below.
            BJUtility.ClearChild(container.gameObject);
            goodsControllers_.Clear();
            preMonthCard.SetActive(false);
            List<GoodsInfo> goods = VipManager.GetInstance().GetGoods();

            // This is a bubble sort applied to the list that GetGoods returns, swapping its
            // entries in place. Type 2 moves ahead of anything else, type 3 moves ahead of any
            // other type except 2, and the remaining items are ordered by ascending price. For
            // example, types [1@30, 3, 2, 1@10] become [2, 3, 1@10, 1@30] after two passes.
            for (int i= 0;i< goods.Count;i++)
            {
                for (int j = 0; j < goods.Count - 1; j++)
                {
                    if (goods[j].GetType() != 2)
                    {
                        if (goods[j+1].GetType() == 2)
                        {
                            GoodsInfo temp = goods[j+1];
                            goods[j+1] = goods[j];
                            goods[j] = temp;
                        }
                        else if (goods[j].GetType() != 3)
                        {
                            if (goods[j+1].GetType() == 3)
                            {
                                GoodsInfo temp = goods[j + 1];
                                goods[j + 1] = goods[j];
                                goods[j] = temp;
                            }
                            else if (goods[j].GetPrice() > goods[j+1].GetPrice())
                            {
                                GoodsInfo temp = goods[j + 1];
                                goods[j + 1] = goods[j];
                                goods[j] = temp;
                            }
                        }
                    }
                }
            }
            foreach (GoodsInfo item in goods)
            {
                // Items whose type is above 1000 are never turned into rows.
                if (item.GetType() > 1000)
                {
                    continue;
                }
                //绑定了QA账号的玩家 或者 没开放月卡 则不再显示
                if (item.GetType() == 2 || item.GetType() == 3)
                {
                    if (SessionManager.GetInstance().IsForQA())
                    {
                        continue;
                    }
                    // The config value is parsed with int.Parse, so it must be numeric; a value of
                    // 0 hides both card types.
                    if (int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("diamond_card_is_open")) == 0)
                    {
                        continue;
                    }
                    //只剩1个月卡没过期 或者 终身卡 不再显示
                    if (item.GetType() == 2 && VipManager.GetInstance().HasCard(CardType.monthCard) && int.Parse(VipManager.GetInstance().GetMonthCardInfo().GetEndTime()) > 3)
                    {
                        // A month card is offered again only when the owned card's parsed end time
                        // is 3 or less.
                        continue;
                    }
                    // Once the player holds the card of type 3, its row is no longer shown.
                    if (item.GetType() == 3 && VipManager.GetInstance().HasCard(CardType.finalCard))
                    {
                        continue;
                    }
                }
                // Every row, card or not, is cloned from the month-card template and receives this
                // controller as its owner.
                GameObject obj = NGUITools.AddChild(container.gameObject, preMonthCard);
                obj.SetActive(true);
                GoodItemController controller = BaseBehavior.GetControllerObj<GoodItemController>(obj);
                controller.Init(item, this);
                goodsControllers_.Add(controller);
            }
            // Positions the new rows only after all of them have been added.
            container.Reposition();
        }
        public void ExitPanel()
        {
            root_.End();
        }
        private void RefreshTablePos()
        {
            behavior_.StartCoroutine(DelayCloseContainer());
        }

        private IEnumerator DelayCloseContainer()
        {
            // In a Unity coroutine, yielding any plain value waits one frame, so the container is
            // disabled one frame after the rows are requested to be built.
            yield return 1;
            downContainer.enabled = false;
        }

        public void OnShowVipDetail(GameObject go)
        {
            // The coroutine is hosted on GameManager rather than on this panel's behaviour, after
            // this panel has been closed.
            root_.CloseImmediately(false);
            Debug.LogFormat("[OnShowVipDetail]");
            GameManager.GetInstance().StartCoroutine(WaitCreat());
        }

        private IEnumerator WaitCreat()
        {
            yield return 0;
            // The detail panel is instantiated one frame after the close.
            GameObject vipDetailPanelObj = AssetBundleLoad.Instance.CreateGameObject("VipDetailPanel");
        }

        private void OnExit(GameObject go)
        {
            root_.End();
        }
        public void OnMore(GameObject go = null)
        {
            // Thailand and any platform not matched here open the offers-gift chooser with no
            // argument; Indonesia opens the pay-form chooser instead.
            if (GamePlatform.GetInstance().IsBJThailand())
            {
                ChoosePayOffersGiftCtrl.Create(null, false);
            }
            else if (GamePlatform.GetInstance().IsIndonesia())
            {
                ChoosePayFormCtrl.Create();
            }
            else
            {
                ChoosePayOffersGiftCtrl.Create(null, false);
            }
        }

        private void OnCoda(GameObject go)
        {
            // The shop type is stored first, so it is already set when the shared shop panel is
            // instantiated; the two handlers below differ only in the type they store.
            BjShopMoreController.SetShopType(ThirdShopType.coda);
            GameObject panel = AssetBundleLoad.Instance.CreateGameObject("BjShopMorePanel");
        }

        private void OnUnipin(GameObject go)
        {
            BjShopMoreController.SetShopType(ThirdShopType.unipin);
            GameObject panel = AssetBundleLoad.Instance.CreateGameObject("BjShopMorePanel");
        }

        private void OnBluePay(GameObject go)
        {
            BjShopMoreController.SetShopType(ThirdShopType.bluepay);
            GameObject panel = AssetBundleLoad.Instance.CreateGameObject("BjShopMorePanel");
        }
    }
}
