/*
 * Drives the dark cave line-up screen, where the player sets a team and a dragon against an enemy
 * team sent by the server. Create loads the panel and calls Init, which fills the warning banner
 * and labels, copies the saved team and the enemy slots (LoadSIInfo), builds the 3D scene and the
 * dragon list, and starts InitImpl to fill the 3D teams and the icon list over later frames. Each
 * team or dragon change goes through ChangeBattleVal to the server, and its reply updates the
 * combat labels. mIsFirst keeps the 3D scene, the enemy models, the nature items and the icon
 * controls to the first pass, so later passes only refresh state. Closing sends any change against
 * the starting team, while the fight button asks the server for a battle and loads the battle
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

namespace Base
{
    public class DarkCaveEmbattleController : BaseEmbattle
    {
        /// <summary>
        /// Slot count for both sides: the own team array, the enemy info array and every team array
        /// built here have this length.
        /// </summary>
        public const int ENEMY_MAX_COUNT = 6;
        /// <summary>
        /// First character of an icon's name while that unit is in the line-up; SetIconState swaps
        /// only this character.
        /// </summary>
        protected const char IN_EMbattle = '0';
        /// <summary>
        /// First character of an icon's name while that unit is out of the line-up.
        /// </summary>
        protected const char NO_IN_EMBATTLE = '1';

        protected const string GUI_PATH = "DarkCaveEmbattlePanel";
        protected const string SI_3D_EMBATTLE_PATH = "embattle_obj";

        protected const string PRE_EMBATTLE_ICON = "embattle_icon";
        protected const string ICON_CONTAINER = "container";

        protected const string SCROLL_VEIW = "scrollview";
        protected const string NATURE_CONTAINER = "eidolon_nature_grid";
        protected const string NATURE_ITEM = "eidolon_nature_item";

        protected const string MODEL_UI = "model_info_object";

        protected LSharpBehavior mBehavior;
        protected UIComponent mRoot;
        protected GameObject mPreModelInfoItem;
        protected GameObject mPreRoleItem;

        protected GameObject modelObject;
        protected GameObject mNatureRestrainPos;
        protected GameObject mKeyEmbattle;
        protected GameObject dragonObj;
        protected GameObject dragonCurObj;
        protected GameObject dragonExitObj;


        protected UILabel Title;
        protected UILabel OnFightBtnLab;
        protected UILabel battleVal, battleVal1;
        protected UILabel enemyBattleVal, enemyBattleVal1;
        protected UILabel mResurgenceCostValLabel;
        UILabel mStrongestLab;

        /// <summary>
        /// Team as loaded from DarkCaveManager; HaveChangeEmbattle compares against it on close and
        /// after a won battle request.
        /// </summary>
        protected int[] orignTeam;
        /// <summary>
        /// Set by the one-key line-up button so the next server reply to ChangeBattleVal rebuilds
        /// the 3D team and icon list.
        /// </summary>
        protected bool canKeyEmbattle;
        /// <summary>
        /// Dragon id used in the line-up; begins as the manager's stored dragon and changes when a
        /// dragon item is picked.
        /// </summary>
        int dragonCurId;

        protected BJLanguageTextPair[] embattleLabs;
        /// <summary>
        /// One entry per enemy slot; a null entry is an empty slot.
        /// </summary>
        protected DarkCaveEnemyInfo[] enemyInfos = new DarkCaveEnemyInfo[ENEMY_MAX_COUNT];
        SIModelInfoController heroCtrl;


        protected SystemDelegate.VoidDelegate mCallBack;
        protected NatureRestrainController mNatureRestrainController;
        EmbattlePropPromteController mProPromController;
        protected Embattle3DController otherEmbattleCtrl;
        protected List<int> mDieTeam = new List<int>();
        /// <summary>
        /// True until the first InitImpl pass finishes; gates one-time creation of models, nature
        /// items and icon controls.
        /// </summary>
        protected bool mIsFirst = true;
        /// <summary>
        /// Equipment list taken from the first enemy entry that yields a non-empty one; passed to
        /// the enemy 3D controller.
        /// </summary>
        protected JsonValue enemyEquipData;
        protected JsonValue enemyTeamJson_;
        /// <summary>
        /// Guards InitHeroDragon so dragon items are created once even though both Init and
        /// InitImpl call it.
        /// </summary>
        private bool canAddDragon = true;
        TweenAlpha alpha;
        TweenScale scale;
        GameObject gridParent;
        /// <summary>
        /// True while the dragon panel is hidden, so the next click on the current-dragon button
        /// plays the show tweens.
        /// </summary>
        private bool isPlay = true;
        /// <summary>
        /// Set when a different dragon is picked, so closing sends the line-up even when the team
        /// itself did not change.
        /// </summary>
        private bool dragonChange = false;

        protected GameObject dragonGrid;
        protected GameObject dragonItem;
        protected UISprite curDragonSprite;

        protected GameObject warningObj;
        protected GameObject warningContent;
        protected UISprite warningEffect;
        protected UILabel warningContentLab1;
        protected UILabel warningEnemyName;
        protected UILabel warningContentLab2;
        protected UILabel warningFighting;
        protected int mEmbattleType;
        /// <summary>
        /// Set once a battle request is sent, so later fight clicks return at once.
        /// </summary>
        private bool isFight;

        public DarkCaveEmbattleController(LSharpBehavior behavior) : base(behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mPreRoleItem = mBehavior.GetCtrl(PRE_EMBATTLE_ICON);
            mPreModelInfoItem = mBehavior.GetCtrl(MODEL_UI);
            mKeyEmbattle = mBehavior.GetCtrl("key_embattle");
            dragonObj = mBehavior.GetCtrl("embattle_dragon_obj");
            natureItemParent = mBehavior.GetCtrl(NATURE_CONTAINER);
            natureItem = mBehavior.GetCtrl(NATURE_ITEM);
            iconContainer = mBehavior.GetGrid(ICON_CONTAINER);
            scrollView = mBehavior.GetCtrl(SCROLL_VEIW).GetComponent<UIScrollView>();
            mNatureRestrainPos = mBehavior.GetCtrl("embattle_naturerestainpos_go");
            mRightDragObj = mBehavior.GetCtrl("right_drag_obj");
            mLeftDragObj = mBehavior.GetCtrl("left_drag_obj");

            battleVal = mBehavior.GetLabel("embattle_val_label");
            battleVal1 = mBehavior.GetLabel("embattle_val_label1");
            enemyBattleVal = mBehavior.GetLabel("embattle_enemy_val_label");
            enemyBattleVal1 = mBehavior.GetLabel("embattle_enemy_val_label1");
            mResurgenceCostValLabel = mBehavior.GetLabel("resurgence_cost_val");
            mStrongestLab = mBehavior.GetLabel("key_embattle_label");

            mStrongestLab.text = LanguageManager.GetInstance().GetText("key_embattle_label");

            Title = mBehavior.GetLabel("stand_title_label"); ;
            OnFightBtnLab = mBehavior.GetLabel("shadowisland_fighttitle_label");

            embattleLabs = new BJLanguageTextPair[3];
            embattleLabs[0] = mBehavior.GetTextPair("embattle_enemy_prname_label");
            embattleLabs[1] = mBehavior.GetTextPair("embattle_prname_label1");
            embattleLabs[2] = mBehavior.GetTextPair("resurgence_btn_label");


            UIEventListener.Get(mKeyEmbattle).onClick = OnKeyEmbattle;
            // The one-key button stays inert until SetKeyBtn enables its collider half a second
            // after InitImpl.
            mKeyEmbattle.GetComponent<Collider>().enabled = false;

            dragonExitObj = mBehavior.GetCtrl("embattle_dragon_exit");
            dragonCurObj = mBehavior.GetCtrl("embattle_dragon_current_obj");
            UIEventListener.Get(dragonExitObj).onClick = HideDragon;
            UIEventListener.Get(dragonCurObj).onClick = ShowORHideDragon;

            GameObject closeGo = mBehavior.GetCtrl("stand_close");
            UIEventListener.Get(closeGo).onClick = OnClose;
            GameObject chalengeGo = mBehavior.GetCtrl("fight_btn");
            UIEventListener.Get(chalengeGo).onClick = OnFight;

            GameObject SelectGo = mBehavior.GetCtrl("select_icon");
            gridParent = mBehavior.GetCtrl("grid_parent");
            dragonGrid = mBehavior.GetCtrl("embattle_dragon_grid");
            dragonItem = mBehavior.GetCtrl("embattle_dragon_item_obj");
            curDragonSprite = mBehavior.GetSprite("embattle_current_sprite");

            warningObj = mBehavior.GetCtrl("warning_obj");
            warningContentLab1 = mBehavior.GetLabel("contentLab1");
            warningEnemyName = mBehavior.GetLabel("EnemyNameLab");
            warningContentLab2 = mBehavior.GetLabel("contentLab2");
            warningFighting = mBehavior.GetLabel("fighting");
            warningEffect = mBehavior.GetSprite("warning_effect");
            warningContent = mBehavior.GetCtrl("warningContent");
            dragCtrl = SelectGo.GetComponent<EmbattleDragItemCtrl>();
            dragCtrl.SetEnable(false);
            mProPromController = BaseBehavior.GetControllerObj<EmbattlePropPromteController>(mBehavior.GetCtrl("prop_promt_obj"));
            mNatureRestrainController = NatureRestrainController.Create(mNatureRestrainPos);

            // These panels are turned back on in OnClose.
            UIManager.GetInstance().EnableAllMaskPanel(false);
            UIManager.GetInstance().EnableBasePanel(false);
        }

        public static DarkCaveEmbattleController Create(JsonValue enemyTeamJson)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            DarkCaveEmbattleController ctrl = BaseBehavior.GetControllerObj<DarkCaveEmbattleController>(go);
            ctrl.Init(enemyTeamJson);
            return ctrl;
        }

        /// <summary>
        /// Order matters: LoadSIInfo must fill mRetEmbattles and enemyInfos before Init3DModel and
        /// InitImpl read them, and the 3D scene must exist before InitImpl's coroutine builds teams
        /// in it.
        /// </summary>
        protected void Init(JsonValue enemyTeamJson)
        {
            enemyTeamJson_ = enemyTeamJson;
            JsonValue enemyTeamInfo = enemyTeamJson.Get("enemyTeamInfo");
            // The warning banner shows only when the enemy team carries a name; otherwise it stays
            // hidden.
            if (!enemyTeamInfo.Get("name").IsNull())
            {
                warningObj.SetActive(true);
                if (SessionManager.GetInstance().GetIsSoundOn())
                {
                    warningObj.GetComponent<AudioSource>().Play();
                }
                // Loops(-1, Yoyo) pulses the effect's alpha for as long as the banner lives.
                HOTween.To(warningEffect, 1.0f, new TweenParms().Prop("alpha", 1).Loops(-1, LoopType.Yoyo));
                // Slides the banner content to the panel centre; WarningOut later slides it off
                // again.
                HOTween.To(warningContent.transform, 1.0f, new TweenParms().Prop("localPosition", Vector3.zero)).Play();
                mBehavior.StartCoroutine(WarningOut());
                warningEnemyName.text = enemyTeamInfo.Get("name").GetString();
            }
            else
            {
                warningObj.SetActive(false);
            }
            warningContentLab1.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_find_player.ToString());
            warningContentLab2.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_player_attack.ToString());
            warningFighting.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_prepare_for_fighting.ToString());
            Title.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_title.ToString());
            OnFightBtnLab.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_on_fight.ToString());

            foreach (var i in embattleLabs)
            {
                i.Refresh();
            }
            LoadSIInfo();
            InitData();
            if (mIsFirst)
            {
                Init3DModel();
            }
            InitHeroDragon();
            // Updates the left and right scroll hints whenever the player stops dragging the icon
            // list.
            scrollView.onDragFinished = OnDragFinish;
            mBehavior.StartCoroutine(InitImpl());
        }

        /// <summary>
        /// Holds the banner in place for 3 seconds, slides it to x = -1400 over 1 second, and after
        /// a further 0.8 seconds stops the warning sound if it is still playing.
        /// </summary>
        IEnumerator WarningOut()
        {
            yield return new WaitForSeconds(3);
            Vector3 pos = warningContent.transform.localPosition;
            HOTween.To(warningContent.transform, 1.0f, new TweenParms().Prop("localPosition", new Vector3(-1400, pos.y, pos.z))).Play();
            yield return new WaitForSeconds(.8f);
            if (warningObj.GetComponent<AudioSource>().isPlaying)
            {
                warningObj.GetComponent<AudioSource>().Stop();
            }

        }

        /// <summary>
        /// Builds one item per owned dragon and marks the current one; when no dragon is owned the
        /// dragon panel is hidden and canAddDragon stays true, so a later call tries again.
        /// </summary>
        void InitHeroDragon()
        {
            if (canAddDragon)
            {
                alpha = gridParent.GetComponent<TweenAlpha>();
                scale = gridParent.GetComponent<TweenScale>();
                Dictionary<int, DragonInfo> dict = DragonManager.GetInstance().GetDragonMap();

                if (dict.Count <= 0)
                {
                    dragonObj.SetActive(false);
                    return;
                }

                dragonCurId = DarkCaveManager.GetInstance().GetDragonId();
                foreach (DragonInfo info in dict.Values)
                {
                    EmbattleDragonItemController itemCtrl = EmbattleDragonItemController.Create(dragonGrid, dragonItem, info.GetDragonId());
                    itemCtrl.SetDelegate(RefreshCurIcon);
                    if (info.GetDragonId() == dragonCurId)
                    {
                        // Here id equals dragonCurId, so RefreshCurIcon skips its change branch
                        // and only sets the sprite and sends the team; this matters because the
                        // hero icon may not exist yet on this first pass.
                        RefreshCurIcon(dragonCurId);
                        itemCtrl.GetGameObject().GetComponent<UIToggle>().startsActive = true;
                    }
                }
                dragonGrid.GetComponent<UIGrid>().Reposition();
                canAddDragon = false;
            }
        }

        /// <summary>
        /// Delegate for every dragon item. A new id repaints the hero's nature and marks
        /// dragonChange; any id sets the current-dragon sprite, whose name is the dragon id, and
        /// sends the line-up to the server for a fresh combat value.
        /// </summary>
        private void RefreshCurIcon(int id)
        {
            if (dragonCurId != id)
            {
                dragonCurId = id;
                dragonChange = true;
                // The hero's nature comes from the selected dragon, so the hero icon is repainted,
                // and the hero model's plate when there is one.
                int heroNature = DragonManager.GetInstance().GetConfigById(dragonCurId).GetNature();
                SIEmbattleIconCtrl iconCtrl = GetIconCtrlById(HeroManager.GetInstance().GetHeroInfo().GetCharactorId());
                iconCtrl.RefreshNature(heroNature);
                if (heroCtrl != null)
                {
                    heroCtrl.RefreshNature(heroNature);
                }
            }
            curDragonSprite.spriteName = id.ToString();
            ChangeBattleVal();
        }

        public void SetCallBack(SystemDelegate.VoidDelegate callBack)
        {
            mCallBack = callBack;
        }

        void TriggerCallBack()
        {
            if (mCallBack != null)
            {
                mCallBack();
            }
        }

        void ShowORHideDragon(GameObject go)
        {
            if (isPlay)
            {
                alpha.PlayForward();
                scale.PlayForward();
                mNatureRestrainPos.SetActive(false);
                dragonExitObj.SetActive(true);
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
        void HideDragon(GameObject go)
        {
            if (!isPlay)
            {
                alpha.PlayReverse();
                scale.PlayReverse();
                mNatureRestrainPos.SetActive(true);
                dragonExitObj.SetActive(false);
            }
            isPlay = true;
            EventNotificationCenter.GetInstance().Broadcast<int, bool>("embattle_adviace_show", 0, false);
        }

        /// <summary>
        /// Copies the saved team into both mRetEmbattles and orignTeam, or leaves both all zero
        /// with combat 0 when none is saved, then fills enemyInfos from the enemy JSON.
        /// </summary>
        protected void LoadSIInfo()
        {
            int total = 0;

            mRetEmbattles = new int[ENEMY_MAX_COUNT];
            orignTeam = new int[ENEMY_MAX_COUNT];
            int[] embattles = new int[ENEMY_MAX_COUNT];


            if (DarkCaveManager.GetInstance().GetMyTeam() != null)
            {
                embattles = DarkCaveManager.GetInstance().GetMyTeam();
                total = DarkCaveManager.GetInstance().GetMyTeamCombat();
            }

            for (int i = 0; i < embattles.Length; i++)
            {
                mRetEmbattles[i] = embattles[i];
                orignTeam[i] = mRetEmbattles[i];
            }

            battleVal.text = total.ToString();
            battleVal1.text = total.ToString();
            // Reset so CreateEnemyInfo takes the equipment from the first enemy it reads.
            enemyEquipData = null;
            JsonValue battleUnit = enemyTeamJson_.Get("enemyTeamInfo");
            JsonValue retinfos = battleUnit.Get("teamInfo");
            JsonValue retArray = battleUnit.Get("team");
            // The "team" array holds a unit id per slot, 0 for empty; each id is matched to the
            // "teamInfo" entry with the same charactorId, and the last match wins.
            for (int i = 0; i < retArray.GetLength(); i++)
            {
                int index = -1;
                if (retArray.Get(i).GetInt() == 0)
                {
                    enemyInfos[i] = null;
                    continue;
                }
                for (int j = 0; j < retinfos.GetLength(); j++)
                {
                    JsonValue enemyInfo = retinfos.Get(j);
                    int unitId = enemyInfo.Get("charactorId").GetInt();
                    if (unitId == retArray.Get(i).GetInt())
                    {
                        index = j;
                    }
                }
                DarkCaveEnemyInfo info = CreateEnemyInfo(retinfos.Get(index));
                enemyInfos[i] = info;
            }
            enemyBattleVal.text = battleUnit.Get("battleCombat").GetInt().ToString();
            enemyBattleVal1.text = enemyBattleVal.text;

        }

        /// <summary>
        /// The prefab holds two children: "own_obj" gets the player's controller, wired to the drag
        /// handler, and the child named like the prefab gets the enemy's controller, which takes no
        /// role handling.
        /// </summary>
        protected void Init3DModel()
        {
            GameObject original = AssetBundleLoad.Instance.LoadObject<GameObject>(SI_3D_EMBATTLE_PATH, ".prefab");
            modelObject = GameObject.Instantiate(original);

            GameObject modelGo = null;
            GameObject otherModelGo = null;

            Transform modelTrans = modelObject.transform;
            int childCount = modelTrans.childCount;
            for (int i = 0; i < childCount; i++)
            {
                Transform child = modelTrans.GetChild(i);
                if (child.gameObject.name.Equals("own_obj"))
                {
                    modelGo = child.gameObject;
                }
                else if (child.gameObject.name.Equals(SI_3D_EMBATTLE_PATH))
                {
                    otherModelGo = child.gameObject;
                }
            }

            mHandler = modelObject.GetComponent<EmbattleHandler>();
            mHandler.AddChangeCallback(Handler3DAjust);
            otherEmbattleCtrl = BaseBehavior.GetControllerObj<Embattle3DController>(otherModelGo);
            otherEmbattleCtrl.AddCreateModelCallback(OnPostOtherCreateModel);
            otherEmbattleCtrl.SetCanHandlerRole(false);
            mHandler3DCtrl = BaseBehavior.GetControllerObj<Embattle3DController>(modelGo);
            mHandler3DCtrl.AddCreateModelCallback(OnPostSelfCreateModel);
            mHandler3DCtrl.SetDetectHandler(mHandler);
        }
        /// <summary>
        /// Each yield return 0 waits a frame, so the panel draws before the 3D teams and the icon
        /// list are built. mIsFirst is cleared only after InitAllEidolonList, which needs it to
        /// create the icon controls.
        /// </summary>
        protected IEnumerator InitImpl()
        {
            yield return 0;
            mBehavior.StartCoroutine(Init3DModelImpl());
            yield return 0;
            if (mIsFirst)
            {
                CreateNatureItem();
            }
            InitAllEidolonList();
            InitHeroDragon();
            mIsFirst = false;
            mBehavior.StartCoroutine(SetKeyBtn());
            yield return 0;
        }

        /// <summary>
        /// The enemy side is built once; the own side is rebuilt on every pass from mRetEmbattles,
        /// and the drag handler is attached again afterwards.
        /// </summary>
        protected IEnumerator Init3DModelImpl()
        {
            if (mIsFirst)
            {
                otherEmbattleCtrl.InitHeroEquip(enemyEquipData);
                yield return mBehavior.StartCoroutine(otherEmbattleCtrl.RefreshTeam(GetEnemyEmbattle()));
            }
            mHandler3DCtrl.InitHeroEquip();
            yield return mBehavior.StartCoroutine(mHandler3DCtrl.RefreshTeam(mRetEmbattles));
            mHandler3DCtrl.SetDetectHandler(mHandler);
            mBehavior.RecordUI(mBehavior.transform, true);
        }

        /// <summary>
        /// Puts unitId into slot pos: the unit that was there gets its icon back to available and
        /// leaves mSelectItemIndexs, and a non-zero new unit is recorded with its icon index
        /// replayIndex and marked in the line-up. Then the server gets the new team and the icons
        /// are refreshed.
        /// </summary>
        protected override void SetEmbattleData(int pos, int unitId, int replayIndex = -1)
        {
            int origId = mRetEmbattles[pos];
            if (mSelectItemIndexs.ContainsKey(origId))
            {
                SetIconState(mAllIconCtrls[mSelectItemIndexs[origId]], true);
                mSelectItemIndexs.Remove(origId);
            }
            mRetEmbattles[pos] = unitId;
            if (unitId != 0)
            {
                mSelectItemIndexs[unitId] = replayIndex;
                SetIconState(mAllIconCtrls[replayIndex], false);
            }
            ChangeBattleVal();
            RefreshIcons();
        }

        /// <summary>
        /// Sends the current team, the team key and the dragon id to the server; the reply goes to
        /// SuccessChangeBattleVal.
        /// </summary>
        protected void ChangeBattleVal()
        {
            short opCode = 25104;
            SocketNetCommand changeBattleInfo = new SocketNetCommand(mBehavior, opCode, SuccessChangeBattleVal);
            changeBattleInfo.AddField("team", GetTeamJson());
            changeBattleInfo.AddField("teamKey", "darkCaveTeam");
            changeBattleInfo.AddField("dragonId", dragonCurId);
            SocketManager.GetInstance().Send(changeBattleInfo);
        }

        /// <summary>
        /// Stores the server's reply in DarkCaveManager, shows the new combat value and updates the
        /// property prompt. After a one-key line-up, this reply is what triggers InitImpl, so the
        /// 3D team and icons are rebuilt only once the server has accepted the new team.
        /// </summary>
        void SuccessChangeBattleVal(JsonValue json)
        {
            DarkCaveManager.GetInstance().InitInfo(json);
            battleVal.text = DarkCaveManager.GetInstance().GetMyTeamCombat().ToString();
            battleVal1.text = DarkCaveManager.GetInstance().GetMyTeamCombat().ToString();
            if (mProPromController != null)
            {
                mProPromController.Show(mRetEmbattles, dragonCurId);
            }
            if (canKeyEmbattle)
            {
                canKeyEmbattle = false;
                mBehavior.StartCoroutine(InitImpl());
            }
        }

        /// <summary>
        /// flag true means out of the line-up. Besides the icon's look, the first character of its
        /// name becomes IN_EMbattle or NO_IN_EMBATTLE, keeping the rest of the name built in
        /// InitAllEidolonList.
        /// </summary>
        protected void SetIconState(BaseEmbattleIconCtrl ctrl, bool flag)
        {
            SIEmbattleIconCtrl iconCtrl = ctrl as SIEmbattleIconCtrl;
            char val;
            if (!flag)
            {
                iconCtrl.SetInEmbattle();
                val = IN_EMbattle;
                SetDragonObjState(ctrl.GetUnitId(), true);
            }
            else
            {
                iconCtrl.SetNoInEmbattle();
                val = NO_IN_EMBATTLE;
                SetDragonObjState(ctrl.GetUnitId(), false);
            }
            string itemName = iconCtrl.GetName();
            itemName = string.Format("{0}{1}", val, itemName.Substring(1));
            iconCtrl.SetName(itemName);
        }

        /// <summary>
        /// Shows or hides the dragon panel when the unit id lies from 1 to 100; other ids leave it
        /// alone. With no dragons owned the panel is always hidden.
        /// </summary>
        void SetDragonObjState(int id, bool val)
        {
            Dictionary<int, DragonInfo> dict = DragonManager.GetInstance().GetDragonMap();

            if (dict.Count <= 0)
            {
                dragonObj.SetActive(false);
                return;
            }
            if (id >= 1 && id <= 100)
            {
                dragonObj.SetActive(val);
            }
        }

        /// <summary>
        /// Disables the button until InitImpl re-enables it, builds a team with RobInitTeam and
        /// sends it; canKeyEmbattle makes the reply rebuild the screen.
        /// </summary>
        protected void OnKeyEmbattle(GameObject go)
        {
            mKeyEmbattle.GetComponent<Collider>().enabled = false;
            mRetEmbattles = RobInitTeam();
            canKeyEmbattle = true;
            ChangeBattleVal();

        }

        /// <summary>
        /// Hero goes to index 0 and up to five eidolons from GetEidolonByBattleVal to indexes 1 to
        /// 5; the array is then reversed. Example: hero H and eidolons A, B, C give [H, A, B, C, 0,
        /// 0], returned as [0, 0, C, B, A, H]. From a seventh eidolon on, entries are skipped.
        /// </summary>
        int[] RobInitTeam()
        {
            Dictionary<int, EidolonInfo> eiInfos = new Dictionary<int, EidolonInfo>();
            eiInfos = EidolonManager.GetInstance().GetEidolonInfoMap();
            EidolonInfo[] robInit = EidolonManager.GetInstance().GetEidolonByBattleVal(eiInfos);
            int[] newEmbattle = new int[ENEMY_MAX_COUNT];
            int embattleCount = 0;
            for (int i = 0; i < robInit.Length; i++)
            {
                if (i == 0)
                {
                    HeroInfo hero = HeroManager.GetInstance().GetHeroInfo();
                    newEmbattle[i] = hero.GetCharactorId();
                }
                // embattleCount caps the eidolons at five, so i + 1 stays within the six slots.
                if (embattleCount < 5)
                {
                    {
                        newEmbattle[i + 1] = robInit[i].GetEidolonID();
                        embattleCount++;
                    }
                }
            }
            for (int i = 0; i < (newEmbattle.Length) / 2; i++)
            {
                int temp = newEmbattle[i];
                newEmbattle[i] = newEmbattle[(newEmbattle.Length - 1) - i];
                newEmbattle[(newEmbattle.Length - 1) - i] = temp;
            }
            return newEmbattle;
        }

        /// <summary>
        /// One enemy slot's unit as read from the enemy team JSON; hpPercent is always set to 1
        /// here.
        /// </summary>
        public class DarkCaveEnemyInfo
        {
            public int unitId;
            public int star;
            public int level;
            public int nature;
            public int pos;
            public float hpPercent;
        }

        IEnumerator SetKeyBtn()
        {
            yield return new WaitForSeconds(0.5f);
            mKeyEmbattle.GetComponent<Collider>().enabled = true;
        }

        protected void OnPostSelfCreateModel(GameObject obj, int unitId)
        {

            PlayerModel playerModel = obj.GetComponent<PlayerModel>();
            if (playerModel != null)
            {
            }
        }
        protected void OnPostOtherCreateModel(GameObject obj, int unitId)
        {
            PlayerModel playerModel = obj.GetComponent<PlayerModel>();
        }

        /// <summary>
        /// Icon 0 is the hero and icons 1..n are the eidolons in map order, so the array has count
        /// + 1 entries. Each icon is first reset to out of the line-up, then marked in, with its
        /// index in mSelectItemIndexs, when its unit id is in mRetEmbattles.
        /// </summary>
        protected void InitAllEidolonList()
        {
            List<EidolonInfo> allInfo = new List<EidolonInfo>(EidolonManager.GetInstance().GetEidolonInfoMap().Values);
            if (mIsFirst)
            {
                mAllIconCtrls = new SIEmbattleIconCtrl[allInfo.Count + 1];
            }
            float isHelp = 1.0f;
            int lv;
            int star;
			string ui;
            int nature;
            int unitId;
            int heroState;
            List<int> haveFashions = HeroManager.GetInstance().GetHeroInfo().GetFashions();
            char embattleState = NO_IN_EMBATTLE;
            for (int i = 0; i <= allInfo.Count; i++)
            {
                embattleState = NO_IN_EMBATTLE;
                if (i == 0)
                {
                    HeroInfo heroInfo = HeroManager.GetInstance().GetHeroInfo();
                    lv = heroInfo.GetLevel();
                    star = heroInfo.GetStar();
					// The hero's nature comes from the current dragon's config, or 0 when that
					// dragon has no config.
					if (DragonManager.GetInstance ().GetConfigById (dragonCurId) == null) {
                        nature = 0;
                    } else {
						nature = DragonManager.GetInstance ().GetConfigById (dragonCurId).GetNature ();
                    }
                    unitId = heroInfo.GetCharactorId();
                    heroState = 1;
                }
                else
                {
                    embattleState = NO_IN_EMBATTLE;
                    EidolonInfo info = allInfo[i - 1];
					unitId = info.GetEidolonID();
                    lv = info.GetLevel();
                    star = info.GetStar();
                    nature = info.GetNature();
                    heroState = 2;
                }
                isHelp = 1.0f;
                if (mIsFirst)
                {
                    mAllIconCtrls[i] = SIEmbattleIconCtrl.Create(mPreRoleItem, iconContainer.gameObject, unitId, lv, star, nature, isHelp, i, 0.3f);
                    mAllIconCtrls[i].SetCallback(OnSelectItem);
                }
                SetIconState(mAllIconCtrls[i], true);
                for (int index = 0; index < mRetEmbattles.Length; index++)
                {
                    if (mRetEmbattles[index] == unitId)
                    {
                        embattleState = IN_EMbattle;
                        mSelectItemIndexs[unitId] = i;
                        SetIconState(mAllIconCtrls[i], false);
                        break;
                    }
                }
                // Name layout: state char, hero flag (1 hero, 2 eidolon), levels below max in
                // three digits, stars below max in two, nature, unit id. Example: out of line-up,
                // hero, max level 100 at level 40, max star 6 at star 5, nature 3, id 1001 gives
                // "110600131001".
                mAllIconCtrls[i].SetName(string.Format("{4}{5}{0:000}{1:00}{2}{3}", GlobalConfig.GetInstance().GetEidolonMaxLevel() - lv, GlobalConfig.GetInstance().GetEidolonMaxStar() - star, nature, unitId, embattleState, heroState));
            }
            if (mProPromController != null)
            {
                mProPromController.Show(mRetEmbattles, 0);
            }
            RefreshIcons();
        }
        /// <summary>
        /// Reads the cost list from config and takes the entry at hasBuyNum, clamped to the last
        /// entry. Example: for [10, 20, 50], hasBuyNum 1 gives 20 and hasBuyNum 2 or 5 gives 50.
        /// </summary>
        public int GetBuyCountCostNum(int hasBuyNum)
        {
            string result = GlobalConfig.GetInstance().GetGameValueByKey("playerStrongholdReliveCostMoney");
            JsonValue json = JsonUtility.ToObjectFromJS(result);
            int costIndex = 0;
            if (hasBuyNum >= json.GetLength() - 1)
            {
                costIndex = json.GetLength() - 1;
            }
            else
            {
                costIndex = hasBuyNum;
            }
            return json.Get(costIndex).GetInt();
        }
        /// <summary>
        /// Sends the line-up only if the team differs from orignTeam or the dragon changed, then
        /// ends the panel and turns back on the panels the constructor turned off.
        /// </summary>
        protected void OnClose(GameObject go)
        {
            if (HaveChangeEmbattle(orignTeam) || dragonChange)
            {
                ChangeBattleVal();
            }
            mBehavior.StartCoroutine(DestroyModel());
            mRoot.End();
            UIManager.GetInstance().EnableAllMaskPanel(true);
            UIManager.GetInstance().EnableBasePanel(true);
        }

        /// <summary>
        /// Waits a frame, destroys the 3D scene and then calls the callback set by SetCallBack, if
        /// any.
        /// </summary>
        IEnumerator DestroyModel()
        {
            yield return 0;
            GameObject.DestroyImmediate(modelObject);
            TriggerCallBack();
        }

        /// <summary>
        /// Needs at least one slot with a positive id, or a tip is shown and nothing is sent. The
        /// request carries the current floor, the team and the dragon id stored in DarkCaveManager.
        /// </summary>
        void OnFight(GameObject go)
        {
            if (isFight)
            {
                return;
            }
            bool haveEidolon = false;
            for (int i = 0; i < GetTeamJson().GetLength(); i++)
            {
                if (GetTeamJson().Get(i).GetInt() > 0)
                {
                    haveEidolon = true;
                    break;
                }
            }
            if (!haveEidolon)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_point_no_eidolon_tip"), true);
                return;
            }
            isFight = true;
            short fightCommond = 29002;
            SocketNetCommand battleReq = new SocketNetCommand(fightCommond, OnBattleReqSuccess, OnBattleReqFail);
            battleReq.AddField("caveId", DarkCaveManager.GetInstance().GetCurFloor());
            battleReq.AddField("team", GetTeamJson());
            battleReq.AddField("dragonId", DarkCaveManager.GetInstance().GetDragonId());
            SocketManager.GetInstance().Send(battleReq);
        }

        /// <summary>
        /// Saves a changed team to DarkCaveManager, hides the warning banner and loads the battle
        /// scene, which returns to the current scene with the store UI state.
        /// </summary>
        void OnBattleReqSuccess(JsonValue jsonData)
        {
            if (HaveChangeEmbattle(orignTeam))
            {
                DarkCaveManager.GetInstance().SetMyTeam(mRetEmbattles);
            }
            warningObj.SetActive(false);
            JsonValue battle_param = jsonData.Get("battleParam");
            DarkCaveBattleSceneHandler.Wrap(battle_param, DarkCaveManager.GetInstance().GetCurFloor());
            var sceneName = BattleSceneFactory.GetSceneName(TBBattleType.darkCaveBattle, battle_param);
            BattlePlayerScene scene = new BattlePlayerScene(battle_param, sceneName);
            scene.Init();
            scene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
            scene.SetBackUIState(SceneBackUIState.storeContent);
            HTSceneManager.GetInstance().LoadScene(scene);
        }

        /// <summary>
        /// Only the two listed error codes in "sc" show a tip; other codes show nothing.
        /// </summary>
        void OnBattleReqFail(JsonValue jsonData)
        {
            if (jsonData.Get("sc").GetInt() == (int)DarkCaveErrorKey.no_enough_restart_time)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(DarkCaveErrorKey.no_enough_restart_time.ToString()), true);
            }
            if (jsonData.Get("sc").GetInt() == (int)DarkCaveErrorKey.sweep_can_not_restart)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(DarkCaveErrorKey.sweep_can_not_restart.ToString()), true);
            }
        }

        /// <summary>
        /// unitId is read from the "icon" field. The equipment is taken when none has been stored
        /// yet, or when the stored list is empty.
        /// </summary>
        protected DarkCaveEnemyInfo CreateEnemyInfo(JsonValue data)
        {
            DarkCaveEnemyInfo info = new DarkCaveEnemyInfo();
            info.unitId = data.Get("icon").GetInt();
            info.pos = data.Get("pos").GetInt();
            info.star = data.Get("star").GetInt();
            info.level = data.Get("level").GetInt();
            info.nature = data.Get("nature").GetInt();
            info.hpPercent = 1;
            if (enemyEquipData != null && enemyEquipData.GetLength() == 0)
            {
                enemyEquipData = data.Get("equipmentIds");
            }
            if (enemyEquipData == null)
            {
                enemyEquipData = data.Get("equipmentIds");
            }
            return info;
        }

        /// <summary>
        /// Linear search over all icon controls; returns null when no icon has this unit id.
        /// </summary>
        protected SIEmbattleIconCtrl GetIconCtrlById(int unitId)
        {
            foreach (BaseEmbattleIconCtrl ctrl in mAllIconCtrls)
            {
                if (ctrl != null && ctrl.GetUnitId() == unitId)
                {
                    return ctrl as SIEmbattleIconCtrl;
                }
            }
            return null;
        }

        protected DarkCaveEnemyInfo GetEnemyInfoById(int unitId)
        {
            foreach (DarkCaveEnemyInfo info in enemyInfos)
            {
                if (info != null && info.unitId == unitId)
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// Turns enemyInfos into a six-slot id array, with 0 for empty slots, for the enemy 3D
        /// controller.
        /// </summary>
        protected int[] GetEnemyEmbattle()
        {
            int[] embattle = new int[DarkCaveEmbattleController.ENEMY_MAX_COUNT];
            DarkCaveEmbattleController.DarkCaveEnemyInfo enemyInfo;
            for (int i = 0; i < DarkCaveEmbattleController.ENEMY_MAX_COUNT; i++)
            {
                enemyInfo = enemyInfos[i];
                if (enemyInfo != null)
                {
                    embattle[i] = enemyInfo.unitId;
                    continue;
                }
                embattle[i] = 0;
            }
            return embattle;
        }

        protected bool HasRoleInEmbattle()
        {
            foreach (int unitId in mRetEmbattles)
            {
                if (unitId != 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scrollbar value 0 is the start, so only the right hint shows; 1 is the end, so only the
        /// left shows; any value in between shows both.
        /// </summary>
        protected void OnDragFinish()
        {
            float x = scrollView.horizontalScrollBar.value;
            if (x == 0)
            {
                mRightDragObj.SetActive(true);
                mLeftDragObj.SetActive(false);
            }
            else if (x == 1)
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
    }
}
