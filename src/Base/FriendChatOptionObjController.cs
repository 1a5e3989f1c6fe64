/*
 * Runs the chat options panel, which has two level limits edited with step buttons and a blacklist
 * loaded from the server. Create instantiates the panel, places it under a parent and calls Init,
 * which sets the texts, reads both limits from FriendChatDataManager and requests the blacklist.
 * Each OperateBtn changes one limit by a fixed step, keeps it between 0 and the hero max level,
 * and calls the matching refresh. Every refresh updates the label and button states, then uploads
 * both limits. Only a successful upload writes them back into FriendChatDataManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
namespace Base
{
    public class FriendChatOptionObjController
    {
        /// <summary>
        /// Name of the asset that Create instantiates.
        /// </summary>
        private const string OBJ_NAME = "friendChatPanel_option";

        private LSharpBehavior mBehavior;
        private UILabel leftUpTitle;
        private UILabel leftUpTip;
        private UILabel leftUpNum;
        private OperateBtn leftUpSubBtn;
        private OperateBtn leftUpSub5Btn;
        private OperateBtn leftUpPlusBtn;
        private OperateBtn leftUpPlus5Btn;

        private UILabel leftDownTitle;
        private UILabel leftDownTip;
        private UILabel leftDownNum;
        private OperateBtn leftDownSubBtn;
        private OperateBtn leftDownSub5Btn;
        private OperateBtn leftDownPlusBtn;
        private OperateBtn leftDownPlus5Btn;

        private UILabel rightTitle;
        private GameObject preItem;

        private UIGrid itemGrid;
        private UIScrollView scroller;

        /// <summary>
        /// leftUpN is the message level limit and leftDownN is the friend-request level limit. Both
        /// are sent together on every upload.
        /// </summary>
        private int leftUpN = 0;
        private int leftDownN = 0;
        /// <summary>
        /// Number of blacklist pool items in use. LoadFriendBackList sets it back to zero before it
        /// refills the pool.
        /// </summary>
        private int itemIndex = 0;

        private List<FriendChatBlackItemController> itemList = new List<FriendChatBlackItemController>();
        public FriendChatOptionObjController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            leftUpTitle = mBehavior.GetLabel("leftUpLabel");
            leftUpTip = mBehavior.GetLabel("leftUpTip");
            leftUpNum = mBehavior.GetLabel("up_select_num_label");
            leftDownTitle = mBehavior.GetLabel("leftDownLabel");
            leftDownTip = mBehavior.GetLabel("leftDownTip");
            leftDownNum = mBehavior.GetLabel("select_num_label");
            rightTitle = mBehavior.GetLabel("rightLabel");

            preItem = mBehavior.GetCtrl("blackListItem");
            itemGrid = mBehavior.GetGrid("itemGrid");
            scroller = mBehavior.GetCtrl("scrolPanel").GetComponent<UIScrollView>();

            // Each limit has four buttons with steps of -1, +1, -5 and +5. The last argument
            // chooses which limit a button changes.
            leftUpSubBtn = new OperateBtn(this, mBehavior.GetCtrl("up_sub_btn").transform, -1, true);
            leftUpPlusBtn = new OperateBtn(this, mBehavior.GetCtrl("up_plus_btn").transform, 1, true);
            leftUpSub5Btn = new OperateBtn(this, mBehavior.GetCtrl("up_sub5_btn").transform, -5, true);
            leftUpPlus5Btn = new OperateBtn(this, mBehavior.GetCtrl("up_plus5_btn").transform, 5, true);

            leftDownSubBtn = new OperateBtn(this, mBehavior.GetCtrl("sub_btn").transform, -1, false);
            leftDownPlusBtn = new OperateBtn(this, mBehavior.GetCtrl("plus_btn").transform, 1, false);
            leftDownSub5Btn = new OperateBtn(this, mBehavior.GetCtrl("sub5_btn").transform, -5, false);
            leftDownPlus5Btn = new OperateBtn(this, mBehavior.GetCtrl("plus5_btn").transform, 5, false);
        }
        /// <summary>
        /// 源的获取
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="parentCtrl"></param>
        /// <returns></returns>
        public static FriendChatOptionObjController Create(GameObject parent, FriendChatPanelController parentCtrl)
        {
            // The new object's controller is taken from the instantiated object and then
            // initialised with the parent panel.
            GameObject tmpObj = AssetBundleLoad.Instance.CreateGameObject(OBJ_NAME);
            NGUIUtility.SetParent(tmpObj, parent);
            FriendChatOptionObjController retuObj = BaseBehavior.GetControllerObj<FriendChatOptionObjController>(tmpObj);
            retuObj.Init(parentCtrl);
            return retuObj;
        }
        /// <summary>
        /// 初始化
        /// </summary>
        private void Init(FriendChatPanelController parentCtrl)
        {
            InitStaticPart();
            RefreshLeftUp();
            RefreshLeftDown();
            RefreshRight();
            // Every UIPanel under this object gets the parent panel's depth plus one.
            UIPanel[] panelArr = mBehavior.gameObject.transform.GetComponentsInChildren<UIPanel>();
            foreach (UIPanel tmpPanel in panelArr)
            {
                tmpPanel.depth = parentCtrl.uiPanel.depth + 1;
            }
        }

        private void InitStaticPart()
        {
            leftUpTitle.text = LanguageManager.GetInstance().GetText("chat_msg_level_limit");
            leftUpTip.text = LanguageManager.GetInstance().GetText("chat_msg_level_limit_desc");
            // The starting values come from the manager's stored limits.
            leftUpN = FriendChatDataManager.GetInstance().msgLimitLevel;

            leftDownTitle.text = LanguageManager.GetInstance().GetText("add_friend_level_limit");
            leftDownTip.text = LanguageManager.GetInstance().GetText("add_friend_level_limit_desc");
            leftDownN = FriendChatDataManager.GetInstance().requestLimitLevel;
            rightTitle.text = LanguageManager.GetInstance().GetText("player_blacklist_title");
            // Set so that hidden pooled items take no space when the grid lays out its children.
            itemGrid.inactiveSelfHide = true;
        }
        /// <summary>
        /// 刷新左侧上方区域
        /// </summary>
        private void RefreshLeftUp()
        {
            leftUpNum.text = leftUpN.ToString();
            // The decrease buttons are disabled at 0 and the increase buttons at the hero max
            // level. This matches the clamp in OperateBtn.OnOperate.
            leftUpSubBtn.SetActive(leftUpN > 0);
            leftUpSub5Btn.SetActive(leftUpN > 0);
            leftUpPlusBtn.SetActive(leftUpN < GlobalConfig.GetInstance().GetHeroMaxLv());
            leftUpPlus5Btn.SetActive(leftUpN < GlobalConfig.GetInstance().GetHeroMaxLv());
            // Every refresh uploads both limits, so Init's two refresh calls send two uploads.
            UpDataToServer();
        }

        private void RefreshLeftDown()
        {
            leftDownNum.text = leftDownN.ToString();
            leftDownSubBtn.SetActive(leftDownN > 0);
            leftDownSub5Btn.SetActive(leftDownN > 0);
            leftDownPlusBtn.SetActive(leftDownN < GlobalConfig.GetInstance().GetHeroMaxLv());
            leftDownPlus5Btn.SetActive(leftDownN < GlobalConfig.GetInstance().GetHeroMaxLv());
            UpDataToServer();
        }

        private void RefreshRight()
        {
            // The blacklist is fetched by the player's id and filled in by LoadFriendBackList.
            SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.ON_LOAD_FRIEND_BLACKLIST_REQUEST, LoadFriendBackList);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            SocketManager.GetInstance().Send(command);
        }

        private void LoadFriendBackList(JsonValue jsonValue)
        {
            List<FriendInfo> blackFriends = FriendManager.ParseFriendList(jsonValue.Get("blacklistInfo"));
            // Fills pooled items from index 0 for each entry in the parsed list. Pool items beyond
            // the list's count are then hidden, and the grid and scroll view are laid out again.
            itemIndex = 0;
            foreach (var friendInfo in blackFriends)
            {
                GetOrCreateItem(friendInfo);
            }
            DisableUselessObj();
            itemGrid.Reposition();
            scroller.ResetPosition();
        }

        private FriendChatBlackItemController GetOrCreateItem(FriendInfo info)
        {
            // A pooled item is reused and re-initialised when one is available; otherwise a new
            // item is created under the grid and added to the pool. In both cases itemIndex ends
            // one higher.
            if (itemIndex < itemList.Count)
            {
                FriendChatBlackItemController tmpCtrl = itemList[itemIndex++];
                tmpCtrl.Init(info);
                tmpCtrl.SetActive(true);
                return tmpCtrl;
            }
            else
            {
                itemIndex++;
                FriendChatBlackItemController tmpCtrl = FriendChatBlackItemController.Create(preItem, itemGrid.gameObject, info, OnRemoveItem);
                itemList.Add(tmpCtrl);
                return tmpCtrl;
            }
        }

        /// <summary>
        /// Called back by an item when it is removed, so the grid closes the gap and the scroll
        /// view adjusts its position.
        /// </summary>
        private void OnRemoveItem()
        {
            itemGrid.Reposition();
            scroller.UpdatePosition();
        }

        private void DisableUselessObj()
        {
            for (int i = itemIndex; i < itemList.Count; i++)
            {
                itemList[i].SetActive(false);
            }
        }
        /// <summary>
        /// 上传数据到服务器
        /// </summary>
        private void UpDataToServer()
        {
            // Sends type 0 with both limits: "level" holds the request limit and "msgLevel" holds
            // the message limit.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_ADD_FRIEND_LIMIT, ConfirmSuccess);
            //记录类型
            command.AddField("type", 0);
            //等级限制
            command.AddField("level", leftDownN);
            //消息等级限制
            command.AddField("msgLevel", leftUpN);
            SocketManager.GetInstance().Send(command);
        }
        /// <summary>
        /// 上传到服务器成功
        /// </summary>
        /// <param name="json"></param>
        private void ConfirmSuccess(JsonValue json)
        {
            // The manager is updated only after the server confirms. If the upload fails, the
            // panel keeps the new values but the manager keeps the old ones.
            FriendChatDataManager.GetInstance().msgLimitLevel = leftUpN;
            FriendChatDataManager.GetInstance().requestLimitLevel = leftDownN;
        }

        /// <summary>
        /// A step button for one of the two limits. It holds the fixed step, the limit it changes,
        /// and optional normal and disabled child visuals.
        /// </summary>
        private class OperateBtn
        {
            private Transform btnObj;
            private FriendChatOptionObjController parentController;
            private GameObject normalObj;
            private GameObject disableObj;
            private int btnOperateNum;
            private bool isLeftUp;

            public OperateBtn(FriendChatOptionObjController controller, Transform btn, int operateNum, bool leftUp)
            {
                btnObj = btn;
                btnOperateNum = operateNum;
                parentController = controller;
                isLeftUp = leftUp;
                // The "normal" and "disabled" children are optional, and SetActive skips any that
                // are missing.
                Transform normalTran = btn.Find("normal");
                if (normalTran != null)
                {
                    normalObj = normalTran.gameObject;
                }
                Transform disabledTran = btn.Find("disabled");
                if (disabledTran != null)
                {
                    disableObj = disabledTran.gameObject;
                }
                UIEventListener.Get(btnObj.gameObject).onClick = OnOperate;
            }

            public void SetActive(bool newState)
            {
                if (normalObj != null)
                {
                    normalObj.SetActive(newState);
                }
                if (disableObj != null)
                {
                    disableObj.SetActive(!newState);
                }
                // The button's BoxCollider is switched as well, so a button shown as disabled
                // cannot be clicked.
                btnObj.GetComponent<BoxCollider>().enabled = newState;
            }

            private void OnOperate(GameObject noUse)
            {
                int curN;
                if (isLeftUp)
                {
                    curN = parentController.leftUpN;
                }
                else
                {
                    curN = parentController.leftDownN;
                }

                int tarN = curN + btnOperateNum;
                // The result is clamped to the range from 0 to the hero max level. For example, 3
                // with the -5 button gives -2 and is stored as 0; 2 below the max with the +5
                // button is stored as the max.
                if (tarN <= 0)
                {
                    if (isLeftUp)
                    {
                        parentController.leftUpN = 0;
                    }
                    else
                    {
                        parentController.leftDownN = 0;
                    }
                }
                else if (tarN >= GlobalConfig.GetInstance().GetHeroMaxLv())
                {
                    if (isLeftUp)
                    {
                        parentController.leftUpN = GlobalConfig.GetInstance().GetHeroMaxLv();
                    }
                    else
                    {
                        parentController.leftDownN = GlobalConfig.GetInstance().GetHeroMaxLv();
                    }
                }
                else
                {
                    if (isLeftUp)
                    {
                        parentController.leftUpN = tarN;
                    }
                    else
                    {
                        parentController.leftDownN = tarN;
                    }
                }
                // The matching refresh updates the label and button states and uploads the new
                // value.
                if (isLeftUp)
                {
                    parentController.RefreshLeftUp();
                }
                else
                {
                    parentController.RefreshLeftDown();
                }
            }
        }
    }
}
