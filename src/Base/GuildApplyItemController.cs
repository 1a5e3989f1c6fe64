/*
 * Drives one applicant slot in the join-request list: it shows the applicant's avatar view, VIP
 * and level labels and last-online text, and holds the applicant it was last filled with. Its
 * agree and refuse buttons do not act themselves. They call the handlers set through
 * SetClickCallBack and pass the slot's root object. The list controller then finds this controller
 * on that object and reads the applicant back with GetInfo.
 */
using UnityEngine;
using SystemDelegate;

namespace Base
{
    public class GuildApplyItemController
    {
        public const string refuse_key = "refuse_button";
        public const string agree_key = "agree_button";
        public const string refuse_btn = "refuse_btn";
        public const string agree_btn = "agree_btn";

        protected LSharpBehavior mBehavior;
        protected GameObject mGameObject;
        protected GuildMemberSimpleView mSimpleViewCtrl;
        protected BJLanguageTextPair mAgreeLab;
        protected BJLanguageTextPair mRefuseLab;
        protected GuildApplicantInfo mInfo;
        protected GameObject mAgreeBtn;
        protected GameObject mRefuseBtn;
        protected UILabel mVIPLab;
        protected UILabel mLeveLab;
        protected UILabel mLastUpTime;
        protected UILabel mLastOnlineLab;

        /// <summary>
        /// Handlers supplied by the owning list; both stay null until SetClickCallBack is called.
        /// </summary>
        protected UIEventListener.VoidDelegate mAgreeCallBack;
        protected UIEventListener.VoidDelegate mRefuseCallBack;
        public GuildApplyItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mGameObject = mBehavior.gameObject;
            mSimpleViewCtrl = new GuildMemberSimpleView(mBehavior);
            mAgreeLab = mBehavior.GetTextPair(agree_key);
            mRefuseLab = mBehavior.GetTextPair(refuse_key);
            mAgreeBtn = mBehavior.GetCtrl(agree_btn);
            mRefuseBtn = mBehavior.GetCtrl(refuse_btn);

            mVIPLab = mBehavior.GetLabel("vip_label");
            mLeveLab = mBehavior.GetLabel("leve_label");
            mLastUpTime = mBehavior.GetLabel("last_up_date_time_lab");
            mLastOnlineLab = mBehavior.GetLabel("last_up_date_online_lab");

            UIEventListener.Get(mAgreeBtn).onClick = OnClickAgree;
            UIEventListener.Get(mRefuseBtn).onClick = OnClickRefuse;
        }

        /// <summary>
        /// Clones the prefab under parent, activates the clone, and fills it from info before
        /// returning its controller.
        /// </summary>
        public static GuildApplyItemController Create(GameObject parent, GameObject preBuildItem, GuildApplicantInfo info)
        {
            GameObject newItem = NGUITools.AddChild(parent, preBuildItem);
            newItem.SetActive(true);
            GuildApplyItemController controller = BaseBehavior.GetControllerObj<GuildApplyItemController>(newItem);
            controller.Init(info);

            return controller;
        }

        public void SetClickCallBack(UIEventListener.VoidDelegate inAgree, UIEventListener.VoidDelegate inRefuse)
        {
            mAgreeCallBack = inAgree;
            mRefuseCallBack = inRefuse;
        }

        /// <summary>
        /// Stores the applicant for GetInfo and redraws every label; it is called again whenever a
        /// recycled slot is reused.
        /// </summary>
        public void Init(GuildApplicantInfo memberInfo)
        {
            mInfo = memberInfo;
            mSimpleViewCtrl.Refresh(memberInfo);
            mAgreeLab.Refresh();
            mRefuseLab.Refresh();
            // Labels are built by plain prefixing, e.g. VIP level 3 and level 45 give "VIP.3" and
            // "Lv.45".
            mVIPLab.text = "VIP." + memberInfo.GetVIPLeve();
            mLeveLab.text = "Lv." + memberInfo.GetLevel();

            // An online applicant uses the online label and hides the last-seen one; an offline
            // applicant is the reverse. Both show GetLastUpdateTime's text.
            if (memberInfo.GetMemberOnlineStat())
            {
                mLastUpTime.gameObject.SetActive(false);
                mLastOnlineLab.gameObject.SetActive(true);
                mLastOnlineLab.text = memberInfo.GetLastUpdateTime();
            }
            else
            {
                mLastUpTime.gameObject.SetActive(true);
                mLastOnlineLab.gameObject.SetActive(false);
                mLastUpTime.text = memberInfo.GetLastUpdateTime();
            }
        }

        public GuildApplicantInfo GetInfo()
        {
            return mInfo;
        }

        public void Refresh(GuildApplicantInfo memberInfo)
        {
            Init(memberInfo);
        }

        /// <summary>
        /// Passes the slot's root object rather than the clicked button, because the list
        /// controller looks up this controller on that object.
        /// </summary>
        public void OnClickAgree( GameObject obj)
        {
            // Clicks made before SetClickCallBack do nothing.
            if (mAgreeCallBack != null)
            {
                mAgreeCallBack(mGameObject);
            }
        }

        public void OnClickRefuse(GameObject obj)
        {
            if (mRefuseCallBack != null)
            {
                mRefuseCallBack(mGameObject);
            }
        }
    }
}
