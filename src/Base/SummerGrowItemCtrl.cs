/*
 * Drives one reward tile of the growth-bag list. Init reads targetIndex, receiveState and the
 * reward items from the tile's JSON target and shows the visuals for that state. On click the tile
 * acts on its current state: a claimable tile reports its targetIndex to the owning panel, an
 * unreached one opens a reward preview, and a received one shows a tip. The owner changes the
 * state through Refresh and reads it back through GetReceiveState.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
	public class SummerGrowItemCtrl 
	{
		private LSharpBehavior mBehavior;
		private UILabel mAbelLabel;
		private UILabel mUnAbelLabel;
		private GameObject mAbleObj;
		private GameObject mUnAbleObj;
		private GameObject mCanBuyEffectObj;
		private GameObject mCanBuyLineEffectObj;
		
		/// <summary>
		/// Current receive state, written only by Refresh and read by OnClickBtn and
		/// GetReceiveState.
		/// </summary>
		private ActRecStateType mState;		
		private int mId;

		private SystemDelegate.IntDelegate mCallBack;
		private List<KnapsackItem>  mRewardInfos;
		private Animator mAnimator;

		public SummerGrowItemCtrl(LSharpBehavior behavior)
		{
			mBehavior=behavior;
			mAbleObj=mBehavior.GetCtrl("itemAbleSprite");
			mUnAbleObj=mBehavior.GetCtrl("itemUnAbleSprite");
			mAbelLabel=mBehavior.GetLabel("itemAbleLabel");
			mUnAbelLabel=mBehavior.GetLabel("itemUnAbleLabel");
			UIEventListener.Get(mBehavior.gameObject).onClick=OnClickBtn;
			mCanBuyEffectObj=mBehavior.GetCtrl("sqllibao_effect_01");
			mCanBuyLineEffectObj=mBehavior.GetCtrl("Line001");

			mAnimator=mBehavior.GetComponent<Animator>();
			// The animator stays off unless the state is canReceive.
			mAnimator.enabled=false;
		}
		
		public static SummerGrowItemCtrl Create(GameObject preGo,GameObject parent, JsonValue data, SystemDelegate.IntDelegate clickCallBack)
		{					
			// preGo is the inactive template; Init activates the clone at its end.
			GameObject go = NGUITools.AddChild(parent, preGo);
			SummerGrowItemCtrl ctrl = BaseBehavior.GetControllerObj<SummerGrowItemCtrl>(go);
			ctrl.Init(data,clickCallBack);
			return ctrl;
		}
		
		private void Init(JsonValue data, SystemDelegate.IntDelegate clickCallBack)
		{
			mCallBack=clickCallBack;
			// Kept for the preview opened while the target is not reached.
			mRewardInfos =new RewardInfo(data).GetItems();
			mId=data.Get("targetIndex").GetInt();
			mState=(ActRecStateType)data.Get("receiveState").GetInt();
			Refresh(mState);
			// The localized name is filled with the targetIndex, and the unable label shows the
			// same text.
			mAbelLabel.text=string.Format(LanguageManager.GetInstance().GetText("grow_bg_reward_item_name"),mId);
			mUnAbelLabel.text=mAbelLabel.text;
			mBehavior.gameObject.SetActive(true);
		}
		
		public void Refresh(ActRecStateType state)
		{		
			// Switches everything off first, then turns on only the parts for the state.
			// canReceive shows the able sprite, label, both effects and the animation.
			// cantReceive_noReach shows the able sprite and label. cantReceive_received shows only
			// the unable sprite. Any other value leaves the tile blank.
			mState=state;
			mAbleObj.SetActive(false);
			mAbelLabel.gameObject.SetActive(false);
			mCanBuyEffectObj.SetActive(false);
			mCanBuyLineEffectObj.SetActive(false);
			mUnAbleObj.SetActive(false);
			mAnimator.enabled=false;
			switch (state)
			{
			case ActRecStateType.canReceive:
				mAbleObj.SetActive(true);
				mAbelLabel.gameObject.SetActive(true);
				mCanBuyEffectObj.SetActive(true);
				mCanBuyLineEffectObj.SetActive(true);
				mAnimator.enabled=true;
				break;
			case ActRecStateType.cantReceive_noReach:
				mAbleObj.SetActive(true);
				mAbelLabel.gameObject.SetActive(true);
				break;
			case ActRecStateType.cantReceive_received:
				mUnAbleObj.SetActive(true);
				break;
			}
			
		}
		
		public ActRecStateType GetReceiveState()
		{
			return mState;
		}
        
        private void OnClickBtn(GameObject go)
		{
			switch(mState)
			{
                case ActRecStateType.canReceive:
                    // Only claimable tiles call back, passing their targetIndex.
                    if(mCallBack!=null)
                        mCallBack(mId);
                    break;
                    
                case ActRecStateType.cantReceive_noReach:
				{
					ShowItemsController.Create(null,mRewardInfos,string.Format(LanguageManager.GetInstance().GetText("grow_bg_reward_item_detail_name"),mId));
				}
                    break;
                    
                    
                case ActRecStateType.cantReceive_received:   
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("grow_bg_reward_has_recrived"),true);
				   break;	                	
			}		
		}
	}
}
