/*
 * Fetches the guild's pending join requests, sorts them by VIP level and then fight power (both
 * highest first), and shows them two per row in an endless list. Agree, refuse and refuse-all
 * clicks each send a guild command, and the reply handlers share one path. That path removes the
 * applicant from the local list, rebuilds the rows, and when the list becomes empty broadcasts
 * that no requests remain and shows the empty-state tip. The list is refetched on construction and
 * on every Show. The apply-limit panel is opened from here but runs on its own.
 */
using UnityEngine;
using System.Collections;
using SystemDelegate;
using System.Collections.Generic;
using System;

namespace Base
{
    /// <summary>
    /// Lists pending join requests two per row in an endless list and sends agree, refuse and
    /// refuse-all requests. Each reply puts the applicant its request was sent for in mSelectInfo
    /// before acting on it.
    /// </summary>
    public class GuildApplyController
    {
        /// <summary>
        /// Control and text-key names looked up on the owning behaviour; the constructor expects
        /// each of them to exist.
        /// </summary>
        public const string pre_item_name = "pre_guild_applyitem";
        public const string container_name = "guild_memberlist_scrollview";
        public const string all_refuse_key = "refuse_all_button";
        public const string all_refuse_btn = "guild_allrefuse_btn";
        public const string apply_num_tip = "apply_num_tip";
        public const string apply_num_lab = "apply_num_lab";

        protected LSharpBehavior mBehavior;
        protected UIEndlessList mContainer;
        protected GameObject mPreItem;
        protected GameObject mRightPos;
        protected BJLanguageTextPair mAllRefuseLab;
        protected BJLanguageTextPair mApplyText;
        protected UILabel mApplyNumLab;
        protected UILabel mNoApplyLab;
        /// <summary>
        /// Applicant that the next reply handler acts on; set inside each reply lambda just before
        /// the handler runs and cleared by RemoveItem.
        /// </summary>
        protected GuildApplicantInfo mSelectInfo;
        protected GameObject mAllrefuseBtn;
        protected GameObject mNoapplyObj;
        protected GameObject mLimitBtn;
        protected UILabel mLimitBtnLab;
        /// <summary>
        /// Local copy of the request list, sorted on each fetch; row and slot positions in the
        /// endless list index straight into it.
        /// </summary>
        protected List<GuildApplicantInfo> mGuildApplicantList = new List<GuildApplicantInfo>();

        public GuildApplyController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mNoapplyObj = mBehavior.GetCtrl("no_apply_sprite_bg");
            mRightPos = mBehavior.GetCtrl("right_pos");
            mContainer = mBehavior.GetCtrl(container_name).GetComponent<UIEndlessList>();
            mPreItem = mBehavior.GetCtrl(pre_item_name);
            mAllRefuseLab = mBehavior.GetTextPair(all_refuse_key);
            mApplyText = mBehavior.GetTextPair(apply_num_tip);
            mApplyNumLab = mBehavior.GetLabel(apply_num_lab);
            mNoApplyLab = mBehavior.GetLabel("no_apply_lab");
            // The empty-state label text is set once here, from the language table.
            mNoApplyLab.text = LanguageManager.GetInstance().GetText("no_apply_apply_lab");

            mAllrefuseBtn = mBehavior.GetCtrl(all_refuse_btn);
            mLimitBtn = mBehavior.GetCtrl("guild_limit_btn");
            mLimitBtnLab = mBehavior.GetLabel("limit_button_lab");
            mLimitBtnLab.text = LanguageManager.GetInstance().GetText("limit_apply_btn_lab");
            // The click handlers are bound before Init, so the buttons work as soon as the first
            // list request is sent.
            UIEventListener.Get(mAllrefuseBtn).onClick = OnClickAllRefuse;
            UIEventListener.Get(mLimitBtn).onClick = OnClickLimit;
            Init();
        }

        public void Init()
        {
            // The row template stays hidden; the endless list clones it for visible rows.
            mPreItem.SetActive(false);
            mAllRefuseLab.Refresh();
            // The apply-count text pair is null-checked here while the refuse-all pair is not, so
            // only the count tip may be absent from the panel.
            if (mApplyText != null)
            {
                mApplyText.Refresh();
            }

            GetGuildApplicantListFromServer();
        }

        /// <summary>
        /// Hides the empty-state background before refetching, so an old tip does not show while
        /// the new list is loading; ShowNoApplyTip brings it back if the list is still empty.
        /// </summary>
        public void Show()
        {
            mNoapplyObj.SetActive(false);
            GetGuildApplicantListFromServer();
            EnterPanel(true);
        }

