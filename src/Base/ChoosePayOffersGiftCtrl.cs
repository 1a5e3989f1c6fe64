/*
 * Builds a popup listing payment channels for one goods item. Create loads the prefab and gets its
 * controller, and Init fills a grid with one PayItem per entry of the global offersGiftChoosePay
 * config that passes the filters. Each PayItem receives OnClose, so choosing a channel can close
 * the popup by ending the root UIComponent.
 */
using System;
using System.IO;
using UnityEngine;

namespace Base
{
    public class ChoosePayOffersGiftCtrl
    {
        public LSharpBehavior mBehavior;

        private UILabel title;
        private GameObject closeBtn;
        private UIGrid grid;
        private GameObject prefab;

        private UIComponent root;

        private bool isOffersGift_;

        public ChoosePayOffersGiftCtrl(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            root = mBehavior.GetComponent<UIComponent>();
            title = mBehavior.GetLabel("info_title_label");
            closeBtn = mBehavior.GetCtrl("CloseBtn");
            grid = mBehavior.GetGrid("Grid");
            prefab = mBehavior.GetCtrl("PayItem");

            UIEventListener.Get(closeBtn).onClick = OnClose;
        }

        /// <summary>
        /// isOffersGift defaults to true; passing false selects the other channel filter described
        /// in Init.
        /// </summary>
        public static ChoosePayOffersGiftCtrl Create(GoodsInfo good, bool isOffersGift = true)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject("ChoosePayOffersGift");

            ChoosePayOffersGiftCtrl controller = BaseBehavior.GetControllerObj<ChoosePayOffersGiftCtrl>(obj);

            controller.Init(good, isOffersGift);

            return controller;
        }

        private void Init(GoodsInfo good, bool isOffersGift)
        {
            title.text = LanguageManager.GetInstance().GetText("choose_shop_type");

            JsonValue json = GlobalConfig.GetInstance().offersGiftChoosePay;

            // Filters per entry: offers-gift mode skips entries whose show value is zero or less,
            // the other mode skips storeId "play", and both modes skip storeId "ios". For example,
            // an entry with storeId "play" and show 1 is listed only when isOffersGift is true.
            for (int i = 0; i < json.GetLength(); i++)
            {

                if (isOffersGift)
                {
                    if (json.Get(i).Get("show").GetInt() <= 0)
                    {
                        continue;
                    }
                }
                else
                {
                    if (json.Get(i).Get("storeId").GetString().Equals("ios"))
                    {
                        continue;
                    }
                    else if (json.Get(i).Get("storeId").GetString().Equals("play"))
                    {
                        continue;
                    }
                }

                if (json.Get(i).Get("storeId").GetString().Equals("ios"))
                {
                    continue;
                }
                PayItem.Create(prefab, grid.gameObject, json.Get(i).Get("storeId").GetString(), good, OnClose, json.Get(i).Get("payWay"));
            }
            // The reposition is flagged rather than done here, so the grid lays out all the
            // PayItems added above in one pass.
            grid.repositionNow = true;
        }

        private void OnClose(GameObject go)
        {
            root.End();
        }
    }
}
