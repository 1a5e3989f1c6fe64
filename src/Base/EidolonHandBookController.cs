/*
 * Builds and runs a scrolling panel that lists eidolons filtered by nature and battle type, and
 * lets the player swap one eidolon into the first attack team. The constructor calls InitStart,
 * which caches controls and registers listeners. The "NextFrame" UI event then calls
 * SetEidolonNatureList(-1), which runs Init and CreateListTypeItem. These start the CreatWait
 * coroutine, which places items into an owned grid and a not-owned grid, one per frame. Rebuilds
 * share mEidolonItemMap_, the grid counters, isCreating and mCreateVersion. Clicking an item calls
 * OnClickGLineUp, which saves the team to the server; on success the panel closes.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class EidolonHandBookController
    {
		private const int BUILD_FIRST_ITEM_COUNT = 20;

		private const int MOVEMENT_LIMIT = 400;

		public GameObject eidolonItem_;

		public UIGrid eidolonGrid_;

		public UIGrid sortGrid_;

		public GameObject sortItem_;

		/// <summary>
		/// Configs that pass the current nature and battle-type filters. CreatWait sorts them with
		/// SortCompare for its first pass and with Sort for its second.
		/// </summary>
		private List<EidolonConfig> eidolonArray_;

		private GameObject mLastHaveItem;

		/// <summary>
		/// Reset to false at the start of each build and set true whenever an item is placed in the
		/// not-owned grid.
		/// </summary>
		private bool mHasNotHaveEidolon;

		public GameObject modelPra_;

		public UISprite attributeSprite_;

		public UILabel eidolonNameLabel_;

		public GameObject starItem_;

		public UIGrid starGrid_;

		public UILabel sortNameLabel_;

		public UILabel describLabel_;

        private GameObject listItemPar_;

        private GameObject listItemParNo_;

		private GameObject eidolon_split_bg;

        private GameObject listItem_;

        private GameObject listNoItem_;

        private GameObject exitBtn;

        private UIComponent root_;

        private bool isCanSort_;

        /// <summary>
        /// Current nature filter. SetEidolonNatureList compares against it to skip rebuilding when
        /// the same nature is picked again.
        /// </summary>
        private NatureType nature_;

        /// <summary>
        /// Current battle-type filter; starts at the enum's default value until a battle-type
        /// button is clicked.
        /// </summary>
        private EidolonBattleType battleType_;

        /// <summary>
        /// Five buttons and two sets of five labels; the number at the end of each control name is
        /// the battle type it stands for.
        /// </summary>
        private List<GameObject> battleTypeBtns;

        private List<UILabel> mBattleTypeActiveLabs;

        private List<UILabel> mBattleTypeDisactiveLabs;

        /// <summary>
        /// Id of the team member being replaced. Only owned items receive it in CreateItem; other
        /// items get 0. OnClickGLineUp and SuccessSaveEmbattleTeam search for it.
        /// </summary>
        private int mChangeId = 0;

        /// <summary>
        /// The config picked in OnClickGLineUp, read again by SuccessSaveEmbattleTeam after the
        /// server replies.
        /// </summary>
        private EidolonConfig config_;

        public UILabel stoneLabel_;

        public UISprite listNature_;

        private UILabel typeLabel_;

        private GameObject mListPanelObj;

        private GameObject nextObj;

        private BJLanguageTextPair mTitleName;

        LSharpBehavior behavior_;

        private BJLanguageTextPair listNatureLabel_;

        /// <summary>
        /// Last stone count seen by RefreshStone, so the label is redrawn only when the count
        /// changes.
        /// </summary>
        private int stone;

        /// <summary>
        /// Horizontal step from the previous item in a row: AddX1 on the handbook panel with 2 per
        /// row, AddX2 otherwise with 3 per row; addY1 is the step between rows.
        /// </summary>
        private Vector3 AddX1 = new Vector3(741.5f, 0f, 0f);

        private Vector3 AddX2 = new Vector3(540.83f, 0f, 0f);

        private Vector3 addY1 = new Vector3(0f, -180f, 0f);

        private UILabel eidolon_title_;

        private GameObject mScrollView;

        private GameObject mViewContainer;

        /// <summary>
        /// Default attack team index and its members, read once in InitStart.
        /// </summary>
        private int mCurTeamIndex;

        private int[] mRetEmbattles;

        private GameObject mPlayerItem;

        /// <summary>
        /// Item controllers keyed by config id, used by RefreshPanel to refresh one item. It is
        /// cleared before every rebuild, and reaching 6 entries releases the guide pause.
        /// </summary>
        private Dictionary<int, EidolonHandBookItemController> mEidolonItemMap_ = new Dictionary<int, EidolonHandBookItemController>();

        /// <summary>
        /// Counts items placed in the not-owned grid; reset to 0 on each Init.
        /// </summary>
        private int mGridBottom;

        private GameObject[] skills = new GameObject[3];

        private GameObject split_container;

        private GameObject mGuideObj;

		/// <summary>
		/// Makes sure the nature buttons are created only by the first Init.
		/// </summary>
		private bool isFirstTime = true;

		/// <summary>
		/// Counts entries in the owned grid; Init resets it to 1 before the items are added.
		/// </summary>
		private int mGridTop = 1;

		private UITable mListTable;

        private bool isHandBookPanel = false;

        /// <summary>
        /// Items per row; SetPos uses it to tell when an item starts a new row.
        /// </summary>
        private int lineCount = 3;

        private List<int> mAttackTeam;

        /// <summary>
        /// True while CreatWait is placing items. CreateListTypeItem clears it, and the running
        /// build stops at its next check.
        /// </summary>
        private bool isCreating;

        /// <summary>
        /// Incremented by each CreatWait. A coroutine that sees a newer value after its two-frame
        /// wait exits without building, so only the latest request fills the list.
        /// </summary>
        private int mCreateVersion;

        /// <summary>
        /// Blocks repeated save requests until the server answers. Only failure re-enables it,
        /// since success closes the panel.
        /// </summary>
        private bool isCanCLick = true;

		public EidolonHandBookController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            // The layout depends on the panel's object name: 2 items per row on
            // "EidolonHandBookPanel", 3 on any other panel.
            isHandBookPanel = behavior.gameObject.name == "EidolonHandBookPanel";
            lineCount = isHandBookPanel ? 2 : 3;
            InitStart();
		}

        /// <summary>
        /// Instantiates the "EidolonChangePanel" prefab, fetches its controller, and sets the id
        /// being replaced. CreateItem and the save path read that id later.
        /// </summary>
        public static EidolonHandBookController Create(int eidolonId)
        {
            GameObject eidolonChangePartObj = AssetBundleLoad.Instance.CreateGameObject("EidolonChangePanel");

            EidolonHandBookController controller = BaseBehavior.GetControllerObj<EidolonHandBookController>(eidolonChangePartObj);

            controller.mChangeId = eidolonId;

            return controller;
        }

        //初始化变量
        public void InitStart()
        {
            root_ = behavior_.gameObject.GetComponent<UIComponent>();

			// Holds the guide back until WaitGuidePause marks the panel ready after the sixth item
			// is created.
			GuidePause.SetReady(behavior_.gameObject, false);

			mBattleTypeActiveLabs = new List<UILabel>();
			mBattleTypeDisactiveLabs = new List<UILabel>();
			battleTypeBtns = new List<GameObject>();

			mPlayerItem = behavior_.GetCtrl("Hero_HandBook_View");

			battleTypeBtns.Add(behavior_.GetCtrl("battle_type_0"));
			battleTypeBtns.Add(behavior_.GetCtrl("battle_type_1"));
			battleTypeBtns.Add(behavior_.GetCtrl("battle_type_2"));
			battleTypeBtns.Add(behavior_.GetCtrl("battle_type_3"));
			battleTypeBtns.Add(behavior_.GetCtrl("battle_type_4"));

			mBattleTypeActiveLabs.Add(behavior_.GetLabel("active_lab_0"));
			mBattleTypeActiveLabs.Add(behavior_.GetLabel("active_lab_1"));
			mBattleTypeActiveLabs.Add(behavior_.GetLabel("active_lab_2"));
			mBattleTypeActiveLabs.Add(behavior_.GetLabel("active_lab_3"));
			mBattleTypeActiveLabs.Add(behavior_.GetLabel("active_lab_4"));

			mBattleTypeDisactiveLabs.Add(behavior_.GetLabel("disactive_lab_0"));
			mBattleTypeDisactiveLabs.Add(behavior_.GetLabel("disactive_lab_1"));
			mBattleTypeDisactiveLabs.Add(behavior_.GetLabel("disactive_lab_2"));
			mBattleTypeDisactiveLabs.Add(behavior_.GetLabel("disactive_lab_3"));
			mBattleTypeDisactiveLabs.Add(behavior_.GetLabel("disactive_lab_4"));

			mCurTeamIndex = EmbattleManager.GetInstance().GetEmbattleInfo().GetDefauleAttackTeam();

			// Members of the default attack team in formation 0.
			mRetEmbattles = EmbattleManager.GetInstance().GetEmbattleInfo().GetEmbattleTeam(0, mCurTeamIndex).ToArray();

			split_container = behavior_.GetCtrl("split_container");

			mListTable = behavior_.GetCtrl("eidolon_list_table").GetComponent<UITable>();

			mGuideObj = behavior_.GetCtrl("guideObj");

            exitBtn = behavior_.GetCtrl("eidolon_book_close_btn");

            listNature_ = behavior_.GetSprite("eidolon_list_nature_sprite");

            listNatureLabel_ = behavior_.GetTextPair("eidolon_book_list_nature_label");

            typeLabel_ = behavior_.GetLabel("eidolon_book_eidolon_type_label");

            listItem_ = behavior_.GetCtrl("eidolon_list_item_obj");

            listNoItem_ = behavior_.GetCtrl("eidolon_list_no_item_obj");

            listItemPar_ = behavior_.GetCtrl("eidolon_book_list_grid");

            listItemParNo_ = behavior_.GetCtrl("eidolon_book_no_list_grid");

			eidolon_split_bg = behavior_.GetCtrl("eidolon_split_bg");

			eidolonItem_ = behavior_.GetCtrl("eidolon_book_item_obj");

            eidolonGrid_ = behavior_.GetGrid("eidolon_book_item_grid");

            sortGrid_ = behavior_.GetGrid("eidolon_book_sort_item_grid");

            sortItem_ = behavior_.GetCtrl("eidolon_book_sort_item_obj");

            attributeSprite_ = behavior_.GetSprite("eidolon_book_attribute_sprite");

            eidolonNameLabel_ = behavior_.GetLabel("eidolon_book_name_label");

            starItem_ = behavior_.GetCtrl("eidolon_book_star_item");

            starGrid_ = behavior_.GetGrid("eidolon_book_star_grid");

            describLabel_ = behavior_.GetLabel("eidolon_book_description_label");

            modelPra_ = behavior_.GetCtrl("eidolon_book_model_offest");

            stoneLabel_ = behavior_.GetLabel("eidolon_book_right_stone_label");

            skills[0] = behavior_.GetCtrl("eidolon_info_main_skill_item_obj");

            skills[1] = behavior_.GetCtrl("eidolon_info_sce_skill_item_obj");

            skills[2] = behavior_.GetCtrl("eidolon_info_sec_two_skill_item_obj");

			mScrollView = behavior_.GetCtrl("eidolon_list_scroll_view");

            mViewContainer = behavior_.GetCtrl("view_container");

            eidolon_title_ = behavior_.GetLabel("eidolon_title");

            eidolon_title_.text = LanguageManager.GetInstance().GetText("eidolon_split_title");

            mTitleName = behavior_.GetTextPair("eidolon_title_name_label");

            mTitleName.Refresh();

            mListPanelObj = behavior_.GetCtrl("eidolon_list_panel_obj");

            UIEventListener.Get(mGuideObj).onClick = OnClickGuideObj;

            UIEventListener.Get(exitBtn).onClick = ExitPanel;

            // Every battle-type button shares one handler, which reads the type from the button's
            // name.
            for (int i = 0; i < battleTypeBtns.Count; i++)
            {
                UIEventListener.Get(battleTypeBtns[i]).onClick = OnChangeSelectBattleType;
            }

            for (int i = 0; i < mBattleTypeActiveLabs.Count; i++)
            {
                // Takes the number from the label name, for example "active_lab_3" gives 3 and the
                // text key "battle_lab_3". Labels must keep this naming or int.Parse throws.
                int battleType = int.Parse(mBattleTypeActiveLabs[i].name.Replace("active_lab_", string.Empty));
                mBattleTypeActiveLabs[i].text = LanguageManager.GetInstance().GetText("battle_lab_" + battleType);
            }

            for (int i = 0; i < mBattleTypeDisactiveLabs.Count; i++)
            {
                int battleType = int.Parse(mBattleTypeDisactiveLabs[i].name.Replace("disactive_lab_", string.Empty));
                mBattleTypeDisactiveLabs[i].text = LanguageManager.GetInstance().GetText("battle_lab_" + battleType);
            }

            // The first list build waits for this event, not the constructor.
            root_.AddEventListener("NextFrame", NextFrame, behavior_.GetInstanceID().ToString());

            // These three listeners are removed in OnDestroy; adding more here needs a matching
            // removal there.
            EventNotificationCenter.GetInstance().AddListener("back_refresh_panel", ReceiveListener);

            EventNotificationCenter.GetInstance().AddListener<int>("back_refresh_eidolonhandbook_panel", RefreshPanel);

            EventNotificationCenter.GetInstance().AddListener("back_refresh_eidolonhandbook_panel_list", RefreshPanel1);

            // Destruction is routed through MyDestroyFunc so it happens a frame later.
            behavior_.GetComponent<UIComponent>().customDestroy = MyDestroyFunc;
        }

        /// <summary>
        /// Scrolls the owned grid to the child named by the button's GuideData; an empty value does
        /// nothing.
        /// </summary>
        private void OnClickGuideObj(GameObject go)
        {
            string guideData = go.GetComponent<UIButton>().GuideData;
            if (string.IsNullOrEmpty(guideData))
            {
                return;
            }

            GameObject guideEntity = listItemPar_.gameObject.FindChild(guideData);

            BJUtility.DragToShow(guideEntity);

        }

        /// <summary>
        /// 第一帧后才显示左侧list
        /// </summary>
        /// <param name="go"></param>
        private void NextFrame(GameObject go)
        {
            // Passing -1 selects all natures and forces a rebuild even if nature_ is already
            // nature_all.
            SetEidolonNatureList(-1);
        }

        private void ReceiveListener()
        {
            ExitPanel(exitBtn);
        }

        /// <summary>
        /// Refreshes one existing item in place; ids not in the map are ignored.
        /// </summary>
        private void RefreshPanel(int _mEidolonId)
        {
            if (mEidolonItemMap_.ContainsKey(_mEidolonId))
            {
                EidolonHandBookItemController _item = mEidolonItemMap_[_mEidolonId];

                _item.RefreshPanel(_mEidolonId);
            }
        }

        /// <summary>
        /// Full rebuild that keeps the current nature, read before clearing, and the stored battle
        /// type.
        /// </summary>
        private void RefreshPanel1()
        {
            mEidolonItemMap_.Clear();
            mListTable.repositionNow = true;

            //先存下当前属性列表所选属性
            NatureType _natureType = nature_;

            //清空左侧list信息
            BJUtility.ClearChild(listItemPar_);
            BJUtility.ClearChild(listItemParNo_);

            Init(_natureType);

            mListTable.repositionNow = true;
        }

        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("back_refresh_panel", ReceiveListener);
            EventNotificationCenter.GetInstance().RemoveListener<int>("back_refresh_eidolonhandbook_panel", RefreshPanel);
            EventNotificationCenter.GetInstance().RemoveListener("back_refresh_eidolonhandbook_panel_list", RefreshPanel1);
        }

        /// <summary>
        /// 退出panel
        /// </summary>
        /// <param name="go"></param>
        public void ExitPanel(GameObject go)
        {
            root_.End();
        }

		/// <summary>
		/// Resets the scroll view, stores the nature, and adds the hero view to the owned grid
		/// before any eidolon items. Nature buttons are created only on the first call. The
		/// filtered array is then fetched and the counters reset before the build starts.
		/// </summary>
		private void Init(NatureType type)
		{
			mScrollView.transform.localPosition = new Vector3(0f, -46f, 0f);
			mScrollView.GetComponent<UIScrollView>().ResetPosition();
			nature_ = type;
			HeroHandBookView heroView = HeroHandBookView.Create(listItemPar_, mPlayerItem);
			heroView.SetCallBack((id) => SetModleInfo(id));

			if (isFirstTime)
				CreateNatureItem();

			eidolonArray_ = EidolonManager.GetInstance().GetEidolonArray((int)nature_, (int)battleType_);
            //排序
			eidolonArray_.Sort(SortCompare);

			mGridTop = 1;
			mGridBottom = 0;
			CreateListTypeItem();
		}

		/// <summary>
		/// Same as Init(NatureType) but changes only the battle type and keeps nature_.
		/// </summary>
		private void Init(EidolonBattleType bType)
		{
            mScrollView.transform.localPosition = new Vector3(0f, -46f, 0f);
            mScrollView.GetComponent<UIScrollView>().ResetPosition();
            battleType_ = bType;
			HeroHandBookView heroView = HeroHandBookView.Create(listItemPar_, mPlayerItem);
			heroView.SetCallBack((id) => SetModleInfo(id));

			if (isFirstTime)
				CreateNatureItem();

			eidolonArray_ = EidolonManager.GetInstance().GetEidolonArray((int)nature_, (int)battleType_);

			mGridTop = 1;
			mGridBottom = 0;
			CreateListTypeItem();

		}

		/// <summary>
		/// Orders by quality, highest first: quality 5 against 3 returns -1, so 5 comes first.
		/// Equal qualities return 1.
		/// </summary>
		private static int Sort(EidolonConfig AF1, EidolonConfig AF2)
		{
			if (AF1.GetQuality() > AF2.GetQuality())
			{
				return -1;
			}
			else
			{
				return 1;
			}
		}

		/// <summary>
		/// Ordering for the owned grid. When neither is owned, one with enough stones comes first;
		/// if both have enough, higher quality wins; if neither does, the result is 0. When only
		/// one is owned, the unowned one comes first if it has enough stones, otherwise last. When
		/// both are owned, members of an attack team come first, then higher battle combat, for
		/// example 1200 before 900.
		/// </summary>
		private static int SortCompare(EidolonConfig AF1, EidolonConfig AF2)
		{
			int result = 0;
			EidolonInfo info1 = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(AF1.GetId());
			EidolonInfo info2 = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(AF2.GetId());
			int haveAF1 = EidolonManager.GetInstance().GetEidolonHasStone(AF1.GetId());
			int needAF1 = EidolonManager.GetInstance().GetEidolonNeedStone(AF1.GetId());
			int haveAF2 = EidolonManager.GetInstance().GetEidolonHasStone(AF2.GetId());
			int needAF2 = EidolonManager.GetInstance().GetEidolonNeedStone(AF2.GetId());

			if (info1 == null && info2 == null)
			{
				if (haveAF1 >= needAF1 && haveAF2 >= needAF2)
				{
					if (AF1.GetQuality() > AF2.GetQuality())
					{
						result = -1;
					}
					if (AF1.GetQuality() < AF2.GetQuality())
					{
						result = 1;
					}
					return result;
				}
				else if (haveAF1 >= needAF1)
				{
					result = -1;
				}
				if (haveAF2 >= needAF2)
				{
					result = 1;
				}
				return result;
			}
			if (info1 == null && info2 != null)
			{
				if (haveAF1 >= needAF1)
				{
					result = -1;
				}
				else
				{
					result = 1;
				}
				return result;
			}
			if (info2 == null && info1 != null)
			{
				if (haveAF2 >= needAF2)
				{
					result = 1;
				}
				else
				{
					result = -1;
				}
				return result;
			}
			// Reached only when both infos are non-null, because every null case returned above;
			// info1 and info2 are dereferenced here.
			bool inTeam1 = EmbattleManager.GetInstance().GetEmbattleInfo().GetAttackTeamsByAttackId(AF1.GetId());
			bool inTeam2 = EmbattleManager.GetInstance().GetEmbattleInfo().GetAttackTeamsByAttackId(AF2.GetId());
			int combat1 = info1.GetBattleCombat();
			int combat2 = info2.GetBattleCombat();
			if (info1 != null && info2 != null)
			{
				if (inTeam1 == inTeam2)
				{
					if (combat1 > combat2)
					{
						result = -1;
					}
					if (combat2 > combat1)
					{
						result = 1;
					}
					return result;
				}
				else if (inTeam1 && !inTeam2)
				{
					result = -1;
				}
				if (inTeam2 && !inTeam1)
				{
					result = 1;
				}
				return result;
			}
			return result;
		}

		/// <summary>
		/// Owned, or enough stones to obtain it: 30 held against 30 needed counts as true.
		/// </summary>
		private bool IsHaveEidolon(EidolonConfig config)
		{
			EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(config.GetId());
			if (eidolonInfo != null)
			{
				return true;
			}
			int now = EidolonManager.GetInstance().GetEidolonHasStone(config.GetId());
			int need = EidolonManager.GetInstance().GetEidolonNeedStone(config.GetId());
			return now >= need;
		}

        /// <summary>
        /// Called after the item is parented, so childCount includes it, and offsets are added to
        /// the position the item already has. With 3 per row, childCount 4 gives 4 % 3 == 1, a new
        /// row, so the item moves down 1 * 180. With childCount 5, it is placed at child 3's
        /// position plus one horizontal step.
        /// </summary>
        private void SetPos(GameObject parent, GameObject target)
        {
            int childCount = parent.transform.childCount;
            if (childCount % lineCount == 1)
            {
                int line = childCount / lineCount;
                target.transform.localPosition += line * addY1;
                mListTable.repositionNow = true;
            }
            else
            {
                var addV = isHandBookPanel ? AddX1 : AddX2;
                target.transform.localPosition += parent.transform.GetChild(childCount - 2).localPosition + addV;
            }
        }

		/// <summary>
		/// Places one item in one of three ways. Owned items use listItem_ in the owned grid and
		/// receive mChangeId. Items with enough stones use listNoItem_ in the owned grid and return
		/// true. Other items with status 2 are skipped and return false, and the rest go to the
		/// not-owned grid.
		/// </summary>
		private bool CreateItem(EidolonConfig config)
		{
			EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(config.GetId());
			EidolonHandBookItemController controller;
			bool ret = false;
			if (eidolonInfo != null)
			{
				mGridTop += 1;
				controller = EidolonHandBookItemController.Create(listItem_, listItemPar_, config, this, nature_, mChangeId);
                SetPos(listItemPar_, controller.gameObject);
			}
			else
			{
				int now = EidolonManager.GetInstance().GetEidolonHasStone(config.GetId());
				int need = EidolonManager.GetInstance().GetEidolonNeedStone(config.GetId());
				if (now >= need)
				{
					controller = EidolonHandBookItemController.Create(listNoItem_, listItemPar_, config, this, nature_, 0);
                    SetPos(listItemPar_, controller.gameObject);
                    ret = true;
					mGridTop += 1;
				}
				else
				{
					if (config.GetStatus() == 2)
					{
						return false;
					}
					mGridBottom += 1;
					mHasNotHaveEidolon = true;
					controller = EidolonHandBookItemController.Create(listNoItem_, listItemParNo_, config, this, nature_, 0);
					SetPos(listItemParNo_, controller.gameObject);
				}
			}
			// Keeps the first controller registered for an id.
			if (!mEidolonItemMap_.ContainsKey(config.GetId()))
			{
				mEidolonItemMap_.Add(config.GetId(), controller);
			}
			// Fires exactly when the map reaches six entries, so it happens once per build.
			if (mEidolonItemMap_.Count == 6)
			{
				behavior_.StartCoroutine(WaitGuidePause());
			}
			return ret;
		}

		/// <summary>
		/// Edits the list returned for attack team 0, replacing the first slot equal to mChangeId.
		/// If no slot matches, the team is sent unchanged.
		/// </summary>
		public void OnClickGLineUp(EidolonConfig config)
		{
			config_ = config;
			if (isCanCLick)
			{
				isCanCLick = false;
				mAttackTeam = EmbattleManager.GetInstance().GetEmbattleInfo().GetAttackTeams()[0];
				for (int i = 0; i < mAttackTeam.Count; i++)
				{
					if (mAttackTeam[i] == mChangeId)
					{
						mAttackTeam[i] = config_.GetId();
						break;
					}
				}
				SaveEmbattleTeam();
			}
		}

		/// <summary>
		/// Sends attack team 0 with its current dragon id; the reply goes to
		/// SuccessSaveEmbattleTeam or FailEmbattleTeam.
		/// </summary>
		private void SaveEmbattleTeam()
		{
            JsonValue jsonArray = GetTeamJson();
			short id = NetProtocol.ON_SAVE_ATTACK_TEAM;
			SocketNetCommand socketNetCommand = new SocketNetCommand(EmbattleManager.GetInstance().behavior, id, SuccessSaveEmbattleTeam, FailEmbattleTeam);
			socketNetCommand.AddField("index", 0);
			socketNetCommand.AddField("team", jsonArray);
			socketNetCommand.AddField("dragonId", EmbattleManager.GetInstance().GetEmbattleInfo().GetDragonId(0));
			SocketManager.GetInstance().Send(socketNetCommand);
		}

		private void FailEmbattleTeam(JsonValue json)
		{
			isCanCLick = true;
		}

		/// <summary>
		/// Replaces local embattle data with the server's "teamInfo" and announces the new team. It
		/// swaps mChangeId for the new id in the embattle points, announces the new lineup id, and
		/// closes the panel.
		/// </summary>
		private void SuccessSaveEmbattleTeam(JsonValue json)
		{
			EmbattleInfo embattleInfo = new EmbattleInfo(json.Get("teamInfo"));
			EmbattleManager.GetInstance().ChangeEmbattleInfo(embattleInfo);
			EventNotificationCenter.GetInstance().Broadcast("embattle_change_event", mAttackTeam.ToArray());
			Dictionary<int, int> _embattlePoints = EmbattleManager.GetInstance().GetEmbattlePoints();
			// Reads keys 0 to Count-1, so the points dictionary is expected to use exactly those
			// keys.
			for (int i = 0; i < _embattlePoints.Count; i++)
			{
				if (_embattlePoints[i] == mChangeId)
				{
					_embattlePoints[i] = config_.GetId();
				}
			}
			EmbattleManager.GetInstance().SeaveEmbettlePoints(_embattlePoints);

			EventNotificationCenter.GetInstance().Broadcast("refreshLineup", config_.GetId());

			ExitPanel(null);
		}

		/// <summary>
		/// Needs mAttackTeam, which is set only by OnClickGLineUp.
		/// </summary>
		public JsonValue GetTeamJson()
		{
            JsonValue jSONArray = JsonValue.Array();
			for (int i = 0; i < mAttackTeam.Count; i++)
			{
				jSONArray.Add(mAttackTeam[i]);
			}
			return jSONArray;
		}

		/// <summary>
		/// Waits two frames and then checks the version, so a quicker later request wins. The first
		/// pass creates owned and obtainable items in SortCompare order. The second pass, by
		/// quality, creates the remaining items except those with status 2. One item is created per
		/// frame, and each step stops if isCreating has been cleared.
		/// </summary>
		private IEnumerator CreatWait()
		{
			int version = ++mCreateVersion;
			yield return 0;
			yield return 0;
			if (version != mCreateVersion)
				yield break;
            isCreating = true;

			var haveGrid = listItemPar_.GetComponent<UIGrid>();
			var notHaveGrid = listItemParNo_.GetComponent<UIGrid>();
			mLastHaveItem = null;
			mHasNotHaveEidolon = false;

			eidolonArray_.Sort(SortCompare);
			mScrollView.transform.localPosition = new Vector3(0f, -46f, 0f);
			mScrollView.GetComponent<UIScrollView>().ResetPosition();
			// Offsets the clip region to match the scroll view position set just above.
			mScrollView.GetComponent<UIScrollView>().panel.clipOffset = new Vector2(0f, -41f);
			foreach (EidolonConfig config in eidolonArray_)
			{
                if (!isCreating)
                    yield break;

				bool isHaveEidolon = IsHaveEidolon(config);
				if (!isHaveEidolon)
				{
					continue;
				}
				CreateItem(config);
				yield return 0;
			}
			eidolonArray_.Sort(Sort);
			foreach (EidolonConfig config in eidolonArray_)
			{
                if (!isCreating)
                    yield break;

				bool isHaveEidolon = IsHaveEidolon(config);
				if (config.GetStatus() == 2)
				{
					continue;
				}
				if (isHaveEidolon)
				{
					continue;
				}
				CreateItem(config);
				yield return 0;
			}
            isCreating = false;
			mListTable.repositionNow = true;
		}

		/// <summary>
		/// Clears isCreating so a build already running stops at its next per-item check. The new
		/// coroutine's two-frame wait gives it that frame before isCreating is set again.
		/// </summary>
		public void CreateListTypeItem()
		{
            if (isCreating)
                isCreating = false;

			var result = listItemPar_.GetComponent<UIGrid>();
			var noResult = listItemParNo_.GetComponent<UIGrid>();
			behavior_.StartCoroutine(CreatWait());
		}

		/// <summary>
		/// Marks the panel ready for the guide three frames after the sixth item is created.
		/// </summary>
		private IEnumerator WaitGuidePause()
		{
			yield return 1;
			yield return 1;
			yield return 1;
			GuidePause.SetReady(behavior_.gameObject, true);
		}

        public void SetModleInfo(int id)
        {
        }

        /// <summary>
        /// -1 means all natures and always rebuilds; any other index rebuilds only when it differs
        /// from nature_. For example, index 2 while nature_ is already 2 does nothing.
        /// </summary>
        public void SetEidolonNatureList(int natrueIndex)
        {
            GuidePause.SetReady(behavior_.gameObject, false);

            var natrue = NatureType.nature_all;

            if (natrueIndex != -1)
                 natrue = (NatureType)natrueIndex;

            if (nature_ != natrue || natrueIndex == -1)
            {
                //清空左侧list信息
                BJUtility.ClearChild(listItemPar_);
                BJUtility.ClearChild(listItemParNo_);
                mEidolonItemMap_.Clear();
                Init(natrue);
            }
        }

        /// <summary>
        /// Any negative value falls back to all. Only -1 forces a rebuild when the type is
        /// unchanged.
        /// </summary>
        public void SetEidolonNatureList(EidolonBattleType battleType)
        {
            GuidePause.SetReady(behavior_.gameObject, false);

            var bType = EidolonBattleType.all;

            if ((int)battleType >= 0)
                bType = battleType;

            if (battleType_ != bType || battleType == (EidolonBattleType)(-1))
            {
                //清空左侧list信息
                BJUtility.ClearChild(listItemPar_);
                BJUtility.ClearChild(listItemParNo_);
                mEidolonItemMap_.Clear();
                Init(bType);
            }
        }

		private IEnumerator RepositionTable()
		{
			yield return 0;
			mListTable.repositionNow = true;
		}

        /// <summary>
        /// 生成里属性列表的元素并进行排序
        /// </summary>
        private void GetNatureItemList()
        {
            foreach (NatureType _type in Enum.GetValues(typeof(NatureType)))
            {
				if (_type == NatureType.nature_all)
					continue;

                GameObject _item = UnityEngine.Object.Instantiate<GameObject>(sortItem_);
                _item.transform.parent = sortGrid_.transform;
                _item.transform.localScale = Vector3.one;
                _item.SetActive(true);

                EidolonNatureItemController controller = BaseBehavior.GetControllerObj<EidolonNatureItemController>(_item);
                controller.Init(_type, this);
            }
            sortGrid_.GetComponent<UIGrid>().Reposition();
            mListTable.repositionNow = true;
        }

        /// <summary>
        /// One button per NatureType value, including nature_all; only the first value created
        /// starts active.
        /// </summary>
        private void CreateNatureItem()
        {
            var startAct = true;

			isFirstTime = false;
			foreach (NatureType natureType in Enum.GetValues(typeof(NatureType)))
			{
				var controller = EidolonNatureTypeController.Create(sortGrid_.gameObject, sortItem_, natureType, (nature) => SetEidolonNatureList(nature));
				if (startAct)
				{
					controller.SetStartActive(startAct);
					startAct = false;
				}
			}
			sortGrid_.GetComponent<UIGrid>().Reposition();
		}
        public void OnChangeSelectBattleType(GameObject go)
        {
            // The button name ends with the battle type number, for example "battle_type_2" gives
            // 2.
            EidolonBattleType type = (EidolonBattleType)int.Parse(go.name.Replace("battle_type_", string.Empty));

            go.GetComponent<UIToggle>().value = true;

            SetEidolonNatureList(type);
        }

        private void ShowEidolonStone()
        {
            string formatStr = LanguageManager.GetInstance().GetText("eidolon_book_stone_format_label");
            stoneLabel_.text = string.Format(formatStr, EidolonManager.GetInstance().GetEidolonStoneFomat(mChangeId, true));
        }

        /// <summary>
        /// Polls the stone count every frame for as long as the coroutine runs, redrawing only when
        /// the count changes.
        /// </summary>
        private IEnumerator RefreshStone()
        {
            while (true)
            {
                if (stone != KnapsackManager.GetInstance().GetItemNum(GetEidolonStoneId(mChangeId)))
                {
                    stone = KnapsackManager.GetInstance().GetItemNum(GetEidolonStoneId(mChangeId));
                    ShowEidolonStone();
                }
                yield return null;
            }
        }

        /// <summary>
        /// Keeps the last three digits and divides the rest by 10. For example, 12345 gives 345 and
        /// 12000, then 1200, returning 1545.
        /// </summary>
        private int GetEidolonStoneId(int id)
        {
            var zero = id % 1000;

            id = id - zero;

            id = id / 10;

            return (id + zero);
        }

        #region destroy
        /// <summary>
        /// Destroys the panel object one frame later, through a coroutine on the behavior.
        /// </summary>
        private void MyDestroyFunc()
        {
            behavior_.StartCoroutine(MyDestroyImpl());
        }

        private IEnumerator MyDestroyImpl()
        {
            yield return 1;
            UnityEngine.Object.Destroy(behavior_.gameObject);
        }
        #endregion
    }
}
