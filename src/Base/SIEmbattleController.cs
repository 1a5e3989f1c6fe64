/*
 * Runs the shadow-island formation screen: it loads the player's saved team, per-unit HP and
 * anger, and the enemy lineup, then shows both teams as 3D models and lets the player place units,
 * pick a dragon, and start a fight. The constructor wires the UI and calls SyncSIInfo, which leads
 * to LoadSIInfo and then Init. Init refreshes the labels and data, builds the 3D scene and the
 * dragon list once, then runs the InitImpl coroutine, which loads the models, builds the unit
 * icons and re-enables the one-key button after 0.5 seconds. Every team or dragon change is sent
 * to the server through ChangeBattleVal. mIsFirst limits object creation to the first pass, so
 * later calls to Init only refresh what already exists.
 */
using UnityEngine;
using SystemDelegate;
using System.Collections.Generic;
using System.Collections;
using System;

namespace Base
{
	public class SIEmbattleController : BaseEmbattle
	{
		/// <summary>
		/// Sizes enemyInfos and the arrays that one-key embattle and GetEnemyEmbattle build;
		/// OnKeyEmbattle caps its picks with a separate literal 6.
		/// </summary>
		public const int ENEMY_MAX_COUNT = 6;

		//dragon
		protected UISprite curDragonSprite;
		protected GameObject dragonItem;
		protected GameObject dragonGrid;
		private TweenAlpha alpha;
		private TweenScale scale;
		private GameObject gridParent;
		private BJLanguageTextPair dragonLabel;
		protected GameObject dragonCurObj;
		protected GameObject dragonObj;
		protected GameObject dragonExitObj;
		/// <summary>
		/// Set when a different dragon is chosen, so OnClose saves even if the unit slots did not
		/// change.
		/// </summary>
		private bool dragonChange = false;
		/// <summary>
		/// Lets InitHeroDragon build the dragon item list at most once; it stays true if the player
		/// owns no dragons.
		/// </summary>
		private bool canAddDragon = true;

		/// <summary>
		/// True while the dragon panel is hidden; the next click on the current-dragon object plays
		/// the tweens forward to show it.
		/// </summary>
		private bool isPlay = true;
		/// <summary>
		/// Dragon id read from the server data in LoadSIInfo; InitHeroDragon copies it into
		/// dragonCurId.
		/// </summary>
		private int dragonId = 0;
		/// <summary>
		/// Dragon sent with every team request; 0 means none and the field is left out. It is reset
		/// to 0 when the hero's HP is zero or below.
		/// </summary>
		private int dragonCurId = 0;

		/// <summary>
		/// These state characters become the first character of each icon's name, and SetIconState
		/// overwrites that character when a unit's state changes.
		/// </summary>
		protected const char IN_EMbattle = '0';
		protected const char IS_DEAD = '2';
		protected const char NO_IN_EMBATTLE = '1';

		/// <summary>
		/// One enemy unit from the checkpoint config; pos is the slot index in enemyInfos, and the
		/// percentages are current/max ratios.
		/// </summary>
		public class SIEnemyInfo
		{
			public int unitId;
			public int star;
			public int level;
			public int nature;
			public int pos;
			public float hpPercent;
			public float mpPercent;
		}

		#region resource path //----------------------------------------------------------

		protected const string GUI_PATH = "ShadowIslandVSPanel_New";
		protected const string SI_3D_EMBATTLE_PATH = "embattle_obj";
		protected const string PRE_EMBATTLE_ICON = "embattle_icon";

		protected const string ICON_CONTAINER = "container";
		protected const string SCROLL_VEIW = "scrollview";
		protected const string NATURE_CONTAINER = "eidolon_nature_grid";
		protected const string NATURE_ITEM = "eidolon_nature_item";
		protected const string MODEL_UI = "model_info_object";

		#endregion //----------------------------------------------

		#region fields //---------------------------------------------------
		protected LSharpBehavior mBehavior = null;
		protected UIComponent mRoot = null;

		/// <summary>
		/// Index 0 is shown when the fight request fails; index 1 is shown when no unit is placed.
		/// </summary>
		protected string[] tips = {"begin_fight_fail", 
		                           "shadowisland_tip_not_self_inembattle", };
		
		/// <summary>
		/// The four text pairs that Init refreshes on every call.
		/// </summary>
		protected BJLanguageTextPair[] embattleLabs = null;
		
		protected GameObject mPreModelInfoItem = null;
		protected GameObject mPreRoleItem = null;
		protected GameObject modelObject = null;
		protected GameObject mNatureRestrainPos = null;
		
		protected UILabel battleVal = null;
		protected UILabel battleVal1 = null;
		protected UILabel enemyBattleVal = null;
		protected UILabel enemyBattleVal1 = null;
		
