/*
 * Drives one entry in the eidolon handbook list, built from a prefab by Create and filled by Init.
 * Init looks up the child widgets, wires click handlers and two broadcast listeners, then calls
 * ShowInfo. ShowInfo renders either owned stats or stone-collection progress, depending on whether
 * EidolonManager holds info for this eidolon. Clicks open equip, promote, get-path or detail
 * panels, summon the eidolon, or pass it to the handbook controller for line-up, possibly after a
 * server swap request. OnDestroy must be called to remove the listeners that Init adds.
 */
using System.Collections.Generic;

namespace Base

{
	public class EidolonHandBookItemController
	{

		public UnityEngine.GameObject icon;

		public UnityEngine.GameObject eidolonObj;


		protected UISprite itemNatureIcon;

		private UILabel starParentLabel, itemLvParentLabel, itemNameParentLabel;

		private UILabel eidolon_list_item_swood_parent;
		private UnityEngine.GameObject eidolon_list_item_summon_parent;

		private UILabel eidolon_list_item_swood_label;
		private UnityEngine.GameObject eidolon_list_item_use_sprite;
		private UnityEngine.GameObject eidolon_list_item_summon;
		private UILabel eidolon_item_num_label;

		private UnityEngine.GameObject eidolon_list_item_sj_sprite;

		private UISprite eidolon_list_item_quality_sprite;


		private UnityEngine.GameObject mEquipBtn;
		private UnityEngine.GameObject mPromoteBtn;

		private UnityEngine.GameObject mGetBtn;

		protected UILabel eidolonItemNum;

		private EidolonConfig config_;

		private LSharpBehavior behavior_;

		private EidolonHandBookController handBookC_;

		private NatureType nature_;

		private UnityEngine.GameObject enableButton;

		private int mEmbattleType;

		private int dragonId;

  /// <summary>
  /// Copied from Create's changeId. A value of 0 makes the use button go straight to line-up; any
  /// other value first asks whether to swap with that id.
  /// </summary>
  private int getId;

  /// <summary>
  /// Set only by ShowInfo, when the eidolon is not owned and enough stones are held. It gates the
  /// summon request in OnClickItem.
  /// </summary>
  private bool isAdvance;

		public EidolonHandBookItemController(LSharpBehavior behavior)
		{
			behavior_ = behavior;
		}

		public UnityEngine.GameObject gameObject
		{
			get
			{
				return behavior_.gameObject;
			}
		}

		/// <summary>
		/// The prefab is cloned under parent and activated before the controller is fetched. getId
		/// is assigned before Init so that CreateTipPanel sees it from the first click.
		/// </summary>
		public static EidolonHandBookItemController Create(UnityEngine.GameObject preObj, UnityEngine.GameObject parent, EidolonConfig config, EidolonHandBookController handBookC, NatureType type, int changeId = 0)
		{
			UnityEngine.GameObject obj = NGUITools.AddChild(parent, preObj);
			obj.SetActive(true);
			EidolonHandBookItemController controller = BaseBehavior.GetControllerObj<EidolonHandBookItemController>(obj);
      controller.getId = changeId;
			controller.Init(config, handBookC, type);
			return controller;
		}

