/*
 * Shows one gift bag offer. Create clones a prefab under a parent and activates it, and Init
 * stores the offer and buy callback. Init then sets the title, object name, icon sprite, reward
 * icons and both price labels. A click on the buy button passes the offer's good id to the
 * callback. RefreshRewards adds icons without clearing the table first, so Init is meant to run
 * once per item.
 */
using UnityEngine;

namespace Base
{
    public class SummerSupperBagItemCtrl
    {
        LSharpBehavior mBehavior;

        GameObject mSprite;
        GameObject mBuyBtn;
        UILabel mBuyBtnLabel;
        //活动标题
        UILabel mTitle;
        GameObject mRewardItemPre;
        UITable mTable;

        UILabel mCostValueLabel;
        UILabel mCostValueDes;
        UILabel mNorCostValueLabel;
        UILabel mNorCostValueDes;

        SystemDelegate.IntDelegate mBuyDel;

        SupperGoodInfo mInfo;

        public SummerSupperBagItemCtrl(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mBuyBtnLabel = mBehavior.GetLabel("activityContentItemBtnLabel");
            mCostValueLabel = mBehavior.GetLabel("activityContentCostValue");
            mCostValueDes = mBehavior.GetLabel("activityContentCostValueDes");
            mNorCostValueLabel = mBehavior.GetLabel("activityContentNorCostValue");
            mNorCostValueDes = mBehavior.GetLabel("activityContentNorCostValueDes");
            mTitle = mBehavior.GetLabel("activityContentItemTitleLabel");
            mBuyBtn = mBehavior.GetCtrl("activityContentItemBtnAble");
            mTable = mBehavior.GetTabel("activityContentItemTable");
            mRewardItemPre = mBehavior.GetCtrl("actComKnapsackItem");
            // Serves as the template for reward icons and is hidden so that only the clones show.
            mRewardItemPre.SetActive(false);

            mBuyBtnLabel.text = LanguageManager.GetInstance().GetText("summer_act_growbg_buy_label");
            mCostValueDes.text = LanguageManager.GetInstance().GetText("super_gift_now_price");
            mNorCostValueDes.text = LanguageManager.GetInstance().GetText("super_gift_nor_price");
            // Sprite 1 is the fallback image used when no sprite matches the offer's icon.
            mSprite = mBehavior.GetCtrl("activityContentItemSprite_1");

            UIEventListener.Get(mBuyBtn).onClick = OnClickBuy;
        }

        public static SummerSupperBagItemCtrl Create(GameObject parent, GameObject preItem, SupperGoodInfo info,SystemDelegate.IntDelegate buyDel)
        {
            GameObject obj = NGUITools.AddChild(parent, preItem);
            obj.SetActive(true);
            SummerSupperBagItemCtrl ctrl = obj.GetControllerObj<SummerSupperBagItemCtrl>();
            ctrl.Init(buyDel,info);
            return ctrl;
        }

        void OnClickBuy(GameObject go)
        {
            if (mBuyDel != null)
            {
                // Passes the good's id, not the info object.
                mBuyDel(mInfo.mGoodInfo.GetID());
            }
        }

        void Init(SystemDelegate.IntDelegate buyDel, SupperGoodInfo info)
        {
            mBuyDel = buyDel;
            mInfo = info;

            mTitle.text = LanguageManager.GetInstance().GetText("summer_super_title_" + mInfo.mGoodInfo.GetID());
            // The name combines the padded price and the id, e.g. price 6 and id 101 give
            // "giftbag_006_101". The price is cast to int first.
            mBehavior.gameObject.name = "giftbag_"+GetPriceStr((int)mInfo.mGoodInfo.GetPrice())+"_"+mInfo.mGoodInfo.GetID();
            RefreshSprite();
            RefreshRewards();
            RefreshPriceLabel();
        }

        string GetPriceStr(int price)
        {
            string str = price.ToString();

            // Pads to at least three digits, so "6" becomes "006" and "45" becomes "045". A price
            // of 1280 gives a negative count, the loop is skipped and "1280" is kept.
            int fillCount = 3-str.Length;

            for (int i = 0; i < fillCount; i++)
            {
                str = "0" + str;
            }

            return str;
        }

        void RefreshPriceLabel()
        {
            // Both labels pass the raw number as text through the platform's default price
            // formatting, one for the sale price and one for the normal price.
            mCostValueLabel.text = GamePlatform.GetInstance().GetDefaultPrice(mInfo.mGoodInfo.GetPrice().ToString(),null);
            mNorCostValueLabel.text = GamePlatform.GetInstance().GetDefaultPrice(mInfo.mGoodInfo.GetNormalPrice().ToString(),null);
        }

        void RefreshSprite()
        {
            string name = "activityContentItemSprite_" + mInfo.mGoodInfo.GetIcon();
            // Looks for a child named after the icon, e.g. icon 3 gives
            // "activityContentItemSprite_3".
            GameObject sprite = mBehavior.GetCtrl(name);

            //如果读取不到对应的礼包图片，就用默认的
            if (sprite == null)
            {
                sprite = mSprite;
            }
            else
            {
                // The default is hidden before the match is shown. When the icon is 1, the match
                // is the default itself, so it ends up shown.
                mSprite.SetActive(false);
            }
            sprite.SetActive(true);

        }

        public GameObject GetGameObject()
        {
            if (mBehavior != null)
            {
                return mBehavior.gameObject;
            }
            return null;
        }


        protected void RefreshRewards()
        {
            // Reads mInfo, which is only set by Init, so this must run after Init stores the
            // offer.
            int itemCount = mInfo.mItemDatas.Count;
            for (int i = 0; i < itemCount; i++)
            {
                GameObject itemObj = KnapsackItemController.Create(mRewardItemPre, mTable.gameObject, mInfo.mItemDatas[i], false, false);
                KnapsackIconView itemView = itemObj.GetComponentInChildren<KnapsackIconView>();
                RefreshEquipStar(mInfo.mItemDatas[i], itemObj);
            }
            mTable.repositionNow = true;
        }
        protected void RefreshEquipStar(KnapsackItem item, GameObject itemObj)
        {
            KnapsackItemController iCtrl = itemObj.GetControllerObj<KnapsackItemController>();
            int itemType = item.GetItemType();
            if (GlobalConfig.GetInstance().IsEquipmentById(itemType))
            {
                HeroEquipmentConfig config = HeroManager.GetInstance().GetEquipmentByType(itemType);
                // Equipment types get their configured star count, and "xx|" is passed unchanged,
                // as in the charge item.
                iCtrl.RefreshEquipmentStar(config.GetStar(), "xx|");
            }
        }

        public void OnDestroy()
        {
        }
    }
}
