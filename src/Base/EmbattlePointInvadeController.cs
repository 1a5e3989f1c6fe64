/*
 * Runs the lineup screen for attacking or recovering a guild point. It loads the saved own team
 * and the defending enemy team from guild data, shows both as 3D models, and shows the player's
 * units as icons whose names carry their lineup state. Every lineup change is sent to the server,
 * whose reply gives the new combat value. Create builds the panel and calls Init, which loads data
 * at once and finishes setup in the InitImpl coroutine over several frames; InitImpl runs again
 * after a one-click lineup or a bought revive. The six-slot mRetEmbattles array is the shared
 * lineup read by the 3D view, the icons and the fight request.
 */
using System;
using UnityEngine;
using SystemDelegate;
using System.Collections;
using System.Collections.Generic;


namespace Base
{
	/// <summary>
	/// mIsInvade picks between the invade and recover modes for protocol commands, the saved team,
	/// label keys, the revive UI and the remaining-HP map.
	/// </summary>
	public class EmbattlePointInvadeController : BaseEmbattle
		
	{
		/// <summary>
		/// Sizes enemyInfos and the slot array built by GetEnemyEmbattle.
		/// </summary>
		public	  const int   		  ENEMY_MAX_COUNT = 6;
		/// <summary>
		/// Icon-name prefixes that SetIconState and InitAllEidolonList write as the first character
		/// of each icon name: '0' means in the lineup, '1' means free and '2' means dead.
		/// </summary>
		protected const char 	  IN_EMbattle = '0';
		protected const char 		  IS_DEAD = '2';
		protected const char 	  NO_IN_EMBATTLE = '1';
		protected const string	  GUI_PATH = "EmbattlePointInvadePanel";
		protected const string 	  SI_3D_EMBATTLE_PATH = "embattle_obj";
		protected const string	  PRE_EMBATTLE_ICON = "embattle_icon";
		protected const string    ICON_CONTAINER = "container";
		protected const string    SCROLL_VEIW = "scrollview";	
		protected const string	  NATURE_CONTAINER = "eidolon_nature_grid";
		protected const string	  NATURE_ITEM = "eidolon_nature_item";
		protected const string    MODEL_UI = "model_info_object";
	
		/// <summary>
		/// Stays true until the first InitImpl pass ends. It gates the one-time creation of the 3D
		/// scene, the nature items, the icon controls and the enemy team models; later passes only
		/// refresh them.
		/// </summary>
		protected   bool						 mIsFirst = true;
		protected   bool						 mIsInvade = true;
		protected   LSharpBehavior				 mBehavior;
		protected   UIComponent					 mRoot;	
		protected   GameObject					 mPreModelInfoItem;
		protected   GameObject				  	 mPreRoleItem;
		protected   GameObject 					 modelObject;
		protected	GameObject					 mNatureRestrainPos;
		protected 	GameObject					 mKeyEmbattle;
		protected	GameObject					 mResurgenceObj;
		protected	GameObject					 mResurgenceBtn;
		protected	UILabel						  battleVal;
		protected 	UILabel						  battleVal1;
		protected	UILabel						  enemyBattleVal;
		protected 	UILabel						  enemyBattleVal1;
		protected	UILabel						  mResurgenceCostValLabel;
		private		UILabel						  mStrongestLab;
		protected	int[]						  orignTeam;
		/// <summary>
		/// Set by OnKeyEmbattle so that the server reply to that lineup change rebuilds the icons
		/// through InitImpl.
		/// </summary>
		protected	bool						  canKeyEmbattle = false;
		/// <summary>
		/// Set after a revive is bought. The next InitAllEidolonList pass refreshes every icon with
		/// restored HP, and SetIconState marks free icons as revived; the flag is cleared at the
		/// end of that pass.
		/// </summary>
		protected	bool						  mIsResurgence = false;
		/// <summary>
		/// Units whose remaining HP is zero or less. The one-click lineup skips them, and the list
		/// is cleared when a revive is bought.
		/// </summary>
		protected	List<int>					  mDieTeam = new List<int>();
		/// <summary>
		/// Entries 0 and 3 get their keys swapped by mode in Init before every pair is refreshed.
		/// </summary>
		protected	BJLanguageTextPair[]		  embattleLabs;
		private		SIModelInfoController		  heroCtrl;
		/// <summary>
		/// Indexed by enemy team slot; an empty slot holds null.
		/// </summary>
		protected 	SIEnemyInfo[]				  enemyInfos = new SIEnemyInfo[ENEMY_MAX_COUNT];
		protected	VoidDelegate			      mCallBack;
		protected	NatureRestrainController      mNatureRestrainController;
		private		EmbattlePropPromteController  mProPromController;
		protected	Embattle3DController		  otherEmbattleCtrl;
		/// <summary>
		/// Reset in LoadSIInfo, then filled by CreateEnemyInfo from the equipment list of the first
		/// enemy whose list is not empty.
		/// </summary>
		protected	JsonValue					  enemyEquipData;
		protected	GuildPointInfoConfig  		  mPointInfo;
	
