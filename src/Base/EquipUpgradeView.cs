/*
 * Runs the equipment upgrade panel: three material slots, a target slot for the result, and a cost
 * area with the action button. Selection state lives in an EquipUpgradeController. The bag list
 * calls FillEquipMat when an item is checked, and the slots call back to take items off. Each
 * change refreshes the slots, the success rate and the cost. OnUpgrade sends the material ids; the
 * reply clears the slots and plays an effect, and after EFFECT_PLAY_TIME it shows either a failure
 * tip or the new equipment in the target slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SystemDelegate;

namespace Base {
	public class EquipUpgradeView {
		public const string EQUIP_UPGRADE_PATH = "EquipTrain_Upgrade_Obj";
		public const int UPGRADE_MAT_COUNT = 3;
		public const float EFFECT_PLAY_TIME = 1.04f;
		public const float EFFECT_PLAY_END_TIME = 1.64f;
		public const string EFFECT_PATH = "Upgrade_Bg_Sprite_effect";
		public const float SUCCESS_RATE_PARAM = 10000f;
		/// <summary>
		/// Filled in InitModel from the children named Equip_Mat_Site_0 to Equip_Mat_Site_2.
		/// </summary>
		public GameObject[] equipMatSites = new GameObject[UPGRADE_MAT_COUNT];
		public GameObject equipTargetSite;
		public GameObject doTrainSite;
		public GameObject readMeBtn;
		public GameObject effectSite;
		public UILabel successRateLab;
		public GameObject successRateObj;
		public GameObject oneKeyBtn;
		private EquipTrainTargetItemController mTargetEquip;
		private EquipTrainMatItemController[] mMatEquips = new EquipTrainMatItemController[UPGRADE_MAT_COUNT];
		private LSharpBehavior mBehavior;
		private EquipUpgradeController mUpgrade;
		private EquipDoTrainController mDoTrainCtrl;
		private string mTempId;
		private EquipTrainListView mList;

		/// <summary>
		/// InitModel must come first, because ListenerEvent attaches handlers to buttons that
		/// InitModel looks up.
		/// </summary>
		public EquipUpgradeView(LSharpBehavior behavior) {
			mBehavior = behavior;
			InitModel();
			ListenerEvent();
		}

		private void ListenerEvent() {
			UIEventListener.Get(readMeBtn).onClick = OnReadMe;
			UIEventListener.Get(oneKeyBtn).onClick = OnFillMatsByOneKey;
		}

		public void InitModel() {
			for (int i = 0; i < equipMatSites.Length; i++) {
				equipMatSites[i] = mBehavior.GetCtrl("Equip_Mat_Site_" + i);
			}
			successRateLab = mBehavior.GetLabel("Upgrade_SuccessRateVal_Lab");
			equipTargetSite = mBehavior.GetCtrl("Upgrade_EquipTarget_Site");
			doTrainSite = mBehavior.GetCtrl("Upgrade_DoTrain_Site");
			readMeBtn = mBehavior.GetCtrl("Upgrade_ReadMe");
			effectSite = mBehavior.GetCtrl("Upgrade_Effect_Site");
			successRateObj = mBehavior.GetCtrl("Upgrade_SuccessRate");
			oneKeyBtn = mBehavior.GetCtrl("Upgrade_OneKey_Btn");
		}

		public static EquipUpgradeView Create(GameObject parent) {
			GameObject obj = AssetBundleLoad.Instance.CreateGameObject(EQUIP_UPGRADE_PATH);
			NGUIUtility.SetParentToIdentity(obj, parent);
			obj.SetActive(true);
			EquipUpgradeView ctrl = BaseBehavior.GetControllerObj<EquipUpgradeView>(obj);
			return ctrl;
		}

		/// <summary>
		/// Must run before any refresh, since every refresh uses the controller created here.
		/// </summary>
		public void Init(EquipTrainListView list) {
			mUpgrade = new EquipUpgradeController();
			mList = list;
			RefreshUpgradeList();
			RefreshMatBox();
			RefreshTargetBox();
			RefreshDoTrainInfo();
		}

		public void RefreshAllNewView(EquipTrainListView list = null) {
			if (list != null) {
				mList = list;
			}
			RefreshUpgradeList();
			RefreshUpgradeView();
		}

		private void RefreshUpgradeView() {
			mUpgrade.ClearUpgrades();
			RefreshMatBox();
			RefreshTargetBox();
			RefreshDoTrainInfo();
		}

		private void RefreshUpgradeList() {
			if (mList == null) {
				return;
			}
			mList.ClearItemsMask();
			mList.MaskDressedItems();
			mList.SetTrainMessage("Upgrade_Inactive_Lab");
			mList.SetCheckItemCallback(FillEquipMat);
			mList.ReplaceNewView();
			mList.MaskDressedItems();
		}

		/// <summary>
		/// 刷新素材框
		/// </summary>
		public void RefreshMatBox() {
			for (int i = 0; i < equipMatSites.Length; i++) {
				if (mMatEquips[i] == null) {
					mMatEquips[i] = EquipTrainMatItemController.Create(equipMatSites[i]);
					mMatEquips[i].SetCallback(GetOffEquipMat);
				}

				// Slot controllers are created once and reused; each slot shows the controller's
				// material at its index.
				string equipId = mUpgrade.GetMatByIndex(i);
				mMatEquips[i].ShowInfo(equipId);
			}

			RefreshSuccessRate();
		}

		private void RefreshSuccessRate() {
			int rate = mUpgrade.GetSuccessRate();

			// A rate of 0 hides the rate row; otherwise the raw value is formatted against
			// SUCCESS_RATE_PARAM.
			if (rate == 0) {
				successRateObj.SetActive(false);
				return;
			}
			successRateObj.SetActive(true);
			successRateLab.text = BattleExtraProp.ConverseRate(rate * 1f, SUCCESS_RATE_PARAM);
		}

		/// <summary>
		/// 刷新目标装备框
		/// </summary>
		public void RefreshTargetBox() {
			if (mTargetEquip == null) {
				mTargetEquip = EquipTrainTargetItemController.Create(equipTargetSite);
				mTargetEquip.SetCallback(GetOffTargetEquip);
			}
			mTargetEquip.ShowInfo(mUpgrade.GetTargetEquipId());
		}

		/// <summary>
		/// 取下素材狂内的装备
		/// </summary>
		/// <param name="equipId">装备ID</param>
		public void GetOffEquipMat(string equipId) {
			if (equipId == string.Empty || equipId == null) {
				return;
			}
			mUpgrade.GetOffEquipMatId(equipId);
			if (mList != null) {
				mList.ShowItem(equipId);
			}
			RefreshMatBox();
			
			// Removing the last material resets the whole panel through RefreshAllNewView.
			if (mUpgrade.IsEmptyMat()) {
				RefreshAllNewView();
			}
		}

		/// <summary>
		/// 取下目标装备框内的装备
		/// </summary>
		public void GetOffTargetEquip(string equipId) {
			// Acts only when a target is shown. The reset clears the controller's upgrades and
			// rebuilds the list.
			if (mUpgrade.GetTargetEquipId() == string.Empty) {
				return;
			}
			RefreshAllNewView();
		}

		/// <summary>
		/// 往素材框里放装备
		/// </summary>
		public void FillEquipMat(string equipId) {
			if (IsCannotFillToTrain(equipId)) {
				return;
			}
			// Read before the fill, so the cost area is refreshed only when the first material
			// goes in.
			bool wasEmptyMat = mUpgrade.IsEmptyMat();
			mUpgrade.FillEquipMatId(equipId);
			if (mList != null) {
				mList.HideAndMaskItems(equipId);
			}
			RefreshMatBox();
			if (wasEmptyMat && mDoTrainCtrl != null) {
				mDoTrainCtrl.RefreshData(mUpgrade.GetUpgradeCost());
			}
			// Remembered for IsMayOutLeve, which reads the suit of the last filled item.
			mTempId = equipId;
		}

		public void OnFillMatsByOneKey(GameObject go) {
			// Starts from a cleared panel and needs mList to be set. Items the controller rejects
			// are skipped without a tip, and FillEquipMat checks the rest again with tips.
			RefreshAllNewView();
			HeroEquipmentInfo[] infos = mList.GetBagEquipDatas();
			foreach (HeroEquipmentInfo info in mList.GetBagEquipDatas()) {
				if (mUpgrade.IsCannotFillToTrain(info.GetId())) {
					continue;
				}
				FillEquipMat(info.GetId());
			}
		}

		/// <summary>
		/// 强化之前的判断
		/// </summary>
		public bool IsCannotFillToTrain(string equipId) {
			// Later checks overwrite the tip, so only the last failing check is shown. An occupied
			// target slot outranks max suit, dressed, suit difficulty and full slots.
			string tip = string.Empty;
			if (mUpgrade.IsFullMat()) {
				tip = "equip_upgrade_isfullmat";
			}
			if (mUpgrade.IsDiffcultSuit(equipId)) {
				tip = "equip_upgrade_isdiffcult";
			}
			if (mUpgrade.IsDressed(equipId)) {
				tip = "equip_upgrade_isdress";
			}
			if (mUpgrade.IsMaxSuit(equipId)) {
				tip = "equip_upgrade_ismaxsuit";
			}
			if (mUpgrade.GetTargetEquipId() != string.Empty) {
				tip = "equip_upgrade_getofftarget";
			}
			if (tip != string.Empty) {
				BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(tip), true);
				return true;
			}
			return false;
		}

		public bool IsCannotUpgrade() {
			string tip = string.Empty;
			if (mUpgrade.IsNotEnoughCostInfo()) {
				tip = "coin_or_goods_not_enough_tip";
			}
			// When both apply, empty materials override the cost tip.
			if (mUpgrade.IsEmptyMat()) {
				tip = "equip_upgrade_nofullmat";
			}
			if (tip != string.Empty) {
				BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(tip), true);
				return true;
			}
			return false;
		}

		/// <summary>
		/// 刷新消耗项
		/// </summary>
		public void RefreshDoTrainInfo()
		{
			if (mDoTrainCtrl == null)
			{
				mDoTrainCtrl = EquipDoTrainController.Create(doTrainSite);
			}
			mDoTrainCtrl.RefreshData(mUpgrade.GetUpgradeCost());
			mDoTrainCtrl.SetDoCallback(OnUPgradeTip);
			mDoTrainCtrl.RefreshDoText(LanguageManager.GetInstance().GetText("equip_upgrade_btn_lab"));
		}

		/// <summary>
		/// 提示升级操作
		/// </summary>
		/// <returns>是否提示，提交升级操作</returns>
		public bool IsMayOutLeve()
		{
			if (IsTipUpgrade())
			{
				// Needs a material filled first, since mTempId is null until then. The first
				// equipment config found for the next suit gives the required player level; if
				// none matches, the level stays 0 and the method returns false.
				int suitId = HeroManager.GetInstance().GetHeroInfoById(mTempId).GetSuitId() + 1;
				int curLevel = HeroManager.GetInstance().GetHeroInfo().GetLevel();
				int needLevel = 0;
				Dictionary<int, HeroEquipmentConfig> equipmentMap = HeroManager.GetInstance().GetEquipmentMap();
				foreach (HeroEquipmentConfig config in equipmentMap.Values)
				{
					if (config.GetSuitId() == suitId)
					{
						needLevel = config.GetLevelLimit();
						break;
					}
				}
				if (curLevel < needLevel)
				{
					return true;
				}
			}
			return false;
		}

		private bool IsTipUpgrade()
		{
			long upgradeTipTime = SessionManager.GetInstance().GetEquipUpgradeTipUnixTime();
			long curTime = BJUtility.GetStandardFileTime();
			// Tips are suppressed while the stored time is later than the current one; OnSendNoTip
			// stores that time.
			if (upgradeTipTime > curTime)
			{
				return false;
			}
			return true;
		}

		public void OnUPgradeTip()
		{
		}

		/// <summary>
		/// 设置当日不在提示
		/// </summary>
		public void OnSendNoTip() {
			int year = System.DateTime.Now.Year;
			int month = System.DateTime.Now.Month;
			int day = System.DateTime.Now.Day;
			// Takes today's midnight plus one day, subtracts an epoch shifted by eight hours, and
			// divides by 10,000,000 ticks per second. This gives the start of the next local day
			// in seconds.
			System.DateTime jsTicksTime1 = new System.DateTime(1970, 1, 1, 8, 0, 0);
			long oneDayTicks = new System.DateTime(2012, 1, 2).Ticks - new System.DateTime(2012, 1, 1).Ticks;
			var t = new System.DateTime(year, month, day);
			long ticks = (t.Ticks + oneDayTicks - jsTicksTime1.Ticks) / 10000000;
			SessionManager.GetInstance().SetEquipUpgradeTipUnixTime(ticks);
			SessionManager.GetInstance().Save();
		}

		/// <summary>
		/// 升级装备请求
		/// </summary>
		public void OnUpgrade() {
			// SuccessNetUpgrade receives the reply, and PlayerUpgradeEffect later treats it as
			// either success or failure.
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_EQUIP_UPGRADE, SuccessNetUpgrade);
			cmd.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
			cmd.AddField("ids", mUpgrade.GetMatJsonData());
			SocketManager.GetInstance().Send(cmd);
		}

		/// <summary>
		/// 强化请求   服务器返回数据
		/// </summary>
		private void SuccessNetUpgrade(JsonValue json) {
			// The slots are cleared before the effect plays, so a new target appears only once
			// UpgradeSuccess runs.
			RefreshUpgradeView();
			mBehavior.StartCoroutine(PlayerUpgradeEffect(json));
		}

		private IEnumerator PlayerUpgradeEffect(JsonValue json) {
			GameObject effectObj = AssetBundleLoad.Instance.CreateGameObject(EFFECT_PATH);
			NGUIUtility.SetParentToIdentity(effectObj, effectSite);
			yield return new WaitForSeconds(EFFECT_PLAY_TIME);
			// A null addHeroEquipments marks a failed upgrade; currency changes are processed in
			// both branches.
			if (json.Get("addHeroEquipments").IsNull()) {
				UpgradeFail(json);
			}
			else {
				UpgradeSuccess(json);
			}
			RefreshTargetBox();
			// The effect object stays for another EFFECT_PLAY_END_TIME seconds and is then
			// destroyed.
			yield return new WaitForSeconds(EFFECT_PLAY_END_TIME);
			if (effectObj != null) {
				UnityEngine.Object.Destroy(effectObj);
			}
		}

		private void UpgradeSuccess(JsonValue json) {
			RewardInfo rewardInfo = new RewardInfo(json);
			RewardManager.GetInstance().ProcessCurrency(rewardInfo);
			JsonValue itemStep;
			// The new equipment list may arrive as an array or as a JSON string. Only the id of
			// the first entry becomes the target.
			if (json.Get("addHeroEquipments").IsArray()) {
				itemStep = json.Get("addHeroEquipments");
			}
			else {
				itemStep = JsonUtility.ToObjectFromJS(json.Get("addHeroEquipments").GetString());
			}
			mUpgrade.BirthTargetEquip(itemStep.Get(0).Get("id").GetString());
		}

		private void UpgradeFail(JsonValue json) {
			BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("equip_upgrade_fail"), true);
			RewardInfo rewardInfo = new RewardInfo(json);
			RewardManager.GetInstance().ProcessCurrency(rewardInfo);
			RefreshAllNewView();
		}

		public void OnReadMe(GameObject go) {
			ExplainPanelController Action = ExplainPanelController.Create();
			Action.Init(LanguageManager.GetInstance().GetText("equip_upgrade_explain"));
		}
	}
}