		protected UILabel mKeyEmbattleLabel = null;

		private SIModelInfoController heroCtrl = null;

		protected GameObject mKeyEmbattle = null;
		protected JsonValue enemyEquipData = null;
		/// <summary>
		/// Stays true until the first InitImpl finishes; it gates creating the 3D scene, the enemy
		/// models, the nature items and the icon controls.
		/// </summary>
		private bool mIsFirst = true;
		#endregion //------------------------------------------------------

		protected NatureRestrainController mNatureRestrainController = null;

		protected Embattle3DController otherEmbattleCtrl = null;
		/// <summary>
		/// Indexed by the enemy's server-side pos; a slot with no enemy stays null and is reported
		/// as 0 by GetEnemyEmbattle.
		/// </summary>
		protected SIEnemyInfo[] enemyInfos = new SIEnemyInfo[ENEMY_MAX_COUNT];
		// 属性提示控制器
		private EmbattlePropPromteController mProPromController = null;

		/// <summary>
		/// Baseline team that HaveChangeEmbattle compares against in OnClose; it is reset both on
		/// load and after one-key embattle.
		/// </summary>
		protected int[] orignTeam = null;

		/// <summary>
		/// The UI handles are fetched before SyncSIInfo runs, because LoadSIInfo writes the combat
		/// labels and Init uses the rest. The one-key button's collider stays off until SetKeyBtn
		/// turns it on after initialization.
		/// </summary>
		public SIEmbattleController(LSharpBehavior behavior) : base(behavior)
		{
			mBehavior = behavior;
			mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

			mPreRoleItem = mBehavior.GetCtrl(PRE_EMBATTLE_ICON);
			mPreModelInfoItem = mBehavior.GetCtrl(MODEL_UI);
			mKeyEmbattle = mBehavior.GetCtrl("key_embattle");
			UIEventListener.Get(mKeyEmbattle).onClick = OnKeyEmbattle;
			mKeyEmbattle.GetComponent<Collider>().enabled=false;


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

			mKeyEmbattleLabel = mBehavior.GetLabel("key_embattle_label");
			mKeyEmbattleLabel.text = LanguageManager.GetInstance().GetText("key_embattle_label");

			embattleLabs = new BJLanguageTextPair[4];
			embattleLabs[0] = mBehavior.GetTextPair("stand_title_label");
			embattleLabs[1] = mBehavior.GetTextPair("embattle_enemy_prname_label");
			embattleLabs[2] = mBehavior.GetTextPair("embattle_prname_label1");
			embattleLabs[3] = mBehavior.GetTextPair("shadowisland_fighttitle_label");

			//dragon
			curDragonSprite = mBehavior.GetSprite("embattle_current_sprite");
			dragonItem = mBehavior.GetCtrl("embattle_dragon_item_obj");
			dragonGrid =mBehavior.GetCtrl("embattle_dragon_grid");
			dragonCurObj = mBehavior.GetCtrl("embattle_dragon_current_obj");
			dragonObj = mBehavior.GetCtrl("embattle_dragon_obj");
			UIEventListener.Get(dragonCurObj).onClick = ShowORHideDragon;
			gridParent = mBehavior.GetCtrl("grid_parent");
			dragonLabel = mBehavior.GetTextPair("embattle_dragon_label");
			dragonLabel.Refresh();
			dragonExitObj = mBehavior.GetCtrl("embattle_dragon_exit");
			UIEventListener.Get(dragonExitObj).onClick = HideDragon;

			GameObject go = mBehavior.GetCtrl("stand_close");
			UIEventListener.Get(go).onClick = OnClose;

			go = mBehavior.GetCtrl("fight_btn");
			UIEventListener.Get(go).onClick = OnFight;
			
			go = mBehavior.GetCtrl("select_icon");
			//提示控件
			mProPromController = BaseBehavior.GetControllerObj<EmbattlePropPromteController>(mBehavior.GetCtrl ("prop_promt_obj"));
			dragCtrl = go.GetComponent<EmbattleDragItemCtrl>();
			dragCtrl.SetEnable(false);

			mNatureRestrainController = NatureRestrainController.Create(mNatureRestrainPos);

			dragonObj.SetActive(false);
			// Must stay last, because it triggers Init, which needs every control looked up above.
			SyncSIInfo();
		}

		/// <summary>
		/// Disables every other panel while this screen is open; OnClose re-enables them.
		/// </summary>
		public static SIEmbattleController Create()
		{
			UIManager.GetInstance().EnbaleAllPanel(false);
			GameObject createObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			return BaseBehavior.GetControllerObj<SIEmbattleController>(createObj);
		}