		/// <summary>
		/// Looks up the panel's named child controls and wires the buttons. The one-click lineup
		/// button starts unclickable and the drag control starts disabled.
		/// </summary>
		public EmbattlePointInvadeController(LSharpBehavior behavior) : base(behavior)
		{
			mBehavior = behavior;
			mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
			
			 mPreRoleItem  =  mBehavior.GetCtrl(PRE_EMBATTLE_ICON);
			
			 mPreModelInfoItem = mBehavior.GetCtrl(MODEL_UI);
			
			 mKeyEmbattle  = mBehavior.GetCtrl("key_embattle");

			 natureItemParent = mBehavior.GetCtrl(NATURE_CONTAINER);
			 natureItem = mBehavior.GetCtrl(NATURE_ITEM);
		
            iconContainer = mBehavior.GetGrid(ICON_CONTAINER);
			 
			 scrollView  = mBehavior.GetCtrl(SCROLL_VEIW).GetComponent<UIScrollView>();
			 
			 mNatureRestrainPos = mBehavior.GetCtrl("embattle_naturerestainpos_go");
			 
			 mRightDragObj= mBehavior.GetCtrl("right_drag_obj");
			 mLeftDragObj = mBehavior.GetCtrl("left_drag_obj");

			 mResurgenceObj = mBehavior.GetCtrl("resurgence_obj");
			 mResurgenceBtn = mBehavior.GetCtrl("resurgence_btn");

			 battleVal  = mBehavior.GetLabel("embattle_val_label");
			
			 battleVal1  = mBehavior.GetLabel("embattle_val_label1");
		
			 enemyBattleVal   = mBehavior.GetLabel("embattle_enemy_val_label");
			 
			 enemyBattleVal1 = mBehavior.GetLabel("embattle_enemy_val_label1");

			 mResurgenceCostValLabel = mBehavior.GetLabel("resurgence_cost_val");

			 mStrongestLab = mBehavior.GetLabel("key_embattle_label");
			 mStrongestLab.text = LanguageManager.GetInstance().GetText("key_embattle_label");

			embattleLabs = new BJLanguageTextPair[5];
			embattleLabs[0] = mBehavior.GetTextPair("stand_title_label");
			embattleLabs[1] = mBehavior.GetTextPair("embattle_enemy_prname_label");
			embattleLabs[2] = mBehavior.GetTextPair("embattle_prname_label1");
			embattleLabs[3] = mBehavior.GetTextPair("shadowisland_fighttitle_label");
			embattleLabs[4] = mBehavior.GetTextPair("resurgence_btn_label");

			 UIEventListener.Get(mKeyEmbattle).onClick = OnKeyEmbattle;
			 // The key-embattle collider stays off until SetKeyBtn turns it on, half a second
			 // after InitImpl has built the icons.
			 mKeyEmbattle.GetComponent<Collider>().enabled = false;
			 UIEventListener.Get(mResurgenceBtn).onClick = OnResurgenceBtn;

			GameObject closeBtn = mBehavior.GetCtrl("stand_close");
 			UIEventListener.Get(closeBtn).onClick = OnClose;

			GameObject fightBtn = mBehavior.GetCtrl("fight_btn");
			UIEventListener.Get(fightBtn).onClick = OnFight;
            
			GameObject dragCtrlObj = mBehavior.GetCtrl("select_icon");

			dragCtrl = dragCtrlObj.GetComponent<EmbattleDragItemCtrl>();

			dragCtrl.SetEnable(false);

			mProPromController = BaseBehavior.GetControllerObj<EmbattlePropPromteController>(mBehavior.GetCtrl("prop_promt_obj"));

			mNatureRestrainController = NatureRestrainController.Create(mNatureRestrainPos);
		}

		/// <summary>
		/// Instantiates the panel prefab, takes its controller and initialises it for the given
		/// point and mode.
		/// </summary>
		public static EmbattlePointInvadeController Create(GuildPointInfoConfig pointInfo,bool isInvade)
		{
			GameObject guiObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);	
			
			EmbattlePointInvadeController ctrl = BaseBehavior.GetControllerObj<EmbattlePointInvadeController>(guiObj);
			
			ctrl.Init(pointInfo,isInvade);
			
			return ctrl;
		}
				
