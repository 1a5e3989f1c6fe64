/*
 * Fills one member slot of the ready panel: either a member's model, level and name, or an invite
 * prompt when the slot is empty. The ready panel calls Init for every slot on each poll, and
 * curGpId remembers which member is on show, so the model is reloaded only when a different gp id
 * arrives. Models load through CharactorFactory coroutines started on this slot's behaviour and
 * are placed under moleParentObj. The invite button opens the friend-invite panel for the slot's
 * story.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base{
    public class NightmareTeamReadyMenberItemCtrl
    {
        private LSharpBehavior mBehavior;

        private GameObject haveMenberObj;
        private UILabel levelLabel;
        private UILabel nameLabel;
        private UITable titleTabel;
        private GameObject moleParentObj;

        private GameObject noMenberObj;
        private GameObject inviteBtn;
        private UILabel inviteBtnLabel;
        private UILabel noMenberDescLabel;
        public NightmareTeamReadyMenberItemCtrl(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            haveMenberObj = mBehavior.GetCtrl("have_menber_obj");
            levelLabel = mBehavior.GetLabel("team_member_level");
            nameLabel = mBehavior.GetLabel("name_label");
            titleTabel = mBehavior.GetTabel("title_table");
            moleParentObj = mBehavior.GetCtrl("mole_parent");
            noMenberObj = mBehavior.GetCtrl("no_menber_obj");
            inviteBtn = mBehavior.GetCtrl("invite_btn");
            inviteBtnLabel = mBehavior.GetLabel("invite_btn_label");
            noMenberDescLabel = mBehavior.GetLabel("no_member_desc_label");
            UIEventListener.Get(inviteBtn).onClick = OnInvite;
        }

        /// <summary>
        /// Gp id of the member last shown, compared in InitMenber to skip reloading the same
        /// member.
        /// </summary>
        private string curGpId = string.Empty;
        private NightmareTeamMenberInfo mMenberInfo;
        private int mStoryId;
        /// <summary>
        /// For an empty slot only the visibility and texts change. curGpId, the labels and any
        /// loaded model are kept, so if the same member returns later the earlier view is shown
        /// again without a reload.
        /// </summary>
        public void Init(int storyId, NightmareTeamMenberInfo menberInfo = null)
        {
            mMenberInfo = menberInfo;
            mStoryId = storyId;
            if(menberInfo != null){
                haveMenberObj.SetActive(true);
                noMenberObj.SetActive(false);
                InitMenber(mMenberInfo);
            }
            else{
                haveMenberObj.SetActive(false);
                noMenberObj.SetActive(true);
                inviteBtnLabel.text = LanguageManager.GetInstance().GetText("invite_to_join");
                noMenberDescLabel.text = LanguageManager.GetInstance().GetText("wait_for_join");
            }
        }

        private IEnumerator LoadHeroModel(int id, List<int> darkEquips)
        {
            // Starts the factory's hero-loading coroutine on this behaviour and waits for it. The
            // callback adapts the loaded model for display in the UI.
            yield return mBehavior.StartCoroutine(CharactorFactory.GetInstance().LoadHeroAsnyc(id, darkEquips, moleParentObj, (GameObject go) => {
                CharactorFactory.GetInstance().AdaptToUIShow(go, true);
            }));
        }

        private IEnumerator LoadEidolon(int id)
        {
            yield return mBehavior.StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(id, moleParentObj, (GameObject go) => {
                CharactorFactory.GetInstance().AdaptToUIShow(go, true);
            }));
        }

        /// <summary>
        /// Returns early when the same gp id is already shown, which also leaves the level and name
        /// labels untouched. Otherwise it removes the old models under moleParentObj and loads the
        /// new one.
        /// </summary>
        public void InitMenber(NightmareTeamMenberInfo menberInfo)
        {
            if(curGpId.Equals(mMenberInfo.gpId_)){
                return;
            }
            curGpId = mMenberInfo.gpId_;
            BJUtility.PurgeChildren(moleParentObj, false, false);

            // Hero ids 1 and 2 load through the hero path with the member's fashion ids; every
            // other id loads as a plain character with no equipment list.
            if(mMenberInfo.heroId_ == 1 || mMenberInfo.heroId_ == 2){
                mBehavior.StartCoroutine(LoadHeroModel(mMenberInfo.heroId_, mMenberInfo.fashionIds_));
            }
            else{
                mBehavior.StartCoroutine(LoadEidolon(mMenberInfo.heroId_));
            }
            levelLabel.text = LanguageManager.GetInstance().GetText("detail_player_level_label")+ mMenberInfo.level_.ToString();
            nameLabel.text = mMenberInfo.name_;
            // Lays out the title table again after the level and name texts change.
            titleTabel.Reposition();
        }

        /// <summary>
        /// Uses the story id stored by the most recent Init.
        /// </summary>
        private void OnInvite(GameObject go){
            NightmareInviteFriendCtrl.Create(mStoryId);
        }
    }
}
