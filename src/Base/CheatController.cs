/*
 * Drives a debug cheat panel. The constructor finds the panel's inputs and buttons through the
 * LSharpBehavior and wires their click handlers. Most handlers put extra fields in mParamMap, may
 * set a reply callback in mCallBackCheat, and then call Request, which sends one ON_CHEAT socket
 * command whose "action" field names the server command. On success, the reply's currency changes
 * are applied, then the callback runs; on success or failure, Clear then drops both. The guide
 * jump and CDKey buttons send their own protocols instead, and the guide toggle, grapple and
 * battle-scene buttons act only on the client.
 */
namespace Base
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class CheatController
    {
        private bool mIsSyncData;
        /// <summary>
        /// Holds the callback for the next cheat reply only; Clear resets it to null after each
        /// reply, so a handler must set it before every Request.
        /// </summary>
        private SystemDelegate.NetDelegate mCallBackCheat;

        /// <summary>
        /// Source of every control lookup: GetUIInput and GetCtrl resolve the panel's children by
        /// name in InitModel.
        /// </summary>
        private LSharpBehavior mBehavior;

        public UIInput knapsackType;
        public UIInput knapsackNum;

        public UIInput runeLevelInput;
        public UIInput runeLevelNumInput;

        public UIInput JumpguideInput;
        public UnityEngine.GameObject JumpguideBtn;

        public GameObject unlockStoryBtn;
        public GameObject addExpBtn;
        public GameObject addCoinBtn;
        public GameObject addPhysicalPower;
        public GameObject addDiamond;
        public GameObject addBagItem;
        public GameObject advanceBtn;
        public UIInput shadowIslandVal;
        public GameObject shadowIslandBtn;
        public GameObject mock1dayBtn ;

        public GameObject isGuidCloseBtn;
        public UILabel isGuidCloseLabel;

        public GameObject guideBtn;
        public GameObject storyBtn;

        public UIInput guideInput;
        public UIInput storyInput;
        public UIInput heroStarVal;
        public UIInput heroStepVal;
        public GameObject setHeroBtn;
        public GameObject testBattleBtn;
        public GameObject savePlayerBtn;
        public GameObject loadPlayerBtn;
        public UIInput actionKey;
        public UIInput actionParam;
        public GameObject actionConfirm;
        public GameObject grappleBtn;
        public GameObject oneKeyMaxBtn;
        public GameObject codeBtn;
        public UIInput codeInput;

        public int expParm = 10;

        /// <summary>
        /// Static, so the guide on/off choice outlives this controller; each new panel reads it in
        /// InitModel and shows the matching label.
        /// </summary>
        private static bool isGuidClose = false;

        /// <summary>
        /// Field name under which Request puts the command string. The other COMMAND_ constants are
        /// values for that field, except COMMAND_REWARDINFO, which OnAddBagItem uses as a parameter
        /// key.
        /// </summary>
        public const string COMMAND = "action";
        public const string COMMAND_ADD_COIN = "addCoin";
        public const string COMMAND_ADD_EXP = "addHeroExp";
        public const string COMMAND_ADD_MONEY = "addMoney";
        public const string COMMAND_ADD_PHYSICAL_POWER = "addPp";
        public const string COMMAND_EXP_VAL = "exp";
        public const string COMMAND_ADD_BAG_ITEM = "addBagItem";
        public const string COMMAND_ADVANCE_BTN = "setEidolonRuneStep";
        public const string COMMAND_REWARDINFO = "rewardInfo";
        public const string COMMAND_RESETGUIDE = "resetGuide";
        public const string COMMAND_UNLOCK_TO_STORY = "unlockToStory";
        public const string COMMAND_END_ALL_GUIDE = "endAllGuideTask";
        public const string COMMAND_STORY_OPEN = "unlockAllStory";
        public const string COMMAND_SHADOWISLAND_OPEN = "setShadowIslandId";
        public const string COMMAND_MOCK1DAY = "mock1day";
        public const string COMMAND_SET_HEROSTAR = "setHeroStar";
        public const string COMMAND_SAVE_PLAYER = "savePlayerData";
        public const string COMMAND_LOAD_PLAYER = "resetPlayerData";

        /// <summary>
        /// Extra fields merged into the next cheat request; filled by the button handlers and
        /// emptied after each reply, whether it succeeds or fails.
        /// </summary>
        private Dictionary<string, object> mParamMap = new Dictionary<string, object>();
        /// <summary>
        /// InitModel must run before ListenerBtnEven, because the listeners are attached to the
        /// GameObjects that InitModel stores in the fields.
        /// </summary>
        public CheatController(LSharpBehavior behavior)
        {
			mBehavior = behavior;
			InitModel();
            ListenerBtnEven();

        }

        private void InitModel()
        {
            JumpguideInput = mBehavior.GetUIInput("guideIdInput");
            JumpguideBtn = mBehavior.GetCtrl("jumpGuideId");

            this.knapsackType = this.mBehavior.GetUIInput("TypInput");
            this.knapsackNum = this.mBehavior.GetUIInput("NumInput");

            this.runeLevelInput = this.mBehavior.GetUIInput("RuneLevelInput");
            this.runeLevelNumInput = this.mBehavior.GetUIInput("RuneLevelNumInput");

            unlockStoryBtn = mBehavior.GetCtrl("unlockStoryInfoBtn");
            addExpBtn = mBehavior.GetCtrl("AddExpBtn");
            addCoinBtn = mBehavior.GetCtrl("AddCoinBtn");
            addPhysicalPower = mBehavior.GetCtrl("AddPpBtn");
            addDiamond = mBehavior.GetCtrl("AddDiamondBtn");
            addBagItem = mBehavior.GetCtrl("AddItemBen");
            advanceBtn = mBehavior.GetCtrl("AdvanceBtn");
            shadowIslandVal = mBehavior.GetUIInput("ShadowIslandVal");
            shadowIslandBtn = mBehavior.GetCtrl("ShadowIsLandBtn");

            guideInput = mBehavior.GetUIInput("GuideVal");
            storyInput = mBehavior.GetUIInput("StoryVal");
            guideBtn = mBehavior.GetCtrl("GuideBtn");
            storyBtn = mBehavior.GetCtrl("StoryBtn");
            mock1dayBtn = mBehavior.GetCtrl("Mock1DayBtn");
            isGuidCloseBtn = mBehavior.GetCtrl("CloseGuidTaskBtn");
            isGuidCloseLabel = mBehavior.GetCtrl("isGuidCloseLabel").GetComponent<UILabel>();

            setHeroBtn = mBehavior.GetCtrl("SetHeroStarBtn");
            heroStarVal = mBehavior.GetUIInput("SetHeroStarVal");
            heroStepVal = mBehavior.GetUIInput("SetHeroStepVal");
            testBattleBtn = mBehavior.GetCtrl("test_battle_btn");

            savePlayerBtn = mBehavior.GetCtrl("GuideSaveBtn");
            loadPlayerBtn = mBehavior.GetCtrl("GuideLoadBtn");

            actionKey = mBehavior.GetUIInput("ActionInput");
            actionParam = mBehavior.GetUIInput("ActionParam");
            actionConfirm = mBehavior.GetCtrl("ActionConfirm");
            oneKeyMaxBtn = mBehavior.GetCtrl("OnKeyMaxLv");

            codeBtn = mBehavior.GetCtrl("CodeBtn");
            codeInput = mBehavior.GetUIInput("codeInput");
            grappleBtn = mBehavior.GetCtrl("grapple_btn");

            // Applies the static toggle to GuideManager each time a panel is built, so reopening
            // the panel keeps the earlier choice. The label names the action that the next click
            // will take.
            if (isGuidClose)
            {
                GuideManager.Instance.isGuide = false;
                isGuidCloseLabel.text = "Open Guid";
            }
            else
            {
                GuideManager.Instance.isGuide = true;
                isGuidCloseLabel.text = "Close Guid";
            }

        }

        private void ListenerBtnEven()
        {
            // Each assignment replaces any onClick handler already on that control rather than
            // adding one.
            UIEventListener.Get(JumpguideBtn).onClick = JumpGuideId;

            UIEventListener.Get(unlockStoryBtn).onClick = OnUnlockStoryInfo;
            UIEventListener.Get(addExpBtn).onClick = OnAddExp;
            UIEventListener.Get(addCoinBtn).onClick = OnAddCoin;
            UIEventListener.Get(addPhysicalPower).onClick = OnAddPhysicalPower;
            UIEventListener.Get(addDiamond).onClick = OnAddDiamond;
            UIEventListener.Get(addBagItem).onClick = OnAddBagItem;
            UIEventListener.Get(advanceBtn).onClick = OnAdvanceBtn;
            UIEventListener.Get(shadowIslandBtn).onClick = OnSetShadowIsland;

            UIEventListener.Get(guideBtn).onClick = OnResetGuide;
            UIEventListener.Get(storyBtn).onClick = OnResetStory;
            UIEventListener.Get(isGuidCloseBtn).onClick = OnCloseGuide;

            UIEventListener.Get(setHeroBtn).onClick = OnSetHeroStar;
            UIEventListener.Get(testBattleBtn).onClick = OnTestBattleScene;
            UIEventListener.Get(actionConfirm).onClick = OnAction;

            UIEventListener.Get(savePlayerBtn).onClick = OnSavePlayer;
            UIEventListener.Get(loadPlayerBtn).onClick = OnLoadPlayer;

            UIEventListener.Get(grappleBtn).onClick = OnCreateGrapple;

            UIEventListener.Get(oneKeyMaxBtn).onClick = OnKeyMax;

            UIEventListener.Get(codeBtn).onClick = OnCode;

            // This button is looked up inline and not kept in a field; its handler only creates
            // the SummerActPanel prefab.
            UIEventListener.Get(mBehavior.GetCtrl("summer_act_btn")).onClick = (GameObject go) =>
            {
                AssetBundleLoad.Instance.CreateGameObject("SummerActPanel");
            };
            UIEventListener.Get(mock1dayBtn).onClick = OnMock1day;
        }

        /// <summary>
        /// Sends GUIDE_END straight to the socket instead of going through Request, so mParamMap
        /// and mCallBackCheat are neither used nor cleared, and the reply handler does nothing.
        /// </summary>
        private void JumpGuideId(GameObject go)
        {
            if (string.IsNullOrEmpty(JumpguideInput.value))
                return;

            // Only empty text is filtered out above; int.Parse throws on text that isn't a number.
            // An id of 0, or an id with no task config, sends nothing.
            int index = int.Parse(JumpguideInput.value);

            if (index == 0)
                return;
            else
            {
                if (GuideDataManager.GetInstance().GetTaskDataConfig(index) != null)
                {
                    SocketNetCommand command = new SocketNetCommand(GuideManager.Instance, NetProtocol.GUIDE_END, delegate(JsonValue json) { });
                    command.AddField("guideId", index);
                    SocketManager.GetInstance().Send(command);
                }
            }
        }

        #region CreateGame

        /// <summary>
        /// Opens the grapple controller locally; no cheat request is sent.
        /// </summary>
        private void OnCreateGrapple(GameObject go)
        {
            EidolonGrappleController.Create();
        }

        #endregion


        /// <summary>
        /// Loads the named scene through Application.LoadLevel, which replaces the current scene
        /// and this panel with it.
        /// </summary>
        public void OnTestBattleScene(GameObject go)
        {
            Application.LoadLevel("guid_battle_scene");
        }

        #region CDKey

        /// <summary>
        /// Empty input is ignored; otherwise ConvertCode sends the code over ON_CDKEY_CODE, outside
        /// the cheat request path, with its own success and failure handlers.
        /// </summary>
        public void OnCode(GameObject go)
        {
            if (codeInput.value == string.Empty)
            {
                return;
            }

            ConvertCode(codeInput.value);
        }

        private void ConvertCode(string code)
        {
            SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_CDKEY_CODE, SuccessConvert, FailConvert);
            netCommand.AddField("code", code);
            SocketManager.GetInstance().Send(netCommand);
        }

        private void SuccessConvert(JsonValue json)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip("兑换成功！请查收邮件。", true);
        }

        /// <summary>
        /// Reads the status code "sc" from the failed reply and shows a tip for each of the three
        /// known CDKey codes; any other code shows nothing.
        /// </summary>
        private void FailConvert(JsonValue json)
        {
            int sc = json.Get("sc").GetInt();

            if (sc == NetStatusCode.CDKEY_USELESS)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip("CDKey无效", true);
            }
            else if (sc == NetStatusCode.CDKEY_USEED)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip("CDKey已被使用", true);
            }
            else if (sc == NetStatusCode.CDKEY_ONLYONCE)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip("CDKey只能兑换一次", true);
            }
        }


        #endregion


        #region Cheat Action


        /// <summary>
        /// Only instantiates the CheatPanel prefab; the returned object isn't kept.
        /// </summary>
        public static void Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject("CheatPanel");
        }

        /// <summary>
        /// Sends a command string that has no named constant, with CallBackAction as the reply
        /// handler.
        /// </summary>
        public void OnKeyMax(GameObject go)
        {
            mCallBackCheat = CallBackAction;
            Request("beYourFather");
        }

        /// <summary>
        /// Free-form cheat: actionKey gives the command name, and the optional parameter text is
        /// parsed as JSON whose entries become request fields, as far as Request handles their
        /// value types.
        /// </summary>
        public void OnAction(GameObject go)
        {
            if (actionKey.value == string.Empty)
            {
                return;
            }

            string param = actionParam.value;

            if (param != string.Empty)
            {
                JsonValue json = JsonUtility.ToObjectFromJS(param);
                // Replaces the map object itself instead of merging into it, so any fields staged
                // earlier are dropped for this request.
                mParamMap = json.value_ as Dictionary<string, object>;
            }

            mCallBackCheat = CallBackAction;
            Request(actionKey.value);
        }

        private void CallBackAction(JsonValue json)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip("重登可刷新", true);
        }

        private void ReLogin(GameObject go)
        {
            HTSceneManager.GetInstance().Logout();
        }

        /// <summary>
        /// Star and step are staged as strings, and an empty step is sent as an empty string. No
        /// callback is set, so a success reply only goes through the currency step.
        /// </summary>
        public void OnSetHeroStar(GameObject go)
        {
            if (heroStarVal.value == string.Empty)
            {
                return;
            }

            mParamMap["star"] = heroStarVal.value;
            mParamMap["step"] = heroStepVal.value;
            Request(COMMAND_SET_HEROSTAR);
        }

        private void AdvanceSuccess(JsonValue json)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip("Success Promote", true);
        }

        public void OnUnlockStoryInfo(GameObject go)
        {
            mCallBackCheat = RefreshStoryInfo;
            Request(COMMAND_STORY_OPEN);
        }

        /// <summary>
        /// Passes the whole reply on to StoryUIManager, but only when the reply carries an
        /// unlockStory node.
        /// </summary>
        private void RefreshStoryInfo(JsonValue json)
        {
            if(!json.Get("unlockStory").IsNull())
            StoryUIManager.GetInstance().GetUnlockStoryInfo(json);
        }

        /// <summary>
        /// These four buttons send just a command name, with no extra fields and no reply callback.
        /// </summary>
        public void OnAddExp(GameObject go)
        {
            Request(COMMAND_ADD_EXP);
        }

        public void OnAddCoin(GameObject go)
        {
            Request(COMMAND_ADD_COIN);
        }

        public void OnAddPhysicalPower(GameObject go)
        {
            Request(COMMAND_ADD_PHYSICAL_POWER);
        }

        public void OnAddDiamond(GameObject go)
        {
            Request(COMMAND_ADD_MONEY);
        }

        /// <summary>
        /// The story id is sent as the raw input text; the ResetStory reply handler does nothing.
        /// </summary>
        public void OnResetStory(GameObject go)
        {
            if (storyInput.value == string.Empty)
            {
                return;
            }

            mCallBackCheat = ResetStory;
            mParamMap["storyId"] = storyInput.value;
            Request(COMMAND_UNLOCK_TO_STORY);
        }

        private void ResetStory(JsonValue json)
        {

        }

        /// <summary>
        /// Save and load send only their command names; as with the add buttons, no reply callback
        /// is set.
        /// </summary>
        private void OnSavePlayer(GameObject go)
        {
            Request(COMMAND_SAVE_PLAYER);
        }

        private void OnLoadPlayer(GameObject go)
        {
            Request(COMMAND_LOAD_PLAYER);
        }

        /// <summary>
        /// The guide id is sent as text. The local reset waits for a successful reply, in
        /// ResetGuide.
        /// </summary>
        public void OnResetGuide(GameObject go)
        {
            if (guideInput.value == string.Empty)
            {
                return;
            }

            mCallBackCheat = ResetGuide;
            mParamMap["guideId"] = guideInput.value;
            Request(COMMAND_RESETGUIDE);
        }

        /// <summary>
        /// Reads guideInput again when the reply arrives, so text edited in the meantime decides
        /// which guide is reset locally; int.Parse throws if that text isn't a number.
        /// </summary>
        private void ResetGuide(JsonValue json)
        {
            GuideDataManager.GetInstance().ResetGuideById(int.Parse(guideInput.value));
        }

        /// <summary>
        /// Flips the static toggle and applies it to GuideManager and the label at once; nothing is
        /// sent to the server.
        /// </summary>
        public void OnCloseGuide(GameObject go)
        {
            isGuidClose = !isGuidClose;

            if (isGuidClose)
            {
                GuideManager.Instance.isGuide = false;
                isGuidCloseLabel.text = "Open Guid";
            }
            else
            {
                GuideManager.Instance.isGuide = true;
                isGuidCloseLabel.text = "Close Guid";
            }
        }

        /// <summary>
        /// After the server runs the mock-day command, SyncData re-sends ON_LOGIN, and
        /// SyncBasicOver broadcasts the returned gameProfile so that listeners refresh player data.
        /// </summary>
        public void OnMock1day(GameObject go)
        {
            mCallBackCheat = SyncData;
            Request(COMMAND_MOCK1DAY);
        }

        //解决新功能开启问题
        private void SyncData(JsonValue json)
        {
            // Sent from inside the cheat callback, before OnRequestSuccess calls Clear. It
            // bypasses Request, so mParamMap isn't involved, and it has no failure handler.
            SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_LOGIN, SyncBasicOver);
            SocketManager.GetInstance().Send(netCommand);

        }

        private void SyncBasicOver(JsonValue json)
        {

            // Broadcasts only the gameProfile node of the login reply under "fetch_player_info".
            EventNotificationCenter.GetInstance().Broadcast<JsonValue>("fetch_player_info", json.Get("gameProfile"));
            
            BasicWidgetFactory.GetInstance().CreateWeakTip("执行成功", true);

        }

        /// <summary>
        /// Builds rewardInfo as a one-element JSON array of {type, num}, and the count defaults to
        /// 1 when left empty. For example, type "5" with an empty count sends rewardInfo
        /// [{"type":5,"num":1}].
        /// </summary>
        public void OnAddBagItem(GameObject go)
        {
            if (knapsackType.value == string.Empty)
            {
                return;
            }

            int count;

            if (knapsackNum.value == string.Empty)
            {
                count = 1;
            }
            else
            {
                count = int.Parse(knapsackNum.value);
            }

            int type = int.Parse(knapsackType.value);

            JsonValue reward = JsonValue.Array();
            reward.Add(ToJsonValue(type, count));

            // A JsonValue, so Request adds it through its JsonValue branch.
            mParamMap[COMMAND_REWARDINFO] = reward;
            Request(COMMAND_ADD_BAG_ITEM);
        }

        #region Shadow island open

        /// <summary>
        /// The island id is staged as text. The local checkpoint update waits for a successful
        /// reply, in RefreshShadowIslandInfo.
        /// </summary>
        public void OnSetShadowIsland(GameObject go)
        {
            if (shadowIslandVal.value == string.Empty)
            {
                return;
            }

            mCallBackCheat = RefreshShadowIslandInfo;
            mParamMap["shadowIslandId"] = shadowIslandVal.value;
            Request(COMMAND_SHADOWISLAND_OPEN);
        }

        private void RefreshShadowIslandInfo(JsonValue json)
        {
            // Parses shadowIslandVal again at reply time; the value must still be a number when
            // the reply arrives.
            ShadowIslandManager.GetInstance().SetCurCheckPointId(int.Parse(shadowIslandVal.value));

            BasicWidgetFactory.GetInstance().CreateWeakTip("ShawIslandOpen" + shadowIslandVal.value, true);
        }

        #endregion

        #region Player's eidolon rune advance

        /// <summary>
        /// runeLevelInput holds the eidolon id and runeLevelNumInput the step, which defaults to 1.
        /// Both are staged as int, so Request sends them as numbers. For example, "12" with an
        /// empty step sends eidolonId=12 and step=1.
        /// </summary>
        public void OnAdvanceBtn(GameObject go)
        {
            if (runeLevelInput.value == string.Empty)
            {
                return;
            }

            int runeLevel;

            if (runeLevelNumInput.value == string.Empty)
            {
                runeLevel = 1;
            }
            else
            {
                runeLevel = int.Parse(runeLevelNumInput.value);
            }

            int eidolonId = int.Parse(runeLevelInput.value);

            mCallBackCheat = GetRuneLevelSucceed;
            mParamMap["eidolonId"] = eidolonId;
            mParamMap["step"] = runeLevel;

            Request(COMMAND_ADVANCE_BTN);
        }

        /// <summary>
        /// Builds a fresh EidolonInfo from the reply's "eidolon" node and passes it to
        /// EidolonManager, so the client shows the new rune step without logging in again.
        /// </summary>
        public void GetRuneLevelSucceed(JsonValue jsonData)
        {
            EidolonInfo info = new EidolonInfo();
            info.Init(jsonData.Get("eidolon"));
            EidolonManager.GetInstance().ChangeEidolonInfo(info);
            BasicWidgetFactory.GetInstance().CreateWeakTip("Success", true);

        }

        #endregion

        #endregion

        /* ---Utility--- */

        private void Request(string command)
        {
            // Every cheat goes out on ON_CHEAT with the command name under "action", followed by
            // any staged fields.
            SocketNetCommand netCommand = new SocketNetCommand(NetProtocol.ON_CHEAT, OnRequestSuccess, OnRquestFail);
            netCommand.AddField(COMMAND, command);

            //扩展
            foreach (KeyValuePair<string, object> keyMap in mParamMap)
            {
                // Chooses the AddField overload from each value's runtime type; values of any
                // other type are left out of the request.
                Type objType = keyMap.Value.GetType();

                if (typeof(string).Equals(objType))
                {
                    netCommand.AddField(keyMap.Key, (string)keyMap.Value);
                }
                else if (typeof(int).Equals(objType))
                {
                    netCommand.AddField(keyMap.Key, (int)keyMap.Value);
                }
                else if (typeof(long).Equals(objType))
                {
                    netCommand.AddField(keyMap.Key, (long)keyMap.Value);
                }
                else if (typeof(short).Equals(objType))
                {
                    netCommand.AddField(keyMap.Key, (int)keyMap.Value);
                }
                else if (typeof(JsonValue).Equals(objType))
                {
                    netCommand.AddField(keyMap.Key, (JsonValue)keyMap.Value);
                }
            }

            SocketManager.GetInstance().Send(netCommand);  
        }

        /// <summary>
        /// Currency changes in the reply are applied before the staged callback runs.
        /// </summary>
        private void OnRequestSuccess(JsonValue jsonData)
        {
            RewardManager.GetInstance().ProcessCurrency(jsonData, true, false);

            if (mCallBackCheat != null)
            {
                mCallBackCheat(jsonData);
            }

            // Clearing happens after every reply, so nothing stays queued for the next request.
            Clear();      
        }

        /// <summary>
        /// On failure the staged callback isn't called; a tip is shown and the staged state is
        /// dropped, so the next request starts empty.
        /// </summary>
        private void OnRquestFail(JsonValue jsonData)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip("Fail!!!!!!!!!!!!!!!!!!!!!!!", true);
            Clear();
        }

        private void Clear()
        {
            mCallBackCheat = null;
            mParamMap.Clear();
        }

        /// <summary>
        /// Builds one reward entry shaped {"type": type, "num": num} for the rewardInfo array.
        /// </summary>
        private JsonValue ToJsonValue(int type, int num)
        {
            JsonValue js = new JsonValue();

            js.Add("type", type);
            js.Add("num", num);

            return js;
        }
    }
}