        /// <summary>
        /// Slides the scroll view in from the right_pos marker or out to it over 0.5 seconds.
        /// </summary>
        public void EnterPanel(bool isEnter)
        {
            GameObject go = mBehavior.GetCtrl(container_name);
            // Entering uses the container's current local position as the tween target, after
            // first jumping it to right_pos.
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
                    // After the enter tween the container is snapped to a fixed resting point, so
                    // an entry started mid-slide still ends in the right place.
                    go.transform.localPosition = new Vector3(0.0f, 41.0f, 0.0f);
                });
            }
            else
            {
                // Leaving reuses the same variable as the target, so the container ends at
                // right_pos.
                realPos = mRightPos.transform.localPosition;
                tweenParam =
                    (new Holoville.HOTween.TweenParms())
                    .Prop("localPosition", realPos);
            }

            Holoville.HOTween.HOTween.To(go.transform, 0.5f, tweenParam);
        }

        /// <summary>
        /// Writes the applicant count and rebuilds the endless list with one row per pair of
        /// applicants.
        /// </summary>
        protected void RefreshEndlessList()
        {
            if (mApplyNumLab != null)
            {
                mApplyNumLab.text = mGuildApplicantList.Count.ToString();
            }

            // Rows are count/2 rounded up: 5 applicants give 2 + 1 = 3 rows, 4 give 2, and 0 gives
            // 0 rows because 0 % 2 == 0.
            int initCount = 1;
            if (mGuildApplicantList.Count % 2 == 0)
            {
                initCount = mGuildApplicantList.Count / 2;
            }
            else
            {
                initCount = mGuildApplicantList.Count / 2 + 1;
            }
            mContainer.Init(OnInitItem, initCount, mPreItem);
        }

        protected void OnClickAllRefuse(GameObject go)
        {
            // With nothing listed, no refuse-all request is sent.
            if (mGuildApplicantList.Count == 0)
            {
                return;
            }

            GuildNetCommand command = new GuildNetCommand(mBehavior, NetProtocol.ON_ALL_REFUSE_JOIN_GUILD, OnRefuseAllCallBack);
            command.SendCommand();
        }

        protected void OnClickLimit(GameObject go)
        {
            // The limit panel is created right away, but ShowType runs 0.2 seconds later in a
            // coroutine on this behaviour.
            GuildApplyLimitController ctrl = GuildApplyLimitController.Creat();
            mBehavior.StartCoroutine(ShowLimit(ctrl));
        }

        System.Collections.IEnumerator ShowLimit(GuildApplyLimitController item)
        {
            yield return new WaitForSeconds(0.2f);
            item.ShowType();
        }

        /// <summary>
        /// Fills one row: slot "1" shows applicant realIndex*2 and slot "2" shows realIndex*2+1
        /// when that applicant exists.
        /// </summary>
        protected void OnInitItem(GameObject go, int realIndex)
        {
            GameObject child = go.transform.Find("1").gameObject;
            child.SetActive(true);
            GuildApplyItemController controller = BaseBehavior.GetControllerObj<GuildApplyItemController>(child);
            // Slot "1" always has an applicant, because the row count is count/2 rounded up.
            GuildApplicantInfo info = mGuildApplicantList[realIndex * 2];
            if (info != null)
            {
                // Each item gets the shared agree/refuse handlers, which receive the item's root
                // object and read the applicant back from it.
                controller.Refresh(info);
                controller.SetClickCallBack(OnAgree, OnRefuse);
            }

            // The last row of an odd list hides slot "2": with 5 applicants, row 2 has (2+1)*2 = 6
            // > 5, so only applicant 4 shows.
            if ((realIndex + 1) * 2 > mGuildApplicantList.Count)
            {
                go.transform.Find("2").gameObject.SetActive(false);
            }
            else
            {
                GameObject child2 = go.transform.Find("2").gameObject;
                child2.SetActive(true);
                GuildApplyItemController controller2 = BaseBehavior.GetControllerObj<GuildApplyItemController>(child2);
                GuildApplicantInfo info2 = mGuildApplicantList[realIndex * 2 + 1];
                if (info2 != null)
                {
                    controller2.Refresh(info2);
                    controller2.SetClickCallBack(OnAgree, OnRefuse);
                }
            }
        }

        // get info from server
        protected void GetGuildApplicantListFromServer()
        {
            GuildNetCommand command = new GuildNetCommand(mBehavior, NetProtocol.ON_GET_GUILD_APPLICANT_LIST, OnGetListSuccess);
            command.SendCommand();
        }

        /// <summary>
        /// Rebuilds the local list from the reply's "members" array, replacing the previous
        /// contents completely.
        /// </summary>
        protected void OnGetListSuccess(JsonValue json)
        {
            mGuildApplicantList.Clear();
            JsonValue members = json.Get("members");
            int count = members.GetLength();
            for (int i = 0; i < count; i++)
            {
                GuildApplicantInfo info = new GuildApplicantInfo(members.Get(i));
                mGuildApplicantList.Add(info);
            }

            // Bubble sort on the whole list, highest first: a pair is swapped when the left VIP
            // level is lower, or when VIP levels are equal and the left fight power is lower. For
            // example, VIP [2, 5] becomes [5, 2], and VIP [3, 3] with power [100, 900] becomes
            // power [900, 100].
            for (int i = 0; i < mGuildApplicantList.Count; i++)
            {
                for (int j = 0; j < mGuildApplicantList.Count - 1; j++)
                {
                    GuildApplicantInfo tempInfo;
                    if (mGuildApplicantList[j].GetVIPLeve() < mGuildApplicantList[j + 1].GetVIPLeve())
                    {
                        tempInfo = mGuildApplicantList[j];
                        mGuildApplicantList[j] = mGuildApplicantList[j + 1];
                        mGuildApplicantList[j + 1] = tempInfo;
                    }
                    else if (mGuildApplicantList[j].GetVIPLeve() == mGuildApplicantList[j + 1].GetVIPLeve() &&
                        mGuildApplicantList[j].GetFightPower() < mGuildApplicantList[j + 1].GetFightPower())
                    {
                        tempInfo = mGuildApplicantList[j];
                        mGuildApplicantList[j] = mGuildApplicantList[j + 1];
                        mGuildApplicantList[j + 1] = tempInfo;
                    }
                }
            }

            // Rows are rebuilt only after sorting, so row and slot positions match the sorted
            // order.
            RefreshEndlessList();
            ShowNoApplyTip();
        }

        /// <summary>
        /// Runs only while the behaviour's object is itself active, since the reveal is a coroutine
        /// started on that behaviour.
        /// </summary>
        public void ShowNoApplyTip()
        {
            if (mBehavior.gameObject.activeSelf)
            {
                if (mGuildApplicantList.Count == 0)
                {
                    // The refuse-all and limit buttons are hidden in both cases so that
                    // NoApplyList can pop them back in.
                    mAllrefuseBtn.SetActive(false);
                    mBehavior.StartCoroutine(NoApplyList(true));
                }
                else
                {
                    mAllrefuseBtn.SetActive(false);
                    mBehavior.StartCoroutine(NoApplyList(false));
                }
                mLimitBtn.SetActive(false);
            }
        }

        /// <summary>
        /// Pops in either the empty-state tip or the refuse-all button by flattening its Y scale to
        /// 0, waiting 0.5 seconds, activating it and tweening Y back to 1. The limit button then
        /// pops in the same way after one more frame.
        /// </summary>
        IEnumerator NoApplyList(bool isNoApply = true)
        {
            if (isNoApply)
            {
                mNoapplyObj.transform.localScale = new Vector3(1, 0, 1);
                yield return new WaitForSeconds(0.5f);
                mNoapplyObj.SetActive(true);
                Vector3 scale = mNoapplyObj.transform.localScale;
                Holoville.HOTween.HOTween.To(mNoapplyObj.transform, 0.1f, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(scale.x, 1, scale.z))).Play();
            }
            else
            {
                mAllrefuseBtn.transform.localScale = new Vector3(1, 0, 1);
                yield return new WaitForSeconds(0.5f);
                mAllrefuseBtn.SetActive(true);
                Vector3 scale = mAllrefuseBtn.transform.localScale;
                Holoville.HOTween.HOTween.To(mAllrefuseBtn.transform, 0.2f, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(scale.x, 1, scale.z))).Play();
            }
            mLimitBtn.transform.localScale = new Vector3(1, 0, 1);
            // Yielding a plain value waits one frame before the limit button is shown.
            yield return 1;
            mLimitBtn.SetActive(true);
            Vector3 scales = mLimitBtn.transform.localScale;
            Holoville.HOTween.HOTween.To(mLimitBtn.transform, 0.2f, new Holoville.HOTween.TweenParms().Prop("localScale", new Vector3(scales.x, 1, scales.z))).Play();
        }

        public void OnAgree(GameObject obj)
        {
            // When the guild is already at its maximum member count, a tip is shown and no request
            // is sent.
            if (GuildManager.GetInstance().GetGuildInfo().GetGuildCurMemberCount() >=
               GuildManager.GetInstance().GetGuildInfo().GetGuildMaxMemberCount())
            {
                //  "公会人数已满"
                WeakTipController.Create(LanguageManager.GetInstance().GetText("tip_guild_member_already_max"), true);
                return;
            }

            // obj is the item's root object, which the item controller passes from its own click
            // handler, so the controller can be found on it.
            GuildApplyItemController controller = GetItemController(obj);
            if (controller != null)
            {
                // The reply is handed the applicant of its own click, so a second click that
                // lands before the first reply does not change which applicant it acts on.
                GuildApplicantInfo info = controller.GetInfo();
                string applyId = info.GetId();
                // Both success and failure store the clicked applicant in mSelectInfo before their
                // handler runs, so either outcome removes that applicant from the list.
                GuildNetCommand command = new GuildNetCommand(mBehavior, NetProtocol.ON_AGREE_JOIN_GUILD, data => { mSelectInfo = info; OnAgreeSuccess(data); }, data => { mSelectInfo = info; OnAgreeFail(data); });
                command.GetCommand().AddField("applyGpId", applyId);
                command.SendCommand();
            }
        }

        public void OnRefuse(GameObject obj)
        {
            GuildApplyItemController controller = GetItemController(obj);
            if (controller != null)
            {
                GuildApplicantInfo info = controller.GetInfo();
                string applyId = info.GetId();

                // A single delegate serves as both the success and failure callback, so the
                // applicant is removed whatever the server answers.
                SystemDelegate.NetDelegate onRefuseReply = data => { mSelectInfo = info; OnRefuseCallBack(data); };
                GuildNetCommand deleteClickCommand = new GuildNetCommand(mBehavior, NetProtocol.ON_REFUSE_JOIN_GUILD, onRefuseReply, onRefuseReply);
                deleteClickCommand.GetCommand().AddField("applyGpId", applyId);
                deleteClickCommand.SendCommand();
            }
        }

        /// <summary>
        /// Adds the applicant to the local guild as a new member built from the request, tells
        /// listeners the member list changed, and then removes the request.
        /// </summary>
        public void OnAgreeSuccess(JsonValue data)
        {
            if (mSelectInfo != null)
            {
                GuildMemberInfo memberInfo = new GuildMemberInfo(mSelectInfo);
                GuildManager.GetInstance().GetGuildInfo().AddGuildMember(memberInfo);
                EventNotificationCenter.GetInstance().Broadcast("update_guild_members");

                RemoveItem();
            }

            // The tip broadcast is sent even when mSelectInfo is null.
            SendTipShowBroad();
        }

        private void SendTipShowBroad()
        {
            // Broadcasts the tip-notify id together with whether any requests remain, e.g. false
            // once the last one is handled.
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", (int)GUINotifyEnum.GUI_TIP_SHOM, mGuildApplicantList.Count > 0);
        }

        /// <summary>
        /// A failed agree still drops the request locally but sends no tip broadcast.
        /// </summary>
        public void OnAgreeFail(JsonValue data)
        {
            RemoveItem();
        }

        public void OnRefuseCallBack(JsonValue data)
        {
            RemoveItem();
            SendTipShowBroad();
        }

        public void OnRefuseAllCallBack(JsonValue data)
        {
            RemoveItem(true);
            SendTipShowBroad();
        }

        /// <summary>
        /// With all set, clears every request; otherwise removes only mSelectInfo, and returns
        /// without rebuilding when that is null. In both cases mSelectInfo ends up null.
        /// </summary>
        public void RemoveItem(bool all = false)
        {
            if (all)
            {
                mSelectInfo = null;
                mGuildApplicantList.Clear();
            }
            else
            {
                if (mSelectInfo == null)
                {
                    return;
                }

                // List.Remove takes out the first entry equal to the selected applicant; if none
                // matches, the list is unchanged.
                mGuildApplicantList.Remove(mSelectInfo);
                mSelectInfo = null;
            }

            // The rows are rebuilt after every removal, so row pairing shifts: removing applicant
            // 1 of 4 moves applicant 3 into row 0, slot "2".
            RefreshEndlessList();
            if (mGuildApplicantList.Count == 0)
            {
                // Tells other UI that there are no pending join requests left.
                EventNotificationCenter.GetInstance().Broadcast<bool>("guild_apply_notif", false);

                ShowNoApplyTip();
                HandlerNoApplicant();
            }
        }

        protected GuildApplyItemController GetItemController(GameObject obj)
        {
            // A null object yields null, and the agree/refuse handlers then do nothing.
            if (obj != null)
            {
                return BaseBehavior.GetControllerObj<GuildApplyItemController>(obj);
            }

            return null;
        }

        protected void HandlerNoApplicant()
        {
        }
    }
}
