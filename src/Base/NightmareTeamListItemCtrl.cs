/*
 * Renders one row of the team list: the story and floor name, the allowed level range, up to three
 * member slots and a join button. The list panel binds existing rows through BaseBehavior, then
 * calls SetCloseCallBack and Init; Create instead clones a prefab and calls Init. Joining is
 * checked locally against the team's level range and the floor's open level before the join
 * request is sent. On success the ready panel opens and the stored close callback, if any, runs.
 */
using UnityEngine;

namespace Base{
    public class NightmareTeamListItemCtrl
    {
        private LSharpBehavior mBehavior;

        private UILabel typeLabel;
        private UILabel limitLevelLabel;

        private GameObject joinBtn;
        private UILabel joinBtnLabel;

        private UIGrid teamMenberGrid;
        /// <summary>
        /// Template for member entries. It stays inactive except during RefreshMember, where it is
        /// switched on so that clones made from it come out active.
        /// </summary>
        private GameObject teamMenberItemObj;

        public NightmareTeamListItemCtrl(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            typeLabel = mBehavior.GetLabel("nightmare_type_label");
            limitLevelLabel = mBehavior.GetLabel("limit_level_label");
            joinBtn = mBehavior.GetCtrl("join_btn");
            joinBtnLabel = mBehavior.GetLabel("join_btn_label");
            teamMenberGrid = mBehavior.GetGrid("team_menber_grid");
            teamMenberItemObj = mBehavior.GetCtrl("team_member_item_obj");
            UIEventListener.Get(joinBtn).onClick = OnJoin;
        }

        /// <summary>
        /// This path sets no close callback, so a successful join from a row made here opens the
        /// ready panel but closes nothing.
        /// </summary>
        public static NightmareTeamListItemCtrl Create(GameObject preObj, GameObject parent, NightmareTeamInfo info)
        {
            GameObject go = Object.Instantiate(preObj);
            NGUIUtility.SetParent(go, parent);
            NightmareTeamListItemCtrl ctrl = BaseBehavior.GetControllerObj<NightmareTeamListItemCtrl>(go);
            ctrl.Init(info);
            return ctrl;
        }

        private NightmareTeamInfo mInfo;
        private NightmareConfig mConfig;
        public void Init(NightmareTeamInfo info)
        {
            mInfo = info;
            mConfig = mInfo.nightmareConfig_;
            // Joins two localized texts, one keyed by story type and one by story level, with "·"
            // between them.
            typeLabel.text = LanguageManager.GetInstance().GetText(string.Format("nightmare_story_name_{0}", mConfig.GetStoryType()))+"·"+
                LanguageManager.GetInstance().GetText(string.Format("floor_name_{0}", mConfig.GetStoryLevel()));
            limitLevelLabel.text = string.Format(LanguageManager.GetInstance().GetText("level_two_format"), mInfo.minLevel_, mInfo.maxLevel_);
            joinBtnLabel.text = LanguageManager.GetInstance().GetText("guild_join_btn_label");
            RefreshMember();
        }

        /// <summary>
        /// Member slots are grid children named "0", "1" and "2". Existing slots are reused and
        /// rebound, and a missing slot is cloned from the template. For example, with two members,
        /// children 0 and 1 are shown and bound, and child 2, if present, is hidden.
        /// </summary>
        private void RefreshMember()
        {
            // Hides every child first, including any beyond the three named slots, so only the
            // slots activated below remain visible.
            ResetMember();
            teamMenberItemObj.SetActive(true);
            for(int i = 0; i < 3; i++){
                Transform go = teamMenberGrid.transform.Find(i.ToString());
                if(i >= mInfo.menbers.Count){
                    if(go){
                        go.gameObject.SetActive(false);
                    }
                }
                else{
                    NightmareTeamMenberInfo info = mInfo.menbers[i];
                    if(go){
                        go.gameObject.SetActive(true);
                        NightmareTeamMemberCtrl ctrl = BaseBehavior.GetControllerObj<NightmareTeamMemberCtrl>(go.gameObject);
                        ctrl.Init(info);
                    }
                    else{
                        NightmareTeamMemberCtrl.Create(teamMenberItemObj, teamMenberGrid.gameObject, info);
                    }                
                }
            }
            teamMenberItemObj.SetActive(false);
            // Lays out the grid again after the visibility changes above.
            teamMenberGrid.Reposition();
        }

        private void ResetMember(){
            foreach(Transform t in teamMenberGrid.transform){
                t.gameObject.SetActive(false);
            }
        }

        private SystemDelegate.VoidDelegate mCallback;
        public void SetCloseCallBack(SystemDelegate.VoidDelegate callback){
            mCallback = callback;
        }

        /// <summary>
        /// Both bounds are inclusive: a range of 10-20 accepts levels 10 and 20 and rejects 21.
        /// </summary>
        private bool IsInRoomLevelLimit()
        {
            if (HeroManager.GetInstance().GetLevel() >= mInfo.minLevel_ && HeroManager.GetInstance().GetLevel() <= mInfo.maxLevel_){
                return true;
            }
            return false;
        }
        private void OnJoin(GameObject go){
            // The hero must be inside the team's range and at or above the floor's open level;
            // either failure shows the same tip.
            if(!IsInRoomLevelLimit() || mInfo.nightmareConfig_.GetOpenLevel() > HeroManager.GetInstance().GetLevel()){
                WeakTipController.Create(LanguageManager.GetInstance().GetText("no_enough_player_level"), true);
                return;
            }
            // The flag is cleared before the request is sent, whatever the server answers.
            NightmareManager.GetInstance().isTeamBattle = false;
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_JOIN_FLOOR, OnJoinSuccess, NightmareErrorCodeHelper.OnTips);
            command.AddField("teamId", mInfo.teamId_);
            command.AddField("storyId", mInfo.nightmareConfig_.GetStoryId());
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// Opens the ready panel with the team info returned by the server, then runs the close
        /// callback. If the response has no teamInfo, nothing happens.
        /// </summary>
        private void OnJoinSuccess(JsonValue json){
            JsonValue teamInfo = json.Get("teamInfo");
            if(teamInfo == null||teamInfo.IsNull()){
                return;
            }
            NightmareTeamInfo info = new NightmareTeamInfo(teamInfo);
            NightmareTeamReadyCtrl.Create(info);
            if(mCallback != null){
                mCallback();
            }
        }
    }
}