		/// <summary>
		/// Toggles the dragon picker. The alpha and scale tweens come from InitHeroDragon, so this
		/// relies on Init having run. Hiding the picker restores the nature-restraint display and
		/// broadcasts "embattle_adviace_show" with 0 and false.
		/// </summary>
		private void ShowORHideDragon(GameObject go)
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

		/// <summary>
		/// Closes the picker only if it is open, but it always resets isPlay and always broadcasts,
		/// so the exit button is harmless when the picker is already hidden.
		/// </summary>
		private void HideDragon(GameObject go)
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

		#region embattle emthod //-------------------------------------------------------
		/// <summary>
		/// First frees the icon of the unit that held pos, marking it not-in-embattle and dropping
		/// it from mSelectItemIndexs, then stores the new unit; replayIndex is that unit's index in
		/// mAllIconCtrls. For example, if pos 2 holds 105 and 108 is placed from icon 4, 105's icon
		/// is reset, mRetEmbattles[2] becomes 108, mSelectItemIndexs[108] becomes 4, and icon 4 is
		/// marked in embattle. A unitId of 0 just empties the slot.
		/// </summary>
		protected override void SetEmbattleData(int pos, int unitId, int replayIndex = -1)
		{
			int oldID = mRetEmbattles[pos];
			if (mSelectItemIndexs.ContainsKey(oldID))
			{
				SetIconState(mAllIconCtrls[mSelectItemIndexs[oldID]], true);
				mSelectItemIndexs.Remove(oldID);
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
		/// Sends the current team, plus the dragon if one is set, on every change; the combat value
		/// comes back in SuccessChangeBattleVal.
		/// </summary>
		protected void ChangeBattleVal()
		{
			SocketNetCommand cmd = new SocketNetCommand (mBehavior, NetProtocol.SHADOWISLAND_UPDATE_EMBATTLE, SuccessChangeBattleVal);
			cmd.AddField("team", GetTeamJson());
			if (dragonCurId != 0)
			{
				cmd.AddField ("dragonId", dragonCurId);
			}
			SocketManager.GetInstance().Send(cmd);
		}

		private void SuccessChangeBattleVal(JsonValue json)
		{
			// Both combat labels are updated only when the response carries playerBattleCombat.
			if(!json.Get("playerBattleCombat").IsNull())
			{
				battleVal.text = json.Get ("playerBattleCombat").GetInt().ToString();
				battleVal1.text = battleVal.text;
			}
			if (mProPromController != null) 
			{
				mProPromController.Show(mRetEmbattles, dragonCurId);
			}

			// Updates the manager's cached shadow info so that a later SyncSIInfo sees the team
			// the server accepted.
			ShadowIslandManager.GetInstance().SetShadowInfoPlayerTeam(GetTeamJson(), dragonCurId);
		}

		/// <summary>
		/// flag true means not in embattle and false means in embattle; isDead overrides flag.
		/// Every branch also sets the dragon panel's visibility through SetDragonObjState. The
		/// first character of the icon name is replaced with the state character, so "1..." becomes
		/// "0..." when placed; the name must already be non-empty for Substring(1).
		/// </summary>
		protected void SetIconState(BaseEmbattleIconCtrl ctrl, bool flag, bool isDead = false)
		{
			SIEmbattleIconCtrl sictrl = ctrl as SIEmbattleIconCtrl;
			char state;
			if (isDead)
			{
				sictrl.SetDead ();
				state = IS_DEAD;
				SetDragonObjState(ctrl.GetUnitId(), false);
			}
			else if (!flag)
			{
				sictrl.SetInEmbattle ();
				state = IN_EMbattle;
				SetDragonObjState(ctrl.GetUnitId(), true);
			}
			else
			{
				sictrl.SetNoInEmbattle();
				state = NO_IN_EMBATTLE;
				SetDragonObjState(ctrl.GetUnitId(), false);
			}

			string name = sictrl.GetName();
			name = string.Format("{0}{1}", state, name.Substring(1));
			sictrl.SetName(name);
		}

		/// <summary>
		/// Hides the dragon panel when the player owns no dragons. Otherwise only unit ids 1 to 100
		/// change it, the same range OnPostSelfCreateModel uses to choose heroCtrl; other ids leave
		/// it unchanged.
		/// </summary>
		private void SetDragonObjState(int id, bool val)
		{
			var map = DragonManager.GetInstance().GetDragonMap();
			if (map.Count <= 0)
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
		/// The button is disabled until SetKeyBtn re-enables it, so a second press cannot start
		/// while the team is being rebuilt.
		/// </summary>
		protected void OnKeyEmbattle(GameObject go)
		{
			mKeyEmbattle.GetComponent<Collider> ().enabled = false;
			{
				Dictionary<int, EidolonInfo> map = new Dictionary<int, EidolonInfo>();
				map = EidolonManager.GetInstance ().GetEidolonInfoMap ();
				EidolonInfo[] eidolons = EidolonManager.GetInstance ().GetEidolonByBattleVal (map);			
				List<int> idList = new List<int> ();
				Dictionary<int,float> playerHpLeft = ShadowIslandManager.GetInstance().playerHpRemain;
				// True when no HP record exists yet; in that case every candidate goes through the
				// first branch below.
				bool Flag = (playerHpLeft.Count == 0);
				float jumpHpPercent = 1;
				int charactorId;
				int count = 0;
				// Runs Length+1 times: i == 0 is the hero and i > 0 maps to eidolons[i-1], in the
				// order GetEidolonByBattleVal returns them. Only eidolons face the level limit
				// here. Up to 6 units are picked: a unit with no HP record is always taken, and a
				// recorded unit is taken only if its HP is above 0. For example, with records
				// {hero: 0.5, 201: 0}, the hero is taken and 201 is skipped.
				for (int i = 0; i < eidolons.Length + 1; ++i) 
				{
					if (i != 0 && eidolons [i - 1].GetLevel () < GlobalConfig.GetInstance ().shadowIslandTeamLevelLimit) 
					{
						continue;
					}
					if (i == 0) 
					{
						HeroInfo heroInfo = HeroManager.GetInstance ().GetHeroInfo ();
						charactorId = heroInfo.GetCharactorId();
					} 
					else
					{
						EidolonInfo eidolon = eidolons [i-1];
						charactorId = eidolon.GetEidolonID();
					}
					if (count < 6) 
					{
						if (!playerHpLeft.ContainsKey(charactorId))
						{
							idList.Add (charactorId);
							++count;
						}
						else if (!Flag && playerHpLeft.ContainsKey (charactorId))
						{
							jumpHpPercent = playerHpLeft [charactorId];	
							if (jumpHpPercent > 0)
							{									
								idList.Add (charactorId);
								++count;
							}
						}
					}
				}
				
				// Fresh six-slot arrays: the picks fill the first slots, the rest stay 0, and
				// orignTeam takes the same values, so the new team becomes the baseline for
				// OnClose.
				mRetEmbattles = new int[ENEMY_MAX_COUNT];
				orignTeam = new int[ENEMY_MAX_COUNT];				
				for (int i = 0; i < idList.Count; i++) 
				{				
					mRetEmbattles [i] = idList [i];
					orignTeam[i] = mRetEmbattles [i];
				}			
				// On this second pass mIsFirst is false, so Init reuses the existing icons and 3D
				// scene and only refreshes them.
				Init ();				
			}
		}

		/// <summary>
		/// Waits 0.5 seconds after initialization, then re-enables one-key embattle and sends the
		/// team, so the server and the combat label reflect the rebuilt team.
		/// </summary>
		private IEnumerator SetKeyBtn()
		{
			yield return new WaitForSeconds(0.5f);
			mKeyEmbattle.GetComponent<Collider> ().enabled = true;
			ChangeBattleVal ();
		}

		/// <summary>
		/// InitHeroDragon runs before InitImpl because InitAllEidolonList reads dragonCurId to set
		/// the hero's nature.
		/// </summary>
		protected void Init()
		{
			foreach (BJLanguageTextPair tx in embattleLabs)
			{
				tx.Refresh();
			}

			InitData();
			if (mIsFirst)
			{
				Init3DModel();
			}
			InitHeroDragon();

			scrollView.onDragFinished = OnDragFinish;

			mBehavior.StartCoroutine(InitImpl());
		}

		/// <summary>
		/// Builds one toggle item per owned dragon and starts the current dragon's item active.
		/// With no dragons it hides the panel and returns before dragonCurId is set or canAddDragon
		/// is cleared.
		/// </summary>
		private void InitHeroDragon()
		{
			if (canAddDragon)
			{
				alpha = gridParent.GetComponent<TweenAlpha>();
				scale = gridParent.GetComponent<TweenScale>();
				var map = DragonManager.GetInstance().GetDragonMap();
				if (map.Count <= 0)
				{
					dragonObj.SetActive(false);
					return;
				}
				dragonCurId = dragonId;
				foreach (var item in map.Values)
				{
					EmbattleDragonItemController dragonItemCtrl = EmbattleDragonItemController.Create(dragonGrid, dragonItem, item.GetDragonId());
					dragonItemCtrl.SetDelegate(RefreshCurIcon);
					if (item.GetDragonId() == dragonCurId)
					{
						RefreshCurIcon(dragonCurId);

						UIToggle toggle = dragonItemCtrl.GetGameObject().GetComponent<UIToggle>();
						toggle.startsActive = true;
					}
				}
				dragonGrid.GetComponent<UIGrid>().Reposition();
				canAddDragon = false;
			}
		}

		/// <summary>
		/// Called when a dragon item is chosen. On a real change it marks dragonChange and recolors
		/// the hero's icon and model label with the new dragon's nature; heroCtrl is null until the
		/// hero model has been created. The sprite name is the id as text, and the team is resent
		/// even when the id did not change.
		/// </summary>
		private void RefreshCurIcon(int id)
		{
			if (dragonCurId != id)
			{
				dragonCurId = id;
				dragonChange = true;
				if (heroCtrl != null)
				{
					int nature = DragonManager.GetInstance().GetConfigById(dragonCurId).GetNature();
					SIEmbattleIconCtrl herIcon = GetIconCtrlById(HeroManager.GetInstance().GetHeroInfo().GetCharactorId());
					herIcon.RefreshNature(nature);
					heroCtrl.RefreshNature(nature);
				}
			}
			curDragonSprite.spriteName = id + "";

			ChangeBattleVal();
		}

		/// <summary>
		/// Each yield return 0 waits one frame. Init3DModelImpl is started without waiting for it,
		/// and it checks mIsFirst before its first yield, so on the first pass it still sees true.
		/// mIsFirst is cleared only after the icons are built.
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
			mIsFirst = false;

			mBehavior.StartCoroutine (SetKeyBtn ());
			yield return 0;
		}

		
		/// <summary>
		/// Loads the enemy team and its equipment only on the first pass; the player's own team is
		/// redrawn from mRetEmbattles every time.
		/// </summary>
		protected IEnumerator Init3DModelImpl()
		{
			if (mIsFirst)
			{
				otherEmbattleCtrl.InitHeroEquip(enemyEquipData);
			
				yield return mBehavior.StartCoroutine(otherEmbattleCtrl.RefreshTeam(GetEnemyEmbattle ()));
			}
			mHandler3DCtrl.InitHeroEquip();
			yield return mBehavior.StartCoroutine(mHandler3DCtrl.RefreshTeam(mRetEmbattles));
			
			mHandler3DCtrl.SetDetectHandler(mHandler);
			
			// record some ui down
			mBehavior.RecordUI(mBehavior.transform, true);
		}
		

		/// <summary>
		/// Instantiates the formation prefab and picks the own-side child by the name "own_obj" and
		/// the enemy-side child by the prefab's own name. Enemy models are set so the player cannot
		/// handle them, and both sides report created models to the callbacks below.
		/// </summary>
		protected void Init3DModel()
		{
			GameObject embattleObj3D = AssetBundleLoad.Instance.LoadObject<GameObject>(SI_3D_EMBATTLE_PATH, ".prefab");
			modelObject = GameObject.Instantiate(embattleObj3D);
			GameObject tempOwn = null;
			GameObject tempEnemy = null;
			Transform root = modelObject.transform;
			int childcount = root.GetChildCount();
			for (int i = 0; i < childcount; ++i)
			{
				Transform child = root.GetChild(i);
				if (child.gameObject.name.Equals("own_obj"))
				{
					tempOwn = child.gameObject;
				}
				else if (child.gameObject.name.Equals(SI_3D_EMBATTLE_PATH))
				{
					tempEnemy = child.gameObject;
				}
			}
			mHandler = modelObject.GetComponent<EmbattleHandler>();
			mHandler.AddChangeCallback(Handler3DAjust);
			otherEmbattleCtrl = BaseBehavior.GetControllerObj<Embattle3DController>(tempEnemy);
			otherEmbattleCtrl.AddCreateModelCallback(OnPostOtherCreateModel);
			otherEmbattleCtrl.SetCanHandlerRole(false);
			
			mHandler3DCtrl = BaseBehavior.GetControllerObj<Embattle3DController>(tempOwn);
			mHandler3DCtrl.AddCreateModelCallback(OnPostSelfCreateModel);
			mHandler3DCtrl.SetDetectHandler(mHandler);
		}

		/// <summary>
		/// Attaches an info label to each of the player's created models and fills it from the
		/// matching icon's HP, nature, level and MP. A unit with an id from 1 to 100 is kept as
		/// heroCtrl so that RefreshCurIcon can recolor it later.
		/// </summary>
		protected void OnPostSelfCreateModel(GameObject obj, int unitId)
		{
			PlayerModel model = obj.GetComponent<PlayerModel>();
			if (model != null)
			{
				SIModelInfoController infoCtl = SIModelInfoController.Create(mPreModelInfoItem, model.battleUIMountObj, mHandler.camera, true);
				SIEmbattleIconCtrl ctrl = GetIconCtrlById(unitId);
				if (unitId >= 1 && unitId <= 100)
				{
					heroCtrl = infoCtl;
				}
				if (ctrl != null)
				{
					infoCtl.Refresh(ctrl.GetHpPercent(), ctrl.GetNature(), ctrl.GetLevel(), ctrl.GetMpPercent());
				}
			}
		}
		
		/// <summary>
		/// Same as OnPostSelfCreateModel for the enemy side, with the values taken from enemyInfos.
		/// </summary>
		protected void OnPostOtherCreateModel(GameObject obj, int unitId)
		{
			PlayerModel model = obj.GetComponent<PlayerModel>();
			if (model != null)
			{
				SIModelInfoController infoCtl = SIModelInfoController.Create(mPreModelInfoItem, model.battleUIMountObj, mHandler.camera, false);
				SIEnemyInfo enemy = GetEnemyInfoById(unitId);
				if (enemy != null)
				{
					infoCtl.Refresh(enemy.hpPercent, enemy.nature, enemy.level, enemy.mpPercent);
				}
			}
		}
		
		/// <summary>
		/// Index 0 is the hero and index i is list[i-1], which is why the array has Count+1 slots.
		/// Entries below the level limit are skipped and their slots stay null. Units with no
		/// record default to HP 1 and anger 0.3. Each icon is first reset to not-in-embattle, then
		/// marked in-embattle if the team contains it; an HP of 0 or below overrides both and marks
		/// it dead, and a dead hero also clears the dragon.
		/// </summary>
		protected void InitAllEidolonList()
		{
			List<EidolonInfo> list = new List<EidolonInfo>(EidolonManager.GetInstance().GetEidolonInfoMap().Values);
			
			if (mIsFirst)
			{
				mAllIconCtrls = new SIEmbattleIconCtrl[list.Count + 1];
			}
			
			Dictionary<int,float> playerHpLeft = ShadowIslandManager.GetInstance().playerHpRemain;
			Dictionary<int,float> playerAngerLeft = ShadowIslandManager.GetInstance().playerAngerRemain;
			bool Flag = (playerHpLeft.Count == 0);
			float hpPercent = 1;
			float angerPercent = 0.3f;
			
			int level, star, nature , charId , isEidolon;
			string name;
			char state = '1';
			for (int i = 0; i <= list.Count; ++i)
			{
				state = '1';
				if (i == 0)
				{
					HeroInfo heroInfo = HeroManager.GetInstance().GetHeroInfo ();
					level = heroInfo.GetLevel ();
					star = heroInfo.GetStar();
					if (DragonManager.GetInstance().GetConfigById(dragonCurId) == null)
					{
						nature = 0;
					}
					else
					{
						nature = DragonManager.GetInstance().GetConfigById(dragonCurId).GetNature();
					}
					charId = heroInfo.GetCharactorId();
					isEidolon = 1;
				}
				else
				{
					EidolonInfo eidolon = list[i-1];
					charId = eidolon.GetEidolonID();
					level = eidolon.GetLevel();
					star = eidolon.GetStar();
					nature = eidolon.GetNature();
					isEidolon = 2;
				}

				if (level < GlobalConfig.GetInstance().shadowIslandTeamLevelLimit)
				{
					continue;
				}

				if (!Flag && playerHpLeft.ContainsKey(charId))
				{
					hpPercent = playerHpLeft[charId];
				}
				else
				{
					hpPercent = 1;
				}
				// The anger value is read whenever an HP record exists for the unit; it is not
				// checked against playerAngerLeft itself.
				if (!Flag && playerHpLeft.ContainsKey(charId))
				{
					angerPercent = playerAngerLeft[charId];
				}
				else
				{
					angerPercent = 0.3f;
				}
				if (mIsFirst)
				{
					mAllIconCtrls[i] = SIEmbattleIconCtrl.Create(mPreRoleItem, iconContainer.gameObject, charId, level , star, nature,hpPercent, i , angerPercent);
					mAllIconCtrls[i].SetCallback(OnSelectItem);
				}
				SetIconState(mAllIconCtrls[i], true);
				foreach (int retCharId in mRetEmbattles)
				{
					if (retCharId == charId)
					{
						state = '0';
						mSelectItemIndexs[retCharId] = i;
						SetIconState(mAllIconCtrls[i], false);
						break;
					}
				}
				if(hpPercent <= 0)
				{
					state = '2';
					if (isEidolon == 1)
					{
						dragonCurId = 0;
					}
					SetIconState(mAllIconCtrls[i], false, true);
				}
				// Name layout is state, kind (1 for hero, 2 for eidolon), level gap from max in 3
				// digits, star gap in 2 digits, nature, then id. For example, with a max of 100/5,
				// a placed hero at level 85, star 3, nature 2, id 7 gives "010150227".
				name = string.Format("{4}{5}{0:000}{1:00}{2}{3}", 
				                     GlobalConfig.GetInstance().GetEidolonMaxLevel() - level,
				                     GlobalConfig.GetInstance().GetEidolonMaxStar() - star,
				                     nature, charId, state, isEidolon);
				mAllIconCtrls[i].SetName(name);
			}

			if (mProPromController != null) 
			{
				mProPromController.Show (mRetEmbattles, dragonCurId);
			}

			RefreshIcons();		
		}
		
		/// <summary>
		/// Saves only if the slots differ from orignTeam or the dragon changed. It then destroys
		/// the 3D scene, ends this UI and restores the other panels.
		/// </summary>
		protected void OnClose(GameObject go)
		{
			if (HaveChangeEmbattle() || dragonChange)
			{
				SaveEmbattle();				
			}
			GameObject.DestroyImmediate(modelObject);
			mRoot.End();
			UIManager.GetInstance().EnbaleAllPanel(true);
		}
		
		/// <summary>
		/// Refuses to fight with every slot empty; otherwise it sends the same team and dragon
		/// fields as ChangeBattleVal.
		/// </summary>
		protected void OnFight(GameObject go)
		{
			if(!HasRoleInEmbattle())
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText(tips[1]), true);
				return;
			}
			SocketNetCommand cmd = new SocketNetCommand (mBehavior, NetProtocol.SHADOWISLAND_BEGIN_FIGHT, StartFightSucess, StartFightFail);
			cmd.AddField("team", GetTeamJson());
			if (dragonCurId != 0)
			{
				cmd.AddField ("dragonId", dragonCurId);
			}
			SocketManager.GetInstance().Send(cmd);
		}
		