		public void Init(EidolonConfig config, EidolonHandBookController handBookC, NatureType type)
		{
			// config_ must be set first, because the tip setters and ShowInfo called at the end of
			// Init read its id.
			config_ = config;
			nature_ = type;
			mEquipBtn = behavior_.GetCtrl("eidolon_list_item_Equip_btn");
			mPromoteBtn = behavior_.GetCtrl("eidolon_list_item_promote_btn");
			mGetBtn = behavior_.GetCtrl("eidolon_list_item_get_btn");
			icon = behavior_.GetCtrl("eidolon_list_item_icon_sprite");
			itemNatureIcon = behavior_.GetSprite("eidolon_list_item_nature_sprite");
			starParentLabel = behavior_.GetLabel("eidolon_list_item_star_parent");
			itemLvParentLabel = behavior_.GetLabel("eidolon_list_item_lv_parent");
			itemNameParentLabel = behavior_.GetLabel("eidolon_list_item_name_parent");

			eidolon_list_item_swood_parent = behavior_.GetLabel("eidolon_list_item_swood_parent");
			eidolon_list_item_summon_parent = behavior_.GetCtrl("eidolon_list_item_summon_parent");

			eidolon_list_item_summon_parent.GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("eidolon_list_item_summon_parent");

			eidolon_list_item_swood_label = behavior_.GetLabel("eidolon_list_item_swood_label");
			eidolon_list_item_use_sprite = behavior_.GetCtrl("eidolon_list_item_use_sprite");
			eidolon_list_item_summon = behavior_.GetCtrl("eidolon_list_item_summon");
			eidolon_item_num_label = behavior_.GetLabel("eidolon_item_num_label");

			eidolon_list_item_sj_sprite = behavior_.GetCtrl("eidolon_list_item_sj_sprite");


			eidolon_list_item_quality_sprite = behavior_.GetSprite("eidolon_list_item_quality_sprite");

			eidolonItemNum = behavior_.GetLabel("eidolon_item_num_label");

			UILabel mGetBtnLabel = behavior_.GetLabel("eidolon_list_item_get_btn_lab");
			if (mGetBtnLabel)
				mGetBtnLabel.text = LanguageManager.GetInstance().GetText("eidolon_list_item_get_btn_lab");
			// These start hidden. ShowInfo turns on only the widgets that fit the owned or unowned
			// state.
			eidolon_list_item_swood_parent.gameObject.SetActive(false);
			eidolon_list_item_summon_parent.SetActive(false);
			eidolon_list_item_use_sprite.SetActive(false);
			eidolon_list_item_summon.SetActive(false);

			enableButton = behavior_.GetCtrl("eidolon_list_item_usebutton");
			eidolonObj = behavior_.GetCtrl("eidolon_list_item_bg_sprite");

			handBookC_ = handBookC;
			if (mEquipBtn)
				UIEventListener.Get(mEquipBtn).onClick = OnOpenEquipPanel;
			if (mPromoteBtn)
				UIEventListener.Get(mPromoteBtn).onClick = OnOpenPromotePanel;
			if (mGetBtn)
				UIEventListener.Get(mGetBtn).onClick = OnOpenGetPanel;
			eidolon_list_item_sj_sprite.SetActive(false);

			// Every list item subscribes to the same events, so the handlers filter by eidolon id.
			// OnDestroy removes these same delegates.
			EventNotificationCenter.GetInstance().AddListener<int, bool>("eidolon_is_can_promote", SetPromoteTip);
			EventNotificationCenter.GetInstance().AddListener<int, bool>("equip_tip", SetEquipTip);

			UIEventListener.Get(eidolonObj).onClick = OnClickItem;

			UIEventListener.Get(enableButton).onClick = CreateTipPanel;

			UIEventListener.Get(icon.gameObject).onClick = OnClickThisItem;
			// Naming the object after the config id gives each list entry a distinct name.
			gameObject.name = config.GetId().ToString();
			// Tips apply only to owned eidolons. Unowned ones have both tips forced off.
			if (EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(config_.GetId()) != null)
			{
				SetEquipTip(config_.GetId(), EidolonTipManager.GetInstance().GetEquipTipById(config_.GetId()));
				SetPromoteTip(config_.GetId(), EidolonTipManager.GetInstance().GetIsCanPromoteById(config_.GetId()));
			}
			else
			{
				SetEquipTip(config_.GetId(), false);
				SetPromoteTip(config_.GetId(), false);
			}
			ShowInfo();
		}

		private void OnClickThisItem(UnityEngine.GameObject go)
		{
			if (config_ != null)
				PropDetailPanelController.Create(config_);
			else
				PropDetailPanelController.Create(null);
		}



		/// <summary>
		/// Receives broadcasts meant for any eidolon and ignores those whose id (arg1) differs from
		/// this item's id. arg2 shows or hides the equip tip. The tip object is looked up on each
		/// call and skipped if absent.
		/// </summary>
		private void SetEquipTip(int arg1, bool arg2)
		{
			if (config_.GetId() != arg1)
				return;
			UnityEngine.GameObject eidolon_list_item_Equip_tip = behavior_.GetCtrl("eidolon_list_item_Equip_btn_tip");
			if (eidolon_list_item_Equip_tip)
				eidolon_list_item_Equip_tip.SetActive(arg2);
		}

		private void SetPromoteTip(int arg1, bool arg2)
		{
			if (config_.GetId() != arg1)
				return;
			UnityEngine.GameObject eidolon_list_item_promote_tip = behavior_.GetCtrl("eidolon_list_item_promote_btn_tip");
			if (eidolon_list_item_promote_tip)
				eidolon_list_item_promote_tip.SetActive(arg2);
		}