		/// <summary>
		/// Order matters here: LoadSIInfo must fill mRetEmbattles and enemyInfos before InitImpl
		/// refreshes the 3D teams and icons. Init3DModel must also have created the 3D controllers
		/// before that happens.
		/// </summary>
		protected void Init(GuildPointInfoConfig pointInfo,bool isInvade)
		{
			mPointInfo = pointInfo;
			mIsInvade = isInvade;
			
			if(isInvade)
			{
				embattleLabs[0].key = "invade_embattle";
				embattleLabs[3].key = "invade";
				mResurgenceObj.SetActive(true);
				// The revive cost depends on how many revives were already bought today; see
				// GetBuyCountCostNum.
				mResurgenceCostValLabel.text = GetBuyCountCostNum(GuildManager.GetInstance().GetTodayReliveCount()).ToString();

			}
			else
			{
				embattleLabs[0].key = "resurgence_embattle";
				embattleLabs[3].key = "resurgence";
				mResurgenceObj.SetActive(false);
			}
			// Refresh makes the label keys chosen above take effect.
			foreach(BJLanguageTextPair pair in embattleLabs)
			{
				pair.Refresh();
			}
			LoadSIInfo();
			
			InitData();
			
			if(mIsFirst)
			{
				Init3DModel();
			}
			scrollView.onDragFinished = OnDragFinish;
			
			mBehavior.StartCoroutine(InitImpl());
		}
		
		public void SetCallBack(VoidDelegate callBack)
		{
			mCallBack = callBack;
		}
		
		private void TriggerCallBack()
		{
			if (mCallBack != null)
			{
				mCallBack();
			}
		}
		
		/// <summary>
		/// Fills the own lineup and both combat labels from the team saved for the current mode. In
		/// invade mode it also rebuilds the per-unit remaining-HP map, then builds enemyInfos from
		/// the point's team detail.
		/// </summary>
		protected void LoadSIInfo()
		{
			int recordCombat = 0;
			mRetEmbattles = new int[6];
			orignTeam = new int[6];
			// Defaults to six empty slots when no team has been saved for this mode yet. The copy
			// loop below walks recordTeam slot by slot.
			int[] recordTeam = new int[6];
			if(mIsInvade)
			{
				if(GuildManager.GetInstance().GetPointInvadeTeam() != null)
				{
					recordTeam = GuildManager.GetInstance().GetPointInvadeTeam();
				}
				recordCombat = GuildManager.GetInstance().GetPointInvadeTeamCombat();
			}
			else
			{
				if(GuildManager.GetInstance().GetPointRecoverTeam() != null)
				{
					recordTeam = GuildManager.GetInstance().GetPointRecoverTeam();
				}
				recordCombat = GuildManager.GetInstance().GetPointRecoverTeamCombat();
			}
			for(int i = 0;i < recordTeam.Length;i++)
			{
				mRetEmbattles[i] = recordTeam[i];
				orignTeam[i] = mRetEmbattles[i];
			}
			battleVal.text = recordCombat.ToString();
			battleVal1.text = recordCombat.ToString();
			enemyEquipData = null;
			JsonValue baseInfo;
			JsonValue teamInfo;
			if(mIsInvade)
			{	
				JsonValue remainHpJo = GuildManager.GetInstance().GetInvadeAgentHp();
				// The map is cleared first so units missing from the new server data fall back to
				// full HP in InitAllEidolonList.
				GuildManager.GetInstance().playerHpRemain.Clear();
				for(int i = 0;i < remainHpJo.GetLength();i++)
				{
					JsonValue heroInfoJo = remainHpJo.Get(i);
					int heroId = heroInfoJo.Get("charactorId").GetInt();
					// Stored as a fraction, so hp 300 with maxHp 1200 gives 0.25.
					float hp = heroInfoJo.Get("hp").GetInt()/(float)heroInfoJo.Get("maxHp").GetInt();
					GuildManager.GetInstance().playerHpRemain[heroId] = hp;
				}
				
				baseInfo = mPointInfo.GetInvadeTeamInfoDetail();
				teamInfo = mPointInfo.GetInvadeTeamInfoDetail().Get("teamInfo");
			}
			else
			{
				baseInfo = mPointInfo.GetRecoverTeamInfoDetail();
				teamInfo = mPointInfo.GetRecoverTeamInfoDetail().Get("teamInfo");
			}
			JsonValue teamJo = baseInfo.Get("team");
			// "team" lists a character id per slot, with 0 for an empty slot. Each non-empty slot
			// is matched by charactorId against the teamInfo entries, and the last matching entry
			// is used.
			for(int i = 0;i < teamJo.GetLength();i++)
			{
				int findIndex = -1;
				if(teamJo.Get(i).GetInt() == 0)
				{
					enemyInfos[i] = null;
					continue; 
				}
				
				for (int j = 0; j < teamInfo.GetLength(); j ++)
				{
					if(teamInfo.Get(j).Get("charactorId").GetInt() == teamJo.Get(i).GetInt())
					{
						findIndex = j;
					}
				}
				SIEnemyInfo sIEnemyInfo = CreateEnemyInfo(teamInfo.Get(findIndex));
				enemyInfos[i] = sIEnemyInfo;

			}
			enemyBattleVal.text = baseInfo.Get("battleCombat").GetInt().ToString();
			enemyBattleVal1.text = enemyBattleVal.text;
		}
		
