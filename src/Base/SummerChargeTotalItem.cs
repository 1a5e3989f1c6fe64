/*
 * Shows one tier of a cumulative-charge activity. Create clones a prefab under a parent, and
 * Update stores the tier data and click callback, switches equipment rewards to the current hero's
 * bag type, then draws buttons, reward icons and title. RefreshBtn maps the tier's receive state
 * onto one of three button groups, and ChangeBtnState shows that group and hides the others. A
 * click on the claimable button passes the tier's target index to the callback, and a click on the
 * unreached button opens the VIP panel.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public class SummerChargeTotalItem
    {
        LSharpBehavior mBehavior;

        ActivityRewardData mActConfig;

        ActivityRewardItemData mData;

        public const string activityRewardItemIcon = "ActivityRewardItemIcon";

        GameObject mAbleBtnObj;
        UISprite mActivityRewardItem_Btn_bg;
        GameObject mDoneBtnObj;
        GameObject mUnDoneBtnObj;
        UILabel mAblebtnLabel, mUnDoneBtnLabel, mDoneBtnLabel; 

        GameObject content;
        protected UITable mTabel;
        protected GameObject mRewardIconPrefab;
        /// <summary>
        /// Replaced on each Update or Refresh(data) with the item list from the data's reward info.
        /// </summary>
        protected List<KnapsackItem> mItemIconDatas = new List<KnapsackItem>();
        protected UILabel mTitleLabel;

        protected UILabel mNowValueDes;
        protected UILabel mNowValueValue;

        protected UISprite mNowIcon;

        protected UILabel mUnDoneGrayBtnLabel;
        protected GameObject mUnDoneBtnAbleObj;
        protected GameObject mUnDoneBtnUnAbleObj;

        /// <summary>
        /// Receives mData.targetIndex when the claimable button is clicked.
        /// </summary>
        public SystemDelegate.IntDelegate btnActDel;
        public SummerChargeTotalItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mNowValueDes= mBehavior.GetLabel("activityContentItemCurLabel");
            mNowValueValue = mBehavior.GetLabel("activityContentItemCurValue");
            mNowIcon = mBehavior.GetSprite("activityContentItemCurIcon");

            mUnDoneGrayBtnLabel = mBehavior.GetLabel("activityContentItemBtnUnDoneGrayLabel");

            mTitleLabel = mBehavior.GetLabel("activityContentItemTitleLabel");
            mRewardIconPrefab = mBehavior.GetCtrl("actComKnapsackItem");
            // Hidden because it serves only as the template that RefreshRewards clones for each
            // reward icon.
            mRewardIconPrefab.SetActive(false);
            mAblebtnLabel = mBehavior.GetLabel("activityContentItemBtnLabel");
            mDoneBtnLabel = mBehavior.GetLabel("activityContentItemBtnDoneLabel");
            mUnDoneBtnLabel = mBehavior.GetLabel("activityContentItemBtnUnDoneLabel");
            mTabel = mBehavior.GetTabel("activityContentItemTable");

            mAbleBtnObj = mBehavior.GetCtrl("activityContentItemBtnAble");
            mDoneBtnObj = mBehavior.GetCtrl("activityContentItemBtnDone");
            mUnDoneBtnObj = mBehavior.GetCtrl("activityContentItemBtnUnDone");

            mUnDoneBtnAbleObj = mBehavior.GetCtrl("activityContentItemBtnUnDoneBg");
            mUnDoneBtnUnAbleObj = mBehavior.GetCtrl("activityContentItemBtnUnDoneBgGray");

            // These texts are set once here, but ChangeBtnState rewrites the unreached label each
            // time it shows that group.
            mAblebtnLabel.text = LanguageManager.GetInstance().GetText("activity_receive_btn");
            mUnDoneBtnLabel.text = LanguageManager.GetInstance().GetText("activity_cant_receive_btn");
            mUnDoneGrayBtnLabel.text = LanguageManager.GetInstance().GetText("activity_cant_receive_btn");
            mDoneBtnLabel.text = LanguageManager.GetInstance().GetText("activity_receive_btn_1");
            UIEventListener.Get(mAbleBtnObj.gameObject).onClick = OnClickAbleBtn;
            // Only the clickable unreached background gets this listener; the gray variant has
            // none, so the waiting-time and out-of-time states open nothing.
            UIEventListener.Get(mUnDoneBtnAbleObj.gameObject).onClick = OnClickUnDoneBtn;
        }

        public static SummerChargeTotalItem Create(ActivityRewardItemData data, GameObject parent, GameObject preGo, SystemDelegate.IntDelegate btnActCallBack)
        {
            GameObject obj = NGUITools.AddChild(parent, preGo);
            SummerChargeTotalItem ctrl = obj.GetControllerObj<SummerChargeTotalItem>();
            ctrl.Update(data, btnActCallBack);
            return ctrl;
            
        }


        void Update(ActivityRewardItemData data,SystemDelegate.IntDelegate btnActCallBack)
        {
            // Turns the item on before drawing, whatever the active state of the cloned template.
            mBehavior.gameObject.SetActive(true);
            btnActDel = btnActCallBack;
            mData = data;
            mActConfig = mData.actConfig;
            mItemIconDatas = mData.rewardInfo.GetItems();

            // An item keeps its type unless that type is an equipment bag type with an entry in
            // the hero mapping table. Such an item is switched in place to the bag type matching
            // the current hero's charactor id.
            foreach (KnapsackItem item in mItemIconDatas)
            {
                int itemType = item.GetItemType();
                if(KnapsackManager.GetInstance().IsEquipmentKnapsack(itemType) && HeroManager.GetInstance().GetHeroBagTypeMappingMap().ContainsKey(itemType))
                {
                    int type = HeroManager.GetInstance().GetHeroBagTypeMappingByType(itemType).GetHeroBagTypeByHeroId(HeroManager.GetInstance().GetHeroInfo().GetCharactorId());
                    item.SetItemType(type);
                }
                else
                {

                }
            }
            // Draws with the adjusted types. The public Refresh(data) reloads the items without
            // this mapping step and without updating mActConfig.
            Refresh();
        }

        public void SetName(string str)
        {
            mBehavior.gameObject.name = str;
        }

        protected void Refresh()
        {
            RefreshBtn();
            RefreshRewards();
            RefreshTitle();
        }

        public void Refresh(ActivityRewardItemData data)
        {
            mData = data;
            mItemIconDatas = mData.rewardInfo.GetItems();
            RefreshBtn();
            RefreshRewards();
            RefreshTitle();
        }

        protected void RefreshTitle()
        {
            // Always yields the key "activity_1_title", whatever the tier.
            string text = "activity_" + 1 + "_title";
            string textStr = LanguageManager.GetInstance().GetText(text);
            mNowValueDes.text = textStr;
            // The target value is shown as the text the data holds.
            mNowValueValue.text = mData.targetValue;
            mNowValueDes.gameObject.SetActive(true);
        }

        protected void RefreshRewards()
        {
            // Earlier icons are cleared first, so repeated refreshes do not stack duplicate icons.
            BJUtility.ClearChild(mTabel.gameObject);
            int itemCount = mItemIconDatas.Count;
            for (int i = 0; i < itemCount; i++)
            {
                GameObject itemObj = KnapsackItemController.Create(mRewardIconPrefab, mTabel.gameObject, mItemIconDatas[i], false, false);
                KnapsackIconView itemView = itemObj.GetComponentInChildren<KnapsackIconView>();
                // Every reward icon gets this effect call with true.
                itemView.CallMethod("CreateEidolonEffect", true);
                RefreshEquipStar(mItemIconDatas[i], itemObj);
            }
            // Asks the table to lay out the new children.
            mTabel.repositionNow = true;

        }
        protected void RefreshEquipStar(KnapsackItem item, GameObject itemObj)
        {
            KnapsackItemController iCtrl = itemObj.GetControllerObj<KnapsackItemController>();
            int itemType = item.GetItemType();
            if (GlobalConfig.GetInstance().IsEquipmentById(itemType))
            {
                HeroEquipmentConfig config = HeroManager.GetInstance().GetEquipmentByType(itemType);
                // The star count comes from the hero equipment config, and "xx|" is passed through
                // unchanged.
                iCtrl.RefreshEquipmentStar(config.GetStar(), "xx|");
            }
        }

        /// <summary>
        /// 根据领取状态刷新按钮显示
        /// </summary>
        protected void RefreshBtn()
        {
            // Waiting-time and out-of-time states show the gray "not reached" button, so no claim
            // is sent; states not listed leave the buttons as they were.
            switch (mData.recState)
            {
                case ActRecStateType.cantReceive_noReach:
                case ActRecStateType.cantReceive_waitTime:
                case ActRecStateType.cantReceive_outTime:
                    ChangeBtnState(mUnDoneBtnObj);
                    break;
                case ActRecStateType.cantReceive_received:
                    ChangeBtnState(mDoneBtnObj);
                    break;
                case ActRecStateType.canReceive:
                    ChangeBtnState(mAbleBtnObj);
                    break;
				default:
				break;

            }
        }

        /// <summary>
        /// 传入你需要显示的go,根据go是否与之匹配来隐藏剩下状态状态
        /// </summary>
        /// <param name="go"></param>
        protected void ChangeBtnState(GameObject go)
        {
            if (go == mAbleBtnObj)
            {
                mAbleBtnObj.gameObject.SetActive(true);
            }
            else
            {
                mAbleBtnObj.gameObject.SetActive(false);
            }
            if (go == mDoneBtnObj)
            {
                mDoneBtnObj.gameObject.SetActive(true);
            }
            else
            {
                mDoneBtnObj.gameObject.SetActive(false);
            }
            if (go == mUnDoneBtnObj)
            {
                mUnDoneBtnObj.gameObject.SetActive(true);
                // In the "not reached" state the clickable background is shown and the gray
                // variant hidden, with its matching label; waiting-time and out-of-time show the
                // gray variant and its label instead.
                bool isGray = mData.recState != ActRecStateType.cantReceive_noReach;
                mUnDoneBtnAbleObj.SetActive(!isGray);
                mUnDoneBtnUnAbleObj.SetActive(isGray);
                mUnDoneBtnLabel.text = LanguageManager.GetInstance().GetText("activity_cant_receive_btn");
                mUnDoneGrayBtnLabel.gameObject.SetActive(isGray);
                mUnDoneBtnLabel.gameObject.SetActive(!isGray);
            }
            else
            {
                mUnDoneBtnObj.gameObject.SetActive(false);
            }      
            
        }


        public void OnClickAbleBtn(GameObject obj)
        {
            if(btnActDel!=null){
                // Passing the tier's index lets one callback serve every item in the list.
                btnActDel(mData.targetIndex);
            }
        }

        public void OnClickUnDoneBtn(GameObject obj)
        {
            // Creates the panel object without keeping a reference to it here.
            AssetBundleLoad.Instance.CreateGameObject("VipPanel");
        }

        public GameObject GetGameObject(){
            return mBehavior.gameObject;
        }
    }
}