		private void OnOpenGetPanel(UnityEngine.GameObject go)
		{
			int stoneId = config_.GetStone();
			GetPathPanelController.Create(stoneId);
		}

		/// <summary>
		/// Opens the equip trainer, preselecting the first occupied slot. Equipment categories
		/// Weapon through Boot are scanned first, then dice categories Major through Minor. The
		/// noEquip flag keeps the first match, even though the loops run to the end. The indexers
		/// assume every category key is present. If nothing is equipped, an empty id is passed. A
		/// missing equipment map aborts without opening anything.
		/// </summary>
		private void OnOpenEquipPanel(UnityEngine.GameObject go)
		{
			Dictionary<int, HeroEquipmentInfo> eidolonEquipInfo = HeroManager.GetInstance().GetEquipmentInfoById(config_.GetId());
			string equipID = string.Empty;
			if (eidolonEquipInfo == null)
				return;
		
			bool noEquip = true;
			int equipCategory = 1;
			for (int i =  (int)EquipmentCategory.Weapon; i <=  (int)EquipmentCategory.Boot; i++)
			{
				if (noEquip && eidolonEquipInfo[i] != null)
				{
					equipID = eidolonEquipInfo[i].GetId();
					equipCategory = eidolonEquipInfo[i].GetEquipmentCategroyInt();
					noEquip = false;
				}
			}
			Dictionary<int, MedalInfo> diceInfoDic = MedalManager.GetInstance().GetRoleMedalDataByEidolonID(config_.GetId());

			for (int j =  (int)DiceCategory.Major; j <=  (int)DiceCategory.Minor ; j++)
			{
				if (noEquip && diceInfoDic != null && diceInfoDic[j] != null)
				{
					equipID = diceInfoDic[j].GetId().ToString();
					// Dice categories are numbered after the equipment ones, offset by 4.
					equipCategory = diceInfoDic[j].GetCategroyInt() + 4;
					noEquip = false;
				}
			}
			if (noEquip)
				EquipTrainController.Create(config_.GetId(), string.Empty);
			else
				EquipTrainController.Create(config_.GetId(), equipID);

		}

		private void OnOpenPromotePanel(UnityEngine.GameObject go)
		{
			PromoteController.Create(config_.GetId());
		}

		/// <summary>
		/// Used as the "no" callback of the swap dialog, so declining still proceeds with a plain
		/// line-up.
		/// </summary>
		private void OnClickI(UnityEngine.GameObject go)
		{
			handBookC_.OnClickGLineUp(config_);
		}

		/// <summary>
		/// With no swap target, this goes straight to line-up. Otherwise a confirm dialog appears:
		/// yes sends the swap request, no falls back to OnClickI.
		/// </summary>
		private void CreateTipPanel(UnityEngine.GameObject go)
		{
			if (getId == 0)
			{
				handBookC_.OnClickGLineUp(config_);
				return;
			}
			TalraTo.ConfirmDlg.CreateConfirm(SendChangeEquip, OnClickI, LanguageManager.GetInstance().GetText("change_eidolon_equip_tip"), LanguageManager.GetInstance().GetText("p_r_title_bar_label"), LanguageManager.GetInstance().GetText("yn_yes_btn_label"), LanguageManager.GetInstance().GetText("yn_no_btn_label"));
		}

		/// <summary>
		/// Asks the server to swap equipment from the getId character to this eidolon. On failure,
		/// FailCE still continues with line-up.
		/// </summary>
		private void SendChangeEquip(UnityEngine.GameObject go)
        {
			SocketNetCommand request = new SocketNetCommand(NetProtocol.ON_CHANGE_EQUIP, SuccessChange, FailCE);
			request.AddField("charactorId1", getId);
			request.AddField("charactorId2", config_.GetId());
			SocketManager.GetInstance().Send(request);
        }

		private void FailCE(JsonValue json)
		{
			handBookC_.OnClickGLineUp(config_);
		}

		/// <summary>
		/// Applies the swap result: it updates the hero if "hero" is present, then each entry of
		/// "changeEidolons" refreshes both hero equip data and the stored eidolon info. Line-up
		/// runs last, after local state is current.
		/// </summary>
		private void SuccessChange(JsonValue json)
		{
			if (!json.Get("hero").IsNull())
			{
				HeroInfo newHeroInfo = new HeroInfo(json);
				HeroManager.GetInstance().HeroInfoPropChange(newHeroInfo);
			}
			if (!json.Get("changeEidolons").IsNull())
			{
				for (int i = 0; i < json.Get("changeEidolons").GetLength(); i ++)
				{
					EidolonInfo eidolonInfo = new EidolonInfo();
					eidolonInfo.Init(json.Get("changeEidolons").Get(i));
					HeroManager.GetInstance().RefreshEidolonEquipData(json.Get("changeEidolons").Get(i));
					EidolonManager.GetInstance().ChangeEidolonInfo(eidolonInfo);
				}
			}
			handBookC_.OnClickGLineUp(config_);
        }