		/// <summary>
		/// Instantiates the embattle scene. Its child named "own_obj" becomes the player's side,
		/// with drag detection through mHandler. The child with the same name as the prefab becomes
		/// the enemy side, on which roles cannot be handled. Both sides get callbacks that attach
		/// info overlays to each created model.
		/// </summary>
		protected void Init3DModel()
		{
			GameObject embattleobj = AssetBundleLoad.Instance.LoadObject<GameObject>(SI_3D_EMBATTLE_PATH,".prefab");
			
			modelObject = UnityEngine.Object.Instantiate(embattleobj);
			
			GameObject ownObj = null;
			
			GameObject enemyObj = null;
			
			Transform tor = modelObject.transform;
						
			int childCount = tor.GetChildCount();
			
			for (int i = 0 ;i < childCount; i ++)
			{
				Transform child = tor.GetChild(i);
				if(child.gameObject.name.Equals("own_obj"))
				{
					ownObj = child.gameObject;
				}
				else if(child.gameObject.name.Equals(SI_3D_EMBATTLE_PATH))
				{
					enemyObj = child.gameObject;
				}
			}
			mHandler = modelObject.GetComponent<EmbattleHandler>();
			
			mHandler.AddChangeCallback(Handler3DAjust);
			
			otherEmbattleCtrl = BaseBehavior.GetControllerObj<Embattle3DController>(enemyObj);
			
			otherEmbattleCtrl.AddCreateModelCallback(OnPostOtherCreateModel);
			
			otherEmbattleCtrl.SetCanHandlerRole(false);
			
			mHandler3DCtrl = BaseBehavior.GetControllerObj<Embattle3DController>(ownObj);
			
			mHandler3DCtrl.AddCreateModelCallback(OnPostSelfCreateModel);
			
			mHandler3DCtrl.SetDetectHandler(mHandler);
		}

		/// <summary>
		/// Spreads setup over frames. Init3DModelImpl is started without waiting, and it reads
		/// mIsFirst before its first yield, so it still sees the first-pass value before mIsFirst
		/// is set to false below. The key button is re-enabled last.
		/// </summary>
		protected IEnumerator InitImpl()
		{
			yield return 0;

			mBehavior.StartCoroutine(Init3DModelImpl());


			yield return 0;
			if(mIsFirst)
			{
				CreateNatureItem();
			}
			InitAllEidolonList();

			mIsFirst = false;
			
			mBehavior.StartCoroutine(SetKeyBtn());
			
			yield return 0;
	
		}

		/// <summary>
		/// The enemy team is built only on the first pass, while the own team is rebuilt on every
		/// pass from mRetEmbattles.
		/// </summary>
		protected IEnumerator Init3DModelImpl()
		{
			if(mIsFirst)
			{
				yield return mBehavior.StartCoroutine(otherEmbattleCtrl.RefreshTeam(GetEnemyEmbattle()));
			}

			yield return mBehavior.StartCoroutine(mHandler3DCtrl.RefreshTeam(mRetEmbattles));

			mHandler3DCtrl.SetDetectHandler(mHandler);

			mBehavior.RecordUI(mBehavior.transform, true);
			
		}
		
