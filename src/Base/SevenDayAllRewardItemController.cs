/*
 * Shows one milestone box on a cumulative reward bar. Create clones the template under a parent.
 * Init reads the reward config, labels the box with its target as a percentage of the bar limit,
 * tints the label by id, places the box along the bar and shows the first reward item.
 * SetStatusAndIsCanReceive then styles the box from the activity data and reports whether it can
 * be claimed.
 */
using UnityEngine;

namespace Base
{
	public class SevenDayAllRewardItemController
	{
		//behaviro
		private LSharpBehavior mBehavior;

		//init controller
		private UILabel mScoreLab;
		private GameObject mKnapsackObj;
		private GameObject mEffectObj;
		private UISprite mSignUpSpr;
		private UISprite mSignDownSpr;

		//init data
		private int mId;
		private int mTargetCount;

		private KnapsackItem mRewardKnapsack;

		public SevenDayAllRewardItemController (LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel();
		}

		public static SevenDayAllRewardItemController Create(GameObject parent, GameObject item, ActivityNPRewardConfig itemConfig, float unitDis, int limitInt)
		{
			GameObject go = NGUITools.AddChild(parent,item);
			
			SevenDayAllRewardItemController controller = BaseBehavior.GetControllerObj<SevenDayAllRewardItemController>(go);
			controller.Init(itemConfig, unitDis, limitInt);
			return controller;
		}

		private void InitModel()
		{
			mScoreLab = mBehavior.GetLabel("box_socre");
			mKnapsackObj = mBehavior.GetCtrl("active_knapsack_item");
			mEffectObj = mBehavior.GetCtrl("eidolon_expert_effect");
			mSignUpSpr = mBehavior.GetSprite("sign_up");
			mSignDownSpr = mBehavior.GetSprite("sign_down");
		}

		private void Init(ActivityNPRewardConfig itemConfig, float unitDis, int limitInt)
		{
			mId = itemConfig.GetId();
			mTargetCount = itemConfig.GetTargetValue();
			// Only the first reward item is shown, and an empty item list throws here.
			mRewardKnapsack = itemConfig.GetRewardInfo().GetItems()[0];


			// Integer percentage: a target of 30 with limit 120 gives "25%". limitInt must not be
			// zero.
			int percent = mTargetCount * 100 / limitInt;
			mScoreLab.text = percent.ToString() + "%";
			// Ids 1 to 4 get fixed colours that turn more golden as the id rises. Any other id
			// gets white text with a larger font and a gradient.
			if(mId == 1)
			{
				mScoreLab.color = new Color(207f/255,208f/255,182f/255,1f);
			}else if(mId == 2)
			{
				mScoreLab.color = new Color(224f/255,211f/255,154f/255,1f);
			}else if(mId == 3)
			{
				mScoreLab.color = new Color(239f/255,209f/255,113f/255,1f);
			}else if(mId == 4)
			{
				mScoreLab.color = new Color(253f/255,202f/255,52f/255,1f);
			}else{
				mScoreLab.color = Color.white;
				mScoreLab.fontSize = 35;
				mScoreLab.applyGradient = true;
			}
			
			// The x position is the target times the unit distance, truncated, plus one. For
			// example, 30 × 4.5 = 135 gives x 136. The y and z positions are kept.
			float distance = mTargetCount * unitDis;
			mBehavior.gameObject.transform.localPosition = new Vector3((int)distance+1, mBehavior.transform.localPosition.y, mBehavior.transform.localPosition.z);

			KnapsackItemController kic = BaseBehavior.GetControllerObj<KnapsackItemController>(mKnapsackObj);
			if(mRewardKnapsack!= null)
			{
				kic.Refresh(mRewardKnapsack,false,false);
			}
		}

		public bool SetStatusAndIsCanReceive()
		{
			bool res = false;
			// A claimable box is checked first and lights its effect. A claimed box is dimmed to
			// 0.68 alpha and has its icon view refreshed. Any other box stays at full alpha with
			// no effect. Only the claimable case returns true.
			if(ActivityDataManager.instance.GetActNPData().IsAllRewardTaskCanRec(mId))
			{
				mKnapsackObj.GetComponent<UIWidget>().alpha = 1.0f;
				mEffectObj.SetActive(true);
				res = true;
			}else if(ActivityDataManager.instance.GetActNPData().IsAllRewardTaskHasRec(mId))
			{
				mSignUpSpr.alpha = 0.68f;
				mKnapsackObj.GetComponent<UIWidget>().alpha = 0.68f;
				mKnapsackObj.GetComponent<LSharpBehavior>().CallMethod("RefreshIconView",true);
				mEffectObj.SetActive(false);
				res = false;
			}else{
				mKnapsackObj.GetComponent<UIWidget>().alpha = 1.0f;
				mEffectObj.SetActive(false);
				res = false;
			}
			return res;
		}

		public int GetId()
		{
			return mId;
		}
	}
}
