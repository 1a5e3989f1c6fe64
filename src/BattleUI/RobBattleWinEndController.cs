/*
 * Builds and runs the rob-battle victory panel. Create loads the panel prefab, parents it under
 * the UI anchor, gets this controller through LSharpBehavior and calls Init, which starts a
 * coroutine that waits for the panel's Animation to stop. RefreshInfo fills a reward grid from a
 * JSON array of type/num entries and a header grid from a JSON array of ids. The confirm button
 * hides the camera node on every click, but it calls the registered delegates only after that
 * coroutine has set isAniFinish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SystemDelegate;
using Base;

namespace BattleUI{
	public class RobBattleWinEndController {

		private LSharpBehavior mBehaviour;
		private UIComponent mRoot;
		private const string PANEL_NAME = "rob_battle_win_panel";
		private GameObject mIcon;
		private GameObject mbattleRewardsGrid;
		private GameObject mPrefabHeader;
		private UIGrid mMemberContainer;
		private BJLanguageTextPair mRewardTip;
		/// <summary>
		/// Six slots, filled by RefreshRewards from the controls named reward_item_0 to
		/// reward_item_5.
		/// </summary>
		private KnapsackItemController[] mRewardCtrls = new KnapsackItemController[6];
		private VoidDelegate mConfirmDele;
		private const int STORYCHAPTERGUICOUNT = 5;
		/// <summary>
		/// Set by DelayPlayUpgrade. Until it is true, confirm clicks do nothing except hide the
		/// camera node.
		/// </summary>
		private bool isAniFinish = false;
		private GameObject mConfirmBtn;

		/// <summary>
		/// Resolves the panel's controls by name and wires the confirm button. Create gets the
		/// instance through GetControllerObj and only then calls Init.
		/// </summary>
		public RobBattleWinEndController (LSharpBehavior behavior){
			mBehaviour = behavior;
			mRewardTip = mBehaviour.GetTextPair ("battle_reward_tip");
			mIcon = mBehaviour.GetCtrl ("icon");
			mbattleRewardsGrid = mBehaviour.GetCtrl ("battle_rewards");
			mMemberContainer = mBehaviour.GetGrid ("battle_headers");
			mPrefabHeader = mBehaviour.GetCtrl ("embattle_icon");
			mConfirmBtn = mBehaviour.GetCtrl ("confirm_btn");
			UIEventListener.Get(mConfirmBtn).onClick = RobBattleConfim;

		}
		public static RobBattleWinEndController Create(){
			GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject (PANEL_NAME);
			NGUIUtility.SetParent (panelObj, UIManager.GetInstance().GetUIAnchor ());
			RobBattleWinEndController instance = LSharpBehavior.GetControllerObj<RobBattleWinEndController> (panelObj);
			instance.Init ();
			return instance;
		}
		private void Init(){

			// The coroutine only starts here. Its first frame-wait comes later, so Refresh runs in
			// the same call.
			mBehaviour.StartCoroutine(DelayPlayUpgrade());
			Refresh ();
		}
		private void Refresh(){
			mRewardTip.Refresh ();
		}
		/// <summary>
		/// Yields one frame per loop while the panel's Animation plays. It then clears
		/// HeroManager's delay-upgrade flag and waits two more frames before it lets confirm
		/// through.
		/// </summary>
		private IEnumerator DelayPlayUpgrade()
		{
			isAniFinish =false;
			Animation anim = mBehaviour.gameObject.GetComponent< Animation >(); 
			while (anim.isPlaying){
				yield return 1;
			}
			HeroManager.GetInstance ().SetIsDelayUpgrade (false);
			yield return 0;
			yield return 0;
			isAniFinish =true;
		}
		/// <summary>
		/// rewardJson must be an array of objects with int "type" and "num". teamJson must be an
		/// array of ints.
		/// </summary>
		public void RefreshInfo(JsonValue rewardJson,JsonValue teamJson){
			BJDebug.Log ("===RefreshInfo: " + JsonUtility.ToString (rewardJson));
			BJDebug.Log ("===teamJson: " + JsonUtility.ToString (teamJson));

			InitIcon (rewardJson);
			RefreshPlayerIcon (teamJson);
		}

		private void InitIcon(JsonValue json){
			// Old reward icons are cleared first so a second call does not stack them. mIcon is
			// the template and stays hidden.
			BJUtility.ClearChild(mbattleRewardsGrid);
			mIcon.SetActive (false);
			for (int i = 0; i < json.GetLength (); i++) {
				GameObject iconItem = NGUITools.AddChild (mbattleRewardsGrid, mIcon);
				iconItem.SetActive (true);
				TrialsIconController trialController = LSharpBehavior.GetControllerObj<TrialsIconController>(iconItem);
				trialController.Init (json.Get (i).Get ("type").GetInt (), mbattleRewardsGrid, json.Get (i).Get ("num").GetInt ());
			}
			mbattleRewardsGrid.GetComponent<UIGrid> ().repositionNow = true;
		}


		private void RefreshPlayerIcon(JsonValue teamJson)
		{
			// Existing headers are not cleared here, so each call appends to the grid.
			for (int i = 0; i < teamJson.GetLength (); i++) {
				AddDefendTeamEidolon (mMemberContainer.gameObject, teamJson.Get (i).GetInt ());
			}
			mMemberContainer.GetComponent<UIGrid> ().repositionNow = true;
		}
		/// <summary>
		/// An id of 0 adds nothing. An id that GlobalConfig does not report as an eidolon shows the
		/// player's hero star and level from HeroManager. Any other id shows that eidolon's own
		/// star and level.
		/// </summary>
		private void AddDefendTeamEidolon(GameObject parent, int eidolonid){
			GameObject instance = null;
			if(eidolonid == 0){
				return;
			}else{
				instance = NGUITools.AddChild(parent, mPrefabHeader);
				instance.SetActive(true);
				KnapsackIconView iconView = instance.GetComponent<KnapsackIconView>();
				iconView.Refresh(eidolonid, false);
				UILabel levelLabel = instance.transform.Find("eidolon_list_item_star_parent").gameObject.GetComponent<UILabel>();
				Transform lvBgSprite = instance.transform.Find("eidolon_list_item_lv_bg_sprite");
				UILabel LvLabel = lvBgSprite.Find("eidolon_list_item_lv_parent").gameObject.GetComponent<UILabel>();
				if(!GlobalConfig.GetInstance().IsEidolonById(eidolonid)){
					levelLabel.text = BJUtility.CreateQualityStarMini(HeroManager.GetInstance().GetHeroInfo().GetStar());
					LvLabel.text=HeroManager.GetInstance().GetHeroInfo().GetLevel().ToString();
				}else{
					EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonid);
					levelLabel.text = BJUtility.CreateQualityStarMini(eidolonInfo.GetStar());
					LvLabel.text=eidolonInfo.GetLevel().ToString();
				}
			}		
		}

		/// <summary>
		/// Uses +=, so registering the same delegate twice makes it run twice per confirm.
		/// </summary>
		public void AddConfirmDele( VoidDelegate confirmDele ){
			mConfirmDele += confirmDele;
		}

		void RobBattleConfim(GameObject o){
			// This runs before the animation check, so even an early click hides the camera node.
			if (CameraManager.GetInstance() != null && CameraManager.GetInstance().cameraNode != null) {
				CameraManager.GetInstance().cameraNode.SetActive(false);
			}
			if (!isAniFinish) {
				return;
			}
			if (mConfirmDele != null) {
				mConfirmDele ();
			}
		}

		/// <summary>
		/// Binds all six slots, then fills them in list order. items must hold at most six entries,
		/// or index runs past mRewardCtrls.
		/// </summary>
		private void RefreshRewards(List<KnapsackItem> items){
			BJDebug.Log ("===RefreshRewards: ");
			for (int i = 0; i < 6; i++) {
				GameObject rewardObj = mBehaviour.GetCtrl (string.Format ("reward_item_{0}", i));
				mRewardCtrls[i] = LSharpBehavior.GetControllerObj<KnapsackItemController> (rewardObj);
				BJDebug.Log ("===mRewardCtrls: ");
			}

			int index = 0;
			bool isRefreshMoney = false;
			foreach (KnapsackItem i in items) {
				BJDebug.Log ("===item: " + i);
				mRewardCtrls [index].Refresh (i, false,false);
				index++;
			}
		}
	}

}
