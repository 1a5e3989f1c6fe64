/*
 * Runs the write-mail panel. The constructor finds the widgets, binds the buttons, fills the
 * localized labels and starts a per-frame coroutine that updates the content length counter.
 * Recipients are picked from a friend drop-down. Clicking a friend adds or removes it in the
 * matching lists mToGpidList and mToNames and rewrites the name box. Sending checks theme, content
 * and name, then sends the selected ids, content and title over the socket. Success shows a tip
 * and closes the panel; failure shows a tip chosen by status code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{

    //写邮件
    public class WriteMailController
    {
        //新手引导提示
        const string WRITE_MAIL_TIP_FIX = "mail_write_tips_{0}";

        /// <summary>
        /// Read by InitWriteMail and CheckMailValid. When it is null, CheckMailValid requires a
        /// typed name.
        /// </summary>
        private FriendInfo selectInfo_;

        private UIComponent root_;

        /// <summary>
        /// Ten localized labels that InitWriteMail refreshes together. Each slot is filled in
        /// InitStart before InitWriteMail runs.
        /// </summary>
        private BJLanguageTextPair[] labs;
        public BJLanguageTextPair inputCurrentCountText_;

        public UIInput contentInput;
        public UIInput nameInput;
        public UIInput themeInput;

        public GameObject dropFriendList;                         //下拉列表的Panel
        public UIScrollView friendList;                           //ScrollView
        public UIGrid friendGrid;                                 //GridList
        public GameObject   friendItemPrefab;                     //好友列表项Prefab

        //UI 按钮
        public GameObject   exitWritePanelBtn_;                 //退出界面按钮
        public GameObject   friendBtn_;                         //好友按钮
        public GameObject   sendMailBtn_;                       //发送信件按钮
        public GameObject   mSelectOkBtn;                       //多选确认按钮

        /// <summary>
        /// Rebuilt in SendMailRequest from mToGpidList on each send.
        /// </summary>
        public JsonValue mToGpids       = JsonValue.Array();
        private string fromName_;

        private LSharpBehavior behavior_;

        /// <summary>
        /// Runs in step with mToGpidList: each index holds the display name of the friend whose id
        /// sits at the same index.
        /// </summary>
        public List<string> mToNames     = new List<string> ();

        //是否可以加载列表
        //只加载1次，就不用加载了
        private bool canLodeList = true;      

        /// <summary>
        /// Text shown in the name box, rebuilt from mToNames on each friend click.
        /// </summary>
        public string names = string.Empty;
        private int toUid   = -1;

        public List<string> mToGpidList = new List<string>();

        public WriteMailController(LSharpBehavior behavior)
        {
            this.behavior_ = behavior;
            InitStart();
        }
         
        /// <summary>
        /// Called after construction, which has already run InitWriteMail once. This second run
        /// puts fromName into the name box and refreshes the labels again.
        /// </summary>
        public void ReplyInit(string fromName)
        {
            fromName_ = fromName;
            InitWriteMail();
        }

        public void InitStart()
        {
            root_ = behavior_.gameObject.GetComponent<UIComponent>();
            mSelectOkBtn = behavior_.GetCtrl("select_end_btn");

            contentInput = behavior_.GetUIInput("write_mail_content_input");
            nameInput = behavior_.GetUIInput("write_mail_name_input");
            themeInput = behavior_.GetUIInput("write_mail_theme_input");

            dropFriendList = behavior_.GetCtrl("write_drop_friend_list");
            friendList = behavior_.GetCtrl("friend_list_scrollview").GetComponent<UIScrollView>();
            friendGrid = behavior_.GetGrid("write_mail_friend_grid");
            friendItemPrefab = behavior_.GetCtrl("friend_item_obj");

            exitWritePanelBtn_ = behavior_.GetCtrl("exit_write_panel_btn");
            friendBtn_ = behavior_.GetCtrl("write_mail_friend_btn");
            sendMailBtn_ = behavior_.GetCtrl("write_mail_send_btn");

            labs = new BJLanguageTextPair[10];
            //获得BJLanguageTextPair
            labs[0] = behavior_.GetTextPair("mail_for_write_to_name");
            labs[1] = behavior_.GetTextPair("mail_for_friend_btn_text");
            labs[2] = behavior_.GetTextPair("mail_for_write_to_theme");
            labs[3] = behavior_.GetTextPair("mail_for_send_mail_btn_text");

            labs[4] = behavior_.GetTextPair("mail_input_name");
            labs[5] = behavior_.GetTextPair("mail_input_theme");
            labs[6] = behavior_.GetTextPair("mail_input_content");
            
            labs[7] = behavior_.GetTextPair("write_mail_title");
            labs[8] = behavior_.GetTextPair("select_ok_btn_label");
            labs[9] = behavior_.GetTextPair("selsct_title_lab");

            inputCurrentCountText_ = behavior_.GetTextPair("mail_input_current_count");

            ////添加事件
            UIEventListener.Get(exitWritePanelBtn_).onClick = OnClosePanel;
            UIEventListener.Get(friendBtn_).onClick = OnClickFriendButton;
            UIEventListener.Get(sendMailBtn_).onClick = OnClickSendButton;
            UIEventListener.Get(mSelectOkBtn).onClick = OnCloseList;

            InitWriteMail();

            // The coroutine never exits its loop; it ends only when the behaviour stops it or is
            // destroyed.
            behavior_.StartCoroutine(DoUpdate());
        }

        private void OnCloseList(GameObject go)
        {
            dropFriendList.SetActive(false);
        }

        IEnumerator DoUpdate()
        {
            while (true)
            {
                // Waits one frame before each counter update.
                yield return 0;

                ShowCurrentInputCount();
            }
        }

        #region UI BUTTON

        //退出
        public void OnClosePanel(GameObject go)
        {
            root_.End();
        }

        //查找好友
        public void OnClickFriendButton(GameObject goBtn)
        {
            List<FriendInfo> friendlist;

            friendlist = FriendManager.GetInstance().GetFriendList();
            
            // With no friends, a weak tip shows and the drop-down is left as it was.
            if (friendlist.Count <= 0)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("select_friend_none_tip"), true);
                return;
            }

            // The drop-down opens or closes on each click, but the list itself is built only on
            // the first call, through canLodeList in RefreshFriendList.
            dropFriendList.SetActive(!dropFriendList.activeSelf);

            RefreshFriendList();
        }

        /// <summary>
        /// 刷新好友列表
        /// </summary>
        public void RefreshFriendList(string gpid = "")
        {
            // Items are built once. Later calls skip the build and only reset the scroll position.
            if (canLodeList)
            {
                List<FriendInfo> friendInfos;

                friendInfos = FriendManager.GetInstance().GetFriendList();

                foreach (FriendInfo friendInfo in friendInfos)
                {
                    GameObject go = GameObject.Instantiate(friendItemPrefab);
                    
                    //设置父类 friendGrid
                    go.transform.parent = friendGrid.gameObject.transform;
                    
                    go.transform.localScale = Vector3.one;

                    go.SetActive(true);

                    WriteMailFriendItemController itemController
                        = BaseBehavior.GetControllerObj<WriteMailFriendItemController>(go);
                    
                    itemController.Init(friendInfo);

                    //绑定事件 插入好友姓名
                    UIEventListener.Get(go).onClick = OnClickSetFriendNameToInput;

                    // When gpid equals this friend's uid as text, the friend is preselected as if
                    // clicked. The select marker is then forced on, since the click path only
                    // flips it.
                    if(gpid == friendInfo.uid.ToString())
                    {
                        OnClickSetFriendNameToInput(go);
                        itemController.mSelectObj.SetActive(true);
                    }
                }

                friendGrid.Reposition();  //重新定位

                friendList.ResetPosition();

                // The position is reset again after the frame ends, by which time the grid layout
                // has settled.
                behavior_.StartCoroutine(UpdateScrollview());

                canLodeList = false;
            }
            friendList.ResetPosition();
        }

        private IEnumerator UpdateScrollview()
        {
            yield return new WaitForEndOfFrame();
            friendList.ResetPosition();
        }
        /// <summary>
        /// 设置好友姓名到写邮件的输入框
        /// </summary>
        /// <param name="go"></param>
        public void OnClickSetFriendNameToInput(GameObject go)
        {
            bool canAdd = true;
            WriteMailFriendItemController itemC = BaseBehavior.GetControllerObj<WriteMailFriendItemController>(go);

            // Flips the row's select marker; the lists below change in step with it.
            itemC.OnSelect(go);
            
            // A gpid already in the list is removed along with its name; otherwise both are
            // appended. For example, clicking A, then B, then A again leaves only B.
            if (mToGpidList.Count == 0)
            {
                mToGpidList.Add(itemC.mGpid);
                mToNames.Add(itemC.nameLabel.text);
            }
            else
            {
                for (int index = 0; index < mToGpidList.Count; index++ )
                {
                    if( itemC.mGpid == mToGpidList[index])
                    {
                        mToGpidList.Remove(itemC.mGpid);
                        mToNames.Remove(itemC.nameLabel.text);
                        canAdd = false;
                        break;
                    }
                    
                }
                
                if(canAdd)
                {
                    mToGpidList.Add(itemC.mGpid);
                    mToNames.Add(itemC.nameLabel.text);
                }
            }
            names = string.Empty;

            for(int index = 0; index <mToNames.Count; index++ )
            {
                if(index == 0)
                {
                    names = mToNames[index];
                }
                else
                {
                    names = names + "; " + mToNames[index];
                }

                // The length check runs after each name is added, so the text can be cut more than
                // once, each time to 20 characters plus "...". For example, a 15-character name,
                // "; " and a 10-character name make 27 characters, cut to 20 plus "...". A third
                // name is then added to those 23 characters and cut again.
                if (names.Length >= 20)
                {
                    names = names.Substring(0, 20) + "...";
                }
            }

            nameInput.value = names;
        }

        //确认发送邮箱
        public void OnClickSendButton(GameObject go)
        {
            // 0 means the mail is valid. Any other code picks the tip key mail_write_tips_{code};
            // for example, 2 gives mail_write_tips_2.
            int checkReason = CheckMailValid();
            if (checkReason == 0)
            {
                //发送消息
                SendMailRequest();
            }
            else
            {
                string key = GetTipKeyByCode(checkReason);

                //显示提示UI
                BasicWidgetFactory.GetInstance().CreateInfoDlg(null, LanguageManager.GetInstance().GetText(key));
            }
        }

        #endregion

        #region NetWork Code

        //发送信件
        public void SendMailRequest()
        {
            // If MailManager refuses, the send is dropped and no tip is shown.
            if (false == MailManager.GetInstance().IsCanSendMsg())
            {
                return ;
            }

            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_SEND_MAIL,
                                            new SystemDelegate.NetDelegate(OnSuccessSendMail),
                                            new SystemDelegate.NetDelegate(OnFailSendMail));
            
            // The sender's own gpId goes with every request.
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());

            // toGpId is added only when friends were selected. mToGpids is rebuilt from scratch
            // each time, so ids from an earlier send are not carried over.
            if(mToGpidList.Count > 0)
            {
                mToGpids = JsonValue.Array();
                for(int index = 0 ;index < mToGpidList.Count ; index++)
                {
                    mToGpids.Add(mToGpidList[index]);
                }

                command.AddField("toGpId", mToGpids);
            }

            //设置 发送内容
            command.AddField("content", contentInput.value);
            command.AddField("title", themeInput.value);

            //发送数据
            SocketManager.GetInstance().Send(command);
        }

        //发送信件成功
        public void OnSuccessSendMail(JsonValue json)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("mail_send_success_tip"),true);

            //退出操作
            OnClosePanel(null);
        }

        public void OnFailSendMail(JsonValue json)
        {
            // The status code sc chooses between the name-not-found tip and a general failure tip.
            // The panel stays open in both cases.
            int sc = json.Get("sc").GetInt();
            //判断是否是由于 人名错误导致的

            if(sc == NetStatusCode.FRIEND_NO_FIND_BY_NAME)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("mail_send_fail_name_tip"), true);       
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("mail_send_fail_tip"),true);
            }
        }

        #endregion

        private void InitWriteMail()
        {
            BJDebug.LogCR("selectInfo_" + selectInfo_);
            if (selectInfo_ != null)
            {
                nameInput.value = selectInfo_.nickName;
            }

            foreach (var item in labs)
            {
                item.Refresh();
            }

            if (fromName_ != string.Empty)
            {
                nameInput.value = fromName_;
            }
        }
        
        private int CheckMailValid()
        {
            //1:未填写主题
            //2:未填写发送者名字
            //3:未填写邮件正文
            int reasonCode = 0;
            
            // The checks run in order and each failure overwrites the code, so the last one wins.
            // A missing name with no selectInfo_ beats missing content, and missing content beats
            // a missing theme.
            if (string.IsNullOrEmpty(themeInput.value))
            {
                reasonCode = 1;
            }

            if (string.IsNullOrEmpty(contentInput.value))
            {
                reasonCode = 3;
            }

            // A typed name is needed only when selectInfo_ is not set.
            if (string.IsNullOrEmpty(nameInput.value) && selectInfo_ == null)
            {
                reasonCode = 2;
            }

            return reasonCode;
        }

        private string GetTipKeyByCode(int code)
        {
            return string.Format(WRITE_MAIL_TIP_FIX, code.ToString());
        }

        private void ShowCurrentInputCount()
        {
            // The current content length and the input's characterLimit become the counter label's
            // two format arguments.
            inputCurrentCountText_.Refresh(contentInput.value.Length.ToString(),
              contentInput.characterLimit.ToString());
        }
    }

}
