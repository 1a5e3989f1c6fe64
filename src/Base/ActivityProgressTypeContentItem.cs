/*
 * Drives one reward row of the progress activity list. Create clones a row template under the
 * grid, fetches the row's controller and calls Update, which stores the data and callback, remaps
 * equipment rewards to the hero's own bag type and runs Refresh. The parent list later calls
 * Refresh with new data to rebind the same row. Each refresh sets the claim button state, rebuilds
 * reward icons in a coroutine and rewrites the title and progress text. The claim button reports
 * the target index through btnActDel, and the not-reached button opens the configured page.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace Base
{

    public class ActivityProgressTypeContentItem
    {
        private const int GROWTH_FUND_EVENT_ID = 40;
        private const int EVERY_BODY_BUY_REWARD = 43;

        private LSharpBehavior mBehavior;
        /// <summary>
        /// Configuration of the row's activity. Its eventId selects the growth fund and event 43
        /// layouts, and its btnPage and btnName shape the not-reached button.
        /// </summary>
        private ActivityRewardData mActConfig;
        private ActivityRewardItemData mData;

        public const string activityRewardItemIcon = "ActivityRewardItemIcon";




        private GameObject mAbleBtnObj;
        private UISprite mActivityRewardItem_Btn_bg;
        private GameObject mDoneBtnObj;
        private GameObject mUnDoneBtnObj;
        private UILabel mAblebtnLabel;
        private UILabel mUnDoneBtnLabel;
        private UILabel mDoneBtnLabel;

		GameObject content;


        protected UITable mTabel;

        protected GameObject mRewardIconPrefab;

        protected UILabel mTitleLabel;
        protected UILabel mTitleLabelVale;

        protected UILabel mNowValueDes;
        protected UILabel mNowValueValue;
        protected UISprite mNowIcon;

        protected UISprite mMoreIcon;
        protected UILabel mMoreValueDes1;
        protected UILabel mMoreValueDes2;
        protected UILabel mMoreValue;

        protected UILabel mUnDoneGrayBtnLabel;

        protected GameObject mUnDoneBtnAbleObj;
        protected GameObject mUnDoneBtnUnAbleObj;

        protected GameObject mItemLightBg;
        protected GameObject mItemDarkBg;
        /// <summary>
        /// Reward items shown as icons; growth fund rows read only the first, so the list must hold
        /// at least one item there.
        /// </summary>
        protected List<KnapsackItem> mItemIconDatas = new List<KnapsackItem>();


        /// <summary>
        /// Set by Update from the list's callback; OnClickAbleBtn passes it the row's target index.
        /// </summary>
        public SystemDelegate.IntDelegate btnActDel;

        /// <summary>
        /// Looks up every child control by name and hides the reward icon template so only its
        /// clones show. It then writes the fixed button labels and wires both clickable buttons.
        /// </summary>
        public ActivityProgressTypeContentItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mItemLightBg = mBehavior.GetCtrl("activityContentItembg_light");
            mItemDarkBg = mBehavior.GetCtrl("activityContentItembg_dark");

            mNowValueDes = mBehavior.GetLabel("activityContentItemCurLabel");
            mNowValueValue = mBehavior.GetLabel("activityContentItemCurValue");
            mNowIcon = mBehavior.GetSprite("activityContentItemCurIcon");

            mMoreValueDes1 = mBehavior.GetLabel("activityContentItemMoreLabel");
            mMoreValueDes2 = mBehavior.GetLabel("activityContentItemMoreGetLabel");
            mMoreValue = mBehavior.GetLabel("activityContentItemMoreValue");
            mMoreIcon = mBehavior.GetSprite("activityContentItemMoreIcon");

            mUnDoneGrayBtnLabel = mBehavior.GetLabel("activityContentItemBtnUnDoneGrayLabel");
            mTitleLabel = mBehavior.GetLabel("activityContentItemTitleLabel");
            mTitleLabelVale = mBehavior.GetLabel("activityContentItemTitleLabelValue");
            mRewardIconPrefab = mBehavior.GetCtrl("actComKnapsackItem");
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


            mAblebtnLabel.text = LanguageManager.GetInstance().GetText("activity_receive_btn");
            mUnDoneBtnLabel.text = LanguageManager.GetInstance().GetText("activity_cant_receive_btn");
            mUnDoneGrayBtnLabel.text = LanguageManager.GetInstance().GetText("activity_cant_receive_btn");
            mDoneBtnLabel.text = LanguageManager.GetInstance().GetText("activity_receive_btn_1");




            UIEventListener.Get(mAbleBtnObj.gameObject).onClick = OnClickAbleBtn;
            // Only the active background of the not-reached button gets a handler, so its gray
            // variant does nothing on click.
            UIEventListener.Get(mUnDoneBtnAbleObj.gameObject).onClick = OnClickUnDoneBtn;
        }




        /// <summary>
        /// Instantiates the template under parent and binds the data at once, so the returned row
        /// is already active and filled.
        /// </summary>
        public static ActivityProgressTypeContentItem Create(ActivityRewardItemData data, GameObject parent, GameObject preGo, SystemDelegate.IntDelegate btnActCallBack)
        {
            GameObject go = NGUITools.AddChild(parent, preGo);
            ActivityProgressTypeContentItem _itemCtrl = BaseBehavior.GetControllerObj<ActivityProgressTypeContentItem>(go);
            _itemCtrl.Update(data, btnActCallBack);
            return _itemCtrl;
        }


        /// <summary>
        /// First binding: activates the row and keeps the callback. When HeroManager has a mapping
        /// for an equipment reward's type, that type is changed to the current hero's bag type
        /// before the first Refresh.
        /// </summary>
        private void Update(ActivityRewardItemData data, SystemDelegate.IntDelegate btnActCallBack)
        {
            mBehavior.gameObject.SetActive(true);
            btnActDel = btnActCallBack;
            mData = data;
            mActConfig = mData.actConfig;
            mItemIconDatas = mData.rewardInfo.GetItems();

            foreach (KnapsackItem itemIcon in mItemIconDatas)
            {
                int ItemType = itemIcon.GetItemType();
                if (KnapsackManager.GetInstance().IsEquipmentKnapsack(ItemType) && HeroManager.GetInstance().GetHeroBagTypeMappingMap().ContainsKey(ItemType))
                {
                    ItemType = HeroManager.GetInstance().GetHeroBagTypeMappingByType(ItemType).GetHeroBagTypeByHeroId(HeroManager.GetInstance().GetHeroInfo().GetCharactorId());
                    itemIcon.SetItemType(ItemType);
                }
                else
                    continue;
            }

            Refresh();


        }

        /// <summary>
        /// Names the row's game object; the list encodes claim state and order in this name.
        /// </summary>
        public void SetName(string str)
        {
            mBehavior.gameObject.name = str;
        }

        /// <summary>
        /// The button and title update immediately, while the reward icons are built over later
        /// frames.
        /// </summary>
        protected void Refresh()
        {
            RefreshBtn();
            mBehavior.StartCoroutine(RefreshRewards());

            RefreshTitle();
        }


        /// <summary>
        /// Rebinds the row to new data and keeps the existing callback.
        /// </summary>
        public void Refresh(ActivityRewardItemData data)
        {
            mData = data;
            mActConfig = mData.actConfig;
            mItemIconDatas = mData.rewardInfo.GetItems();
            RefreshBtn();
            mBehavior.StartCoroutine(RefreshRewards());

            RefreshTitle();
        }



        /// <summary>
        /// 刷新title
        /// </summary>
        protected void RefreshTitle()
        {
            // The text key is activity_ plus the event id plus _target_value_des, e.g.
            // activity_12_target_value_des. It is split at the last underscore into a label and a
            // unit suffix. Growth fund rows fill their own label with the minimum target value.
            // Other rows show the label and the suffixed minimum in the title and hide the
            // current-value label, which event 43 shows again with its first reward's item name.
            string nowValueStr = "activity_" + mActConfig.eventId + "_target_value_des";
            string nowStr = LanguageManager.GetInstance().GetText(nowValueStr);
            int lastIndex = nowStr.LastIndexOf("_");
            string label1Str = string.Empty;
            if (lastIndex >= 0)
            {
                label1Str = nowStr.Substring(lastIndex + 1);
                nowStr = nowStr.Substring(0, lastIndex);
            }



            mNowValueDes.text = nowStr;

			if( GROWTH_FUND_EVENT_ID == mActConfig.eventId){
				UILabel lab = mBehavior.GetLabel("growthFundContentItemCurLabel");
				lab.text = string.Format( LanguageManager.GetInstance().GetText("growthFundContent"), mData.GetTargetValueMin());
			}
			else{
				mTitleLabel.text = nowStr;
				mTitleLabelVale.text = mData.GetTargetValueMin() + label1Str;

				mNowValueDes.text = nowStr;
				mNowValueValue.text = mData.GetTargetValueMin() + label1Str;
				mNowValueDes.gameObject.SetActive(false);
			}

            if (EVERY_BODY_BUY_REWARD == mActConfig.eventId && mItemIconDatas.Count > 0)
            {
                mNowValueDes.gameObject.SetActive(true);
                mNowValueDes.text = KnapsackManager.GetInstance().GetItemName(mItemIconDatas[0].GetItemType());
            }

            //更多！！

            int nowValueInt = BJUtility.ParseStringToInt(mData.nowValue);
            // A value of -1 from ParseStringToInt on either side leaves the more-value labels
            // untouched.
            int targetValueInt = BJUtility.ParseStringToInt(mData.targetValue);
            if (-1 != nowValueInt && -1 != targetValueInt)
            {
                bool isConvenient = false;
                if (nowValueInt >= targetValueInt && ActRecStateType.cantReceive_noReach == mData.recState)
                {
                    isConvenient = true;
                }

             
                mMoreValueDes1.text = LanguageManager.GetInstance().GetText(mActConfig.moreValueDes1);
                mMoreValueDes2.text = LanguageManager.GetInstance().GetText("activity_more_value_get_reward");
                // Shows the gap to the target with the unit: a current value of 30 and a target of
                // 50 show 20. Because of the absolute value, an overshoot to 60 also shows 10.
                mMoreValue.text = Mathf.Abs(targetValueInt - nowValueInt) + label1Str;
            }

        }



        /// <summary>
        /// Coroutine. Growth fund rows only write the first reward's offset and stop. Other rows
        /// clear the table and wait a frame, then create one icon per frame with equipment stars
        /// and reposition the table at the end.
        /// </summary>
        IEnumerator RefreshRewards()
        {
			//growthfund
			if (GROWTH_FUND_EVENT_ID == mActConfig.eventId){
				UILabel lab = mBehavior.GetLabel("growthFundRewardValue");
				lab.text = mItemIconDatas[0].GetOffset().ToString();

				yield break;
			}
            BJUtility.ClearChild(mTabel.gameObject);
            yield return 0;

            for (int i = 0; i < mItemIconDatas.Count; i++)
            {
				GameObject go = KnapsackItemController.Create(mRewardIconPrefab,mTabel.gameObject , mItemIconDatas[i], false, false);

                //设置装备星级
                KnapsackIconView iconView = go.GetComponentInChildren<KnapsackIconView>();

                RefreshEquipStar(mItemIconDatas[i], go);

                yield return 0;
            }

            mTabel.repositionNow = true;
        }


        /// <summary>
        /// Adds stars only for items GlobalConfig counts as equipment and whose equipment config
        /// HeroManager finds; other items are left as created.
        /// </summary>
        protected void RefreshEquipStar(KnapsackItem item, GameObject itemObj)
        {
            KnapsackItemController knapsackItemController = BaseBehavior.GetControllerObj<KnapsackItemController>(itemObj);
            int itemType = item.GetItemType();
            if (GlobalConfig.GetInstance().IsEquipmentById(itemType))
            {
                HeroEquipmentConfig equipmentConfig = HeroManager.GetInstance().GetEquipmentByType(itemType);
                if (equipmentConfig != null)
                {
                    knapsackItemController.RefreshEquipmentStar(equipmentConfig.GetStar(), "xx|");
                }
            }
        }

        /// <summary>
        /// Not reached shows the not-reached button and received shows the done button. Claimable,
        /// waiting and unranked states all show the claim button, and any other state leaves the
        /// buttons as they were.
        /// </summary>
        protected void RefreshBtn()
        {
            switch (mData.recState)
            {
                case ActRecStateType.cantReceive_noReach:           //未达到条件
                    ChangeBtnState(mUnDoneBtnObj);
                    break;
                case ActRecStateType.cantReceive_received:          //已经领取
                    ChangeBtnState(mDoneBtnObj);
                    break;
                case ActRecStateType.canReceive:                    //可领取
                case ActRecStateType.cantReceive_waitTime:          //等待结束时间                    
                case ActRecStateType.cantReceive_outTime:           //没有排名
                    ChangeBtnState(mAbleBtnObj);
                    break;
                default:

                    break;
            }
        }



        /// <summary>
        /// Shows only the given button among the three and hides the others. For the not-reached
        /// button, a non-null btnPage value picks the active background and otherwise the gray one;
        /// a configured btnName replaces the default label.
        /// </summary>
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
                if (null != mData.actConfig.btnPage.value_)
                {
                    mUnDoneBtnAbleObj.SetActive(true);
                    mUnDoneBtnUnAbleObj.SetActive(false);
                }
                else
                {
                    mUnDoneBtnAbleObj.SetActive(false);
                    mUnDoneBtnUnAbleObj.SetActive(true);
                }

                if (!string.IsNullOrEmpty(mData.actConfig.btnName))
                {
                    mUnDoneBtnLabel.text = LanguageManager.GetInstance().GetText(mData.actConfig.btnName);
                    mUnDoneGrayBtnLabel.gameObject.SetActive(false);
                    mUnDoneBtnLabel.gameObject.SetActive(true);
                }
                else
                {
                    mUnDoneGrayBtnLabel.gameObject.SetActive(true);
                    mUnDoneBtnLabel.gameObject.SetActive(false);
                }
            }
            else
            {
                mUnDoneBtnObj.gameObject.SetActive(false);
            }
        }





        public void OnClickAbleBtn(GameObject obj)
        {
            if (null != btnActDel)
            {
                btnActDel(mData.targetIndex);
            }
        }
        /// <summary>
        /// Returns without navigating when no page value is configured, which matches the gray
        /// button state.
        /// </summary>
        public void OnClickUnDoneBtn(GameObject obj)
        {
            if (null == mActConfig.btnPage.value_)
            {
                return;
            }

            NavigationManager.Instance.OpenPage(mActConfig.btnPage);
        }

        public GameObject GetGameObject()
        {
            return mBehavior.gameObject;
        }
    }
}
