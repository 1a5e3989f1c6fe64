/*
 * Controls one city slot in the guild-fight panel: badge stars, one flag per defender, a marker
 * when the player defends it, and a dark overlay when it has no data. Create clones the template
 * and runs Init, which hides both flag templates, draws the slot and attaches the click callback;
 * afterwards SetData followed by Refresh redraws it. Refresh also records each defender's gpId in
 * GuildManager's member-to-city map, while MobilizeDefenceMember moves defenders between two
 * items' lists without redrawing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Base
{
    public class GuildCityItemController
    {
        private LSharpBehavior mBehavior;

        private UISprite mCityIcon;
        private UILabel mStarLabel;
        private UILabel mCityName;
        private GameObject mDarkSprite;
        private GameObject mCityBtn;
        private UIGrid mPeopleGrid;
        private GameObject mPeopleFlagObj;
        private GameObject mSelfPosObj;
        private List<GameObject> mlPeopleFlag;

        private GuildCityInfo mCityData;

        public Action<GuildCityItemController> actCityClick;

        public GuildCityItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mCityIcon = mBehavior.GetSprite("guild_cityicon_sprite");
            mStarLabel = mBehavior.GetLabel("guild_star_label");
            mCityName = mBehavior.GetLabel("guild_cityname_label");
            mDarkSprite = mBehavior.GetCtrl("guild_dark_sprite");
            mCityBtn = mBehavior.GetCtrl("guild_city_btn");
            mPeopleGrid = mBehavior.GetGrid("guild_defencepeoplenum_grid");
            mPeopleFlagObj = mBehavior.GetCtrl("guild_peopleflag_go");

            mSelfPosObj = mBehavior.GetCtrl("guild_selfposflag_go");
        }

        public static GuildCityItemController Create(GameObject parent, GameObject preItem, GuildCityInfo cityInfo, Action<GuildCityItemController> onCityClick = null)
        {
            GameObject objItem = NGUITools.AddChild(parent, preItem);
            objItem.SetActive(true);
            GuildCityItemController mItemController = BaseBehavior.GetControllerObj<GuildCityItemController>(objItem);

            mItemController.Init(cityInfo, onCityClick);
            return mItemController;
        }

        private void Init(GuildCityInfo cityData, Action<GuildCityItemController> onCityClick)
        {
            // Pool of cloned defender flags that SetDefencePeopleNum grows and reuses.
            mlPeopleFlag = new List<GameObject>();
            mCityData = cityData;
            
            mPeopleFlagObj.SetActive(false);
            mSelfPosObj.SetActive(false);

            Refresh();

            actCityClick = onCityClick;
            UIEventListener.Get(mCityBtn).onClick = OnCityClick;

        }

        public void SetData(GuildCityInfo cityInfo)
        {
            mCityData = cityInfo;
        }

        public void Refresh()
        {
            //如果参战工会和敌对工会都没有防守，则城市无效，变暗
            mDarkSprite.SetActive(mCityData == null);
            // With no data the slot shows the configured initial badge count.
            SetCityBadgeNum(mCityData != null ? mCityData.badgeNum : GuildManager.GetInstance().GetGuildConfig().guildFightCityInitialBadgeNum);

            //显示防守人数
            SetDefencePeopleNum(mCityData == null || mCityData.defenceInfo == null ? 0 : mCityData.defenceInfo.Count);
            //显示自己位置
            ShowSelfPos();
            if (mCityData != null && mCityData.initialized)
            {
                //存储成员对应的城市
                for (int i = 0; i < mCityData.defenceInfo.Count; i++)
                {
                    // Indexer assignment overwrites, so a gpId found in several cities maps to
                    // whichever item refreshed last.
                    GuildManager.GetInstance().GetGuildMemberMappedCity()[mCityData.defenceInfo[i].gpId] = this;
                }
            }
        }

        /// <summary>
        /// Forwards the click only if a callback was given; enemy cities outside stage 3 get none.
        /// </summary>
        private void OnCityClick(GameObject go)
        {
            if (actCityClick != null)
            {
                actCityClick(this);
            }
        }

        public GuildCityInfo cityData { get { return mCityData; } }
        public string cityName { get { return mCityData.cityName; } }
        public string cityId { get { return mCityData.cityId; } }

        public int defenceMemberCount { get { return mCityData.defenceInfo.Count; } }

        private void SetDefencePeopleNum(int num)
        {
            // Passes the wanted flag count and the current pool size; the callbacks clone and add
            // a new flag, show a pooled one, or hide a spare.
            GuildCommonFunc.ItemReusedFunc(num, mlPeopleFlag.Count, ItemReuseOnAdd, ItemReuseOnRefresh, ItemReuseOnUnuned);
            mPeopleGrid.Reposition();
        }

        private void ItemReuseOnAdd(int index)
        {
            GameObject objItem = NGUITools.AddChild(mPeopleGrid.gameObject, mPeopleFlagObj);
            objItem.SetActive(true);
            mlPeopleFlag.Add(objItem);
        }

        private void ItemReuseOnRefresh(int index)
        {
            mlPeopleFlag[index].SetActive(true);
        }

        private void ItemReuseOnUnuned(int index)
        {
            mlPeopleFlag[index].SetActive(false);
        }

        /// <summary>
        /// With isAdd true the member is appended here and then removed from fromOrToCity; with
        /// false it is removed here and appended there. The nested call passes no third argument,
        /// so the move stops after one hop instead of bouncing back. Only the data lists change;
        /// callers must Refresh to redraw.
        /// </summary>
        public void MobilizeDefenceMember(GuildCityDefenceMemberInfo defMemberInfo, bool isAdd = true, GuildCityItemController fromOrToCity = null)
        {
            if (isAdd)
            {
                mCityData.defenceInfo.Add(defMemberInfo);
                if (fromOrToCity != null)
                {
                    fromOrToCity.MobilizeDefenceMember(defMemberInfo, false);
                }
            }
            else
            {
                int i = 0;
                // Searches by gpId and stops at the first match; if nothing matches, i ends at
                // Count and nothing is removed.
                for (i = 0; i < mCityData.defenceInfo.Count; i++)
                {
                    if (mCityData.defenceInfo[i].gpId.Equals(defMemberInfo.gpId))
                    {
                        break;
                    }
                }
                if (i >= 0 && i < mCityData.defenceInfo.Count)
                {
                    mCityData.defenceInfo.RemoveAt(i);
                }
                if (fromOrToCity != null)
                {
                    fromOrToCity.MobilizeDefenceMember(defMemberInfo, true);
                }
            }
        }

        public void SetCityBadgeNum(int num)
        {
            // The second argument is the badges lost from the initial count: with an initial count
            // of 3 and num 1 the call passes 1 and 2.
            mStarLabel.text = GuildCommonFunc.GetStarString(num, GuildManager.GetInstance().GetGuildConfig().guildFightCityInitialBadgeNum - num);
        }

        private void ShowSelfPos()
        {
            // Returns before touching the marker, so with no data it keeps its last state; Init
            // hides it at creation.
            if (mCityData == null || mCityData.defenceInfo == null)
            {
                return;
            }
            mSelfPosObj.SetActive(false);
            string selfGpId = PlayerInfo.GetInstance().GetGpId();
            for (int i = 0; i < mCityData.defenceInfo.Count; i++)
            {
                if (selfGpId.Equals(mCityData.defenceInfo[i].gpId))
                {
                    mSelfPosObj.SetActive(true);
                    break;
                }
            }
        }

    }
}