		/// <summary>
		/// Puts unitId into slot pos. replayIndex is the icon index of the new unit and must be
		/// valid whenever unitId is not 0. For example, if slot 2 holds unit 15 and unit 22 comes
		/// from icon 4, the icon of 15 is set free, mSelectItemIndexs[22] becomes 4, and icon 4 is
		/// marked as in the lineup. A unitId of 0 only clears the slot.
		/// </summary>
		protected override void SetEmbattleData(int pos, int unitId, int replayIndex = -1)
		{
			int oldid = mRetEmbattles[pos];			
			
			if (mSelectItemIndexs.ContainsKey(oldid))
			{
				SetIconState(mAllIconCtrls[mSelectItemIndexs[oldid]], true);
				mSelectItemIndexs.Remove(oldid);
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
		/// Sends the current lineup to the server with the command for the current mode.
		/// SuccessChangeBattleVal handles the reply.
		/// </summary>
		protected void ChangeBattleVal()
		{
			short cmd;
			if(mIsInvade)
			{
				cmd = NetProtocol.ON_GUILD_POINT_INVADE_LINEUP;
			}
			else
			{
				cmd = NetProtocol.ON_GUILD_POINT_RECOVER_LINEUP;
			}
			SocketNetCommand command = new SocketNetCommand(mBehavior,cmd, SuccessChangeBattleVal);
			command.AddField("team",GetTeamJson());
			SocketManager.GetInstance().Send(command);
		}
		/// <summary>
		/// Keeps the old combat label when the reply has no battleCombat. The team is then saved
		/// with the number parsed back from that label.
		/// </summary>
		private void SuccessChangeBattleVal(JsonValue json)
		{
			if(! json.Get("battleCombat").IsNull())
			{
				battleVal.text = json.Get("battleCombat").GetInt().ToString();
				battleVal1.text = battleVal.text;
			}
			GuildManager.GetInstance().SetPointTeam(mRetEmbattles,int.Parse(battleVal.text),mIsInvade);
			if(mProPromController != null)
			{
				mProPromController.Show(mRetEmbattles, 0);
			}
			// A pending one-click lineup is finished here, after the server accepted the team, by
			// rebuilding the icons.
			if(canKeyEmbattle)
			{
				canKeyEmbattle = false;
				mBehavior.StartCoroutine(InitImpl());
			}
		}
		
		/// <summary>
		/// Dead overrides flag; otherwise a flag of false means in the lineup and true means free.
		/// Only the first character of the icon name is replaced, so "1206302312" becomes
		/// "0206302312" when the unit joins the lineup.
		/// </summary>
		protected void SetIconState(BaseEmbattleIconCtrl ctrl, bool flag, bool isDead = false)
		{
			SIEmbattleIconCtrl iCtrl = ctrl as SIEmbattleIconCtrl;
			char nameKey;
			if(isDead)
			{
				iCtrl.SetDead();
				nameKey = IS_DEAD;
			}
			else if (!flag)
			{
				iCtrl.SetInEmbattle();
				nameKey = IN_EMbattle;
			}
			else
			{
				iCtrl.SetNoInEmbattle();
				if(mIsResurgence)
				{
					iCtrl.SetResurgence();
				}
				nameKey = NO_IN_EMBATTLE;
			}
			string name = iCtrl.GetName();
			name = string.Format("{0}{1}", nameKey, name.Substring(1));
			iCtrl.SetName(name);
		}
		
		/// <summary>
		/// Takes the units in the order returned by GetEidolonByBattleVal, skips dead ones, keeps
		/// the first six and pads with zeros. With four living units the lineup becomes [a, b, c,
		/// d, 0, 0]. The button stays disabled until the rebuild after the server reply runs
		/// SetKeyBtn.
		/// </summary>
		protected void OnKeyEmbattle(GameObject go)
		{
			mKeyEmbattle.GetComponent<Collider>().enabled = false;
			EidolonInfo[] eidolons = EidolonManager.GetInstance().GetEidolonByBattleVal(EidolonManager.GetInstance().GetEidolonInfoMap());
			List<int> EmbattleTeams = new List<int>();
			int i = 1;
            foreach(EidolonInfo heroInfo in eidolons)
			{
				if(i <= 6 &&(!mDieTeam.Contains(heroInfo.GetEidolonID())))
				{
					EmbattleTeams.Add(heroInfo.GetEidolonID());
					i++;
				}
			}
			while(EmbattleTeams.Count < 6)
			{
				EmbattleTeams.Add(0);
			}
			for(int j = 0; j < EmbattleTeams.Count; j++)
			{
				mRetEmbattles[j] = EmbattleTeams[j];
				orignTeam[j] = mRetEmbattles[j];
			}
			canKeyEmbattle = true;
			ChangeBattleVal();
		}
		/// <summary>
		/// Re-enables the one-click lineup button half a second after being started.
		/// </summary>
		private IEnumerator SetKeyBtn()
		{
			yield return new WaitForSeconds(0.5f);
			mKeyEmbattle.GetComponent<Collider>().enabled = true;
		}
		/// <summary>
		/// Attaches an own-side info overlay to the model's mount point, filled from the matching
		/// icon's HP, nature and level. Unit ids from 1 to 100 are also kept in heroCtrl.
		/// </summary>
		protected void OnPostSelfCreateModel(GameObject obj, int unitId)
		{
			PlayerModel pm = obj.GetComponent<PlayerModel>();
			if (pm != null)
			{
				SIModelInfoController sim = SIModelInfoController.Create(mPreModelInfoItem, pm.battleUIMountObj, mHandler.camera, true);
				SIEmbattleIconCtrl ctrl = GetIconCtrlById(unitId);
				if(unitId >= 1 && unitId <= 100)
				{
					heroCtrl = sim;
				}
				if(ctrl != null)
				{
					sim.Refresh(ctrl.GetHpPercent(), ctrl.GetNature(), ctrl.GetLevel(), 0);
				}
			}
		}
		
		/// <summary>
		/// Same as OnPostSelfCreateModel for the enemy side, filled from enemyInfos.
		/// </summary>
		protected void OnPostOtherCreateModel(GameObject obj, int unitId)
		{
			PlayerModel pm = obj.GetComponent<PlayerModel>();
			if (pm != null)
			{
				SIModelInfoController sim = SIModelInfoController.Create(mPreModelInfoItem, pm.battleUIMountObj, mHandler.camera, false);
				SIEnemyInfo sii = GetEnemyInfoById(unitId);
				if(sii != null)
				{
					sim.Refresh(sii.hpPercent, sii.nature, sii.level, 0);
				}
			}
		}
	
		/// <summary>
		/// Builds the icons on the first pass, sized to the current unit count, and afterwards only
		/// updates their state. The remaining HP comes from the map only in invade mode; otherwise
		/// every unit counts as full HP. Each icon is first marked free, then in the lineup if its
		/// id appears in mRetEmbattles (recording its index), then dead if its HP is zero or less.
		/// </summary>
		protected void InitAllEidolonList()
		{
			List<EidolonInfo> eidolons = new List<EidolonInfo>(EidolonManager.GetInstance().GetEidolonInfoMap().Values);
			if(mIsFirst)
			{
				mAllIconCtrls = new SIEmbattleIconCtrl[eidolons.Count];
			}
			Dictionary<int,float> remainHpMap = null;
			if(mIsInvade)
			{
				remainHpMap = GuildManager.GetInstance().playerHpRemain;
			}
			bool isEmpty = true;
			if(remainHpMap != null)
			{
				isEmpty = remainHpMap.Count == 0;
			}
			float remainHp = 1;
			for(int i = 0;i < eidolons.Count;i++)
			{
				char nameKey = NO_IN_EMBATTLE;
				int type = 1;
				EidolonInfo eidolon = eidolons[i];
				
				int unitId = eidolon.GetEidolonID();
				int level = eidolon.GetLevel();
				int star = eidolon.GetStar();
				int nature = eidolon.GetNature();
				int countryType = 2;
				
				if(!isEmpty && remainHpMap != null && remainHpMap.ContainsKey(unitId))
				{
					 remainHp = remainHpMap[unitId];
				}
				else
				{
					remainHp = 1;
				}
				if(mIsFirst)
				{
					mAllIconCtrls[i] = SIEmbattleIconCtrl.Create(mPreRoleItem, iconContainer.gameObject, unitId, level, star, nature, remainHp, i, 0.3f);
	                mAllIconCtrls[i].SetCallback(OnSelectItem);
				}
				if(mIsResurgence)
				{
					SIEmbattleIconCtrl ctrl = mAllIconCtrls[i] as SIEmbattleIconCtrl;
					ctrl.Refresh(unitId, level, star, nature, remainHp, i, 0.3f);
				}
				SetIconState(mAllIconCtrls[i], true);
				foreach(int id in mRetEmbattles)
				{
					if (id == unitId)
					{
						nameKey = IN_EMbattle;
						mSelectItemIndexs[id] = i;
						SetIconState(mAllIconCtrls[i], false);
						break;
					}
	            }
				if(remainHp <= 0)
				{
					nameKey = IS_DEAD;
					mDieTeam.Add(eidolon.GetEidolonID());
					SetIconState(mAllIconCtrls[i],false,true);
				}
				// The name is the state key, countryType, missing levels padded to 3 digits,
				// missing stars padded to 2 digits, nature and unit id. With max level 100 and
				// level 37, max star 6 and star 4, nature 3, unit 12 and key '1', this gives
				// "1206302312".
				mAllIconCtrls[i].SetName(string.Format("{4}{5}{0:000}{1:00}{2}{3}",
				                                                GlobalConfig.GetInstance().GetEidolonMaxLevel() - level,
				                                                GlobalConfig.GetInstance().GetEidolonMaxStar() - star,
				                                                nature,
				                                                unitId,nameKey,countryType));
			}
			
			if(mProPromController != null)
	        {
	            mProPromController.Show(mRetEmbattles, 0);
	        }
	
	        RefreshIcons();
			
			mIsResurgence = false;
		}
		/// <summary>
		/// Checks the diamond balance against today's revive cost before opening the confirmation
		/// dialog. Confirming the dialog calls SendBuyResurgenceCount.
		/// </summary>
		protected void OnResurgenceBtn(GameObject go)
		{
			int costValue = GetBuyCountCostNum(GuildManager.GetInstance().GetTodayReliveCount());
			if(!KnapsackManager.GetInstance().IsDiamondEnough(costValue))
			{
				BasicWidgetFactory.GetInstance().CreateWeakTip(GlobalConfig.GetKnapsackNotEnoughTip(1002, true), true);
				return;
			}
			CostDialogController dialog = CostDialogController.Create(LanguageManager.GetInstance().GetText("buy_recover_count_tip"), costValue,SendBuyResurgenceCount, 1002);
			dialog.SetAutoClose(true);
		}
		protected void SendBuyResurgenceCount(GameObject go)
		{
			SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_HGUILD_POINT_RELIVE, BuyResurgenceuccess);
			SocketManager.GetInstance().Send(command);
		}
		/// <summary>
		/// Applies the currency change, clears the dead list and the HP map, and counts the revive
		/// so the cost label shows the next price. It then rebuilds the icons with mIsResurgence
		/// set.
		/// </summary>
		protected void BuyResurgenceuccess(JsonValue json)
		{
			RewardManager.GetInstance().ProcessCurrency(json, true);
			mDieTeam.Clear();
			mIsResurgence = true;
			GuildManager.GetInstance().SetTodayReliveCount(GuildManager.GetInstance().GetTodayReliveCount() + 1);
			mResurgenceCostValLabel.text = GetBuyCountCostNum(GuildManager.GetInstance().GetTodayReliveCount()).ToString();
			GuildManager.GetInstance().SetPointInvadeAgentHp();
			GuildManager.GetInstance().playerHpRemain.Clear();
			mBehavior.StartCoroutine(InitImpl());
		}

		/// <summary>
		/// The config value is a JSON array of prices, and the index is clamped to its last entry.
		/// With [10, 20, 50], 0 bought gives 10, 1 gives 20, and 2 or more give 50.
		/// </summary>
		public int GetBuyCountCostNum(int hasBuyNum)
		{
			string costStr = GlobalConfig.GetInstance().GetGameValueByKey("playerStrongholdReliveCostMoney");
			JsonValue costJo = JsonUtility.ToObjectFromJS(costStr);
			int findIndex = 0;
			if(hasBuyNum >= costJo.GetLength() - 1)
			{
				findIndex = costJo.GetLength() - 1;
			}
			else
			{
				findIndex = hasBuyNum;
			}
			return costJo.Get(findIndex).GetInt();
		}
		/// <summary>
		/// Destroys the 3D scene before notifying the caller and ending the panel.
		/// </summary>
		protected void OnClose(GameObject go)
		{
			UnityEngine.Object.DestroyImmediate(modelObject);
			
			TriggerCallBack();

			mRoot.End();
		}
		protected void OnFight(GameObject go)
		{
			// At least one non-empty slot is required before any fight request is sent.
			bool findFlag = false;
			for(int i = 0;i < GetTeamJson().GetLength();i++)
			{
				if(GetTeamJson().Get(i).GetInt() > 0)
				{
					findFlag = true;
					break;
				}
			}
			if(!findFlag)
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_point_no_eidolon_tip"), true);
				return;
			}
			if(mIsInvade)
			{
				SocketNetCommand cmd = new SocketNetCommand(
					NetProtocol.ON_GUILD_POINT_INVADE, FightSuccess);
				cmd.AddField("targetGpId", mPointInfo.GetPlayerInfoJo().Get("gpId") + "");
				cmd.AddField("id", mPointInfo.GetId());
				cmd.AddField("team", GetTeamJson());
				SocketManager.GetInstance().Send(cmd);
			}
			else
			{
				SocketNetCommand cmd = new SocketNetCommand(
					NetProtocol.ON_GUILD_POINT_RECOVER, FightSuccess);
				// Recovering one's own point targets the player's own gpId; otherwise the request
				// targets the point owner's gpId.
				if(! mPointInfo.IsMine())
				{
					cmd.AddField("targetGpId", mPointInfo.GetPlayerInfoJo().Get("gpId") + "");
				}
				else
				{
					cmd.AddField("targetGpId", PlayerInfo.GetInstance().GetGpId());
				}
				cmd.AddField("id", mPointInfo.GetId());
				cmd.AddField("team", GetTeamJson());
				SocketManager.GetInstance().Send(cmd);
			}
		}
		private void FightSuccess(JsonValue json)
		{
			JsonValue log = json.Get("strongholdBattleLog");
			TBBattleType battleType = (TBBattleType)log.Get("battleType").GetInt();
			// When hasBattle is 0, the result is applied directly: the record is added, the invade
			// count or, for another player's point, the help count is lowered by one, the panel
			// closes and a tip is shown. Otherwise the panel ends and a battle scene is built from
			// battleParam, which returns to the current scene.
			if(log.Get("hasBattle").GetInt() == 0)
			{
				GuildManager.GetInstance().AddGuildPointBattleRecord(log);
				if(battleType == TBBattleType.guildPointInvadeBattle)
				{
					int now = GuildManager.GetInstance().GetGuildPointInvadeCount() - 1;
					GuildManager.GetInstance().SetGuildPointInvadeCount(now);
				}
				else if(!mPointInfo.IsMine())
				{
					int now = GuildManager.GetInstance().GetGuildPointHelpCount() - 1;
					GuildManager.GetInstance().SetGuildPointHelpCount(now);
				}
				mPointInfo.RefreshPointSingle(json);
				OnClose(null);
				RewardManager.GetInstance().ProcessCurrency(json, true, false);
				if(battleType == TBBattleType.guildPointInvadeBattle)
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_point_invade_success_tip"), true);
				}
				else
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_point_recover_success_tip"), true);
				}
			}
			else
			{
				mRoot.End();
				mPointInfo.RefreshPointSingle(json);
				RewardManager.GetInstance().ProcessCurrency(json, false, false);
				JsonValue battleParam = json.Get("battleParam");
				JsonValue rewardInfo = json.Get("rewardInfo");
				int battle = json.Get("isWin").GetInt();
				JsonValue customJo = new JsonValue();
				customJo.Add("name", log.Get("targetName") + "");
				customJo.Add("icon", log.Get("targetIcon") + "");
				customJo.Add("level", log.Get("targetLevel") + "");
				GuildPointBattleSceneHandler.Wrap(battleParam,customJo,battle,rewardInfo);
				string sceneName = BattleSceneFactory.GetSceneName(battleType, battleParam);
				BattlePlayerScene scene = new BattlePlayerScene(battleParam, sceneName);
				scene.Init();
				scene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
				scene.SetBackUIState(SceneBackUIState.storeContent);
				HTSceneManager.GetInstance().LoadScene(scene);
			}		
		}
		/// <summary>
		/// Enemies always start at full HP. The equipment list is taken from this entry while none
		/// is stored or the stored one is empty.
		/// </summary>
		protected SIEnemyInfo CreateEnemyInfo(JsonValue data)
		{
			SIEnemyInfo enemyInfo = new SIEnemyInfo();
			
			enemyInfo.unitId = data.Get("charactorId").GetInt();
			enemyInfo.pos = data.Get("pos").GetInt();
			enemyInfo.star = data.Get("star").GetInt();
			enemyInfo.level = data.Get("level").GetInt();
			enemyInfo.nature = data.Get("nature").GetInt();
			enemyInfo.hpPercent = 1;
			//equip
			if(enemyEquipData != null && enemyEquipData.GetLength() == 0)
			{
				enemyEquipData = data.Get("equipmentIds");
			}
			if(enemyEquipData == null)
			{
				enemyEquipData = data.Get("equipmentIds");
			}
			return enemyInfo;
		}
		/// <summary>
		/// A linear scan over all icons; returns null when no icon has that unit id.
		/// </summary>
		protected SIEmbattleIconCtrl GetIconCtrlById(int unitId)
		{
			foreach(BaseEmbattleIconCtrl icon in mAllIconCtrls)
			{
				if(icon != null && icon.GetUnitId() == unitId)
				{
					return icon as SIEmbattleIconCtrl;
				}
			}
			return null;
		}
		protected SIEnemyInfo GetEnemyInfoById(int unitId)
        {
			foreach(SIEnemyInfo enemyInfo in enemyInfos)
			{
				if(enemyInfo != null && enemyInfo.unitId == unitId)
				{
					return enemyInfo;
				}
			}
			return null;
        }
		/// <summary>
		/// Returns six slots of enemy unit ids, with 0 where a slot is empty.
		/// </summary>
		protected int[] GetEnemyEmbattle()
        {
			int[] retEmbattles = new int[ENEMY_MAX_COUNT];
			for(int i = 0; i < ENEMY_MAX_COUNT;i++)
			{
				SIEnemyInfo sIEnemyInfo = enemyInfos[i];
				if(sIEnemyInfo != null)
				{
					retEmbattles[i] =  sIEnemyInfo.unitId;
				}
				else
				{
					retEmbattles[i] = 0;
				}
			}
			return retEmbattles;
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
		/// Only the exact scroll ends hide an arrow: 0 hides the left one, 1 hides the right one,
		/// and any value in between shows both.
		/// </summary>
		protected void OnDragFinish()
		{
			float dragBarValue = scrollView.horizontalScrollBar.value;
			if(dragBarValue == 0)
            {
                mRightDragObj.SetActive(true);
                mLeftDragObj.SetActive(false);
            }
            else if (dragBarValue == 1)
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
		/// One enemy slot's display data. hpPercent is always 1 as built by CreateEnemyInfo.
		/// </summary>
		public class SIEnemyInfo
	    {
	        public int unitId;
	        public int star;
	        public int level;
	        public int nature;
	        public int pos;
	        public float hpPercent;
	    }
	}
}
