/*
 * Drives a drop-down selector for nightmare team battles. A left grid lists story types, a right
 * grid lists the floors of the chosen type plus an "all" entry, and two labels on the top button
 * show the current type and floor. CreateLeft must run first: it stores the starting config and
 * the callback, builds the left column and calls CreateRight. Item clicks come back through
 * OnItemCallBack, which updates mType, mConfig, mIsTotal and the selection icons, and the stored
 * callback receives that choice only after a close tween finishes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;
using Newtonsoft.Json;

namespace Base
{
    public class NightmareTeamTopCtrl
    {
        private LSharpBehavior mBehavior;

        private GameObject topBtn;
		private UILabel targetTitleLabel;
		private UILabel targetValueLabel;
		private UILabel rangeTitleLabel; 
		private UILabel rangeValueLabel; 
		private GameObject topItemObj;
		private UIGrid leftGrid;
		private UIGrid rightGrid;
		private GameObject hideTopBtn; 
		private Transform topBg; 

		/// <summary>
		/// isHide tracks whether the panel is collapsed; isCanClick is false while a tween runs, so
		/// a second click cannot start an overlapping tween.
		/// </summary>
		private bool isHide = true;
		private bool isCanClick = true;
		private List<NightmareTeamTopItemCtrl> leftTopItems = new List<NightmareTeamTopItemCtrl>();  
		private List<NightmareTeamTopItemCtrl> rightTopItems = new List<NightmareTeamTopItemCtrl>();
		/// <summary>
		/// The "all floors" item on the right, kept across rebuilds and found again by its object
		/// name "total".
		/// </summary>
		private NightmareTeamTopItemCtrl mTotoalTopItemCtrl;

        private NightmareTeamTopDelegate mCallBack;
        public delegate void NightmareTeamTopDelegate(int type, NightmareConfig config, bool isTotal);

        private bool mIsTotal;
        private NightmareConfig mConfig;
        private int mType;

        public NightmareTeamTopCtrl(LSharpBehavior behavior)
        {
            mBehavior = behavior;

			topBtn = mBehavior.GetCtrl("top_btn");
			topBg = mBehavior.GetCtrl("top_bg").transform;
			targetTitleLabel = mBehavior.GetLabel("top_btn_target_title_label");
			targetValueLabel = mBehavior.GetLabel("top_btn_target_value_label");
			rangeTitleLabel = mBehavior.GetLabel("top_btn_range_title_label");
			rangeValueLabel = mBehavior.GetLabel("top_btn_range_value_label");
			topItemObj = mBehavior.GetCtrl("top_item_obj");
			leftGrid = mBehavior.GetGrid("left_grid");
			rightGrid = mBehavior.GetGrid("right_grid");
			hideTopBtn = mBehavior.GetCtrl("hide_top_btn");

			targetTitleLabel.text = LanguageManager.GetInstance().GetText("mainTask_curTask_target_label");
			rangeTitleLabel.text = LanguageManager.GetInstance().GetText("range_name_label"); 

			hideTopBtn.gameObject.SetActive(false);
            UIEventListener.Get(hideTopBtn).onClick = HideTopObj;
            UIEventListener.Get(topBtn).onClick = OnTopClick;
        }

        public void CreateLeft(NightmareConfig config, NightmareTeamTopDelegate callback)
        {
            mConfig = config;
            mType = config.GetStoryType();
            mCallBack = callback;

            Dictionary<int, Dictionary<int, NightmareConfig>> dic = NightmareManager.GetInstance().GetNightmareDic();
			// The template is switched on while cloning so the clones come out active, then
			// switched off again so the template itself stays hidden.
			topItemObj.gameObject.SetActive(true);
			leftTopItems.Clear(); 
			foreach(uint key in dic.Keys)
			{
                var item = NightmareTeamTopItemCtrl.CreateLeft(topItemObj, leftGrid.gameObject, (int)key, OnItemCallBack);
				leftTopItems.Add(item);

                if (mType == (int)key)
                {
                    item.SetIconState(true);
                }
			}
			topItemObj.gameObject.SetActive(false);
			leftGrid.Reposition(); 

			mTotoalTopItemCtrl = null;
            CreateRight(mType);
        }

		/// <summary>
		/// Rebuilds the right column for a story type: it first settles which floor mConfig points
		/// to, then reuses or creates one item per floor and selects the one whose story level
		/// matches mConfig.
		/// </summary>
		public void CreateRight(int type)
        {
			targetValueLabel.text = LanguageManager.GetInstance().GetText(string.Format("nightmare_story_name_{0}", type));
			rangeValueLabel.text = string.Empty; 

			ResetRightGridChild(); 
            Dictionary<int, NightmareConfig> dic = NightmareManager.GetInstance().GetDicByType(type);
            foreach (var item in dic.Values)
            {
                // With no stored floor, the first unlocked floor in dictionary order is taken:
                // story id at most the current story id for its type and open level at most the
                // hero level.
                if (mConfig == null)
                {
                    if (
                        item.GetStoryId() <= NightmareManager.GetInstance().GetCurStoryIdByType(item.GetStoryType()) 
                        && item.GetOpenLevel() <= HeroManager.GetInstance().GetLevel()
                    ) {
                        mConfig = item;
                    }
                }

                if (mConfig != null)
                {
                    // A stored floor counts as out of reach when the last digit of its story id is
                    // above that of the current story id (25 against 23, say) or its open level
                    // exceeds the hero level; it is then replaced by the first unlocked floor met,
                    // and break ends this pass.
                    if (
                        (mConfig.GetStoryId() % 10) > (NightmareManager.GetInstance().GetCurStoryIdByType(type) % 10)
                    ||
						mConfig.GetOpenLevel() > HeroManager.GetInstance().GetLevel()
					)
                    {
                        if(
                            item.GetStoryId() <= NightmareManager.GetInstance().GetCurStoryIdByType(item.GetStoryType()) 
							&& item.GetOpenLevel() <= HeroManager.GetInstance().GetLevel()
                        ) {
                            mConfig = item;
                            break;
                        }
                    }
                }
            }

			topItemObj.gameObject.SetActive(true);
			// An existing child named "total" is reused; otherwise a clone is made and given that
			// name so later rebuilds find it.
			if (mTotoalTopItemCtrl == null)
			{
				Transform totalTrans = rightGrid.transform.Find("total");
				if (totalTrans)
				{
					mTotoalTopItemCtrl = BaseBehavior.GetControllerObj<NightmareTeamTopItemCtrl>(totalTrans.gameObject);
					mTotoalTopItemCtrl.InitRight(null, OnItemCallBack, false); 
				}
				else
				{
					mTotoalTopItemCtrl = NightmareTeamTopItemCtrl.CreateRight(topItemObj, rightGrid.gameObject, null, OnItemCallBack, true);
					mTotoalTopItemCtrl.GetBehavior().name = "total";
				} 
				rightTopItems.Add(mTotoalTopItemCtrl);
			}  

			// Floor items are found by child name "0", "1" and so on, so a rebuild reuses children
			// made earlier and clones only when this type has more floors; leftover children stay
			// hidden from ResetRightGridChild.
			int index = 0;
			foreach (var item in dic.Values)
			{
				Transform itemTrans = rightGrid.transform.Find(index.ToString());
				NightmareTeamTopItemCtrl itemCtrl;

				if (itemTrans)
				{
					itemTrans.gameObject.SetActive(true); 
					itemCtrl = BaseBehavior.GetControllerObj<NightmareTeamTopItemCtrl>(itemTrans.gameObject);
					itemCtrl.InitRight(item, OnItemCallBack, false); 
				}
				else
				{
					itemCtrl = NightmareTeamTopItemCtrl.CreateRight(topItemObj, rightGrid.gameObject, item, OnItemCallBack, false);
					itemCtrl.GetBehavior().name = index.ToString();
				} 
                // mConfig must be set by this point when the type has floors. A match is by story
                // level, and mConfig is then replaced by the config for this type at that level,
                // so level 3 of the previous type becomes level 3 of the new one.
                if (mConfig.GetStoryLevel() == item.GetStoryLevel())
				{
                    mConfig = NightmareManager.GetInstance().GetLevelConfig(type, item.GetStoryLevel());
					itemCtrl.SetIconState(true); 
					rangeValueLabel.text = LanguageManager.GetInstance().GetText(string.Format("floor_name_{0}", item.GetStoryLevel())); 
				}
				rightTopItems.Add(itemCtrl); 
				index++;
			} 
			topItemObj.gameObject.SetActive(false);
			rightGrid.repositionNow = true;
		}

		/// <summary>
		/// Hides every right child except "total" and leaves rightTopItems holding only the total
		/// item, so the floors are added after it.
		/// </summary>
		private void ResetRightGridChild()
		{
			rightTopItems.Clear(); 
			foreach (Transform childTrans in rightGrid.transform)
			{
				childTrans.gameObject.SetActive(false);
				if (childTrans.name.Equals("total"))
				{
					childTrans.gameObject.SetActive(true); 
					mTotoalTopItemCtrl = BaseBehavior.GetControllerObj<NightmareTeamTopItemCtrl>(childTrans.gameObject);
					rightTopItems.Add(mTotoalTopItemCtrl);
				}
			}
		}

		/// <summary>
		/// A left pick clears icons in both columns and rebuilds the right column for that type; a
		/// right pick clears only right icons and stores either "all" (mConfig unchanged) or the
		/// clicked floor. Nothing is reported outward until the panel closes.
		/// </summary>
		private void OnItemCallBack(bool isLeft, int type, NightmareConfig config, bool isTotal)
		{
            mIsTotal = isTotal;
			ResetStateIcon(isLeft);
			if (isLeft)
			{ 
				mType = type; 
				CreateRight(type);
			}
			else
			{
				if (isTotal)
				{
					rangeValueLabel.text = LanguageManager.GetInstance().GetText("nature_all");
				} 
				else
				{ 
					rangeValueLabel.text = LanguageManager.GetInstance().GetText(string.Format("floor_name_{0}", config.GetStoryLevel()));
					mConfig = config;
				}
			}
		}

		private void ResetStateIcon(bool isLeft)
		{
			if (isLeft)
			{
				foreach (NightmareTeamTopItemCtrl itemCtrl in leftTopItems)
				{
					itemCtrl.SetIconState(false); 
				}
				foreach (NightmareTeamTopItemCtrl itemCtrl in rightTopItems)
				{
					itemCtrl.SetIconState(false); 
				}
			}
			else
			{
				foreach (NightmareTeamTopItemCtrl itemCtrl in rightTopItems)
				{
					itemCtrl.SetIconState(false); 
				}
			}
		}

		private void OnTopClick(GameObject go)
		{
			if (!isCanClick)
			{
				return; 
			}
			if (isHide)
			{
				ShowTopObj(); 
			}
			else
			{
				HideTopObj(null); 
			}
		}

		private void ShowTopObj(GameObject go = null)
		{
			if (isHide)
			{
				isCanClick = false; 
				hideTopBtn.SetActive(true); 
                // Opens by tweening the background's scale to one over half a second; isHide flips
                // only when the tween completes.
                HOTween.To(topBg.transform, 0.5f, new TweenParms()
							.Prop("localScale", Vector3.one)
							.OnComplete(() => {
								isHide = false; 
								isCanClick = true;
							}));
			} 
		}

		private void HideTopObj(GameObject go = null)
		{
			if (!isHide)
			{
				isCanClick = false; 
				hideTopBtn.SetActive(false);   
				// Closing squashes the background's y scale to zero and, once that completes,
				// reports the selection through CallBack.
				HOTween.To(topBg.transform, 0.5f, new TweenParms()
						.Prop("localScale", new Vector3(1f, 0, 1f))
						.OnComplete(() => {
							isHide = true;  
							isCanClick = true; 
							CallBack(); 
						}));
			}
		}

        private void CallBack()
        {
            if (mCallBack != null)
            {
                mCallBack(mType, mConfig, mIsTotal);
            }
        }
    }
}
