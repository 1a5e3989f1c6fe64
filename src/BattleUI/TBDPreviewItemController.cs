/*
 * Makes one clickable skill icon in the preview grid. Create clones the template under the parent,
 * activates it and calls Init, which stores the event and sets the icon from its event id. A click
 * passes the stored event to actionBtnClick.
 */
using System;
using UnityEngine;

namespace BattleUI{
	public class TBDPreviewItemController{
		/// <summary>
		/// Public multicast callback; TBDPreviewController adds to it after Create returns.
		/// </summary>
		public Action<TBSkillEvent> actionBtnClick;
		private LSharpBehavior mBehavior; 
		private UISprite mIcon;
		private GameObject mGameObject;
		private UILabel mSkillLab;

		private TBSkillEvent mSkillEvent;

		public TBDPreviewItemController(LSharpBehavior behavior){
			mBehavior = behavior;
			mIcon = mBehavior.GetSprite ("preview_skill_ctrl");
			mGameObject = mBehavior.gameObject;
			UIEventListener.Get(mGameObject).onClick = OnClickSkill;
		}
		public static TBDPreviewItemController Create(GameObject preItem,GameObject parent,TBSkillEvent skillEvent){
			GameObject itemObj = NGUITools.AddChild (parent, preItem);
			itemObj.SetActive (true);
			TBDPreviewItemController instance = LSharpBehavior.GetControllerObj<TBDPreviewItemController>(itemObj);
			instance.Init (skillEvent);
			return instance;
		}
		private void Init(TBSkillEvent skillEvent){
			mSkillEvent = skillEvent;
			// A null event leaves the cloned icon as it was, but a click still passes null to the
			// callback.
			if(skillEvent == null){
				return;
			}
			int skillId = skillEvent.GetEventId();
			IconUtility.SetSkillIcons (mIcon.gameObject, skillId, false);
		}
		private void OnClickSkill(GameObject go){
		
			if(actionBtnClick!=null){
				actionBtnClick (mSkillEvent);
			}
		}
	}
}
