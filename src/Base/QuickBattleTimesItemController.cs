/*
 * Shows one run of a quick-battle sweep as a row. The row has a numbered title, a hero-experience
 * value, a coin amount and a grid of item icons. `Create` clones a row template under a parent and
 * calls `Refresh`, which turns the run's JSON into items through `GetRewardItems` and then fills
 * the grid. `GetItemNum` later reads the same item list so the panel can total a needed item run
 * by run.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public class QuickBattleTimesItemController
    {
        protected BJLanguageTextPair mQuickBattleExpText;
        protected UILabel coinLabel;
        protected UILabel expLabel;
        protected UIGrid mHorzontalGrid;
        protected BJLanguageTextPair mSweepingTitle;
        protected LSharpBehavior mBehavior;
        protected GameObject mGameObject;

        /// <summary>
        /// Amount of the type 1001 entry in the last parsed reward. It stays at its previous value
        /// when the run has no such entry.
        /// </summary>
        protected int mCoinNum;

        protected GameObject mRewardItemObj;

        protected GameObject horizonItem;

        List<KnapsackItem> items;

        public QuickBattleTimesItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mGameObject = mBehavior.gameObject;

            coinLabel = mBehavior.GetLabel("reward_item_coin_label");
            expLabel = mBehavior.GetLabel("reward_item_exp_label");
            mHorzontalGrid = mBehavior.GetGrid("item_horizontal_grid");
            mSweepingTitle = mBehavior.GetTextPair("quick_battle_finish_label");
            horizonItem = mBehavior.GetCtrl("reward_item_mount_obj");
            mSweepingTitle.Refresh();
        }

        public static QuickBattleTimesItemController Create(GameObject parent, GameObject prefabObj, JsonValue jsonData, int time, bool isOnlyOne, bool isStory)
        {

            GameObject gameObj = NGUITools.AddChild(parent, prefabObj);
            QuickBattleTimesItemController controller = BaseBehavior.GetControllerObj<QuickBattleTimesItemController>(gameObj);
            controller.Refresh(jsonData, time, isOnlyOne, isStory);
            return controller;
        }

        public GameObject gameObject
        {
            get
            {
                return mBehavior != null ? mBehavior.gameObject : null;
            }
        }

        /// <summary>
        /// Medal rows always get a numbered title, and story rows do only when there is more than
        /// one run. The number is `time + 1`, so index 0 shows as run 1. The `heroExp` value goes
        /// to `coinLabel`, or the coin object is hidden when it is absent. `expLabel` then shows
        /// `mCoinNum`, which `GetRewardItems` sets first.
        /// </summary>
        public void Refresh(JsonValue jsonData, int time, bool isOnlyOne, bool isStory)
        {
            if (!isStory)
            {
                mSweepingTitle.Replace(String.Format(LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_pillage_count.ToString()), time + 1));
            }
            else if(!isOnlyOne)
            {
                string str = String.Format(LanguageManager.GetInstance().GetText("sweeping_title_tip"), time + 1);
                mSweepingTitle.Replace(str);
            }

            items = GetRewardItems(jsonData);
            if (!jsonData.Get("heroExp").IsNull())
            {
                coinLabel.text = jsonData.Get("heroExp").GetString();
            }
            else
            {

                mBehavior.GetCtrl("0_reward_item_coin_obj").SetActive(false);
            }
            expLabel.text = mCoinNum.ToString();
            ReloadRewardItems(items);
        }

        /// <summary>
        /// Returns the amount of the first item of type `t`, or 0 if there is none. It relies on
        /// `items` having been set by `Refresh`.
        /// </summary>
        public int GetItemNum(int t)
        {
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].GetItemType() == t)
                {
                    return items[i].GetOffset();
                }
            }
            return 0;
        }

        public void Destroy()
        {
            GameObject.DestroyImmediate(mGameObject);
        }

        /// <summary>
        /// Each icon starts at x -2000 until the grid's `Reposition` call places it. Every item in
        /// group 7001 sends its own eidolon_info_refresh broadcast.
        /// </summary>
        protected void ReloadRewardItems(List<KnapsackItem> items)
        {
            Debug.Log(items.Count);

            if (items.Count > 0)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    GameObject itemObj = NGUITools.AddChild(mHorzontalGrid.gameObject, horizonItem);
                    itemObj.SetActive(true);
                    itemObj.transform.localPosition = new Vector3(-2000, 0, 0);
                    var itemController = BaseBehavior.GetControllerObj<KnapsackItemController>(itemObj);
                    itemController.Refresh(items[i], false, false);
                    if (items[i].GetGroupId() == 7001)
                    {
                        EventNotificationCenter.GetInstance().Broadcast("eidolon_info_refresh");
                    }
                }
            }
            mHorzontalGrid.Reposition();
        }

        /// <summary>
        /// Reads the `battleReward` array when present, otherwise treats `jsonData` itself as the
        /// array. Type 1001 entries are kept out of the list and their amount goes into `mCoinNum`.
        /// When there are several, the last one wins.
        /// </summary>
        public List<KnapsackItem> GetRewardItems(JsonValue jsonData)
        {
            List<KnapsackItem> items = new List<KnapsackItem>();

            JsonValue new_value = null;
            if (!jsonData.Get("battleReward").IsNull())
            {
                new_value = jsonData.Get("battleReward");
            }
            else
            {
                new_value = jsonData;
            }

            for (int i = 0; i < new_value.GetLength(); i++)
            {
                var item = new KnapsackItem();
                item.Init(new_value.Get(i));


                if (item.GetItemType() == 1001)
                {

                    mCoinNum = item.GetOffset();

                }
                else
                {
                    items.Add(item);
                }
            }

            return items;
        }
    }

}
