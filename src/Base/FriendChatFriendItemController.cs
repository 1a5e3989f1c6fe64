/*
 * Drives one row of the friend list in the chat panel: it binds the row's widgets by name, shows a
 * friend's icon, level, name, last login time, red dot and vitality buttons, and keeps them
 * current. Create clones the row and calls Init, which wires the click handlers, stores the owning
 * friend-tab controller, then fills the row from a FriendData. It subscribes to that data's
 * refreshCallback so later partial updates redraw only the changed fields. Selection is shared
 * through the parent's leftPart, which holds the current gpId and item. The send and receive
 * buttons post socket commands and, on a zero status code, update the friend's data.
 */
using UnityEngine;

namespace Base
{
    public class FriendChatFriendItemController
    {
        LSharpBehavior mBehavior;

        GameObject selectTip;

        KnapsackIconView crctIcon;
        UILabel level;
        UILabel name;
        UILabel lastTime;

        GameObject sendPpBtn;
        BoxCollider sendPpCollider;
        UISprite sendPpSprite;
        UILabel sendPpLabel;


        GameObject receivePpBtn;
        BoxCollider receivePpCollider;
        UISprite receivePpSprite;
        UILabel receivePpLabel;

        UISprite heroIdIcon;
        GameObject redTip;

        /// <summary>
        /// The row subscribes to this object's refreshCallback, so OnDestroy must run before the
        /// row goes away to drop that handler.
        /// </summary>
        public FriendData mData;
        FriendChatFriendObjController mParent;

        /// <summary>
        /// Controls are found by child name, so these names must match the row prefab. The button
        /// colliders are kept apart from the buttons so clicking can be switched off while the
        /// button stays visible.
        /// </summary>
        public FriendChatFriendItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            selectTip = mBehavior.GetCtrl("select");
            crctIcon = mBehavior.GetCtrl("icon").GetComponent<KnapsackIconView>();
            level = mBehavior.GetLabel("levelLabel");
            name = mBehavior.GetLabel("name");
            lastTime = mBehavior.GetLabel("lastTime");

            sendPpBtn = mBehavior.GetCtrl("send_pp_btn");
            sendPpCollider = mBehavior.GetCtrl("send_pp_btn").GetComponent<BoxCollider>();
            sendPpSprite = mBehavior.GetSprite("send_pp_btn_sprite");
            sendPpLabel = mBehavior.GetLabel("send_pp_btn_label");

            receivePpBtn = mBehavior.GetCtrl("get_pp_btn");
            receivePpCollider = mBehavior.GetCtrl("get_pp_btn").GetComponent<BoxCollider>();
            receivePpSprite = mBehavior.GetSprite("get_pp_btn_sprite");
            receivePpLabel = mBehavior.GetLabel("get_pp_btn_label");

            heroIdIcon = mBehavior.GetSprite("heroIdIcon");
            redTip = mBehavior.GetCtrl("redTip");
        }

        public static FriendChatFriendItemController Create(GameObject preItem, GameObject parent, FriendData data,
                                                            FriendChatFriendObjController parentCtrl)
        {
            // AddChild clones the template under parent, and the clone is activated whatever the
            // template's active state was.
            GameObject go = NGUITools.AddChild(parent, preItem);
            go.SetActive(true);

            FriendChatFriendItemController e = BaseBehavior.GetControllerObj<FriendChatFriendItemController>(go);

            e.Init(data, parentCtrl);

            return e;
        }

