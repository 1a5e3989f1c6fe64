/*
 * Drives the panel where a team of up to six eidolons is set to guard a guild stronghold. Create
 * loads the panel prefab and calls Init with the stronghold JSON. Init waits a frame before
 * InitData copies the saved team and combat value, and another before InitEmBattle builds the icon
 * list; NextAnim then loads the 3D team and re-enables the one-tap lineup button. Each team change
 * is sent to the server by RefreshFihgtCapacityInfo, and SuccessChangeTeam stores the returned
 * combat value, moves guild garrison ids from the last confirmed team in mTempRetEmbattles to the
 * new one and takes a new snapshot. Eidolons garrisoned elsewhere are left out of the icon list
 * and of the one-tap lineup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
    public class EmbattlePointGuardUIController:BaseEmbattle
    {
        protected const string GUI_PATH = "EmbattlePointGuardUIPanel";
        protected const string PRE_EMBATTLE_ICON = "embattle_icon";
        protected const string PRE_EMBATTLE_ICON2 = "embattle_icon2";
        protected const string ICON_CONTAINER = "container";
        protected const string SCROLL_VEIW = "scrollview";
        protected const string NATURE_CONTAINER = "eidolon_nature_grid";
        protected const string NATURE_ITEM = "eidolon_nature_item";
        protected LSharpBehavior mBehavior;
        protected UIComponent mRoot;
        protected bool mIsFirst = true;
        protected GameObject mPreRoleItem;
        protected GameObject mPreRoleItem2;
        protected GameObject mPre3DTeamItem;
        protected GameObject mNatureRestrainPos;
        protected GameObject mKeyEmbattle;
        protected GameObject dragonItem;
        protected GameObject mGarrisonBtn;
        protected UILabel battleVal;
        protected UILabel battleVal1;
        protected BJLanguageTextPair[] embattleLabs;
        protected NatureRestrainController mNatureRestrainController;
        protected int mCurTeamIndex;
        protected int mEmbattleType;
        protected bool _isReplay = false;
        protected int _optionData = 0;
        private int teamPower;
        private int dragonId;
        private bool dragonChange = false;
        private bool isPlay = true;
        private int dragonCurId;
        private bool canKeyEmbattle = false;
        /// <summary>
        /// Delay in seconds between the 3D team being loaded and the one-tap lineup button
        /// accepting clicks again.
        /// </summary>
        private const float YIELD_TIME = 0.5f;        
        /// <summary>
        /// Stronghold data passed to Create; its "id" goes into every team request and its "team"
        /// seeds the slots.
        /// </summary>
        private JsonValue mPlayerStrongholdJo;
        

        /// <summary>
        /// Eidolons shown as icons, built on the first InitAllEidolonList call and reused by later
        /// calls.
        /// </summary>
        private List<EidolonInfo> list;

        private EmbattlePropPromteController mProPromController;

        /// <summary>
        /// Copy of the team as last accepted by the server; its garrison ids are released when a
        /// new team is confirmed, and the one-tap lineup treats its members as available.
        /// </summary>
        private int[] mTempRetEmbattles = new int[6];

        /// <summary>
        /// Looks up the panel's controls; the one-tap lineup button starts with its collider off
        /// and is only switched on by SetKeyBtn after the 3D team has loaded.
        /// </summary>
        public EmbattlePointGuardUIController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mProPromController = BaseBehavior.GetControllerObj<EmbattlePropPromteController>(mBehavior.GetCtrl("prop_promt_obj"));
            mPreRoleItem = mBehavior.GetCtrl(PRE_EMBATTLE_ICON);
            mPreRoleItem2 = mBehavior.GetCtrl(PRE_EMBATTLE_ICON2);
            // The four labels get their text keys here and are refreshed in InitData.
            embattleLabs = new BJLanguageTextPair[4];
            embattleLabs[0] = mBehavior.GetTextPair("stand_title_label");
            embattleLabs[0].key = "embattle_point_guard";
            embattleLabs[1] = mBehavior.GetTextPair("embattle_prname_label");
            embattleLabs[1].key = "battleVal_point_guard";
            embattleLabs[2] = mBehavior.GetTextPair("key_embattle_label");
            embattleLabs[2].key = EmbattleLanguageString.GetInstance().key_embattle_label;
            embattleLabs[3] = mBehavior.GetTextPair("garrison_btn_label");
            embattleLabs[3].key = "point_guard";
            battleVal = mBehavior.GetLabel("embattle_val_label");
            battleVal1 = mBehavior.GetLabel("embattle_val_label1");
            battleVal.text = string.Empty;
            battleVal1.text = string.Empty;
            mPre3DTeamItem = mBehavior.GetCtrl("embattle_obj");
            mNatureRestrainPos = mBehavior.GetCtrl("embattle_naturerestainpos_go");
            mRightDragObj = mBehavior.GetCtrl("right_drag_obj");
            mLeftDragObj = mBehavior.GetCtrl("left_drag_obj");
            mKeyEmbattle = mBehavior.GetCtrl("key_embattle");
            mKeyEmbattle.GetComponent<Collider>().enabled = false;
            mGarrisonBtn = mBehavior.GetCtrl("garrison_btn");
            natureItemParent = mBehavior.GetCtrl(NATURE_CONTAINER);
            natureItem = mBehavior.GetCtrl(NATURE_ITEM);
            iconContainer = mBehavior.GetGrid(ICON_CONTAINER);
            scrollView = mBehavior.GetCtrl(SCROLL_VEIW).GetComponent<UIScrollView>();
            mHandler = mPre3DTeamItem.GetComponent<EmbattleHandler>();
            // Changes reported by the 3D handler go to Handler3DAjust.
            mHandler.AddChangeCallback(Handler3DAjust);

            GameObject btnClose = mBehavior.GetCtrl("stand_close");
            UIEventListener.Get(btnClose).onClick = OnClose;

            UIEventListener.Get(mKeyEmbattle).onClick = OnKeyEmbattle;

            GameObject sleltGO = mBehavior.GetCtrl("select_icon");
            dragCtrl = sleltGO.GetComponent<EmbattleDragItemCtrl>();

            mNatureRestrainController = NatureRestrainController.Create(mNatureRestrainPos);
        }


        public static EmbattlePointGuardUIController Create(JsonValue playerStrongholdJo)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            EmbattlePointGuardUIController ctrl = BaseBehavior.GetControllerObj<EmbattlePointGuardUIController>(go);
            ctrl.Init(playerStrongholdJo);
            return ctrl;
        }

        public void Init(JsonValue playerStrongholdJo)
        {
            mPlayerStrongholdJo = playerStrongholdJo;
            // mRetEmbattles is a fresh six-slot team of zeros until InitData copies the
            // stronghold's team in.
            mRetEmbattles = new int[6];
            // Defers setup to a coroutine so InitData runs one frame after creation.
            mBehavior.StartCoroutine(NextFrame());
        }

        protected override void InitData()
        {
            // Without stronghold data or a "team" array the slots stay zero and teamPower keeps
            // its current value, 0 for a new panel.
            if (mPlayerStrongholdJo != null && mPlayerStrongholdJo.Get("team") != null)
            {
                for (int i = 0; i < mPlayerStrongholdJo.Get("team").GetLength(); i++)
                {
                    // Team entries fill the slots from 0 in order.
                    mRetEmbattles[i] = mPlayerStrongholdJo.Get("team").Get(i).GetInt();
                }
                teamPower = mPlayerStrongholdJo.Get("teamInfoDetail").Get("battleCombat").GetInt();
            }
            // Snapshot of the starting team, used later to release garrison ids once the server
            // accepts a change.
            for (int i = 0; i < mRetEmbattles.Length; i++)
            {
                mTempRetEmbattles[i] = mRetEmbattles[i];
            }
            battleVal.text = teamPower.ToString();
            battleVal1.text = battleVal.text;
            base.InitData();
            foreach (BJLanguageTextPair label in embattleLabs)
            {
                label.Refresh();
            }
            scrollView.onDragFinished = OnDragFinish;
        }



        protected void SetProProm()
        {
            if (mProPromController != null)
            {
                mProPromController.Show(mRetEmbattles, dragonCurId);
            }
        }

        private System.Collections.IEnumerator NextFrame()
        {
            yield return 0;
            InitData();
            yield return 0;
            mBehavior.StartCoroutine(InitEmBattle());
        }

        protected virtual System.Collections.IEnumerator InitEmBattle()
        {
            SetProProm();
            // Nature items are created only on the first run; later runs after a one-tap lineup
            // reuse them.
            if (mIsFirst)
            {
                CreateNatureItem();
            }
            InitAllEidolonList();
            mIsFirst = false;
            yield return 0;
            // Shown again one frame later, after the icon list has been built.
            if (mProPromController != null)
            {
                mProPromController.Show(mRetEmbattles, dragonCurId);
            }
            yield return mBehavior.StartCoroutine(NextAnim());
        }

        public void RefreshFihgtCapacityInfo()
        {
            // Sends the whole current team plus the stronghold id; the reply goes to
            // SuccessChangeTeam.
            JsonValue teamJV = GetTeamJson();
            short action = 23403;  //请求设置据点阵型
            SocketNetCommand request = new SocketNetCommand(EmbattleManager.GetInstance().behavior, action, new SystemDelegate.NetDelegate(SuccessChangeTeam));
            request.AddField("team", teamJV);
            request.AddField("id", mPlayerStrongholdJo.Get("id").GetInt());
            SocketManager.GetInstance().Send(request);
        }

        void SuccessChangeTeam(JsonValue json)
        {
            teamPower = json.Get("battleCombat").GetInt();
            battleVal.text = teamPower.ToString();
            battleVal1.text = battleVal.text;
            // Hands the new combat value and team to GuildManager for this stronghold.
            GuildManager.GetInstance().SetPointBattleAndTeam(mPlayerStrongholdJo.Get("id").GetInt(), teamPower, mRetEmbattles);
#region 驻守ids查找逻辑
            // Order matters: ids of the previous team are released before those of the new team
            // are added, so an eidolon that stays in the team stays garrisoned.
            SetGarrisonId(mTempRetEmbattles,true);
            SetGarrisonId(mRetEmbattles);
            for (int i = 0; i < mRetEmbattles.Length; i++) {
                mTempRetEmbattles[i] = mRetEmbattles[i];
            }
#endregion
            // The whole panel is rebuilt only after a one-tap lineup, which also brings the lineup
            // button back through NextAnim.
            if (canKeyEmbattle)
            {
                canKeyEmbattle = false;
                mBehavior.StartCoroutine(InitEmBattle());
            }           
        }

        /// <summary>
        /// Walks all six slots, empty ones included, deleting the ids when isTemp is true and
        /// adding them otherwise.
        /// </summary>
        private void SetGarrisonId(int[] team , bool isTemp = false) {
            int length = 6;
            for (int i = 0; i < length; i++) {
                if (isTemp) {
                    GuildManager.GetInstance().DeleteGarrisonId(team[i]);
                } else {
                    GuildManager.GetInstance().AddGarrisonId(team[i]);
                }
            }
        }

        private IEnumerator NextAnim()
        {
            int renderQueue = mRoot.GetPanel().drawCalls[0].renderQueue;
            // Each run creates a new 3D controller, which loads the models for the current team
            // before it takes the drag handler.
            mHandler3DCtrl = Embattle3DController.Create(mPre3DTeamItem);
            yield return mBehavior.StartCoroutine(mHandler3DCtrl.RefreshTeam(mRetEmbattles));
            mHandler3DCtrl.SetDetectHandler(mHandler);
            mBehavior.RecordUI(mBehavior.transform, true);
            // Starts the timer that re-enables the one-tap lineup button.
            mBehavior.StartCoroutine(SetKeyBtn());
        }

        private void OnClose(GameObject go)
        {
            mRoot.End();
        }

        protected override void OnSelectNotify(int selectedIndex, int optionData, bool replay)
        {
            
            // The changed team is sent before the replay flag and option data are saved;
            // "embattle_change" listeners get FailCallback to call back.
            RefreshFihgtCapacityInfo();
            _isReplay = replay;
            _optionData = optionData;
            EventNotificationCenter.GetInstance().Broadcast("embattle_change", selectedIndex, (SystemDelegate.IntDelegate)FailCallback);
        }

        protected void FailCallback(int selectIndex)
        {
            Debug.Log("reset the " + selectIndex);
            // On replay the slot gets the unit packed in optionData; otherwise slot selectIndex is
            // swapped with slot optionData in both the 3D view and the data, and the team is sent
            // again.
            if (_isReplay)
            {
                // optionData packs type * 1000 + index; e.g. 12003 gives type 12 and index 3, and
                // type 0 (no unit) gives index -1 for "no icon".
                int type = _optionData / 1000;
                int id = _optionData % 1000;
                id = type == 0 ? -1 : id;
                mHandler3DCtrl.ChangeTeamPos(selectIndex, type);
                SetEmbattleData(selectIndex, type, id);
            }
            else
            {
                mHandler3DCtrl.SwapTeamPos(selectIndex, _optionData);
                SwapPos(selectIndex, _optionData);
                RefreshFihgtCapacityInfo();
            }
        }

        /// <summary>
        /// Frees the icon of the eidolon leaving slot pos by showing it again and marking it
        /// unselected, then puts unitId in the slot. An empty slot is unitId 0, and the icon at
        /// replayIndex is marked selected only when both a unit and an icon index are given.
        /// </summary>
        protected override void SetEmbattleData(int pos, int unitId, int replayIndex = -1)
        {
            int curId = mRetEmbattles[pos];
            if (mSelectItemIndexs.ContainsKey(curId))
            {
                SetIconActive(mAllIconCtrls[mSelectItemIndexs[curId]], true);
                SetIconState(mAllIconCtrls[mSelectItemIndexs[curId]], false, false);
                mSelectItemIndexs.Remove(curId);
            }
            mRetEmbattles[pos] = unitId;

            if (unitId != 0 && replayIndex != -1)
            {
                mSelectItemIndexs[unitId] = replayIndex;
                SetIconState(mAllIconCtrls[replayIndex], true);
            }
            RefreshFihgtCapacityInfo();
            SetProProm();
            RefreshIcons();
        }

        protected void SetIconState(BaseEmbattleIconCtrl ctrl, bool flag,bool isDead = false)
        {
            // Overwrites the first character of the icon name with '0' when selected and '1'
            // otherwise. E.g. a name built as 0630231024 stays as is when selected and becomes
            // 1630231024 when not.
            EmbattleIconCtrl temp = ctrl as EmbattleIconCtrl;

            char c;
            if (flag)
            {
                c = '0';
            }
            else
            {
                c = '1';
            }
            string oName = ctrl.GetName();
            oName = string.Format("{0}{1}", c, oName.Substring(1));
            temp.SetName(oName);
            temp.SetIconState(flag);            
        }

        protected void OnDragFinish()
        {
            // The arrows follow the horizontal scroll bar: at 0 only the right arrow shows, at 1
            // only the left, and anywhere between both.
            float value = scrollView.horizontalScrollBar.value;
            if (value == 0)
            {
                mRightDragObj.SetActive(true);
                mLeftDragObj.SetActive(false);
            }
            else if (value == 1)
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
            // The button stays disabled until the panel is rebuilt after the server reply, so a
            // second lineup request can't start meanwhile.
            mKeyEmbattle.GetComponent<Collider>().enabled = false;
            EidolonInfo[] eidolonInfos = EidolonManager.GetInstance().GetEidolonByBattleVal(EidolonManager.GetInstance().GetEidolonInfoMap());
            List<int> keyEmbattleList = new List<int>();
            // index counts picked eidolons from 1, so at most six are taken.
            int index = 1;
            foreach (var one in eidolonInfos)
            {
                if (index > 6)
                {
                    break;
                }
                // An eidolon qualifies if it guards nowhere, or if it is in this stronghold's last
                // confirmed team.
                if (!GuildManager.GetInstance().IsAlreadyGarrison(one.GetEidolonID()) || System.Array.IndexOf(mTempRetEmbattles, one.GetEidolonID()) >= 0)
                {
                    keyEmbattleList.Add(one.GetEidolonID());
                    index++;
                }
            }
            // Picked ids fill the slots from 0; with fewer than six picks, the remaining slots
            // keep their old values.
            for (int i = 0; i < keyEmbattleList.Count; i++)
            {
                mRetEmbattles[i] = keyEmbattleList[i];
            }
            // Tells SuccessChangeTeam to rebuild the panel once the server accepts the team.
            canKeyEmbattle = true;
            RefreshFihgtCapacityInfo();
        }

        private IEnumerator SetKeyBtn()
        {
            yield return new WaitForSeconds(YIELD_TIME);
            mKeyEmbattle.GetComponent<Collider>().enabled = true;
        }

        protected void InitAllEidolonList() {
            if (mIsFirst) {
                // First run only: start from all owned eidolons, drop every garrisoned one, then
                // add back the members of this team, which are garrisoned here.
                list = new List<EidolonInfo>(EidolonManager.GetInstance().GetEidolonInfoMap().Values);
                
                List<int> garrisonList = GuildManager.GetInstance().GetGarrisonList();
                for (int i = 0; i < garrisonList.Count; i++) {
                    list.Remove(EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(garrisonList[i]));
                }

                for (int i = 0; i < mRetEmbattles.Length; i ++) {
                    if (mRetEmbattles[i] != 0) {
                        list.Add(EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mRetEmbattles[i]));
                    }
                }
                // One icon per listed eidolon; the array size is fixed on the first run.
                mAllIconCtrls = new EmbattleIconCtrl[list.Count];
            }
            
            for (int i =0; i < list.Count; i ++) {
                bool isIcon = false;
                EidolonInfo info = list[i];
                int eidolonId = info.GetEidolonID();

                if (mIsFirst) {
                    mAllIconCtrls[i] = EmbattleIconCtrl.Create(mPreRoleItem, iconContainer.gameObject, eidolonId, info.GetLevel(), info.GetStar(), info.GetNature(), i);
                    mAllIconCtrls[i].SetCallback(OnSelectItem);
                }
                // Eidolons already in a slot are recorded in mSelectItemIndexs with their icon
                // index and shown as selected.
                foreach (var id in mRetEmbattles) {
                    if (id == eidolonId) {
                        isIcon = true;
                        mSelectItemIndexs[id] = i;
                        break;
                    }
                }
                // The name holds max level minus level in three digits, max star minus star in two
                // digits, then nature and id, so higher levels and stars give smaller leading
                // digits; SetIconState then replaces the first character.
                mAllIconCtrls[i].SetName(string.Format("{0:000}{1:00}{2}{3}",GlobalConfig.GetInstance().GetEidolonMaxLevel() - info.GetLevel(), GlobalConfig.GetInstance().GetEidolonMaxStar() - info.GetStar(), info.GetNature(), eidolonId));
                SetIconState(mAllIconCtrls[i], isIcon);
            }
            RefreshIcons();
        }

    }
}
