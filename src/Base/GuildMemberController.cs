/*
 * Shows the player's own guild members two per row in an endless list and a "current/max" member
 * count. Show stores a callback, asks GuildManager to refresh the guild data and slides the whole
 * panel in from a right-side marker. When the refresh completes, UpdateGuildMemberInfo reads the
 * member count, rebuilds the rows and then calls the stored callback. Each row reads its members
 * from GuildManager by index, using the count taken at the last update.
 */
using UnityEngine;
using System;
using SystemDelegate;

namespace Base
{
    public class GuildMemberController
    {
        public const string pre_item_obj = "pre_guild_item";
        public const string container_name = "guild_memberlist_endlesslist";
        protected const string member_tip = "member_tip";
        protected const string member_value = "member_value";

        protected LSharpBehavior mBehavior;
        protected GameObject preBuildItem;
        protected GameObject mRightPos;
        protected BJLanguageTextPair mMemberNum;
        protected UILabel mMemberLab;
        /// <summary>
        /// Member count from the last update; OnInitItem uses it to decide whether a row's second
        /// slot is filled.
        /// </summary>
        protected int mMemberCount;
        protected UIEndlessList mContainer;
        /// <summary>
        /// Called at the end of every update without a null check, so Show must be given a non-null
        /// callback.
        /// </summary>
        protected VoidDelegate mRefreshListBtnCallback;

        public GuildMemberController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRightPos = mBehavior.GetCtrl("right_pos");
            preBuildItem = mBehavior.GetCtrl(pre_item_obj);
            mMemberLab = mBehavior.GetLabel(member_value);
            mMemberNum = mBehavior.GetTextPair(member_tip);
            mContainer = mBehavior.GetCtrl(container_name).GetComponent<UIEndlessList>();

            Init();
        }

        public void EnterPanel(bool isEnter)
        {
            // Moves the whole panel object, and after entering it snaps to a fixed resting point.
            GameObject go = mBehavior.gameObject;
            Vector3 realPos = go.transform.localPosition;
            Holoville.HOTween.TweenParms tweenParam;
            if (isEnter)
            {
                go.transform.localPosition = mRightPos.transform.localPosition;
                tweenParam =
                    (new Holoville.HOTween.TweenParms())
                    .Prop("localPosition", realPos);
                tweenParam.OnComplete(() =>
                {
                    go.transform.localPosition = new Vector3(0.0f, 12.0f, 0.0f);
                });
            }
            else
            {
                realPos = mRightPos.transform.localPosition;
                tweenParam =
                    (new Holoville.HOTween.TweenParms())
                    .Prop("localPosition", realPos);
            }

            Holoville.HOTween.HOTween.To(go.transform, 0.5f, tweenParam);
        }

        protected void Init()
        {
            mMemberNum.Refresh();
            preBuildItem.SetActive(false);

        }

        public void Show(VoidDelegate callback)
        {
            mRefreshListBtnCallback = callback;
            // The list is rebuilt only when GuildManager reports that the refresh is done, through
            // UpdateGuildMemberInfo.
            GuildManager.GetInstance().RefreshGuildInfo(UpdateGuildMemberInfo);

            EnterPanel(true);
        }

        public void UpdateGuildMemberInfo()
        {
            mMemberCount = GuildManager.GetInstance().GetGuildMemberCount();

            int maxNum = GuildManager.GetInstance().GetGuildInfo().GetGuildMaxMemberCount();
            // Rows are the member count divided by 2, rounded up: 7 members give 4 rows and 0
            // members give 0.
            int initCount = 1;
            if (mMemberCount % 2 == 0)
            {
                initCount = mMemberCount / 2;
            }
            else
            {
                initCount = mMemberCount / 2 + 1;
            }

            // Shows the count as current/max, e.g. 7 of 20 gives "7/20".
            mMemberLab.text = String.Format("{0}/{1}", mMemberCount, maxNum);

            // The rows are rebuilt only when both the list component and the template were found.
            if (mContainer != null && preBuildItem != null)
            {
                mContainer.Init(OnInitItem, initCount, preBuildItem);
            }

            mRefreshListBtnCallback();
        }

        /// <summary>
        /// Slot "1" shows member realIndex*2 and slot "2" shows realIndex*2+1. The second slot is
        /// hidden on the last row of an odd count, e.g. with 7 members row 3 has 8 &gt; 7, so only
        /// member 6 shows.
        /// </summary>
        protected void OnInitItem(GameObject go, int realIndex)
        {
            GameObject child = go.transform.Find("1").gameObject;
            child.SetActive(true);
            GuildMemberItemController controller = BaseBehavior.GetControllerObj<GuildMemberItemController>(child);
            GuildMemberInfo info = GuildManager.GetInstance().GetMyGuildMemberInfoByIndex(realIndex * 2);
            if (info != null)
            {
                // Items receive this controller along with their member data.
                controller.Refresh(info, this);
            }
            if ((realIndex + 1) * 2 > mMemberCount)
            {
                go.transform.Find("2").gameObject.SetActive(false);
            }
            else
            {
                GameObject child2 = go.transform.Find("2").gameObject;
                child2.SetActive(true);
                GuildMemberItemController controller2 = BaseBehavior.GetControllerObj<GuildMemberItemController>(child2);
                GuildMemberInfo info2 = GuildManager.GetInstance().GetMyGuildMemberInfoByIndex(realIndex * 2 + 1);
                if (info2 != null)
                {
                    controller2.Refresh(info2, this);
                }
            }
        }
    }
}
