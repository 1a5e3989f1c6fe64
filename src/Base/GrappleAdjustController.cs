/*
 * Drives the grapple lineup adjustment panel: a left list of owned companions sorted by combat,
 * three teams of six slots, an optional dragon choice and a buff for each team. Moves arrive as
 * (id, target slot, source slot) on the "grapple_embattle_refresh" event or from left-list clicks,
 * and RefreshIcon resolves all of them. A slot is addressed globally as team * 6 + position. Moves
 * are checked against a limit of three placed members per team and a minimum of one, and ids in
 * the hero range are never taken out. Closing sends every team's six ids, the buff list and the
 * chosen dragon; the reply then refreshes notifications, runs the registered callbacks and ends
 * the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 格斗阵容调整
/// </summary>
namespace Base
{
    public class GrappleAdjustController
    {
        #region 变量定义

        private const int ATTACK_TEAM = 0;
        private const int DEFEND_TEAM = 1;
        private const string GUI_PATH = "grappleAdjustPanel";
        /// <summary>
        /// Slots per team. The code uses the literal 6 in the same role, so a global slot index is
        /// team * 6 + position; for example 14 is team 2, position 2.
        /// </summary>
        private const int EMBATTLE_MAX_NUM = 6;
        private const short GRAPPLE_ADJUST_CMD = NetProtocol.GRAPPLE_EM_BATTLE;

        protected GrappleAdjustController grappleController;
        /// <summary>
        /// Team controllers in teamArray order, so a list position equals the team number;
        /// InitEmBattleInfo clears and refills the list.
        /// </summary>
        private List<GrappleAdjustTeamController> teamList = new List<GrappleAdjustTeamController>();

        private DetailDialogController detailCtrl;

        private LSharpBehavior mBehaviour;
        private UIComponent mRoot;

        private GameObject exitBtn;

        private GameObject emEidolonItem;
        protected GameObject battleObj;
        private GameObject itemParent;
        private UIScrollView scollView;

        private GameObject attackBtn;
        private GameObject defendBtn;
        /// <summary>
        /// Three team roots fix the valid global slot range at 0..17; RefreshIcon treats any target
        /// index beyond that as a removal.
        /// </summary>
        private GameObject[] teamArray = new GameObject[3];

        protected GameObject dragonObj;
        protected GameObject dragonCurObj;
        private GameObject gridParent;
        protected GameObject dragonGrid;
        protected GameObject dragonItem;
        private TweenAlpha alpha;
        private TweenScale scale;

        protected int mCurTeamIndex = 0;
        protected int mEmbattleType = 0;
        /// <summary>
        /// The dragon id sent with the lineup. Only RefreshCurIcon sets it, either for the current
        /// attack dragon at start or when a dragon item is picked.
        /// </summary>
        private int dragonId;
        private int dragonCurId;
        /// <summary>
        /// True when the next toggle should play the dragon list tweens forward; false after they
        /// have been played forward.
        /// </summary>
        private bool isPlay = true;

        private UISprite emBattleDragonBg;
        protected UISprite curDragonSprite;
        private string curDragonSpriteName;

        private UISprite mGrappleDefendNotifIcon;
        private BJLanguageTextPair grappleTitleText;
        private BJLanguageTextPair attackTeamText;
        private UILabel attackTeamText1;
        private BJLanguageTextPair defendTeamText;
        private UILabel defendTeamText1;

        private EidolonInfo[] infos;
        /// <summary>
        /// Left-list items keyed by companion id. isEidolonInBattle reports their up state, so this
        /// must be filled before the teams are built.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, GrappleAdjustItemController> eidolonListDic_ = new System.Collections.Generic.Dictionary<int, GrappleAdjustItemController>();

        /// <summary>
        /// One buff id per team, indexed by team number. InitEmBattleInfo replaces this default
        /// with the list from the grapple info, and UpdateBuffs writes into that list.
        /// </summary>
        private List<int> mBuffs = new List<int>(){1,1,1};

        /// <summary>
        /// Both this and isBackToEidolon must be true for the server reply to close the panel;
        /// otherwise the reply only rebuilds the lineup.
        /// </summary>
        private bool isExit_;
        private bool isBackToEidolon = false;

        private SystemDelegate.VoidDelegate callBack_;
        private SystemDelegate.VoidDelegate voidCallBack_;

        private GameObject quickEmBattleBtn;
        private BJLanguageTextPair quickEmBattleText;

        private Dictionary<int, DragonInfo> dragonMap;

        #endregion

        #region 控制

        public GrappleAdjustController(LSharpBehavior behaviour)
        {
            mBehaviour = behaviour;
            mRoot = mBehaviour.GetComponent<UIComponent>();

            exitBtn = mBehaviour.GetCtrl("grapple_close");
            emEidolonItem = mBehaviour.GetCtrl("embattle_icon");
            itemParent = mBehaviour.GetCtrl("container");          
            UIEventListener.Get(exitBtn).onClick = OnExit;
            scollView = mBehaviour.GetCtrl("scrollview").GetComponent<UIScrollView>();
            dragonObj = mBehaviour.GetCtrl("embattle_dragon_obj");
            dragonCurObj = mBehaviour.GetCtrl("embattle_dragon_current_obj");
            UIEventListener.Get(dragonCurObj).onClick = ShowORHideDragon;
            gridParent = mBehaviour.GetCtrl("grid_parent");
            dragonGrid = mBehaviour.GetCtrl("embattle_dragon_grid");
            dragonItem = mBehaviour.GetCtrl("embattle_dragon_item_obj");

            attackBtn = mBehaviour.GetCtrl("grapple_attack_btn");
            defendBtn = mBehaviour.GetCtrl("grapple_defend_btn");
            teamArray[0] = mBehaviour.GetCtrl("team1_obj");
            teamArray[1] = mBehaviour.GetCtrl("team2_obj");
            teamArray[2] = mBehaviour.GetCtrl("team3_obj");

            grappleTitleText = mBehaviour.GetTextPair("eidolon_grapple_title");
            attackTeamText   = mBehaviour.GetTextPair("grapple_attack_team_label");
            defendTeamText   = mBehaviour.GetTextPair("grapple_defend_team_label");
            attackTeamText1 = mBehaviour.GetLabel("unselect_attack_label");
            defendTeamText1 = mBehaviour.GetLabel("unselect_defend_label");
            
            curDragonSprite = mBehaviour.GetSprite("embattle_current_sprite");
            curDragonSpriteName = curDragonSprite.spriteName;
            emBattleDragonBg = mBehaviour.GetSprite("embattle_dragon_bg");
            mGrappleDefendNotifIcon = mBehaviour.GetSprite("grapple_defend_notif_icon");

            quickEmBattleBtn = mBehaviour.GetCtrl("team_quick_embattle_btn");
            quickEmBattleText = mBehaviour.GetTextPair("team_quick_embattle_text");
            quickEmBattleText.Refresh();
            UIEventListener.Get(quickEmBattleBtn).onClick = OnOneKeyEmbattle;
            
            // Drag and quick-fill moves arrive as (id, target global slot, source global slot).
            // OnDestroy removes this listener again.
            EventNotificationCenter.GetInstance().AddListener<int, int, int>("grapple_embattle_refresh", RefreshIcon);
            // CreateEidolonItem must run before InitEmBattleInfo. Building the teams reports each
            // placed id to SetEidolonIconState, which can only mark items already in
            // eidolonListDic_. Quick fill also reads the infos array filled here.
            CreateEidolonItem();
            InitEmBattleInfo();
            RefreshDragon();

            // The text refresh is deferred to the root's "NextFrame" event, registered under this
            // behaviour's instance id.
            mRoot.AddEventListener("NextFrame", NextFrame, mBehaviour.GetInstanceID().ToString());
        }

        private void NextFrame(GameObject go)
        {
            RefreshText();
        }

        /// <summary>
        /// The unselected-state labels copy the text pairs' labels. The pairs are therefore
        /// refreshed first, so both states show the same wording.
        /// </summary>
        void RefreshText()
        {
            attackTeamText.Refresh();
            defendTeamText.Refresh();
            attackTeamText1.text = attackTeamText.label.text;
            defendTeamText1.text = defendTeamText.label.text;
            grappleTitleText.Refresh();
        }

            #endregion
        /// <summary>
        /// 创建容器
        /// </summary>
        /// <returns></returns>
        public static GrappleAdjustController Create()
        {
            // Loads the panel prefab by GUI_PATH and returns the controller attached to the new
            // object.
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            GrappleAdjustController controller = BaseBehavior.GetControllerObj<GrappleAdjustController>(obj);
            return controller;
        }

        /// <summary>
        /// ExitTrue runs the stored callbacks, callBack_ before voidCallBack_, just before the
        /// panel ends; either one may be left null.
        /// </summary>
        public void SetCallBack(SystemDelegate.VoidDelegate callBack)
        {
            callBack_ = callBack;
        }

        public void SetDelegate(SystemDelegate.VoidDelegate callBack)
        {
            voidCallBack_ = callBack;
        }

        #region 龙
        private void RefreshDragon()
        {
            InitDragon();
        }

        /// <summary>
        /// With no dragons, the whole dragon area is hidden and dragonId is not set here. Otherwise
        /// one item is created per dragon, and the one matching the attack dragon id becomes the
        /// current icon and starts toggled on. The background grows by 120 in width and moves up 50
        /// per dragon; for example, three dragons add 360 to the width and 150 to the y position.
        /// </summary>
        private void InitDragon()
        {
            alpha = gridParent.GetComponent<TweenAlpha>();
            scale = gridParent.GetComponent<TweenScale>();

            dragonMap = DragonManager.GetInstance().GetDragonMap();

            if (dragonMap.Count == 0)
            {
                dragonObj.SetActive(false);
            }
            else
            {
                dragonCurId = EidolonGrappleManager.GetInstance().GetGrappleInfo().GetAttackDragonId();
                foreach (DragonInfo dragon in dragonMap.Values)
                {
                    EmbattleDragonItemController dragonItemCtrl = EmbattleDragonItemController.Create(dragonGrid, dragonItem, dragon.GetDragonId());

                    // Picking a dragon item calls RefreshCurIcon, which also sets the dragonId
                    // that SendEmBattleCommand sends.
                    dragonItemCtrl.SetDelegate(RefreshCurIcon);
                    dragonItemCtrl.GetGameObject().transform.Rotate(0, -180, -90);

                    if (dragon.GetDragonId() == dragonCurId)
                    {
                        RefreshCurIcon(dragonCurId);
                        dragonItemCtrl.GetGameObject().GetComponent<UIToggle>().startsActive = true;

                    }

                    emBattleDragonBg.width += 120;
                    emBattleDragonBg.gameObject.transform.localPosition = new Vector3(emBattleDragonBg.gameObject.transform.localPosition.x, 50 + emBattleDragonBg.gameObject.transform.localPosition.y, 
                        emBattleDragonBg.gameObject.transform.localPosition.z);
                }

                dragonGrid.GetComponent<UIGrid>().Reposition();
            }
        }

        /// <summary>
        /// Sets both the id to send and the current id, and shows the dragon through a sprite named
        /// by its id.
        /// </summary>
        private void RefreshCurIcon(int id)
        {
            dragonId = id;
            if (dragonCurId != id)
            {
                dragonCurId = id;
            }

            curDragonSprite.spriteName = id.ToString();
        }

        /// <summary>
        /// Plays the dragon list tweens forward while isPlay is true and in reverse otherwise, then
        /// flips isPlay so consecutive clicks alternate.
        /// </summary>
        private void ShowORHideDragon(GameObject go)
        {
            if (isPlay)
            {
                alpha.PlayForward();
                scale.PlayForward();
            }
            else
            {
                alpha.PlayReverse();
                scale.PlayReverse();
            }

            isPlay = !isPlay;
        }

        /// <summary>
        /// Plays the tweens in reverse only if they were last played forward, and leaves isPlay
        /// true so the next toggle plays forward again.
        /// </summary>
        private void HideDragon(GameObject go)
        {
            if (!isPlay)
            {
                alpha.PlayReverse();
                scale.PlayReverse();
            }

            isPlay = true;
        }

        #endregion


        #region 出战物品操作

        /// <summary>
        /// 刷新阵型里物品
        /// </summary>
        /// <param name="id"></param>
        /// <param name="changedIndex">左边阵型index</param>
        /// <param name="dragIndex">换下来队伍里里对应的index</param>
        /// <returns></returns>
        private void RefreshIcon(int id, int changedIndex, int dragIndex)
        {
            // Splits a global slot into team and position; changedIndex 8 gives team 1, position
            // 2. A negative changedIndex (from OnDownClick) or one past the last team goes to
            // DownEmbattle as a removal from dragIndex.
            int whichTeam = changedIndex / 6;

            int eidolonIndex = changedIndex % 6;

            if (changedIndex < 0 || whichTeam >= teamArray.Length)
            {
                DownEmbattle(id, dragIndex);
                return;
            }

            // A dragIndex of 0 or more means the id came from another slot; -1 means it comes from
            // the left list.
            if (dragIndex >= 0)
            {
                // When the target is occupied, the two ids swap, so neither team's member count
                // changes and no capacity check is needed. For example, dragging slot 2's id onto
                // occupied slot 9 puts slot 9's id into slot 2. Both teams' powers are then
                // recomputed.
                if (teamList[whichTeam].GetTeamItem(eidolonIndex).IsHaveEidolonInBattle())
                {
                    int dragId = teamList[whichTeam].GetTeamItem(eidolonIndex).GetEidolonId();

                    GetTeamItemByIndex(dragIndex).RefreshIcon(dragId, false);
                    teamList[whichTeam].GetTeamItem(eidolonIndex).RefreshIcon(id, false);

                    teamList[whichTeam].SetTeamPower(UpdatePower(whichTeam));
                    teamList[dragIndex / 6].SetTeamPower(UpdatePower(dragIndex / 6));
                }
                else
                {
                    // When the target is empty, a move across teams adds one member to the target
                    // and removes one from the source. It therefore needs room in the target
                    // (fewer than three) and at least two members in the source. Within one team
                    // the count is unchanged, so the move is always allowed. The empty target's id
                    // is written back into the source slot.
                    int dragWhichTeam = dragIndex / 6;
                    if ((teamList[whichTeam].IsCanEmBattle() && GetWhichTeamById(dragIndex).isCanDownEmbattle()) || dragWhichTeam == whichTeam)
                    {
                        int dragId = teamList[whichTeam].GetTeamItem(eidolonIndex).GetEidolonId();
                        GetTeamItemByIndex(dragIndex).RefreshIcon(dragId, false);
                        teamList[whichTeam].GetTeamItem(eidolonIndex).RefreshIcon(id, false);

                        teamList[whichTeam].SetTeamPower(UpdatePower(whichTeam));
                        teamList[dragIndex / 6].SetTeamPower(UpdatePower(dragIndex / 6));
                    }
                    else
                    {
                        BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("grapple_team_memer_num_tip"), true);
                    }
                }
            }
            else
            {
                // From the left list, a target holding a hero-range id is never replaced.
                // Otherwise the id is placed there with the true flag, and only that team's power
                // is recomputed. Capacity is not checked here; OnUpClick checks it before calling.
                int refreshId = teamList[whichTeam].GetTeamItem(eidolonIndex).GetEidolonId();
                if (refreshId > 0 && refreshId < 70000)
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("grapple_can_not_down_tip"), true);
                    return;
                }

                teamList[whichTeam].GetTeamItem(eidolonIndex).RefreshIcon(id, true);
                teamList[whichTeam].SetTeamPower(UpdatePower(whichTeam));
            }
        }

        /// <summary>
        /// Sums combat over the six slots of whichTeam only; other teams are iterated but skipped.
        /// Each nonzero id below 70001 adds the hero's combat value, and any other id adds that
        /// companion's. For example, the hero at 8000 plus one companion at 3000 gives 11000.
        /// </summary>
        private int UpdatePower(int whichTeam)
        {
            int power = 0;
            for (int i = 0; i < teamList.Count; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    if (i == whichTeam && teamList[i].GetTeamItem(j).GetEidolonId() > 0)
                    {
                        if (teamList[i].GetTeamItem(j).GetEidolonId() < 70001)
                        {
                            power += HeroManager.GetInstance().GetHeroInfo().GetBattleCombat();
                        }
                        else
                        {
                            power += EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(teamList[i].GetTeamItem(j).GetEidolonId()).GetBattleCombat();
                        }
                        
                    }
                }
            }

            return power;
        }

        /// <summary>
        /// Maps a global slot to its item; index 15 gives team 2, position 3.
        /// </summary>
        private TeamItemController GetTeamItemByIndex(int index)
        {
            int posInTeam = index % 6;
            return GetWhichTeamById(index).GetTeamItem(posInTeam);
        }

        /// <summary>
        /// Takes a global slot index, not a team number, and divides it by 6 to pick the team; for
        /// example, 7 returns teamList[1].
        /// </summary>
        public GrappleAdjustTeamController GetWhichTeamById(int whichTeam)
        {
            int teamIndex = whichTeam / 6;
            return teamList[teamIndex];
        }

        /// <summary>
        /// Removes an id from slot dragIndex. Hero-range ids are refused, and so is a removal from
        /// a team with only one member, so no team becomes empty. On success the left-list item
        /// drops its up state, the slot is set to 0 and that team's power is recomputed.
        /// </summary>
        private void DownEmbattle(int id, int dragIndex)
        {
            if (dragIndex < 0)
            {
                return;
            }

            if (id > 0 && id < 70000)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("grapple_can_not_down_tip"), true);
                return;
            }

            if (!GetWhichTeamById(dragIndex).isCanDownEmbattle())
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("grapple_team_min_eidolon_tip"), true);
            }
            else
            {
                if (eidolonListDic_.ContainsKey(id))
                {
                    eidolonListDic_[id].IconState(false);
                }

                GetTeamItemByIndex(dragIndex).RefreshIcon(0, false);
                teamList[dragIndex / 6].SetTeamPower(UpdatePower(dragIndex / 6));
            }
        }

        #endregion

        #region 上阵消息

        /// <summary>
        /// Closing saves first. The panel ends only after the server reply arrives, through
        /// EmBattleSuccess and ExitTrue.
        /// </summary>
        private void OnExit(GameObject go)
        {
            isBackToEidolon = true;
            SendEmBattleCommand(true);
        }

        /// <summary>
        /// Serialises the lineup as an array of teams, each an array of six slot ids in position
        /// order, e.g. [[a,0,b,0,0,0],[...],[...]].
        /// </summary>
        private void SendEmBattleCommand(bool isExit)
        {
            isExit_ = isExit;
            JsonValue jsonArray = JsonValue.Array();
            for (int i = 0; i < teamList.Count; i++)
            {
                JsonValue teamArray = JsonValue.Array();
                for (int j = 0; j < 6; j++)
                {
                    teamArray.Add(teamList[i].GetTeamItem(j).GetEidolonId());
                }

                jsonArray.Add(teamArray);
            }

            EmBattleCommand(jsonArray);
        }

        /// <summary>
        /// Copies mBuffs in team order, one buff id per team.
        /// </summary>
        private JsonValue GetBuffIdsJson()
        {
            JsonValue json = JsonValue.Array();
    
            for (int i = 0; i < mBuffs.Count; i++)
            {
                json.Add(mBuffs[i]);
            }

            return json;
        }

        //发送格斗调整上阵消息
        private void EmBattleCommand(JsonValue jsonArray)
        {
            // EmBattleSuccess handles the reply. The request carries the teams, the buff ids and
            // the dragonId chosen through RefreshCurIcon.
            SocketNetCommand netCommand = new SocketNetCommand(GRAPPLE_ADJUST_CMD, EmBattleSuccess);
            netCommand.AddField("teams", jsonArray);
            netCommand.AddField("buffIds", GetBuffIdsJson());
            netCommand.AddField("dragonId", dragonId);

            SocketManager.GetInstance().Send(netCommand);
        }

        /// <summary>
        /// Stores the returned fighting info first, so both branches see the updated grapple info.
        /// On the exit path, ExitTrue is passed to CheckHasFreeEidolon as its continuation.
        /// Otherwise every up item is reset and InitEmBattleInfo rebuilds the teams; their creation
        /// callback marks the placed companions as up again.
        /// </summary>
        private void EmBattleSuccess(JsonValue json)
        {
            GrappleInfo grappleInfo = EidolonGrappleManager.GetInstance().GetGrappleInfo();
            grappleInfo.InitFightingInfo(json.Get("eidolonFightingInfo"));

            if (isBackToEidolon && isExit_)
            {
                EidolonGrappleManager.GetInstance().CheckHasFreeEidolon(ExitTrue);
            }
            else
            {
                foreach (var item in eidolonListDic_.Values)
                {
                    if (item.IsUpState())
                    {
                        item.IconState(false);
                    }
                }
                InitEmBattleInfo();
            }
        }

        /// <summary>
        /// Refreshes the grapple notification checks and runs the stored callbacks before the root
        /// is ended.
        /// </summary>
        public void ExitTrue(GameObject go)
        {
            EidolonGrappleManager.GetInstance().CheckHasNotif();
            EidolonGrappleManager.GetInstance().CheckArenaEidolonNotif(2);
            EidolonGrappleManager.GetInstance().CheckEidolonGrappleNotif();
            if (callBack_ != null)
            {
                callBack_();
            }

            if (voidCallBack_ != null)
            {
                voidCallBack_();
            }
            mRoot.End();
        }

        /// <summary>
        /// Unregisters the refresh listener added in the constructor, so later broadcasts no longer
        /// reach RefreshIcon on this panel.
        /// </summary>
        public void OnDestroy()
        {
            eidolonListDic_.Clear();
            EventNotificationCenter.GetInstance().RemoveListener<int, int, int>("grapple_embattle_refresh", RefreshIcon);
           
        }

        #endregion



        #region 左边伙伴按钮逻辑

        /// <summary>
        /// infos comes back sorted strongest first and is kept for quick fill. Each companion id
        /// must be unique, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        private void CreateEidolonItem()
        {
            infos = GetEidolonsByBattleVal(EidolonManager.GetInstance().GetEidolonInfoMap());

            for (int i = 0; i < infos.Length; i++)
            {
                GrappleAdjustItemController item = GrappleAdjustItemController.Create(itemParent, emEidolonItem, infos[i]);
                eidolonListDic_.Add(infos[i].GetEidolonID(), item);
                item.SetCallBackFun(OnUpClick, OnDownClick);
            }

            scollView.ResetPosition();
        }

        /// <summary>
        /// Places the clicked companion into the first empty slot (id 0 or less) of the first team
        /// holding fewer than three members. Teams that are full or have no empty slot are passed
        /// over; if no slot qualifies, nothing happens.
        /// </summary>
        private void OnUpClick(int upId)
        {
            int len = teamList.Count;
            for (int j = 0; j < len; j++)
            {
                GrappleAdjustTeamController team = teamList[j];
                if (!team.IsCanEmBattle())
                {
                    continue;
                }
                TeamItemController[] itemArray = team.GetTeamItemArray();
                int leng = itemArray.Length;
                for (int i = 0; i < leng; i++)
                {
                    if (itemArray[i].GetEidolonId() > 0)
                    {
                        continue;
                    }
                    RefreshIcon(upId, itemArray[i].GetIndex(), -1);
                    return;
                }
            }
        }

        /// <summary>
        /// Finds the first slot holding downId across all teams and sends it to RefreshIcon as a
        /// removal (changedIndex -1); an id found in no slot is ignored.
        /// </summary>
        private void OnDownClick(int downId)
        {
            int len = teamList.Count;
            for (int j = 0; j < len; j++)
            {
                GrappleAdjustTeamController team = teamList[j];

                TeamItemController[] itemArray = team.GetTeamItemArray();
                int leng = itemArray.Length;
                for (int i = 0; i < leng; i++)
                {
                    if (itemArray[i].GetEidolonId() != downId)
                    {
                        continue;
                    }
                    RefreshIcon(downId, -1, itemArray[i].GetIndex());
                    return;
                }
            }
        }

        #endregion

        #region 按属性列出玩家拥有的伙伴

        /// <summary>
        /// 按战力降序排序 
        /// </summary>
        /// <param name="infoMap"></param>
        /// <returns></returns>
        public EidolonInfo[] GetEidolonsByBattleVal(Dictionary<int, EidolonInfo> infoMap)
        {
            // Bubble sort on a copy of the map's values, leaving infoMap unchanged. Swapping only
            // on strictly greater combat keeps ties in map order. For example, combats 300, 500,
            // 400 end as 500, 400, 300. An empty map gives an empty array.
            EidolonInfo temp;
            EidolonInfo[] infos = new EidolonInfo[infoMap.Count];
            infoMap.Values.CopyTo(infos, 0);
            for (int i = 0; i < infos.Length - 1; i++)
            {
                for (int j = 0; j < infos.Length - 1 - i; j++)
                {
                    if (infos[j + 1].GetBattleCombat() > infos[j].GetBattleCombat())
                    {
                        temp = infos[j + 1];
                        infos[j + 1] = infos[j];
                        infos[j] = temp;
                    }
                }
            }
            return infos;
        }

        public EidolonInfo[] GetEidolonInfos()
        {
            return infos;
        }

        /// <summary>
        /// Reads the left-list item's up state; an id without an item gives false.
        /// </summary>
        public bool isEidolonInBattle(int eidolonId)
        {
            if (eidolonListDic_.ContainsKey(eidolonId) && eidolonListDic_[eidolonId].IsUpState())
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 队伍信息
        /// <summary>
        /// Rebuilds the team list from the stored grapple info; json.Get(i) is team i's array of
        /// slot ids. Each team gets SetEidolonIconState before CreateTeamItem, because creation
        /// reports every placed id through that callback; UpdateBuffs is attached afterwards.
        /// </summary>
        private void InitEmBattleInfo()
        {
            if (teamList.Count > 0)
            {
                teamList.Clear();
            }

            GrappleInfo grappleInfo = EidolonGrappleManager.GetInstance().GetGrappleInfo();
            // mBuffs now refers to the grapple info's list, which UpdateBuffs edits and stores
            // back.
            mBuffs = grappleInfo.GetAttackBuffs();
            JsonValue json = grappleInfo.GetAttackTeam();
            for (int i = 0; i < teamArray.Length; i++)
            {
                GrappleAdjustTeamController controller = BaseBehavior.GetControllerObj<GrappleAdjustTeamController>(teamArray[i]);
                controller.SetCallBack(SetEidolonIconState);
                controller.CreateTeamItem(i, json.Get(i), this);
                controller.SetDelegate(UpdateBuffs);
                teamList.Add(controller);
            }

            // The defend notification icon follows ShowNotifEidolonFull on each rebuild.
            if (EidolonGrappleManager.GetInstance().ShowNotifEidolonFull())
            {
                mGrappleDefendNotifIcon.gameObject.SetActive(true);
            }
            else
            {
                mGrappleDefendNotifIcon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 记录现有阵型顺序变化buffs
        /// </summary>
        public void UpdateBuffs(int index, int buff)
        {
            // index is the team number 0..2 passed through ChangeBuffDel, not a slot index. The
            // whole list is stored back into the grapple info after each change.
            mBuffs[index] = buff;
            EidolonGrappleManager.GetInstance().GetGrappleInfo().SetAttackBuffs(mBuffs);
        }

        /// <summary>
        /// 一键布阵
        /// </summary>
        public void OnOneKeyEmbattle(GameObject go)
        {
            // Runs quick fill on each team in list order, team 0 first.
            for (int i = 0; i < teamList.Count; i++)
            {
                teamList[i].OnQuickEmBattle(go);
            }
        }

        /// <summary>
        /// Marks a companion's left-list item as placed; an id without an item is ignored.
        /// </summary>
        public void SetEidolonIconState(int eidolonId)
        {
            if (eidolonListDic_.ContainsKey(eidolonId))
            {
                eidolonListDic_[eidolonId].IconState(true);
            }
        }
        #endregion
    }
}