		/// <summary>
		/// Called for the whole list; only the item whose config id matches re-renders. Returns
		/// early if the behavior is gone.
		/// </summary>
		public void RefreshPanel(int _mEidolonId)
		{
			if (behavior_ == null)
				return;
			if (config_.GetId() == _mEidolonId)
			{
				ShowInfo();
			}
		}
		/// <summary>
		/// Summons only when ShowInfo marked the item as summonable; otherwise the click does
		/// nothing.
		/// </summary>
		public void OnClickItem(UnityEngine.GameObject go)
		{
              if (isAdvance)
              {
                SocketNetCommand request = new SocketNetCommand(NetProtocol.ON_EIDOLON_SUMMON, SummonSussce);
                request.AddField("eidolonId", config_.GetId());
                SocketManager.GetInstance().Send(request);
               }
		}

		/// <summary>
		/// On summon success, this shows a tip and applies the currency reward. It then registers
		/// the new eidolon, broadcasts it and a list-refresh event, opens the info panel and plays
		/// the voice clip. For eidolon 1001, the clip path becomes
		/// Audio/sound_eidolon/player1001Sound.
		/// </summary>
		private void SummonSussce(JsonValue json)
		{
			BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageEidolonKeys.stone_summon_success_tip.ToString()), true);
			RewardInfo rewardInfo = new RewardInfo(json);
			RewardManager.GetInstance().ProcessCurrency(rewardInfo, false, false);

			EidolonInfo eidolonInfo = new EidolonInfo();
			eidolonInfo.Init(json.Get("eidolon"));
			EidolonManager.GetInstance().AddEidolonInfo(eidolonInfo);
			EventNotificationCenter.GetInstance().Broadcast<JsonValue>("add_new_eidolon", json.Get("eidolon"));
			List<EidolonConfig> eidolonConfig = EidolonManager.GetInstance().GetEidolonArray(0, 0);
			EventNotificationCenter.GetInstance().Broadcast("back_refresh_eidolonhandbook_panel_list");

			UnityEngine.GameObject showObj = AssetBundleLoad.Instance.CreateGameObject("base_eidolon_info_panel");
			EidolonInfoController Controller = BaseBehavior.GetControllerObj<EidolonInfoController>(showObj);
			Controller.RefreshEidolonInfoNow(eidolonInfo.GetEidolonID(), false, null);


			//声优声音
			string eidolonMusicPath = "Audio/sound_eidolon/player" + eidolonInfo.GetEidolonID() + "Sound";