		#endregion //----------------------------------------------------------
		
		#region load si info //-----------------------------------------------------------
		
		protected void SyncSIInfo()
		{
			JsonValue json = ShadowIslandManager.GetInstance().GetShadowInfo();
			LoadSIInfo(json);
		}

		/// <summary>
		/// The team arrays take the server's length, which need not be 6. HP becomes hp/maxHp,
		/// computed with a float cast. Anger is taken from the mp and maxMp fields of the
		/// "playerHpInfo" entries; a maxMp of 0 logs an error but the division still runs.
		/// </summary>
		protected void LoadSIInfo(JsonValue data)
		{
			JsonValue teamInfo = data.Get ("playerTeam");
			int count = teamInfo.GetLength ();
			mRetEmbattles = new int[count];
			orignTeam = new int[count];
			dragonId = data.Get("dragonId").GetInt();
			for (int i = 0; i < teamInfo.GetLength (); ++i)
			{
				mRetEmbattles[i] = teamInfo.Get (i).GetInt ();
				orignTeam[i] = mRetEmbattles[i];
			}

			JsonValue playerHpInfo = data.Get ("playerHpInfo");
			ShadowIslandManager.GetInstance().playerHpRemain.Clear();
			for (int i =0;i < playerHpInfo.GetLength();++i)
			{
				JsonValue hpInfo = playerHpInfo.Get(i);
				int charId = hpInfo.Get("charactorId").GetInt();
				float hpPercent = hpInfo.Get("hp").GetInt() / (float)hpInfo.Get("maxHp").GetInt();
				ShadowIslandManager.GetInstance().playerHpRemain[charId] = hpPercent;
			}
			JsonValue playerAngerInfo = data.Get ("playerHpInfo");
			ShadowIslandManager.GetInstance().playerAngerRemain.Clear();
			for (int i =0;i < playerAngerInfo.GetLength();++i)
			{
				JsonValue angerInfo = playerAngerInfo.Get(i);
				int charId = angerInfo.Get("charactorId").GetInt();
				if (angerInfo.Get("maxMp").GetFloat() == 0)
				{
					Debug.LogError("anger-------------maxMp==0");
				}
				float angerPercent = angerInfo.Get("mp").GetFloat() / angerInfo.Get("maxMp").GetFloat();
				ShadowIslandManager.GetInstance().playerAngerRemain[charId] = angerPercent;
			}

			// Cleared so that CreateEnemyInfo takes equipment from this checkpoint's enemies.
			enemyEquipData = null;
			ShadowIslandCheckPointConfig enemyInfo = ShadowIslandManager.GetInstance().GetSIEnemyInfo();
			teamInfo = enemyInfo.enemyInfo;
			for (int i = 0; i < teamInfo.GetLength(); ++i)
			{
				SIEnemyInfo enemy = CreateEnemyInfo(teamInfo.Get(i));
				enemyInfos[enemy.pos] = enemy;
			}

			// Init is called last, after the team, HP, anger and enemy data are in place.
			battleVal.text = data.Get("playerBattleCombat").GetInt().ToString();
			battleVal1.text = data.Get("playerBattleCombat").GetInt().ToString();
			enemyBattleVal.text = enemyInfo.enemyBattleCombat.ToString();
			enemyBattleVal1.text = enemyBattleVal.text;
			Init();
		}
		
