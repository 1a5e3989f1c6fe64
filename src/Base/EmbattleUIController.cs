/*
 * Runs the team formation screen for several team types, held in mEmbattleType. Type 0 saves an
 * indexed attack team, type 3 reports through robDel with its own save protocol, and other types
 * send a team key. The constructor binds the widgets and starts NextFrame, which a frame later
 * loads the stored team and the dragon list. It then builds the nature items, eidolon icons and 3D
 * team, and enables the one-key button after a delay. Every slot or dragon change calls
 * RefreshFihgtCapacityInfo, which sends the team to the server. The reply updates the combat
 * value, the attribute bonus panel, the saved slot points and the listeners. Closing sends a final
 * save when the team or dragon changed, then ends the panel once the reply arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class EmbattleUIController : BaseEmbattle
    {

        protected const string GUI_PATH = "EmbattleUIPanel_New";

        protected const string PRE_EMBATTLE_ICON = "embattle_icon";

        protected const string ICON_CONTAINER = "container";
        protected const string SCROLL_VEIW = "scrollview";
        protected const string NATURE_CONTAINER = "eidolon_nature_grid";
        protected const string NATURE_ITEM = "eidolon_nature_item";
        protected LSharpBehavior mBehavior;

        protected UIComponent mRoot;

        /// <summary>
        /// Set by the caller for type 3; after each type 3 save reply it receives the team JSON and
        /// the current dragon id, in place of the normal UI refresh.
        /// </summary>
        public SystemDelegate.NetIntDelegate robDel;//飞艇用的回调

        protected GameObject mPreRoleItem;

        protected GameObject mPre3DTeamItem;

        protected GameObject mNatureRestrainPos;

        protected GameObject mKeyEmbattle;

        protected UISprite curDragonSprite;

        protected GameObject dragonItem;

        protected GameObject dragonGrid;

        protected GameObject dragonObj;

        protected GameObject dragonExitObj;

        protected GameObject embattleMeshObj;

        protected GameObject eMbattleEffectObj;

        protected UILabel battleVal;

        protected UILabel battleVal1;

        protected BJLanguageTextPair[] embattleLabs;

        protected GameObject dragonCurObj;

        private TweenAlpha alpha;

        private TweenScale scale;

        private GameObject gridParent;

        private GameObject mEmbattleComatvalWidget;

        private BJLanguageTextPair dragonLabel;

        protected NatureRestrainController mNatureRestrainController;

        protected SystemDelegate.IntDelegate mSaveCallBack;

        /// <summary>
        /// Set by OnClose so that the save reply ends the panel instead of leaving it open.
        /// </summary>
        protected bool closePanel;

        /// <summary>
        /// Attack team index being edited, taken from the default attack team; sent as "index" for
        /// type 0.
        /// </summary>
        protected int mCurTeamIndex;

        /// <summary>
        /// Chooses the request code, the fields and the reply handling; the shown code branches on
        /// 0, 1 and 3.
        /// </summary>
        protected int mEmbattleType;

        protected bool _isReplay;

        /// <summary>
        /// For a replay, the unit id times 1000 plus its icon index; otherwise the slot index to
        /// swap with. FailCallback decodes it.
        /// </summary>
        protected int _optionData;

        protected string[] tips = { "embattle_tip2" };

        private int teamPower;

        protected bool mIsFirst = true;

        /// <summary>
        /// Dragon id sent in save requests; 0 leaves the field out.
        /// </summary>
        private int dragonId;

        /// <summary>
        /// Set when a dragon other than dragonCurId is picked, which forces a save on close.
        /// </summary>
        private bool dragonChange;

        private int dragonCurId;

        /// <summary>
        /// Set by a one-key formation reply so that the next change reply carrying a combat value
        /// fires the save callback once.
        /// </summary>
        private bool canKeyEmbattle;

        /// <summary>
        /// True while the dragon list is collapsed; the next click on the current dragon expands
        /// it.
        /// </summary>
        private bool isPlay = true;

        private const float YIELD_TIME = 0.5f;

        /// <summary>
        /// Cleared once the dragon list is built, so later InitData passes do not add the items
        /// again; stays true if the player owns no dragon.
        /// </summary>
        private bool canAddDragon = true;

        /// <summary>
        /// These three hold a guided slot change from GuideHandle2DAjust until GuideSetEmanattle
        /// applies it.
        /// </summary>
        private int mSelectIndexInGuide = -1;

        private int mSelectIdInGuide = -1;

        private int mRealIndexInGuide = -1;

        private EmbattlePropPromteController mProPromController;

        public EmbattleUIController(LSharpBehavior behavior) : base(behavior) 
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

            // Later uses of this controller check it for null first.
            mProPromController = BaseBehavior.GetControllerObj<EmbattlePropPromteController>(mBehavior.GetCtrl("prop_promt_obj"));

            mPreRoleItem = mBehavior.GetCtrl(PRE_EMBATTLE_ICON);

            embattleLabs = new BJLanguageTextPair[3];
            embattleLabs[0] = mBehavior.GetTextPair("stand_title_label");
            embattleLabs[0].key = EmbattleLanguageString.GetInstance().embattle_title;
            embattleLabs[1] = mBehavior.GetTextPair("embattle_prname_label");
            embattleLabs[1].key = EmbattleLanguageString.GetInstance().fighting_capacity;
            embattleLabs[2] = mBehavior.GetTextPair("key_embattle_label");
            embattleLabs[2].key = EmbattleLanguageString.GetInstance().key_embattle_label;
            battleVal = mBehavior.GetLabel("embattle_val_label");
            battleVal1 = mBehavior.GetLabel("embattle_val_label1");
            battleVal.text = string.Empty;
            battleVal1.text = string.Empty;
            mPre3DTeamItem = mBehavior.GetCtrl("embattle_obj");
            mNatureRestrainPos = mBehavior.GetCtrl("embattle_naturerestainpos_go");
            mRightDragObj = mBehavior.GetCtrl("right_drag_obj");
            mLeftDragObj = mBehavior.GetCtrl("left_drag_obj");
            mKeyEmbattle = mBehavior.GetCtrl("key_embattle");
            mEmbattleComatvalWidget = mBehavior.GetCtrl("embattle_comatval_widget");
            // The one-key button stays unclickable until SetKeyBtn enables it half a second after
            // the 3D team is built.
            mKeyEmbattle.GetComponent<Collider>().enabled = false;
            // Without story 110 unlocked, the one-key button is hidden and the combat value widget
            // moves to a fixed position.
            if (!StoryUIManager.GetInstance().HasUnlockStory(110))
            {
                mKeyEmbattle.SetActive(false);
                mEmbattleComatvalWidget.transform.localPosition = new Vector3(-794, 417.6f, 0);
            }
            embattleMeshObj = mBehavior.GetCtrl("embattle_panel");
            eMbattleEffectObj = mBehavior.GetCtrl("EMbattle_effect");
            //龙icon
            dragonObj = mBehavior.GetCtrl("embattle_dragon_obj");
            curDragonSprite = mBehavior.GetSprite("embattle_current_sprite");
            dragonItem = mBehavior.GetCtrl("embattle_dragon_item_obj");
            dragonGrid = mBehavior.GetCtrl("embattle_dragon_grid");
            dragonCurObj = mBehavior.GetCtrl("embattle_dragon_current_obj");
            // Clicking the current dragon toggles the dragon list; the exit button only collapses
            // it.
            UIEventListener.Get(dragonCurObj).onClick = ShowORHideDragon;
            gridParent = mBehavior.GetCtrl("grid_parent");
            dragonLabel = mBehavior.GetTextPair("embattle_dragon_label");
            dragonLabel.Refresh();
            dragonExitObj = mBehavior.GetCtrl("embattle_dragon_exit");
            UIEventListener.Get(dragonExitObj).onClick = HideDragon;


            natureItemParent = mBehavior.GetCtrl(NATURE_CONTAINER);
            natureItem = mBehavior.GetCtrl(NATURE_ITEM);
            iconContainer = mBehavior.GetGrid(ICON_CONTAINER);
            scrollView = mBehavior.GetCtrl(SCROLL_VEIW).GetComponent<UIScrollView>();
            mHandler = mPre3DTeamItem.GetComponent<EmbattleHandler>();
            // Changes reported by the 3D handler are passed to Handler3DAjust.
            mHandler.AddChangeCallback(Handler3DAjust);

            // 关闭画面
            GameObject close = mBehavior.GetCtrl("stand_close");
            UIEventListener.Get(close).onClick = OnClose;

            UIEventListener.Get(mKeyEmbattle).onClick = OnKeyEmbattle;


            // 选中
            close = mBehavior.GetCtrl("select_icon");
            dragCtrl = close.GetComponent<EmbattleDragItemCtrl>();

            mNatureRestrainController = NatureRestrainController.Create(mNatureRestrainPos);

            // Initialization is deferred, so InitData runs a frame after construction rather than
            // inside it.
            mBehavior.StartCoroutine(NextFrame());
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        protected override void InitData()
        {
            // The stored team for the current type and default team index becomes the working copy
            // edited on screen; it is filled before base.InitData runs.
            mCurTeamIndex = EmbattleManager.GetInstance().GetEmbattleInfo().GetDefauleAttackTeam();
            mRetEmbattles = EmbattleManager.GetInstance().GetEmbattleInfo().GetEmbattleTeam(mEmbattleType, mCurTeamIndex).ToArray();
            base.InitData();
            foreach (BJLanguageTextPair pair in embattleLabs)
            {
                pair.Refresh();
            }
            //拖动监听
            scrollView.onDragFinished = OnDragFinish;
            // InitData runs again after each one-key formation reply, so this flag keeps the
            // dragon items from being created twice.
            if (canAddDragon)
            {
                InitDragon();
            }
        }
        /// <summary>
        /// 初始化龙
        /// </summary>
        private void InitDragon()
        {
            alpha = gridParent.GetComponent<TweenAlpha>();
            scale = gridParent.GetComponent<TweenScale>();
            Dictionary<int, DragonInfo> dragonInfo = DragonManager.GetInstance().GetDragonMap();
            
            // With no dragons the widget is hidden and canAddDragon stays true, so a later
            // InitData tries again.
            if (dragonInfo.Count == 0)
            {
                dragonObj.SetActive(false);
                return;
            }
            //获取龙的id
            if (mEmbattleType == 0)
            {
                // Type 0 reads the dragon of the indexed team, type 1 the area defence dragon and
                // type 3 the rob dragon; other types keep the previous dragonCurId, which is 0 at
                // first.
                dragonCurId = EmbattleManager.GetInstance().GetEmbattleInfo().GetDragonId(mCurTeamIndex);
            }
            else if (mEmbattleType == 1)
            {
                dragonCurId = EmbattleManager.GetInstance().GetEmbattleInfo().GetAreaDefendDragonId();
            }
            else if (mEmbattleType == 3)
            {
                dragonCurId = RobManager.GetInstance().GetRobDragonId();
            }
            foreach (DragonInfo info in dragonInfo.Values)
            {
                EmbattleDragonItemController item = EmbattleDragonItemController.Create(dragonGrid, dragonItem, info.GetDragonId());
                item.SetDelegate(RefreshCurIcon);
                // Matching the stored dragon calls RefreshCurIcon, which sets dragonId and sends a
                // save request; dragonChange stays false because the ids already match.
                if (info.GetDragonId() == dragonCurId)
                {
                    RefreshCurIcon(dragonCurId);
                    item.GetGameObject().GetComponent<UIToggle>().startsActive = true;
                }
            }
            dragonGrid.GetComponent<UIGrid>().Reposition();
            canAddDragon = false;
        }


        /// <summary>
        /// 只刷新当前图标
        /// </summary>
        /// <param name="id"></param>
        private void RefreshCurIcon(int id)
        {
            // dragonId is what later requests send; comparing with dragonCurId means only a real
            // switch marks dragonChange.
            dragonId = id;
            if (dragonCurId != id)
            {
                dragonCurId = id;
                dragonChange = true;
            }

            curDragonSprite.spriteName = id.ToString();
            // Every selection, the initial one included, sends the team to the server for a new
            // combat value.
            RefreshFihgtCapacityInfo();
        }
        /// <summary>
        /// 显示或隐藏龙的图标
        /// </summary>
        /// <param name="go"></param>
        private void ShowORHideDragon(GameObject go)
        {
            // Expanding hides the nature restraint view, shows the exit button and broadcasts the
            // current dragon; collapsing does the reverse and broadcasts 0.
            if (isPlay)
            {
                alpha.PlayForward();
                scale.PlayForward();
                mNatureRestrainPos.SetActive(false);
                dragonExitObj.SetActive(true);
                EventNotificationCenter.GetInstance().Broadcast<int, bool>("embattle_adviace_show", dragonCurId, true);
            }
            else
            {
                alpha.PlayReverse();
                scale.PlayReverse();
                mNatureRestrainPos.SetActive(true);
                dragonExitObj.SetActive(false);
                EventNotificationCenter.GetInstance().Broadcast<int, bool>("embattle_adviace_show", 0, false);
            }
            isPlay = !isPlay;
        }
        /// <summary>
        /// 隐藏龙的图标
        /// </summary>
        /// <param name="go"></param>
        private void HideDragon(GameObject go)
        {
            // Reverses the tweens only when the list is expanded, but broadcasts the hide event in
            // every case and resets the toggle to collapsed.
            if (!isPlay)
            {
                alpha.PlayReverse();
                scale.PlayReverse();
                mNatureRestrainPos.SetActive(true);
                dragonExitObj.SetActive(false);
            }
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("embattle_adviace_show", 0, false);
            isPlay = true;
        }

        /// <summary>
        /// 初始化所有精灵列表
        /// </summary>
        protected void InitAllEidolonList()
        {
            Dictionary<int, EidolonInfo> eidoInfos = EidolonManager.GetInstance().GetEidolonInfoMap();
            // 所有精灵的数量
            List<EidolonInfo> values = new List<EidolonInfo>(eidoInfos.Values);
            // Icon controllers are created only on the first pass; later passes reuse them by
            // position i, so the eidolon map must yield the same values in the same order.
            if (mIsFirst)
            {
                mAllIconCtrls = new EmbattleIconCtrl[values.Count];
            }

            for (int i = 0; i < values.Count; i++)
            {
                bool isUp = false;
                EidolonInfo info = values[i];

                int eidoId = info.GetEidolonID();
                if (mIsFirst)
                {
                    mAllIconCtrls[i] = EmbattleIconCtrl.Create(mPreRoleItem, iconContainer.gameObject, eidoId,
                    info.GetLevel(), info.GetStar(), info.GetNature(), i);
                    mAllIconCtrls[i].SetCallback(OnSelectItem);
                }
               
                foreach (int selectId in mRetEmbattles)
                {
                    if (selectId == eidoId)
                    {
                        isUp = true;
                        // Maps an on-team eidolon id to its icon index, so the icon can be freed
                        // when that slot changes.
                        mSelectItemIndexs[selectId] = i;
                        break;
                    }
                }
                // Builds a sort key from the gap to max level (3 digits), the gap to max star (2
                // digits), the nature and the id; SetIconState then overwrites the first character
                // with 0 for on-team or 1 for off-team. Example: max level 100, level 85, max star
                // 6, star 4, nature 3 and id 1203 give 0150231203, or 1150231203 once marked
                // off-team.
                mAllIconCtrls[i].SetName(string.Format("{0:000}{1:00}{2}{3}",
                   GlobalConfig.GetInstance().GetEidolonMaxLevel() - info.GetLevel(),
                   GlobalConfig.GetInstance().GetEidolonMaxStar() - info.GetStar(), info.GetNature(), eidoId));
                SetIconState(mAllIconCtrls[i], isUp);
            }
           
            RefreshIcons();
        }

        private IEnumerator NextFrame()
        {
            // Each yield return 0 waits one frame: InitData loads the team, then another frame
            // passes before the icons and 3D team are built.
            yield return 0;
            InitData();
            yield return 0;
            mBehavior.StartCoroutine(InitEmBattle());
        }

        protected virtual IEnumerator InitEmBattle()
        {
            // Nature items and icon controllers are built once; mIsFirst is cleared only after
            // InitAllEidolonList has used it.
            if (mIsFirst)
            {
                CreateNatureItem();
            }
            InitAllEidolonList();     
            mIsFirst = false;
            yield return 0;
            // Shows the player's stored combat value until a save reply replaces it with the
            // team's value.
            battleVal.text = PlayerInfo.GetInstance().GetBattleVal().ToString();
            if (mProPromController != null) { 
                mProPromController.Show(mRetEmbattles, dragonCurId);
            }
            yield return mBehavior.StartCoroutine(NextAnim());
        }

        public void RefreshFihgtCapacityInfo()
        {
            // Sends the current team and handles the reply as a change; SaveEmbattleTeam builds
            // the same request but handles the reply as a final save. Type 0 uses
            // ON_SAVE_ATTACK_TEAM with the team index, type 3 uses ON_SAVE_ROB_TEAM with no key,
            // and any other type uses code 25101 with the type's string key.
            JsonValue data = GetTeamJson();
            short netKey = NetProtocol.ON_SAVE_ATTACK_TEAM;
            if (mEmbattleType != 0 &&
                mEmbattleType != 3)
            {
                netKey = 25101;
            }
            //飞艇换人组队信息
            else if (mEmbattleType == 3)
            {
                netKey = NetProtocol.ON_SAVE_ROB_TEAM;
            }
            SocketNetCommand netCommand = new SocketNetCommand(EmbattleManager.GetInstance().behavior, netKey,
                                        SuccessChangeTeam);
            netCommand.AddField("team", data);
            if (mEmbattleType != 3)
            {
                if (mEmbattleType == 0)
                {
                    netCommand.AddField("index", mCurTeamIndex);
                }
                else
                {
                    netCommand.AddField("teamKey",
                                        EmbattleManager.GetInstance().GetEmbattleTypeStringFromTypeId(mEmbattleType));
                }
            }

            // A dragon id of 0 means none is selected, so the field is left out.
            if (dragonId != 0)
            {
                netCommand.AddField("dragonId", dragonId);
            }
            SocketManager.GetInstance().Send(netCommand);
        }

        private void SuccessChangeTeam(JsonValue json)
        {
            //飞艇换人组队信息
            if (mEmbattleType == 3)
            {
                // Type 3 hands the team to robDel and skips the combat, bonus panel and points
                // updates.
                if (robDel != null)
                {
                    JsonValue data = GetTeamJson();
                    robDel(data,dragonCurId);
                }
                return;
            }

            // Prefers the combat value in the reply; without one, the stored value is used only
            // while the label is still empty.
            if (!json.Get("teamInfo").Get("attackTeamCombat").IsNull())
            {
                teamPower = json.Get("teamInfo").Get("attackTeamCombat").GetInt();
                battleVal.text = teamPower.ToString();
                battleVal1.text = battleVal.text;

                // A pending one-key formation fires the save callback once, with the new combat
                // value.
                if (canKeyEmbattle)
                {
                    TriggerSaveCallBack();
                    canKeyEmbattle = false;
                }
            }
            else if (string.IsNullOrEmpty(battleVal.text))
            {
                teamPower = EmbattleManager.GetInstance().GetEmbattleInfo().GetAttackTeamCombat();
                battleVal.text = teamPower.ToString();
                battleVal1.text = battleVal.text;
            }
            if (mProPromController != null)
            {
                mProPromController.Show(mRetEmbattles, dragonCurId);
            }

            if (mEmbattleType == 0)
            {
                SavePoints();
            }
            // Listeners receive the working team array itself.
            EventNotificationCenter.GetInstance().Broadcast<int[]>("embattle_change_event", mRetEmbattles);
        }

        private IEnumerator NextAnim()
        {
            int renderQueue = mRoot.GetPanel().drawCalls[0].renderQueue;
            // The 3D team is built after the icon list exists; the guide is marked ready and the
            // one-key timer starts only after RefreshTeam finishes.
            mHandler3DCtrl = Embattle3DController.Create(mPre3DTeamItem);
            yield return mBehavior.StartCoroutine(mHandler3DCtrl.RefreshTeam(mRetEmbattles));
            mHandler3DCtrl.SetDetectHandler(mHandler);
            mBehavior.RecordUI(mBehavior.transform,true);
            GuidePause.SetReady(mBehavior.gameObject, true);
            mBehavior.StartCoroutine(SetKeyBtn());
        }

        /// <summary>
        /// 记录最新的阵容站位
        /// </summary>
        private void SavePoints()
        {
            // Keeps each member in the slot it held in the saved points, puts newcomers into the
            // first free slots, then numbers the slots from 0; ids of 0 and the hero are skipped.
            // Example: saved values 11,12,13,14,15 and team hero,12,20,0,14,0 give slots
            // 0,12,0,14,0, then 20 fills slot 0, saving {0:20,1:12,2:0,3:14,4:0}.
            List<int> temp = new List<int> { 0, 0, 0, 0, 0 };
            Dictionary<int,int> keyData = EmbattleManager.GetInstance().GetEmbattlePoints();
            Dictionary<int, int> saveMap = new Dictionary<int, int>();
            List<int> resMap = new List<int>();
            List<int> teamData = new List<int>(mRetEmbattles);
            List<int> keyList = new List<int>(keyData.Values);
            bool needInsert = false;
            foreach (int key in teamData)
            {
                if (key == 0 || key == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                {
                    continue;
                }
                if (keyList.Contains(key))
                {
                    // A member's slot follows the enumeration order of the saved map's values.
                    temp[keyList.IndexOf(key)] = key;
                }
                else
                {
                    needInsert = true;
                    resMap.Add(key);
                }
            }
            
            foreach (int key in resMap)
            {
                temp[temp.IndexOf(0)] = key;
            }

            // 保存
            int index = 0;
            foreach (int key in temp)
            {
                if (key == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                {
                    continue;
                }
                saveMap[index] = key;
                index++;
            }
            EmbattleManager.GetInstance().SeaveEmbettlePoints(saveMap);
        }

        /// <summary>
        /// Final save, used on close and for type 3 one-key formation; its fields match
        /// RefreshFihgtCapacityInfo.
        /// </summary>
        private void SaveEmbattleTeam()
        {
            JsonValue data = GetTeamJson();
            short netKey = NetProtocol.ON_SAVE_ATTACK_TEAM;
            if (mEmbattleType != 0 &&
                mEmbattleType != 3)
            {
                netKey = 25101;
            }
            else if (mEmbattleType == 3)
            {
                netKey = NetProtocol.ON_SAVE_ROB_TEAM;
            }
            SocketNetCommand netCommand = new SocketNetCommand(EmbattleManager.GetInstance().behavior, netKey,
                                                    SuccessSaveEmbattleTeam);
            netCommand.AddField("team", data);
            if (mEmbattleType != 3)
            {
                if (mEmbattleType == 0)
                {
                    netCommand.AddField("index", mCurTeamIndex);
                }
                else
                {
                    netCommand.AddField("teamKey",
                                        EmbattleManager.GetInstance().GetEmbattleTypeStringFromTypeId(mEmbattleType));
                }
            }

            if (dragonId != 0)
            {
                netCommand.AddField("dragonId", dragonId);
            }
            SocketManager.GetInstance().Send(netCommand);
        }

        private void SuccessSaveEmbattleTeam(JsonValue json)
        {
            if (mEmbattleType == 3)
            {
                if (robDel != null) {
                    JsonValue data = GetTeamJson();
                    robDel(data,dragonCurId);
                }
                if (closePanel)
                {
                    embattleMeshObj.SetActive(false);
                    eMbattleEffectObj.SetActive(false);
                    mRoot.End();
                }
                return;
            }

            // Hands the server's team info to EmbattleManager before the callback and the
            // broadcast run.
            EmbattleInfo info = new EmbattleInfo(json.Get("teamInfo"));
            EmbattleManager.GetInstance().ChangeEmbattleInfo(info);
            TriggerSaveCallBack();
            // The panel ends only when the save came from OnClose.
            if (closePanel)
            {
                embattleMeshObj.SetActive(false);
                eMbattleEffectObj.SetActive(false);
                mRoot.End();
            }
            if (mEmbattleType == 0)
            {
                SavePoints();
            }
            EventNotificationCenter.GetInstance().Broadcast<int[]>("embattle_change_event",
                                                                                    mRetEmbattles);
        }

        public void SetSaveCallBack(SystemDelegate.IntDelegate saveCallBack)
        {
            mSaveCallBack = saveCallBack;
        }

        private void TriggerSaveCallBack()
        {
            if (mSaveCallBack != null)
            {
                mSaveCallBack(teamPower);
            }
        }

        private void OnClose(GameObject go)
        {
            // Set before saving so that SuccessSaveEmbattleTeam ends the panel; with no team or
            // dragon change, the panel ends at once without a request.
            closePanel = true;
            //出去的时候 如果改变了龙 也必须再发一次
            if (HaveChangeEmbattle() || dragonChange)
            {
                SaveEmbattleTeam();
            }
            else
            {
                embattleMeshObj.SetActive(false);
                eMbattleEffectObj.SetActive(false);
                mRoot.End();
            }
        }

        /// <summary>
        /// Stores what FailCallback needs to put the slots back, then hands the slot index and
        /// FailCallback to the embattle_change listeners.
        /// </summary>
        protected override void OnSelectNotify(int selectedIndex, int optionData, bool replay)
        {
            _isReplay = replay;
            _optionData = optionData;
            EventNotificationCenter.GetInstance().Broadcast<int,SystemDelegate.IntDelegate>
                                        ("embattle_change", 
                                        selectedIndex,FailCallback);

        }

        /// <summary>
        /// Stores the guided change and lets listeners call GuideSetEmanattle when it should be
        /// applied.
        /// </summary>
        protected override void GuideHandle2DAjust(int selectedIndex, int selectId, int realIndex)
        {
            mSelectIndexInGuide = selectedIndex;
            mSelectIdInGuide = selectId;
            mRealIndexInGuide = realIndex;
            EventNotificationCenter.GetInstance().Broadcast<int, SystemDelegate.VoidDelegate>
                                        ("embattle_guide_change",
                                        selectedIndex, GuideSetEmanattle);
            
        }

        private void GuideSetEmanattle()
        {
            mHandler3DCtrl.ChangeTeamPos(mSelectIndexInGuide, mSelectIdInGuide);
            BJDebug.LogCG("CBDACCCABDADCABDDCDA");
            SetEmbattleData(mSelectIndexInGuide, mSelectIdInGuide, mRealIndexInGuide);
        }

        protected void FailCallback(int selectIndex)
        {
            Debug.Log("reset the " + selectIndex);
            if (_isReplay)
            {
                // Example: an option of 12003 splits into unit 12 and icon index 3; a unit of 0
                // empties the slot and marks no icon.
                int optionID = _optionData / 1000;
                int replayIndex = _optionData % 1000;
                // With no unit there is no icon to restore, so the index becomes -1.
                replayIndex = optionID == 0 ? -1 : replayIndex;
                mHandler3DCtrl.ChangeTeamPos(selectIndex, optionID);
                SetEmbattleData(selectIndex, optionID,replayIndex);
            }
            else
            {
                // Without replay, _optionData is the other slot index, and the two slots are
                // swapped both in 3D and in the data.
                mHandler3DCtrl.SwapTeamPos(selectIndex, _optionData);
                SwapPos(selectIndex, _optionData);
            } 
            
        }


        /// <summary>
        /// 设置阵型信息
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="unitId"></param>
        protected override void SetEmbattleData(int pos, int unitId, int replayIndex = -1)
        {
            // The unit leaving the slot has its icon freed and unmarked before the new unit is
            // written. A new icon is marked only for a non-zero unit with a known icon index. In
            // every case the team is then sent for a new combat value and the icons refresh.
            int curId = mRetEmbattles[pos];
            if (mSelectItemIndexs.ContainsKey(curId))
            {
                SetIconActive(mAllIconCtrls[mSelectItemIndexs[curId]], true);
                SetIconState(mAllIconCtrls[mSelectItemIndexs[curId]], false);
                mSelectItemIndexs.Remove(curId);
            }
            mRetEmbattles[pos] = unitId;
            if (unitId != 0 && replayIndex != -1)
            {
                mSelectItemIndexs[unitId] = replayIndex;
                SetIconState(mAllIconCtrls[replayIndex], true);
            }

            RefreshFihgtCapacityInfo();
            RefreshIcons();
        }


        /// <summary>
        /// Sort-key flag: '0' for on-team and '1' for off-team, replacing the first character of
        /// the name.
        /// </summary>
        protected void SetIconState(BaseEmbattleIconCtrl ctrl, bool isUp)
        {
            EmbattleIconCtrl eCtrl = ctrl as EmbattleIconCtrl;
            char s;
            if (isUp)
            {
                s = '0';
            }
            else
            {
                s = '1';
            }
            string name = ctrl.GetName();
            name = string.Format("{0}{1}",s, name.Substring(1));
            eCtrl.SetName(name);
            eCtrl.SetIconState(isUp);
        }


        protected override bool CanHandlerRole(int unitId)
        {
            // Only eidolons can be placed; anything else shows the tip and is refused.
            bool roleOrNot = GlobalConfig.GetInstance().IsEidolonById(unitId);
            if (!roleOrNot)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(tips[0]), true);
            }
            return roleOrNot;
        }

        protected bool HaveChangeEmbattle()
        {
            // Compares against the stored team for the current type and team index.
            int[] positions = EmbattleManager.GetInstance().GetEmbattleInfo().GetEmbattleTeam(mEmbattleType, mCurTeamIndex).ToArray();
            return HaveChangeEmbattle(positions);
        }

        protected void OnDragFinish()
        {
            // A scroll value of 0 is the start, so only the right arrow shows; 1 is the end, so
            // only the left arrow shows; any value in between shows both.
            float xBarValue = scrollView.horizontalScrollBar.value;

            if (xBarValue == 0)
            {
                mRightDragObj.SetActive(true);
                mLeftDragObj.SetActive(false);
            }
            else if (xBarValue == 1)
            {
                mRightDragObj.SetActive(false);
                mLeftDragObj.SetActive(true);
            }
            else
            {
                mRightDragObj.SetActive(true);
                mLeftDragObj.SetActive(true);
            }
        }

        protected void OnKeyEmbattle(GameObject go)
        {
            // Stays disabled until SetKeyBtn runs again after the rebuild that follows the reply.
            mKeyEmbattle.GetComponent<Collider>().enabled = false;
            JsonValue data = GetTeamJson();
            short netKey = 25105;
            if (mEmbattleType != 3)
            {
                netKey = 25105;
            }
            //飞艇 一键布阵 走古墓的那条线
            else if (mEmbattleType == 3)
            {
                // Type 3 builds the team locally, saves it and rebuilds the screen, instead of
                // asking the server to choose.
                mRetEmbattles = RobInitTeam();
                SaveEmbattleTeam();
                mBehavior.StartCoroutine(InitEmBattle());
                return;
            }
            SocketNetCommand netCommand = new SocketNetCommand(EmbattleManager.GetInstance().behavior, netKey,
                                                                                        SuccessSaveKeyEmbattleTeam);
            // Other types let the server choose the team with code 25105, sending the type key
            // and, for type 0, the team index.
            netCommand.AddField("teamKey",
                                EmbattleManager.GetInstance().GetEmbattleTypeStringFromTypeId(mEmbattleType));
            if (mEmbattleType == 0)
            {
                netCommand.AddField("index", mCurTeamIndex);
            }
            SocketManager.GetInstance().Send(netCommand);
            
        }

        /// <summary>
        /// Slot 0 holds the hero and slots 1 to 5 the first five eidolons in the order
        /// GetEidolonByBattleVal returns; unused slots stay 0. With no eidolons the loop never
        /// runs, and slot 0 stays 0 as well.
        /// </summary>
        private int[] RobInitTeam()
        {
            Dictionary<int, EidolonInfo> eidoInfos = new Dictionary<int, EidolonInfo>();
            eidoInfos = EidolonManager.GetInstance().GetEidolonInfoMap();
            EidolonInfo[] equips = EidolonManager.GetInstance().GetEidolonByBattleVal(eidoInfos);
            int[] retEmbattles = new int[6];
            int iCount = 0;
            for (int i = 0; i < equips.Length; i++)
            {
                if (i == 0)
                {
                    HeroInfo info = HeroManager.GetInstance().GetHeroInfo();
                    retEmbattles[i] = info.GetCharactorId();
                }
                if (iCount < 5)
                {
                    retEmbattles[i + 1] = equips[i].GetEidolonID();
                    iCount++;
                }
            }

            return retEmbattles;
        }
        private void SuccessSaveKeyEmbattleTeam(JsonValue json)
        {
            // Takes the server's chosen attack team as the new working copy; type 3 never reaches
            // here because OnKeyEmbattle returns early for it.
            if (mEmbattleType != 3)
            {
                EmbattleInfo info = new EmbattleInfo(json.Get("teamInfo"));
                EmbattleManager.GetInstance().ChangeEmbattleInfo(info);
                mRetEmbattles = info.GetCurrentAttackTeam().ToArray();
            }
         
            canKeyEmbattle = true;
            if (!json.Get("teamInfo").Get("attackTeamCombat").IsNull())
            {
                teamPower = json.Get("teamInfo").Get("attackTeamCombat").GetInt();
                battleVal.text = teamPower.ToString();
                battleVal1.text = battleVal.text;

            }
            // NextFrame reruns InitData and InitEmBattle, which reload the team from
            // EmbattleManager and rebuild the 3D team; the dragon items are not added again.
            mBehavior.StartCoroutine(NextFrame());
            TriggerSaveCallBack();
            EventNotificationCenter.GetInstance().Broadcast<int[]>("embattle_change_event", mRetEmbattles);
            //保存点
            if (mEmbattleType == 0)
            {
                SavePoints();
            }
        }
        private IEnumerator SetKeyBtn()
        {
            // Delay before the one-key button accepts clicks again.
            yield return new WaitForSeconds(YIELD_TIME);
            mKeyEmbattle.GetComponent<Collider>().enabled = true;
        }
    }
}
