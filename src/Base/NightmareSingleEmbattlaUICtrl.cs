/*
 * Drives the single-player nightmare lineup panel: the player places eidolons into slots, picks a
 * dragon, and sends the battle request for one stage. Create builds the panel from its prefab, and
 * Init stores the stage config and titles. Before that, the constructor has looked up the widgets
 * and started NextFrame, whose later steps run on following frames: loading the default attack
 * team, building the dragon list, then the eidolon icons and the 3D team. Slot changes keep
 * mRetEmbattles, mSelectItemIndexs and the icon names in step. OnBattle sends the story id, team
 * and dragon; on success the battle scene loads and the panel closes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace Base
{
    public class NightmareSingleEmbattlaUICtrl : BaseEmbattle
    {
        protected const string GUI_PATH = "NightmareSingleEmbattleUIPanel";
        protected const string PRE_EMBATTLE_ICON = "embattle_icon";
        protected const string ICON_CONTAINER = "container";
        protected const string SCROLL_VEIW = "scrollview";
        protected const string NATURE_CONTAINER = "eidolon_nature_grid";
        protected const string NATURE_ITEM = "eidolon_nature_item";

        protected LSharpBehavior mBehavior;
        protected UIComponent mRoot;
        /// <summary>
        /// The only entry, shown by CanHandlerRole when a unit that isn't an eidolon is dragged in.
        /// </summary>
        protected string[] tips = new string[] { "embattle_tip2" };

        UILabel titleLabel;
        GameObject battleBtn;
        UILabel battleBtnLabel;
        protected GameObject mPreRoleItem;
        protected GameObject mPre3DTeamItem;
        protected GameObject mNatureRestrainPos;
        protected UISprite curDragonSprite;
        protected GameObject dragonItem;
        protected GameObject dragonGrid;
        protected GameObject dragonObj;
        protected GameObject dragonExitObj;
        TweenAlpha alpha;
        TweenScale scale;
        protected GameObject dragonCurObj;
        protected GameObject embattleMeshObj;
        protected GameObject eMbattleEffectObj;
        GameObject gridParent;
        GameObject mEmbattleComatvalWidget;
        BJLanguageTextPair dragonLabel;

        // 组件
        protected NatureRestrainController mNatureRestrainController;
        protected SystemDelegate.IntDelegate mSaveCallBack;
        protected bool closePanel = false;
        /// <summary>
        /// Attack team index taken from the saved lineup in InitData; together with mEmbattleType
        /// it picks which saved team is loaded and compared.
        /// </summary>
        protected int mCurTeamIndex;
        /// <summary>
        /// Chooses where InitDragon reads the current dragon id: 0 reads the team's dragon, 1 the
        /// area-defend dragon, 3 the rob dragon; any other value reads none.
        /// </summary>
        protected int mEmbattleType;
        protected bool _isReplay;
        protected int _optionData;
        /// <summary>
        /// True until InitEmBattle first finishes; icon controllers and nature items are created
        /// only while it is set.
        /// </summary>
        protected bool mIsFirst = true;
        int teamPower;
        /// <summary>
        /// Dragon id sent with the battle request; set each time RefreshCurIcon runs, otherwise 0.
        /// </summary>
        int dragonId;
        /// <summary>
        /// Set when the chosen dragon differs from the one loaded.
        /// </summary>
        bool dragonChange;
        int dragonCurId;
        bool canKeyEmbattle;
        const float YIELD_TIME = 0.5f;
        /// <summary>
        /// True while the dragon picker is closed, so the next click on the current-dragon icon
        /// opens it.
        /// </summary>
        bool isPlay = true;
        bool canAddDragon = true;
        public SystemDelegate.NetIntDelegate robDel;//抢夺对象非本人时的返回方法
        NightmareConfig mConfig;
        /// <summary>
        /// Blocks a second battle request while one is pending; only the failure callback resets
        /// it.
        /// </summary>
        bool isFight = false;
        /// <summary>
        /// Widgets are looked up by name on the behaviour, so the prefab must contain each of them.
        /// The closeBtn variable is reused to fetch the select_icon object for the drag controller.
        /// Setup that needs the saved lineup waits for NextFrame, and the chat panel stays hidden
        /// until OnDestroy shows it again.
        /// </summary>
        public NightmareSingleEmbattlaUICtrl(LSharpBehavior behavior) :
            base(behavior)
        {
            mBehavior = behavior;
            this.mRoot = this.mBehavior.gameObject.GetComponent<UIComponent>();
            titleLabel = this.mBehavior.GetLabel("stand_title_label");

            battleBtn = this.mBehavior.GetCtrl("battle_btn");
            battleBtnLabel = this.mBehavior.GetLabel("battle_btn_label");
            mPreRoleItem = this.mBehavior.GetCtrl(PRE_EMBATTLE_ICON);
            mPre3DTeamItem = this.mBehavior.GetCtrl("embattle_obj");
            mNatureRestrainPos = this.mBehavior.GetCtrl("embattle_naturerestainpos_go");
            mRightDragObj = this.mBehavior.GetCtrl("right_drag_obj");
            mLeftDragObj = this.mBehavior.GetCtrl("left_drag_obj");
            mEmbattleComatvalWidget = this.mBehavior.GetCtrl("embattle_comatval_widget");
            this.embattleMeshObj = this.mBehavior.GetCtrl("embattle_panel");
            this.eMbattleEffectObj = this.mBehavior.GetCtrl("EMbattle_effect");
            this.dragonObj = this.mBehavior.GetCtrl("embattle_dragon_obj");
            this.curDragonSprite = this.mBehavior.GetSprite("embattle_current_sprite");
            this.dragonItem = this.mBehavior.GetCtrl("embattle_dragon_item_obj");
            dragonGrid = mBehavior.GetCtrl("embattle_dragon_grid");
            dragonCurObj = mBehavior.GetCtrl("embattle_dragon_current_obj");
            UIEventListener.Get(dragonCurObj).onClick = ShowORHideDragon;

            gridParent = mBehavior.GetCtrl("grid_parent");
            dragonLabel = mBehavior.GetTextPair("embattle_dragon_label");
            dragonLabel.Refresh();
            this.dragonExitObj = this.mBehavior.GetCtrl("embattle_dragon_exit");
            UIEventListener.Get(this.dragonExitObj).onClick = this.HideDragon;
            natureItemParent = mBehavior.GetCtrl(NATURE_CONTAINER);
            natureItem = mBehavior.GetCtrl(NATURE_ITEM);
            iconContainer = mBehavior.GetGrid(ICON_CONTAINER);
            scrollView = mBehavior.GetCtrl(SCROLL_VEIW).GetComponent<UIScrollView>();
            this.mHandler = mPre3DTeamItem.GetComponent<EmbattleHandler>();
            this.mHandler.AddChangeCallback(Handler3DAjust);
            GameObject closeBtn = this.mBehavior.GetCtrl("stand_close");
            UIEventListener.Get(closeBtn).onClick = this.OnClose;
            UIEventListener.Get(battleBtn).onClick = OnBattle;
            closeBtn = mBehavior.GetCtrl("select_icon");
            dragCtrl = closeBtn.GetComponent<EmbattleDragItemCtrl>();

            mNatureRestrainController = NatureRestrainController.Create(mNatureRestrainPos);
            mBehavior.StartCoroutine(NextFrame());
            EventNotificationCenter.GetInstance().Broadcast("show_chat_panel", false);
        }

        /// <summary>
        /// Static factory that hides the base one; Init runs right after construction, before
        /// NextFrame resumes.
        /// </summary>
        new public static NightmareSingleEmbattlaUICtrl Create(NightmareConfig config)
        {
            GameObject gui = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            NightmareSingleEmbattlaUICtrl ctrl = BaseBehavior.GetControllerObj<NightmareSingleEmbattlaUICtrl>(gui);
            ctrl.Init(config);
            return ctrl;
        }

        /// <summary>
        /// The title is the story-type name and the floor name, looked up through the two format
        /// keys and joined by a middle dot.
        /// </summary>
        void Init(NightmareConfig config)
        {
            mConfig = config;
            battleBtnLabel.text = LanguageManager.GetInstance().GetText("dark_cave_on_fight");
            titleLabel.text = LanguageManager.GetInstance().GetText(string.Format(NightmareManager.NIGHTMARE_STORY_NAME_FORMAT, config.GetStoryType()))
                + "·" + LanguageManager.GetInstance().GetText(string.Format(NightmareManager.NIGHTMARE_FLOOR_NAME_FORMAT, config.GetStoryLevel()));
        }

        /// <summary>
        /// The first yield lets Create return and Init run. InitData then fills the lineup, and one
        /// frame later InitEmBattle builds the icons.
        /// </summary>
        IEnumerator NextFrame()
        {
            yield return 0;
            this.InitData();
            yield return 0;
            mBehavior.StartCoroutine(this.InitEmBattle());
        }

        /// <summary>
        /// mRetEmbattles becomes an array copy of the stored team for the default attack team
        /// before base.InitData runs; edits change this array until a request sends it.
        /// </summary>
        protected override void InitData()
        {
            mCurTeamIndex = EmbattleManager.GetInstance().GetEmbattleInfo().GetDefauleAttackTeam();
            mRetEmbattles = EmbattleManager.GetInstance().GetEmbattleInfo().GetEmbattleTeam(mEmbattleType, mCurTeamIndex).ToArray();
            base.InitData();
            this.scrollView.onDragFinished = OnDragFinish;
            InitDragon();
        }

        /// <summary>
        /// Hides the dragon area when the player owns no dragons. Otherwise it creates one item per
        /// owned dragon, each calling RefreshCurIcon when chosen. The item matching the loaded
        /// dragon starts toggled on and fills the current icon.
        /// </summary>
        void InitDragon()
        {
            alpha = gridParent.GetComponent<TweenAlpha>();
            scale = gridParent.GetComponent<TweenScale>();
            Dictionary<int, DragonInfo> dragonDic = DragonManager.GetInstance().GetDragonMap();
            if (dragonDic.Count == 0)
            {
                dragonObj.SetActive(false);
                return;
            }
            if (mEmbattleType == 0)
            {
                dragonCurId = EmbattleManager.GetInstance().GetEmbattleInfo().GetDragonId(mCurTeamIndex);
            }
            else if (mEmbattleType == 1)
            {
                dragonCurId = EmbattleManager.GetInstance().GetEmbattleInfo().GetAreaDefendDragonId();
            }
            else if(mEmbattleType == 3)
            {
                dragonCurId = RobManager.GetInstance().GetRobDragonId();
            }
            foreach (DragonInfo info in dragonDic.Values)
            {
                EmbattleDragonItemController ctrl = EmbattleDragonItemController.Create(dragonGrid, dragonItem, info.GetDragonId());
                ctrl.SetDelegate(RefreshCurIcon);
                if (info.GetDragonId() == dragonCurId)
                {
                    RefreshCurIcon(dragonCurId);
                    ctrl.GetGameObject().GetComponent<UIToggle>().startsActive = true;
                }
            }
            dragonGrid.GetComponent<UIGrid>().Reposition();
			canAddDragon = false;
        }

        /// <summary>
        /// dragonId always follows the latest pick so the request sends it; the sprite is named by
        /// the dragon id.
        /// </summary>
        void RefreshCurIcon(int id)
        {
            dragonId = id;
            if (dragonCurId != id)
            {
                dragonCurId = id;
                dragonChange = true;
            }
            this.curDragonSprite.spriteName = id.ToString();
        }

        /// <summary>
        /// Toggles the picker. Opening plays the grid tweens forward, hides the nature-restrain
        /// widget and sends the current dragon on embattle_adviace_show. Closing reverses all of
        /// that and sends 0 and false.
        /// </summary>
        void ShowORHideDragon(GameObject go)
        {
            if (isPlay)
            {
                this.alpha.PlayForward();
                this.scale.PlayForward();
                this.mNatureRestrainPos.SetActive(false);
                this.dragonExitObj.SetActive(true);
                EventNotificationCenter.GetInstance().Broadcast<int, bool>("embattle_adviace_show", dragonCurId, true);
            }
            else
            {
                this.alpha.PlayReverse();
                this.scale.PlayReverse();
                this.mNatureRestrainPos.SetActive(true);
                this.dragonExitObj.SetActive(false);
                EventNotificationCenter.GetInstance().Broadcast<int, bool>("embattle_adviace_show", 0, false);
            }
            isPlay = !isPlay;

        }
        /// <summary>
        /// Reverses the tweens only if the picker is open, but always sends the hide broadcast and
        /// marks it closed, so repeated calls leave it closed.
        /// </summary>
        private void HideDragon(GameObject go)
        {
            if (!isPlay)
            {
                this.alpha.PlayReverse();
                this.scale.PlayReverse();
                this.mNatureRestrainPos.SetActive(true);
                this.dragonExitObj.SetActive(false);
            }
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("embattle_adviace_show", 0, false);
            isPlay = true;
        }

        /// <summary>
        /// Icon controllers are created only on the first call, sized to the eidolon count; later
        /// calls reuse them by position, which assumes the same count and order. mSelectItemIndexs
        /// maps each lineup unit id to its icon index.
        /// </summary>
        protected void InitAllEidolonList()
        {
            List<EidolonInfo> eidolons = new List<EidolonInfo>(EidolonManager.GetInstance().GetEidolonInfoMap().Values);
            if (mIsFirst)
            {
                mAllIconCtrls = new EmbattleIconCtrl[eidolons.Count];
            }
            for (int i = 0; i < eidolons.Count; i++)
            {
                bool isInEmbattle = false;
                EidolonInfo info = eidolons[i];
                int id = info.GetEidolonID();
                if (mIsFirst)
                {
                    mAllIconCtrls[i] = EmbattleIconCtrl.Create(mPreRoleItem, this.iconContainer.gameObject, id, info.GetLevel(), info.GetStar(), info.GetNature(), i);
                    mAllIconCtrls[i].SetCallback(OnSelectItem);
                }
                foreach (int embattleId in mRetEmbattles)
                {
                    if (embattleId == id)
                    {
                        isInEmbattle = true;
                        mSelectItemIndexs[embattleId] = i;
                        break;
                    }
                }

                // The name works as a key: the level gap as three digits, the star gap as two, the
                // nature, then the id. Max level 100, level 60, max star 6, star 5, nature 2 and
                // id 1234 give 0400121234. SetIconState then overwrites the first character with 0
                // for a lineup member or 1 otherwise.
                mAllIconCtrls[i].SetName(string.Format("{0:000}{1:00}{2}{3}", GlobalConfig.GetInstance().GetEidolonMaxLevel() - info.GetLevel(),
                     GlobalConfig.GetInstance().GetEidolonMaxStar() - info.GetStar(), info.GetNature(), id));
                SetIconState(mAllIconCtrls[i], isInEmbattle);
            }
            this.RefreshIcons();
        }

        /// <summary>
        /// Coroutine that creates nature items only on the first call, then the icons, then waits a
        /// frame and for NextAnim to finish.
        /// </summary>
        protected virtual IEnumerator InitEmBattle()
        {
            if (mIsFirst)
            {
                CreateNatureItem();
            }
            InitAllEidolonList();
            mIsFirst = false;
            yield return 0;
            yield return mBehavior.StartCoroutine(NextAnim());
        }

        /// <summary>
        /// Builds the 3D team and waits until it shows mRetEmbattles before attaching the drag
        /// handler, then records the UI and marks the panel ready for guides.
        /// </summary>
        IEnumerator NextAnim()
        {
            int renderQueue = mRoot.GetPanel().drawCalls[0].renderQueue;
            this.mHandler3DCtrl = Embattle3DController.Create(mPre3DTeamItem);
            yield return mBehavior.StartCoroutine(mHandler3DCtrl.RefreshTeam(mRetEmbattles));
            mHandler3DCtrl.SetDetectHandler(mHandler);

            mBehavior.RecordUI(mBehavior.transform, true);
            GuidePause.SetReady(this.mBehavior.gameObject, true);
        }

        /// <summary>
        /// Frees the unit previously in pos: its icon becomes active again, is flagged as not in
        /// the lineup, and loses its index mapping. The new unit is tracked and flagged only when
        /// it is nonzero and its icon index is given; passing -1 stores the id in the slot without
        /// an icon mapping.
        /// </summary>
        protected override void SetEmbattleData(int pos, int unitId, int replayIndex = -1)
        {
            int prevUnitId = this.mRetEmbattles[pos];
            if (this.mSelectItemIndexs.ContainsKey(prevUnitId))
            {
                this.SetIconActive(mAllIconCtrls[this.mSelectItemIndexs[prevUnitId]], true);
                this.SetIconState(mAllIconCtrls[this.mSelectItemIndexs[prevUnitId]], false);
                this.mSelectItemIndexs.Remove(prevUnitId);
            }
            this.mRetEmbattles[pos] = unitId;
            if (unitId != 0 && replayIndex != -1)
            {
                this.mSelectItemIndexs[unitId] = replayIndex;
                this.SetIconState(mAllIconCtrls[replayIndex], true);
            }
            this.RefreshIcons();
        }

        /// <summary>
        /// Rewrites the leading flag character of the icon name (0 in the lineup, 1 not) and
        /// updates the icon's state; the control must be an EmbattleIconCtrl.
        /// </summary>
        protected void SetIconState(BaseEmbattleIconCtrl ctrl, bool isUp)
        {
            EmbattleIconCtrl iConCtrl = ctrl as EmbattleIconCtrl;
            char charge;
            if (isUp)
            {
                charge = '0';
            }
            else
            {
                charge = '1';
            }
            string newName = ctrl.GetName();
            newName = string.Format("{0}{1}", charge, newName.Substring(1));
            iConCtrl.SetName(newName);
            iConCtrl.SetIconState(isUp);
        }

        /// <summary>
        /// Only eidolon ids may be placed; any other id shows the first tip and is refused.
        /// </summary>
        protected override bool CanHandlerRole(int unitId)
        {
            bool isEidolon = GlobalConfig.GetInstance().IsEidolonById(unitId);
            if (!isEidolon)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(tips[0]), true);
            }
            return isEidolon;
        }

        /// <summary>
        /// Compares the stored team for the same type and index with the current slots through the
        /// base overload.
        /// </summary>
        protected bool HaveChangeEmbattle()
        {
            int[] curEmbattles = EmbattleManager.GetInstance().GetEmbattleInfo().GetEmbattleTeam(mEmbattleType, mCurTeamIndex).ToArray();
            return HaveChangeEmbattle(curEmbattles);
        }

        /// <summary>
        /// A scrollbar value of 0 is the start, so only the right arrow shows; 1 is the end, so
        /// only the left shows; anything between shows both. The comparisons are exact, so a value
        /// just off 0 or 1 shows both arrows.
        /// </summary>
        protected void OnDragFinish()
        {
            float scrollValue = scrollView.horizontalScrollBar.value;
            if (scrollValue == 0)
            {
                mRightDragObj.SetActive(true);
                mLeftDragObj.SetActive(false);
            }
            else if (scrollValue == 1)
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

        /// <summary>
        /// Hides the 3D lineup and its effect before ending the panel.
        /// </summary>
        void OnClose(GameObject go)
        {
            this.embattleMeshObj.SetActive(false);
            this.eMbattleEffectObj.SetActive(false);
            this.mRoot.End();
        }

        /// <summary>
        /// Shows the chat panel again after the constructor hid it.
        /// </summary>
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().Broadcast("show_chat_panel", true);
        }

        /// <summary>
        /// JSON array of the slot contents in slot order, with every slot included.
        /// </summary>
        JsonValue GetTeamJson()
        {
            JsonValue json = JsonValue.Array();
            for (int i = 0; i < mRetEmbattles.Length; i++)
            {
                json.Add(mRetEmbattles[i]);
            }
            return json;
        }

        /// <summary>
        /// Marks the manager as a single battle, then sends the story id, team and dragon id. The
        /// failure handler shows the server's error tip and allows another try; success leaves
        /// isFight set because the panel closes.
        /// </summary>
        void OnBattle(GameObject go)
        {
            if (isFight)
            {
                return;
            }
            isFight = true;
            NightmareManager.GetInstance().isTeamBattle = false;
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_NIGHTMARE_SINGLE_BATTLE, OnBattleReqSuccess, (JsonValue json) =>
            {
                NightmareErrorCodeHelper.OnTips(json);
                isFight = false;
            });
            command.AddField("storyId", mConfig.GetStoryId());
            command.AddField("team", GetTeamJson());
            command.AddField("dragonId", dragonId);
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// Stores the stage's type and floor on the manager and passes the battle parameters, win
        /// flag and rewards to the battle handler in single mode. It then loads a playback scene
        /// that records the current scene as its previous one, and ends the panel once the load has
        /// started.
        /// </summary>
        void OnBattleReqSuccess(JsonValue jsonData)
        {
            NightmareManager.GetInstance().SetTypeAndFloor(mConfig.GetStoryType(), mConfig.GetStoryLevel());
            JsonValue storyData = jsonData.Get("battleParam");
            int win = jsonData.Get("isWin").GetInt();
            JsonValue rewardData = jsonData.Get("battleRewardInfo");
            NightmareBattleSceneHandler.Wrap(storyData, mConfig, win, rewardData, false);
            NightmareBattleSceneHandler.isSingle = true;
            string nextScene = mConfig.GetSceneName();
            BattlePlayerScene mScene = new BattlePlayerScene(storyData, nextScene);
            mScene.Init();
            mScene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
            mScene.SetBackUIState(SceneBackUIState.storeContent);
            HTSceneManager.GetInstance().LoadScene(mScene);
            mRoot.End();
        }
    }
}
