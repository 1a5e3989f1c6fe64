/*
 * Runs the friend request tab: it lists pending requests from the panel's shared request
 * dictionary in a pooled grid and offers agree-all and refuse-all buttons. RefreshData rebuilds
 * the list and toggles the "no requests" label and the bulk buttons on whether any request exists.
 * When an entry finishes, WhenRequestItemMove re-lays out the grid and, for an accepted request,
 * adds the friend to the friend tab if that tab exists. It then removes the request from the panel
 * and refreshes the red tips.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public class FriendChatRequestObjController
    {
        private const string OBJ_NAME = "friendChatPanel_request";
        private LSharpBehavior mBehavior;
        private FriendChatPanelController parent;

        private UIScrollView scroller;
        private UIGrid itemGrid;
        private GameObject preItem;
        private GameObject agreeAllBtn;
        private UILabel agreeAllBtnLabel;
        private GameObject refuseAllBtn;
        private UILabel refuseAllBtnLabel;
        private GameObject noRequestObj;
        private UILabel noRequestLabel;
        private int itemIndex;
        private List<FriendChatRequestItemController> itemList = new List<FriendChatRequestItemController>();
        /// <summary>
        /// Replaced in RefreshData by the panel's own dictionary, so both refer to the same
        /// instance afterwards.
        /// </summary>
        private Dictionary<string, FriendInfo> requestDataDic = new Dictionary<string, FriendInfo>();

        public FriendChatRequestObjController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            scroller = mBehavior.GetCtrl("requestDragPanel").GetComponent<UIScrollView>();
            itemGrid = mBehavior.GetGrid("itemGrid");
            preItem = mBehavior.GetCtrl("requestPreItem");
            agreeAllBtn = mBehavior.GetCtrl("request_agree_all_btn");
            refuseAllBtn = mBehavior.GetCtrl("request_refuse_all_btn");

            agreeAllBtnLabel = mBehavior.GetLabel("friend_all_agree");
            refuseAllBtnLabel = mBehavior.GetLabel("friend_all_refuse");
            noRequestObj = mBehavior.GetCtrl("noRequestLabel");
            noRequestLabel = noRequestObj.GetComponent<UILabel>();
        }

        public static FriendChatRequestObjController Create(GameObject parent, FriendChatPanelController parentCtrl)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(OBJ_NAME);
            NGUIUtility.SetParent(obj, parent);
            FriendChatRequestObjController behavior = BaseBehavior.GetControllerObj<FriendChatRequestObjController>(obj);
            behavior.Init(parentCtrl);
            return behavior;
        }

        /// <summary>
        /// Pooled entries are refilled from index 0 in dictionary order, and every entry is given
        /// WhenRequestItemMove as its delegate. With 0 requests, only the "no requests" label
        /// shows.
        /// </summary>
        public void RefreshData()
        {
            // parent must already be set, which Init does before calling RefreshData.
            requestDataDic = parent.GetRequestDic();
            itemIndex = 0;
            bool isActive = requestDataDic.Count > 0;
            noRequestObj.SetActive(!isActive);
            agreeAllBtn.SetActive(isActive);
            refuseAllBtn.SetActive(isActive);
            foreach (FriendInfo info in requestDataDic.Values)
            {
                FriendChatRequestItemController item = GetOrCreateItem();
                item.Init(info);
                item.SetRemoveDelegate(WhenRequestItemMove);
            }

            DisableUselessObj();
            itemGrid.Reposition();
            scroller.ResetPosition();
        }

        /// <summary>
        /// gpId is the applicant's uid as sent by the request entry, and it matches the dictionary
        /// keys built from uid strings.
        /// </summary>
        private void WhenRequestItemMove(bool isAdd, int gpId)
        {
            itemGrid.Reposition();
            scroller.UpdatePosition();
            if (isAdd)  //添加的话我们需要手动添加指定玩家到好友列表中
            {
                // The lookup has to come before RemoveARequest below, because once the key is gone
                // the indexer throws.
                FriendInfo info = requestDataDic[gpId.ToString()];
                FriendData friendData = FriendChatDataManager.FriendInfoToFriendData(info);
                if (parent.friendCtrl != null)
                {
                    parent.friendCtrl.AddAFriend(friendData);
                }
            }
            // Removing the request and refreshing the red tips happens for accepts and refuses
            // alike.
            parent.RemoveARequest(gpId.ToString());
            parent.RefreshRequestRed();
        }

        private void DisableUselessObj()
        {
            for (int i = itemIndex; i < itemList.Count; ++i)
            {
                var itemBase = itemList[i];
                itemBase.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// parent is stored first because InitDynamicPart calls RefreshData, which reads it. Child
        /// panels are then placed one depth above the parent panel.
        /// </summary>
        private void Init(FriendChatPanelController parentCtrl)
        {
            parent = parentCtrl;
            this.BindEvent();
            this.InitStaticPart();
            this.InitDynamicPart();
            UIPanel[] panels = mBehavior.transform.GetComponentsInChildren<UIPanel>();
            foreach (UIPanel panel in panels)
            {
                panel.depth = parentCtrl.uiPanel.depth + 1;
            }
        }


        private void BindEvent()
        {
            UIEventListener.Get(agreeAllBtn).onClick = OnAgreeAllClick;
            UIEventListener.Get(refuseAllBtn).onClick = OnRefuseAllClick;
        }

        private void InitStaticPart()
        {
            agreeAllBtnLabel.text = LanguageManager.GetInstance().GetText("friend_all_agree");
            refuseAllBtnLabel.text = LanguageManager.GetInstance().GetText("friend_all_refuse");
            noRequestLabel.text = LanguageManager.GetInstance().GetText("friend_no_request");
            itemGrid.inactiveSelfHide = true;
        }
        private void InitDynamicPart()
        {
            RefreshData();
        }

        /// <summary>
        /// Same pooling as the recommend tab, except that reused entries are not refilled here;
        /// RefreshData calls Init on each returned entry.
        /// </summary>
        FriendChatRequestItemController GetOrCreateItem()
        {
            if (itemIndex < itemList.Count)
            {
                FriendChatRequestItemController item = itemList[itemIndex++];
                item.gameObject.SetActive(true);
                return item;
            }

            ++itemIndex;
            GameObject itemObj = NGUITools.AddChild(itemGrid.gameObject, preItem);
            itemObj.SetActive(true);
            FriendChatRequestItemController itemCtrl = BaseBehavior.GetControllerObj<FriendChatRequestItemController>(itemObj);
            itemList.Add(itemCtrl);

            return itemCtrl;
        }

        /// <summary>
        /// Sends one agree per visible entry in the current fill. Entries already hidden by an
        /// earlier response are skipped, and each entry still checks the friend cap on its own.
        /// </summary>
        private void OnAgreeAllClick(GameObject noUse)
        {
            for (int i = 0; i < itemIndex; ++i)
            {
                var itemBase = itemList[i];
                if (itemBase.gameObject.activeSelf)
                {
                    itemBase.OnAgree(null);
                }
            }
        }
        /// <summary>
        /// Sends one refuse per visible entry in the current fill. Each entry hides itself and
        /// reports only when its own response arrives.
        /// </summary>
        private void OnRefuseAllClick(GameObject noUse)
        {
            for (int i = 0; i < itemIndex; ++i)
            {
                var itemBase = itemList[i];
                if (itemBase.gameObject.activeSelf)
                {
                    itemBase.OnRefuse(null);
                }
            }
        }
    }
}