        /// <summary>
        /// Rebinds the row to data, which must not be null. DataRefresh is unhooked from the
        /// previous data first, so a reused row never answers updates for a friend it no longer
        /// shows. Passing the same data again leaves exactly one subscription. mParent is read
        /// here, so InitStaticPart must already have run.
        /// </summary>
        public void RefreshFriendData(FriendData data)
        {
            /*
             * 旧数据有数据刷新事件挂钩，这里对旧数据进行事件注销
             */
            if (mData != null)
            {
                mData.refreshCallback -= DataRefresh;
            }

            //item的好友ID等于当前聊天对象好友ID时，提亮按钮，并高亮显示，否则变暗
            mData = data;

            // If this friend is the one the chat pane currently shows, the row claims
            // leftPart.currentItem so a later click on another row can deselect it.
            if(mData.gpId == mParent.leftPart.currentGpid)
            {
                mParent.leftPart.currentItem = this;
                SetSelect(true);
            }
            else
            {
                SetSelect(false);
            }

            crctIcon.Refresh(mData.icon, 1, true);
            level.text = mData.level.ToString();
            name.text = mData.name;

            GuildManager.GetInstance().GetLastUpTime(mData.lastLoginTime, lastTime, true);

            redTip.SetActive(mData.isRed);

            RefVitalityBtn();

            // heroIdIcon may be absent from the prefab. A sex value of 1 picks the first sprite
            // and any other value picks the second.
            if (heroIdIcon)
            {
                heroIdIcon.spriteName = mData.sex == 1 ? "hy_nansheng" : "hy_nvsheng";
            }

            /*
             * 设置好友的数据刷新事件响应
             */
            mData.refreshCallback += DataRefresh;
        }

        public void SetSelect(bool newState)
        {
            selectTip.SetActive(newState);
        }

        public void SetActive(bool newState)
        {
            mBehavior.gameObject.SetActive(newState);
        }

        /// <summary>
        /// state is a bit set: 2 redraws the name, 8 the icon, 16 the level, 32 the last login
        /// time, 128 the vitality buttons and 256 the red dot. Several bits can arrive together,
        /// e.g. 18 redraws name and level; other bits are ignored here.
        /// </summary>
        void DataRefresh(int state)
        {
            if((state & 2) != 0)
            {
                name.text = mData.name;
            }

            if((state & 8) != 0)
            {
                crctIcon.Refresh(mData.icon, false);
            }

            if((state & 16) != 0)
            {
                level.text = mData.level.ToString();
            }

            if((state & 32) != 0)
            {
                GuildManager.GetInstance().GetLastUpTime(mData.lastLoginTime, lastTime, true);
            }

            if ((state & 128) != 0)
            {
                RefVitalityBtn();
            }

            if ((state & 256) != 0)
            {
                redTip.SetActive(mData.isRed);
            }
        }

        /// <summary>
        /// Buttons appear only for gpIds in the parent's friend dictionary; otherwise both are
        /// hidden. Receive shows only when hasPp is 1. A getV or sendV of 1 means that action is
        /// done, so the collider is disabled, the sprite dimmed to 0.31 alpha and the "done" text
        /// shown. Any other value restores full alpha and clicking.
        /// </summary>
        void RefVitalityBtn()
        {
            if(mParent.IsFriend(mData.gpId))
            {
                if (mData.hasPp == 1)
                {
                    if (mData.getV == 1)
                    {
                        receivePpCollider.enabled = false;
                        receivePpSprite.alpha = 0.31f;
                        receivePpLabel.text = LanguageManager.GetInstance().GetText("get_vitalited");
                    }
                    else
                    {
                        receivePpCollider.enabled = true;
                        receivePpLabel.text = LanguageManager.GetInstance().GetText("get_vitality");
                        receivePpSprite.alpha = 1f;
                    }

                    receivePpBtn.SetActive(true);
                }
                else
                {
                    receivePpBtn.SetActive(false);
                }

                if (mData.sendV == 1)
                {
                    sendPpCollider.enabled = false;
                    sendPpLabel.text = LanguageManager.GetInstance().GetText("send_vitalited");
                    sendPpSprite.alpha = 0.31f;
                }
                else
                {
                    sendPpCollider.enabled = true;
                    sendPpLabel.text = LanguageManager.GetInstance().GetText("send_vitality");
                    sendPpSprite.alpha = 1f;
                }
                sendPpBtn.SetActive(true);
            }
            else
            {
                sendPpBtn.SetActive(false);
                receivePpBtn.SetActive(false);
            }            
        }

