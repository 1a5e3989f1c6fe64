/*
 * Drives an NPC dialogue overlay. The constructor finds labels and anchors by name, wires clicks,
 * and subscribes Init and SetTaskInfo to notification events. Init either jumps straight to a
 * pending main task, opens a story map panel, or shows the overlay and hides other world UI and
 * players. If this NPC gives the current main task's reward and the reward can be taken,
 * CheckHasMainlineTaskChat plays the task's scripted lines, one per OnNext click; otherwise it
 * shows the NPC's description and an optional go button. Ending a chat through OnNext or OnGO
 * slides the panel and models out and restores what Init hid.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Base
{
    public class NpcChatController
    {
        /// <summary>
        /// Name key for a scripted speaker; chat.image is inserted, so image 7 gives
        /// eidolon_7_title.
        /// </summary>
        const string NPC_NAME_FORMAT = "eidolon_{0}_title";

        public LSharpBehavior mBehavior;
        UILabel leftNpcName;
        UILabel leftTitleLabel;
        UILabel leftChatContent;
        UILabel rightNpcName;
        UILabel rightChatContent;
        GameObject leftAnchor;
        GameObject rightAnchor;
        GameObject leftModelParent;
        GameObject rightModelParent;
        GameObject leftTitleObj;

        GameObject goBtnObj;
        UILabel goBtnLabel;

        GameObject chatItem;
        NpcInfo npcInfo_;
        MainTaskInfo mTaskInfo;

        /// <summary>
        /// True while scripted lines remain, and also while the last shown line still waits for the
        /// closing click.
        /// </summary>
        bool isHasNext = false;
        /// <summary>
        /// Snapshot of WorldMapManager.dontInitOtherPlayer taken when a chat opens; while it is
        /// true, SetOtherObjShow leaves other players alone in both directions.
        /// </summary>
        bool isHideOtherPlayer = false;
        /// <summary>
        /// Key of the next line to read from chats; set back to 0 when a chat ends.
        /// </summary>
        int step = 0;

        /// <summary>
        /// Read by step counting up from 0, so keys must run 0..Count-1 without gaps or the indexer
        /// throws KeyNotFoundException.
        /// </summary>
        Dictionary<int, MainTaskChat> chats = new Dictionary<int, MainTaskChat>();

        /// <summary>
        /// Set when a side's model first slides in and never cleared in this class; the animations
        /// use them to slide out every side that has been used.
        /// </summary>
        bool isLeft = false;
        bool isRight = false;
        public NpcChatController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            leftNpcName = mBehavior.GetLabel("LeftNpcName");
            leftTitleLabel = mBehavior.GetLabel("left_title_label");
            leftChatContent = mBehavior.GetLabel("LeftChatContent");

            rightNpcName = mBehavior.GetLabel("RightNpcName");
            rightChatContent = mBehavior.GetLabel("RightChatContent");

            leftAnchor = mBehavior.GetCtrl("LeftAnchor");
            rightAnchor = mBehavior.GetCtrl("RightAnchor");

            leftModelParent = mBehavior.GetCtrl("LeftModelParent");
            rightModelParent = mBehavior.GetCtrl("RightModelParent");

            chatItem = mBehavior.GetCtrl("NpcChatBg");

            goBtnObj = mBehavior.GetCtrl("GoBtn");
            goBtnLabel = mBehavior.GetLabel("GoBtnLabel");

            leftTitleObj = mBehavior.GetCtrl("left_title");
            leftTitleObj.SetActive(false);

            // A click on the dialogue panel or on either container advances or closes the chat.
            UIEventListener.Get(chatItem).onClick = OnNext;
            UIEventListener.Get(mBehavior.GetCtrl("Container_0")).onClick = OnNext;
            UIEventListener.Get(mBehavior.GetCtrl("Container_1")).onClick = OnNext;

            UIEventListener.Get(goBtnObj).onClick = OnGO;

            // Kept for the object's lifetime; OnDestroy removes these same handlers.
            EventNotificationCenter.GetInstance().AddListener<NpcInfo>("chat_with_npc", Init);
            EventNotificationCenter.GetInstance().AddListener<MainTaskInfo>("add_main_task_info", SetTaskInfo);
        }

        void SetTaskInfo(MainTaskInfo arg1)
        {
            mTaskInfo = arg1;
        }

        public void Init(NpcInfo npcInfo)
        {
            npcInfo_ = npcInfo;

            // A task stored by SetTaskInfo whose guide id matches this NPC's jump id takes
            // priority. The task is jumped to and consumed, and no dialogue opens.
            if(mTaskInfo != null && mTaskInfo.guideId == npcInfo.jumpId)
            {
                
                MainTaskManager.GetInstance().JumpTo(mTaskInfo);
                mTaskInfo = null;
                return;
            }

            // Jump id 0 opens the story map selection instead of a dialogue, so the code below
            // never sees id 0.
            if(npcInfo_.jumpId == 0)
            {
                AssetBundleLoad.Instance.CreateGameObject("StoryMapSelectPanel");
                return;
            }

            if (!UIManager.GetInstance().IsBasePanel())
                return;
            chatItem.SetActive(true);

            // Must be read before SetOtherObjShow(false), which sets dontInitOtherPlayer to true;
            // read afterwards it would always be true and other players would never come back.
            isHideOtherPlayer = WorldMapManager.dontInitOtherPlayer;
            SetOtherObjShow(false);
            CheckHasMainlineTaskChat();
        }

        private void CheckHasMainlineTaskChat()
        {
            if(MainTaskManager.GetInstance().HasMainTaskChat())
            {
                MainTaskInfo curInfo = MainTaskManager.GetInstance().GetInfoById(MainTaskManager.GetInstance().GetCurrentTaskId());

                // Scripted lines play only when this NPC gives the current task's reward and that
                // reward can be collected now.
                if (npcInfo_.id == curInfo.getRewardNpc && MainTaskManager.GetInstance().IsCanRecTaskReward())
                {
                    chats = MainTaskManager.GetInstance().GetMainTaskChats(MainTaskManager.GetInstance().GetCurrentTaskId());
                    // With 3 lines, chats[0] is shown, step becomes 1 and isHasNext is true; with
                    // a single line isHasNext is false, so the next click closes.
                    ShowMainTaskChat(chats[step]);
                    step++;
                    if(step < chats.Count)
                    {
                        isHasNext = true;
                    }
                    else
                    {
                        isHasNext = false;
                    }
                    return;
                }
            }

            // Default greeting: the NPC stands on the left and says its description text.
            leftAnchor.SetActive(true);
            rightAnchor.SetActive(false);
            PlayStartAnim();
            leftNpcName.text = LanguageManager.GetInstance().GetText(npcInfo_.modelName);
            // Jump id -1 keeps the title hidden; IsShowGoBtn below hides the go button for any
            // negative id.
            if (npcInfo_.jumpId != -1)
            {
                leftTitleObj.SetActive(true);
                leftTitleLabel.text =  LanguageManager.GetInstance().GetText(npcInfo_.npcName);
            }
            
            leftChatContent.text = LanguageManager.GetInstance().GetText(npcInfo_.funcDescKey);
            BJUtility.ClearChild(leftModelParent);
            GameObject npcModel = CharactorFactory.GetInstance().LoadCharactor(npcInfo_.modelId, leftModelParent);
            npcModel.transform.localPosition = Vector3.zero;
            npcModel.transform.localRotation = Quaternion.Euler(Vector3.zero);
            npcModel.transform.localScale = Vector3.one;

            // Ids strictly between 100 and 200 keep unit scale and all others get 80, so 150 stays
            // 1 while 24 or 200 becomes 80; this replaces the scale set just above.
            if (npcInfo_.modelId < 200 && npcInfo_.modelId > 100)
            {
                npcModel.transform.localScale = Vector3.one;
            }
            else
            {
                npcModel.transform.localScale = new Vector3(80, 80, 80);
            }

            NGUITools.SetLayer(npcModel, 8);
            goBtnLabel.text = LanguageManager.GetInstance().GetText(npcInfo_.npcName);
            IsShowGoBtn(npcInfo_.jumpId >= 0);
        }

        void ShowMainTaskChat(MainTaskChat chat)
        {
            GameObject model = null;
            // Image 0 means the player hero speaks, using the hero's character id and the player's
            // name; any other image is both the model id and the name key. The initial 24 is
            // always replaced.
            int modelId = 24;
            if (chat.image == 0)
            {
                modelId = HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
            }
            else
            {
                modelId = chat.image;
            }
            // Anchor 1 puts the speaker on the left and any other value on the right; that side's
            // previous model is cleared before the new one loads.
            if (chat.anchor == 1)
            {
                BJUtility.ClearChild(leftModelParent);
                leftAnchor.SetActive(true);
                rightAnchor.SetActive(false);
                PlayStartAnim();
                if (chat.image == 0)
                {
                    leftNpcName.text = PlayerInfo.GetInstance().GetName();
                }
                else
                {
                    leftNpcName.text = LanguageManager.GetInstance().GetText(string.Format(NPC_NAME_FORMAT, chat.image));
                }
                // The placeholder (playname) in the localized text is replaced with the player's
                // name.
                if(LanguageManager.GetInstance().GetText(chat.content).Contains("(playname)"))
                {
                    string content = LanguageManager.GetInstance().GetText(chat.content);
                    content = content.Replace("(playname)", PlayerInfo.GetInstance().GetName());
                    leftChatContent.text = content;
                }
                else
                {
                    leftChatContent.text = LanguageManager.GetInstance().GetText(chat.content);
                }
                model = CharactorFactory.GetInstance().LoadCharactor(modelId, leftModelParent);
            }
            else
            {
                BJUtility.ClearChild(rightModelParent);
                rightAnchor.SetActive(true);
                leftAnchor.SetActive(false);
                PlayStartAnim(false);
                if (chat.image == 0)
                {
                    rightNpcName.text = PlayerInfo.GetInstance().GetName();
                }
                else
                {
                    rightNpcName.text = LanguageManager.GetInstance().GetText(string.Format(NPC_NAME_FORMAT, chat.image));
                }
                if (LanguageManager.GetInstance().GetText(chat.content).Contains("(playname)"))
                {
                    string content = LanguageManager.GetInstance().GetText(chat.content);
                    content = content.Replace("(playname)", PlayerInfo.GetInstance().GetName());
                    rightChatContent.text = content;
                }
                else
                {
                    rightChatContent.text = LanguageManager.GetInstance().GetText(chat.content);
                }
                model = CharactorFactory.GetInstance().LoadCharactor(modelId, rightModelParent);
            }
            model.transform.localPosition = Vector3.zero;
            model.transform.localRotation = Quaternion.Euler(Vector3.zero);

            if (modelId < 200 && modelId > 100)
            {
                model.transform.localScale = Vector3.one;
            }
            else
            {
                model.transform.localScale = new Vector3(80, 80, 80);
            }

            NGUITools.SetLayer(model, 8);
            // The go button stays hidden during scripted lines.
            IsShowGoBtn(false);
        }

        public void OnNext(GameObject go)
        {
            // After the last line is shown isHasNext stays true, so one more click closes the
            // chat. With 3 lines the clicks show chats[1] and chats[2], then close once step
            // equals 3.
            if(isHasNext)
            {
                if (step < chats.Count)
                {
                    ShowMainTaskChat(chats[step]);
                    step++;
                }
                else
                {
                    isHasNext = false;
                    step = 0;
                    // Ending a chat with the current task's reward NPC broadcasts
                    // update_world_map_task, which WorldMapTaskPanel handles by picking a new
                    // target.
                    if (npcInfo_.id == MainTaskManager.GetInstance().GetInfoById(MainTaskManager.GetInstance().GetCurrentTaskId()).getRewardNpc)
                    {
                        EventNotificationCenter.GetInstance().Broadcast("update_world_map_task");
                    }
                    PlayEndAnim();
                    leftTitleObj.SetActive(false);
                    SetOtherObjShow(true);
                }
            }
            else
            {
                // No scripted lines pending, so the click closes the greeting in the same way.
                step = 0;
                if (npcInfo_.id == MainTaskManager.GetInstance().GetInfoById(MainTaskManager.GetInstance().GetCurrentTaskId()).getRewardNpc)
                {
                    EventNotificationCenter.GetInstance().Broadcast("update_world_map_task");
                }
                PlayEndAnim();
                leftTitleObj.SetActive(false);
                SetOtherObjShow(true);
            }
        }

        public void IsShowGoBtn(bool isShow)
        {
            goBtnObj.SetActive(isShow);
        }

        public void OnGO(GameObject go)
        {
            // Calls Base.NavigationDataManager.StartStaticNav(int) by name through RefEnv, passing
            // this NPC's jump id, then closes the dialogue.
            RefEnv.Instance.CallStatic("Base.NavigationDataManager", "StartStaticNav", new System.Type[] { typeof(int) }, new System.Object[] { npcInfo_.jumpId });
            PlayEndAnim();
            SetOtherObjShow(true);
        }

        private void SetOtherObjShow(bool isShow)
        {
            // Acts only when the behavior's parent has a BasePanelController. Its offset object is
            // toggled, other players are cleared or requested again, dontInitOtherPlayer is
            // updated and the session is saved.
            if (mBehavior.transform.parent.GetComponent<BasePanelController>() != null)
            {
                mBehavior.transform.parent.GetComponent<BasePanelController>().offset.SetActive(isShow);

                if (isHideOtherPlayer)
                    return;
                if (isShow)
                {
                    WorldMapManager.dontInitOtherPlayer = false;
                    WorldMapManager.Instance._RequestOtherPlayerInfo(true);
                    SessionManager.GetInstance().Save();
                }
                else
                {
                    WorldMapManager.dontInitOtherPlayer = true;
                    WorldMapManager.Instance.ClearAllOtherPlayer();
                    SessionManager.GetInstance().Save();
                }
            }
        }

        private void PlayStartAnim(bool left = true)
        {
            // The panel slides to y -401 over 0.5 s and the speaking side's model parent slides to
            // x -720 or 720; the other side, if it has ever been shown, slides out to x -1400 or
            // 1400.
            HOTween.To(chatItem.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(0, -401f, 0))).Play();
            if (left)
            {
                HOTween.To(leftModelParent.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(-720, -500, -521))).Play();
                isLeft = true;
                if (isRight)
                {
                    HOTween.To(rightModelParent.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(1400, -500, -500))).Play();
                }
            }
            else
            {
                HOTween.To(rightModelParent.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(720, -500, -500))).Play();
                isRight = true;
                if (isLeft)
                {
                    HOTween.To(leftModelParent.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(-1400, -500, -500))).Play();
                }                
            }            
        }

        private void PlayEndAnim()
        {            
            // The panel slides to y -800 and is deactivated when the tween completes; every side
            // ever shown slides out and BJUtility.ClearChild empties its models on completion.
            HOTween.To(chatItem.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(0, -800, 0)).OnComplete(CloseChatItem));
            if(isLeft)
            {
                HOTween.To(leftModelParent.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(-1400, -500, -500)).OnComplete(() =>
                {
                    BJUtility.ClearChild(leftModelParent);
                })).Play();
            }
            if(isRight)
            {
                HOTween.To(rightModelParent.transform, 0.5f, new TweenParms().Prop("localPosition", new Vector3(1400, -500, -500)).OnComplete(() =>
                {
                    BJUtility.ClearChild(rightModelParent);
                })).Play();
            }
        }

        private void CloseChatItem()
        {
            chatItem.SetActive(false);
        }

        /// <summary>
        /// The owner must call this, because as a plain class it gets no Unity callbacks.
        /// </summary>
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<NpcInfo>("chat_with_npc", Init);
            EventNotificationCenter.GetInstance().RemoveListener<MainTaskInfo>("add_main_task_info", SetTaskInfo);
        }
    }
}
