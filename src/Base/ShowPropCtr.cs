/*
 * Fills a property panel with two lists of battle properties and reuses pooled BattlePropItem rows
 * between refreshes. One list comes from the config of the current ring level, the other from
 * MarriageManager's point battle map. Closing scales the panel to zero over 0.15 seconds with
 * HOTween and then deactivates it. ShowPropItemNext is a separate row controller that clones a
 * template and shows a property's current value. When given one, it also shows the next value with
 * an arrow sprite, and it can rename its GameObject by property key.
 */
using System;
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween;
using System.Collections.Generic;

namespace Base
{
	public class ShowPropCtr
	{
		private LSharpBehavior mBehavior;
		private UILabel mNowPropTitle;
		private UIGrid mNowGrid;
		private GameObject mPreItem;

		private UIGrid mPointPropGrid;

		private GameObject mClosePropZone;
		private GameObject mClosePropZoneBtn;

		List<BattlePropItem> mLevelPropItems = new List<BattlePropItem>();
		List<BattlePropItem> mPointPropItems = new List<BattlePropItem>();

		public ShowPropCtr(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mNowGrid = mBehavior.GetGrid ("NowPropGrid");
			mPointPropGrid = mBehavior.GetGrid ("NowRingPropPointGrid");	
			mNowPropTitle = mBehavior.GetLabel ("NowPropTitle");
			mNowPropTitle.text = LanguageManager.GetInstance ().GetText ("NowPropTitle");

			mPreItem = mBehavior.GetCtrl ("BattlePropItemObj");

			mClosePropZone = mBehavior.GetCtrl ("ClosePropZone");
			mClosePropZoneBtn = mBehavior.GetCtrl ("ClosePropZoneBtn");
			UIEventListener.Get (mClosePropZone).onClick = OnHidePanel;
			UIEventListener.Get (mClosePropZoneBtn).onClick = OnHidePanel;
		}

		public void RefreshTiele (string lab)
		{
			mNowPropTitle.text = lab;
		}

		public void Refresh()
		{
			// Rows are matched to dictionary entries by position. With 5 entries and 3 pooled
			// rows, rows 0 to 2 are refreshed and 2 rows are created. With 2 entries and 5 pooled
			// rows, rows 0 and 1 are refreshed and rows 2 to 4 are hidden.
			var now = MarriageManager.GetInstance ().GetRingLevelConfig (MarriageManager.GetInstance().mRingLevel).battlePorpDic_;

			if (mLevelPropItems.Count > 0) {
				int index = 0;
				foreach (var item in now) {
					if (index < mLevelPropItems.Count) {
						mLevelPropItems [index].GetGameObject ().SetActive (true);
						mLevelPropItems [index].Refresh (item.Key, item.Value);
						index++;
					} else {
						// CreateItem appends to mLevelPropItems, so the pool grows to match and
						// later refreshes reuse these rows.
						CreateItem (item);
						index++;
					}
				}

				if (now.Count < mLevelPropItems.Count) {
					for (int i = now.Count; i < mLevelPropItems.Count; ++i) {
						mLevelPropItems [i].GetGameObject ().SetActive (false);
					}
				}
			} else {
				foreach (var item in now) {
					CreateItem (item);
				}
			}


			// Asks the grid to lay out its children again, since rows may have been added, shown
			// or hidden.
			mNowGrid.repositionNow = true;


			// The same pooling logic as above, applied to point properties and mPointPropItems.
			var pointBattle = MarriageManager.GetInstance ().GetPointBattleMap ();

			if (mPointPropItems.Count > 0) {
				int index = 0;
				foreach (var item in pointBattle) {
					if (index < mPointPropItems.Count) {
						mPointPropItems [index].GetGameObject ().SetActive (true);
						mPointPropItems [index].Refresh (item.Key, item.Value);
						index++;
					} else {
						CreatePointItem (item);
						index++;
					}
				}

				if (pointBattle.Count < mPointPropItems.Count) {
					for (int i = pointBattle.Count; i < mPointPropItems.Count; ++i) {
						mPointPropItems [i].GetGameObject ().SetActive (false);
					}
				}
			} else {
				foreach (var item in pointBattle) {
					CreatePointItem (item);
				}
			}

			mPointPropGrid.repositionNow = true;
		}

		/// <summary>
		/// Rows for both lists are cloned from the same BattlePropItemObj template; only the parent
		/// grid differs.
		/// </summary>
		private void CreateItem(KeyValuePair<string, string> item)
		{
			var ret = BattlePropItem.Create (mPreItem, mNowGrid.gameObject);
			ret.Refresh (item.Key, item.Value);
			mLevelPropItems.Add (ret);
		}