		protected void LoadSIInfoFail(JsonValue data)
		{
		}
		
		/// <summary>
		/// unitId comes from connectId. Equipment is taken from the first enemy, and from later
		/// enemies while the stored list is still empty. For example, if enemy 0 has [] and enemy 1
		/// has [3,4], the result is [3,4].
		/// </summary>
		protected SIEnemyInfo CreateEnemyInfo(JsonValue data)
		{
			SIEnemyInfo info = new SIEnemyInfo();
			info.unitId = data.Get ("connectId").GetInt();
			info.pos = data.Get ("pos").GetInt();
			info.star = data.Get("star").GetInt();
			info.level = data.Get("level").GetInt();
			info.nature = data.Get ("nature").GetInt();
			info.hpPercent = data.Get("hp").GetInt() / (float)data.Get ("maxHp").GetInt();
			info.mpPercent = data.Get("mp").GetInt() / (float)data.Get ("maxMp").GetInt();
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
		#endregion //------------------------------------------------
		
		/// <summary>
		/// Linear search that skips null slots (units below the level limit); it returns null when
		/// no icon has that unit.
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
		
		/// <summary>
		/// Linear search over enemyInfos; it returns null when no enemy has that unit.
		/// </summary>
		protected SIEnemyInfo GetEnemyInfoById(int unitId)
		{
			foreach (SIEnemyInfo info in enemyInfos)
			{
				if (info != null && info.unitId == unitId)
				{
					return info;
				}
			}
			return null;
		}

		/// <summary>
		/// Always returns ENEMY_MAX_COUNT slots, with 0 wherever no enemy occupies the slot.
		/// </summary>
		protected int[] GetEnemyEmbattle()
		{
			int[] embattle = new int[ENEMY_MAX_COUNT];
			for (int i = 0; i < ENEMY_MAX_COUNT; ++i)
			{
				SIEnemyInfo enemy = enemyInfos[i];
				if (enemy != null)
				{
					embattle[i] = enemy.unitId;
				}
				else
				{
					embattle[i] = 0;
				}
			}
			return embattle;
		}

		/// <summary>
		/// Builds the shadow-island battle scene from battleParam, records the current scene as the
		/// one to go back to, and loads the battle.
		/// </summary>
		protected void StartFightSucess(JsonValue data)
		{
			JsonValue batParam = data.Get("battleParam");
			BaseBattleSceneHandler.Wrap(batParam);
			string sceneName = BattleSceneFactory.GetSceneName (TBBattleType.shadowIslandBattle, batParam);
			BattlePlayerScene targetScene = new BattlePlayerScene (batParam, sceneName);
			targetScene.Init ();
			targetScene.SetLastScene (HTSceneManager.GetInstance ().GetCurrentScene ());
			HTSceneManager.GetInstance ().LoadScene (targetScene);
		}
		
		/// <summary>
		/// A rank-settlement status code gets its own tip; every other failure shows the generic
		/// fight-failed tip.
		/// </summary>
		protected void StartFightFail(JsonValue jsonValue)
		{
			int sc = jsonValue.Get ("sc").GetInt ();
			if (sc== NetStatusCode.SI_RANK_SETTLEMENT) 
			{
				WeakTipController.Create (LanguageManager.GetInstance ().GetText ("si_rank_settlement"), true);			
			} 
			else 
			{
				WeakTipController.Create (LanguageManager.GetInstance ().GetText (tips [0]), true);			
			}
		}
		
		/// <summary>
		/// True as soon as any slot holds a nonzero unit id.
		/// </summary>
		protected bool HasRoleInEmbattle()
		{
			foreach (int retCharId in mRetEmbattles)
			{
				if (retCharId != 0)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Sent with no callbacks, so the manager's cached team is updated right away instead of
		/// waiting for the server's reply.
		/// </summary>
		protected void SaveEmbattle()
		{
			SocketNetCommand cmd = new SocketNetCommand (mBehavior, NetProtocol.SHADOWISLAND_UPDATE_EMBATTLE, null, null);
			cmd.AddField("team", GetTeamJson());
			if (dragonCurId != 0)
			{
				cmd.AddField ("dragonId", dragonCurId);
			}
			SocketManager.GetInstance().Send(cmd);

			ShadowIslandManager.GetInstance().SetShadowInfoPlayerTeam(GetTeamJson(), dragonCurId);
		}
		
		protected bool HaveChangeEmbattle()
		{
			return HaveChangeEmbattle (orignTeam);
		}

		/// <summary>
		/// The scroll bar value is exactly 0 or 1 only at the ends; at 0 only the right arrow
		/// shows, at 1 only the left, and anywhere between both show.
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
	}
}