			AudioManager.GetInstance().PlayEidolonMusic(eidolonMusicPath, true, false, null);
		}

		/// <summary>
		/// Re-renders the item from current manager state. isAdvance is cleared first, so it stays
		/// true only while the summon condition still holds.
		/// </summary>
		private void ShowInfo()
		{
           isAdvance = false;
			UnityEngine.GameObject kuang = icon.transform.parent.gameObject;
			KnapsackIconView kImg = kuang.GetComponent<KnapsackIconView>();
			kImg.Refresh(config_.GetId(), false);

			eidolon_list_item_quality_sprite.gameObject.SetActive(false);

			//经验等详细是否显示 且赋值

			EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(config_.GetId());
			if (eidolonInfo != null)
			{
				eidolon_list_item_swood_parent.gameObject.SetActive(true);
				eidolon_list_item_swood_parent.text = LanguageManager.GetInstance().GetText("eidolon_list_item_swood_parent");
				itemLvParentLabel.text = eidolonInfo.GetLevel().ToString();
				eidolon_list_item_swood_label.text = eidolonInfo.GetBattleCombat().ToString();
				starParentLabel.text = BJUtility.CreateQualityStarMini(eidolonInfo.GetStar());

				eidolon_list_item_quality_sprite.gameObject.SetActive(true);
				// The sprite name is the quality enum's name plus "_small". MakePixelPerfect then
				// resizes the sprite to fit it.
				eidolon_list_item_quality_sprite.spriteName = ((EidolonQuality)(config_.GetQuality())).ToString() + "_small";
				eidolon_list_item_quality_sprite.MakePixelPerfect();
			}
			else
			{
				itemLvParentLabel.text = "0";
				int currentStone = EidolonManager.GetInstance().GetEidolonHasStone(config_.GetId());
				int needStone = EidolonManager.GetInstance().GetEidolonNeedStone(config_.GetId());
				// Holding at least the required stones makes the item summonable. The get button
				// is then repurposed to call OnClickItem, with summon text and colors.
				if (currentStone >= needStone)
				{
					eidolon_list_item_summon_parent.SetActive(true);
					eidolon_list_item_sj_sprite.SetActive(true);
                    isAdvance = true;

						if (mGetBtn)
						{
							UIEventListener.Get(mGetBtn).onClick = OnClickItem;
							UILabel mGetBtnLabel = behavior_.GetLabel("eidolon_list_item_get_btn_lab");
							mGetBtn.GetComponent<UISprite>().spriteName = "common_xinhuang";
							if (mGetBtnLabel)
							{
								mGetBtnLabel.text = LanguageManager.GetInstance().GetText("summon_btn");
								mGetBtnLabel.color = new UnityEngine.Color(0.517647058823f, 0.196078431372f, 0.0f, 1.0f);
								mGetBtnLabel.effectColor = new UnityEngine.Color(1.0f, 0.643137254902f, 0.0784313725490f, 1.0f);
							}
						}
					
				}
				else
				{
					eidolon_list_item_sj_sprite.SetActive(false);
				}
				eidolon_list_item_summon.SetActive(true);
				// With 3 of 10 stones, the label reads "3/10" and the slider gets 0.3. The cast
				// makes this a float division.
				eidolon_item_num_label.text = currentStone + "/" + needStone;
				eidolon_list_item_summon.GetComponent<UISlider>().value = (float)currentStone / needStone;

				// An unowned eidolon is shown with one star.
				starParentLabel.text = BJUtility.CreateQualityStarMini(1);

				eidolon_list_item_quality_sprite.gameObject.SetActive(true);
				eidolon_list_item_quality_sprite.spriteName = ((EidolonQuality)(config_.GetQuality())).ToString() + "_small";
				eidolon_list_item_quality_sprite.MakePixelPerfect();
			}

			//显示已上阵的在阵型里面
			if (EmbattleManager.GetInstance().GetEmbattleInfo().GetAttackTeamsByAttackId(config_.GetId()))
			{
				// An eidolon already in an attack team hides its use button and shows the in-use
				// marker instead.
				enableButton.SetActive(false);
				eidolon_list_item_use_sprite.SetActive(true);
			}
			else
			{
				enableButton.SetActive(true);
			}

			//名字赋值
			itemNameParentLabel.color = UnityEngine.Color.white;
			itemNameParentLabel.text = GlobalConfig.GetInstance().GetEidolonNameByRuneQuality(config_.GetId(), config_.GetRuneLv(),false);
		}


		/// <summary>
		/// Removes one decimal digit from the part above the last three digits. For example, 12345
		/// gives last = 345, then 12000, then 1200, then 1545.
		/// </summary>
		private int GetEidolonStoneId(int id)
		{
			int last = id % 1000;
			id -= last;
			id = id / 10;
			id += last;
			return id;
		}


		/// <summary>
		/// Must pair with Init, or the broadcast center keeps calling handlers on a destroyed item.
		/// </summary>
		public void OnDestroy()
		{
			EventNotificationCenter.GetInstance().RemoveListener<int, bool>("eidolon_is_can_promote", SetPromoteTip);
			EventNotificationCenter.GetInstance().RemoveListener<int, bool>("equip_tip", SetEquipTip);
		}

		public UnityEngine.GameObject GetGameObject()
		{
			return behavior_.gameObject;
		}

		/// <summary>
		/// Shows the upgrade marker from the tip handler's IsTip for this id. It hides the marker
		/// when there is no handler and ignores other ids.
		/// </summary>
		private void SetAddBtnTip(int id)
		{
			if (config_ != null && config_.GetId() == id)
			{
				EidolonInfoTipHandler tipHandler = EidolonManager.GetInstance().GetTipHandler(id);
				if (tipHandler == null)
				{
					eidolon_list_item_sj_sprite.SetActive(false);
					return;
				}
				eidolon_list_item_sj_sprite.SetActive(tipHandler.IsTip());
			}
		}
	}
}