        /// <summary>
        /// The order matters: InitStaticPart sets mParent, which RefreshFriendData in
        /// InitDynamicPart reads.
        /// </summary>
        void Init(FriendData data, FriendChatFriendObjController parent)
        {
            BindEvent();
            InitStaticPart(parent);
            InitDynamicPart(data);
        }

        void BindEvent()
        {
            // Assigning onClick replaces any handler already set on these objects rather than
            // adding another.
            UIEventListener.Get(mBehavior.gameObject).onClick = OnItemClick;
            
            UIEventListener.Get(receivePpBtn).onClick = OnGetV;
            UIEventListener.Get(sendPpBtn).onClick = OnSendV;

        }

        /// <summary>
        /// 与数据相关，有刷新动态数据
        /// </summary>
        /// <param name="data"></param>
        void InitDynamicPart(FriendData data)
        {
            RefreshFriendData(data);
        }

        /// <summary>
        /// 与数据无关，简称为静态，不需要刷新
        /// </summary>
        void InitStaticPart(FriendChatFriendObjController parent)
        {
            mParent = parent;
            
            receivePpLabel.text = LanguageManager.GetInstance().GetText("send_vitality");
        }


        /// <summary>
        /// Clicking the row whose friend is already open does nothing. Otherwise the parent loads
        /// that chat, the previously selected row is cleared, and this row becomes leftPart's
        /// current item and gpId.
        /// </summary>
        void OnItemClick(GameObject noUse)
        {
            if(mParent.leftPart.currentGpid == mData.gpId)
            {
                return;
            }

            mParent.OnChooseItem(mData);

            if(mParent.leftPart.currentItem != null)
            {
                mParent.leftPart.currentItem.SetSelect(false);
            }

            mParent.leftPart.currentItem = this;
            mParent.leftPart.currentGpid = mData.gpId;
            SetSelect(true);
        }

        /// <summary>
        /// The request is sent only while FriendManager's received count is 30 or less. Above that,
        /// a tip is shown and the server is not contacted. The reply goes to SuccessGet.
        /// </summary>
        public void OnGetV(GameObject obj)
        {
            if (FriendManager.GetInstance().GetRecePpNum() <= 30)
            {
                SocketNetCommand net = new SocketNetCommand(NetProtocol.ON_FRIEND_VITALITY_GET, SuccessGet);
                net.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
                net.AddField("friendGpId", mData.gpId);
                SocketManager.GetInstance().Send(net);
            }
            else
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("get_full_fail_msg"), true);
            }
            
        }

        void SuccessGet(JsonValue jsonData)
        {
            // An sc of 0 is success; any other code is ignored without a message.
            if (jsonData.Get("sc").GetInt() == 0)
            {
                FriendManager.GetInstance().SetRecePpNum(1);

                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("get_suc_vitality"), true);
                RewardInfo ppInfo = RewardInfo.CreateRewardInfo(jsonData.Get("rewardInfo"));

                EventNotificationCenter.GetInstance().Broadcast<int>("guide_network_event", 0);
                // Records getV as 1 on the friend data, the value RefVitalityBtn treats as already
                // collected.
                mData.ResetGetV(1);
            }
        }

        /// <summary>
        /// Unlike receiving, sending has no local count check. The reply goes to SuccessSend.
        /// </summary>
        public void OnSendV(GameObject obj)
        {
            SocketNetCommand net = new SocketNetCommand(NetProtocol.ON_FRIEND_VITALITY_SEND, SuccessSend);
            net.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            net.AddField("friendGpId", mData.gpId);
            SocketManager.GetInstance().Send(net);
        }

        void SuccessSend(JsonValue jsonData)
        {
            if (jsonData.Get("sc").GetInt() == 0)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(string.Format(LanguageManager.GetInstance().GetText("send_suc_vitality"), mData.name), true);
                // Records sendV as 1, the value RefVitalityBtn treats as already sent.
                mData.ResetSendV(1);
            }
        }


        public void OnDestroy()
        {
            if (mData != null)
            {
                mData.refreshCallback -= DataRefresh;
            }
        }
    }
}