		private void CreatePointItem(KeyValuePair<string, string> item)
		{
			var ret = BattlePropItem.Create (mPreItem, mPointPropGrid.gameObject);
			ret.Refresh (item.Key, item.Value);
			mPointPropItems.Add (ret);
		}

		private void OnHidePanel(GameObject go)
		{
			// localScale is tweened to zero and the object is deactivated on completion, and the
			// scale stays at zero afterwards.
			TweenParms tp = new TweenParms ().Prop ("localScale", Vector3.zero);
			tp.OnComplete(new TweenDelegate.TweenCallback(() => 
				{
					mBehavior.gameObject.SetActive(false);
				}));
			HOTween.To (mBehavior.gameObject.transform, 0.15f, tp);
		}
	}


	public class ShowPropItemNext
	{
		LSharpBehavior mBehavior;
		private UILabel mPropName;
		private UILabel mPropNowValue;
		private UILabel mPropNextValue;
		private GameObject mNextSprite;
		public ShowPropItemNext(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mPropName = mBehavior.GetLabel ("PropName");
			mPropNowValue = mBehavior.GetLabel ("PropNowValue");
			mPropNextValue = mBehavior.GetLabel ("PropNextValue");
			mNextSprite = mBehavior.GetCtrl ("NextSprite");
		}

		public static ShowPropItemNext Create(GameObject target, GameObject parent,string name,string nowV,string nextV)
		{
			GameObject itemObj = NGUITools.AddChild (parent, target);
			// The clone is activated explicitly, so the template itself can be kept inactive.
			itemObj.SetActive (true);
			ShowPropItemNext c = BaseBehavior.GetControllerObj<ShowPropItemNext> (itemObj);
			c.Init (name, nowV, nextV);
			return c;
		}

		private string keyName;
		public void Init(string name,string nowV,string nextV)
		{
			keyName = name;
			mPropName.text = BattleProp.GetPropName (name);
			// An empty current value leaves the label's existing text unchanged, while an empty
			// next value hides both the next label and its arrow sprite.
			if (!string.IsNullOrEmpty (nowV)) {
				mPropNowValue.text = BattleExtraProp.JudgeRate (nowV, name);
			}
			if (!string.IsNullOrEmpty (nextV)) {
				mPropNextValue.gameObject.SetActive (true);
				mNextSprite.SetActive (true);
				mPropNextValue.text = BattleExtraProp.JudgeRate (nextV, name);
			} else {
				mPropNextValue.gameObject.SetActive (false);
				mNextSprite.SetActive (false);
			}
		}

		public void SetName()
		{
			// Known property keys map to the names "1" to "20" in the order below; any other key,
			// including a null keyName before Init, becomes "21".
			switch (keyName) {
			case "attack":
				mBehavior.gameObject.name = "1";
				break;
			case "hp":
				mBehavior.gameObject.name = "2";
				break;
			case "armor":
				mBehavior.gameObject.name = "3";
				break;
			case "magicArmor":
				mBehavior.gameObject.name = "4";
				break;
			case "crit":
				mBehavior.gameObject.name = "5";
				break;
			case "defyCrit":
				mBehavior.gameObject.name = "6";
				break;
			case "hit":
				mBehavior.gameObject.name = "7";
				break;
			case "dodge":
				mBehavior.gameObject.name = "8";
				break;
			case "speed":
				mBehavior.gameObject.name = "9";
				break;
			case "castHurtRate":
				mBehavior.gameObject.name = "10";
				break;
			case "hurtRate":
				mBehavior.gameObject.name = "11";
				break;
			case "PVPCastHurtRate":
				mBehavior.gameObject.name = "12";
				break;
			case "PVPHurtRate":
				mBehavior.gameObject.name = "13"; 
				break;
			case "attackRate":
				mBehavior.gameObject.name = "14"; 
				break;
			case "hpRate":
				mBehavior.gameObject.name = "15"; 
				break;
			case "armorRate":
				mBehavior.gameObject.name = "16"; 
				break;
			case "magicArmorRate":
				mBehavior.gameObject.name = "17"; 
				break;
			case "beCureRate":
				mBehavior.gameObject.name = "18"; 
				break;
			case "holyHurt":
				mBehavior.gameObject.name = "19"; 
				break;
			case "holyArmor":
				mBehavior.gameObject.name = "20"; 
				break;
			default:
				mBehavior.gameObject.name = "21"; 
				break;
			}
		}
	}

}
