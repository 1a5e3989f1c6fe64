/*
 * One row of the guild member list. Refresh fills the shared icon, name and power view, plus the
 * duty, level and last-login text, and stores the member and the parent list controller. Clicking
 * the row opens the member's info view, and the right button opens the rights panel. Both handlers
 * ignore clicks made before the first Refresh.
 */
using UnityEngine;

namespace Base
{
    public class GuildMemberItemController
    {
        protected LSharpBehavior mBehavior;
        protected GuildMemberSimpleView mSimpleViewCtrl;
        protected UILabel mDutyLab;
        protected UILabel mLevelLab;
        protected UILabel mLastUpTime;
        protected GameObject mRightBtn;
        protected GuildMemberInfo mInfo;
        protected GuildMemberController mParent;

        public GuildMemberItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mSimpleViewCtrl = new GuildMemberSimpleView(mBehavior);
            mDutyLab = mBehavior.GetLabel("guild_member_duty_label");
            mLevelLab = mBehavior.GetLabel("leve_label");
            mLastUpTime = mBehavior.GetLabel("last_up_date_time_lab");
            mRightBtn = mBehavior.GetCtrl("guild_member_right_btn");

            UIEventListener.Get(mBehavior.gameObject).onClick = OnClickItem;
            UIEventListener.Get(mRightBtn).onClick = OnClickRight;
        }

        public void Refresh(GuildMemberInfo info, GuildMemberController parent)
        {
            mInfo = info;
            mParent = parent;
            mSimpleViewCtrl.Refresh(info);
            mDutyLab.text = GuildCommonFunc.GetDutyStringFromDuty(info.GetDuty());
            mLevelLab.text = "Lv." + info.GetLevel();
            // Elapsed time is the current time minus the last login, cast to int, and GuildManager
            // writes the text straight into the label.
            GuildManager.GetInstance().GetLastUpTime((int)(GameManager.GetInstance().GetCurrentTime() - info.GetLastLoginTime()), mLastUpTime);

            bool isSelf = info.GetId() == PlayerInfo.GetInstance().GetGpId();
            GuildMemberRightConfig rightConfig = new GuildMemberRightConfig(GuildManager.GetInstance().GetPlayerGuildDuty());
            // Shown only for other members, and only when the viewer's own duty grants at least
            // one right; a duty with an empty rightKeyList hides it on every row.
            mRightBtn.SetActive(!isSelf && rightConfig.rightKeyList.Count > 0);
        }

        protected void OnClickItem(GameObject go)
        {
            if (mInfo == null || mInfo.GetId() == PlayerInfo.GetInstance().GetGpId())
            {
                return;
            }
            GuildMemberViewInfoContriller.Create(mInfo);
        }

        protected void OnClickRight(GameObject go)
        {
            if (mInfo == null)
            {
                return;
            }
            GuildRightInfoController.Create(mInfo);
        }
    }
}
