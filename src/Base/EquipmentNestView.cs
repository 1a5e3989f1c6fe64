/*
 * Runs one gear slot on a hero screen. Categories up to 4 are equipment and higher categories are
 * medals. Refresh stores the role, category and worn item, then RefreshView draws either the worn
 * item or an empty slot and sets a notification dot from IsTip. IsTip is the only code that sets
 * mBestInfo and mBestMedalInfo, so OnTipDetail relies on a RefreshView having run before a click.
 * On a click, OnTipDetail picks among a level-gate message, a detail tip, an equipment list panel
 * and a get-path panel. Medal icons are built by a coroutine one frame after the request.
 */
using UnityEngine;
using System;
using System.Collections;
using SystemDelegate;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Base
{
	public class EquipmentNestView : HeroEquipmentItemBaseController
	{
		/// <summary>
		/// Prefab name that Create instantiates.
		/// </summary>
		public const string EQUIPMENT_NEST_VIEW = "Equipment_View_Item";
		public UISprite canPutedSign;
		public UISprite equipBg;
		public UILabel equipNameLabel;
		int mCategory;
		int mRoleId;
		HeroEquipmentPutOffAction mPutOffAction;
		HeroEquipmentInfo mCurEquipInfo;
		HeroEquipmentInfo mBestInfo;
		EquipIntensifyView mIntensifyView;
		int mEidolonId;
        MedalInfo mCurMedalInfo;
        MedalInfo mBestMedalInfo;
		private bool isMedal = false;
		private LSharpBehavior mBehavior;
		GameObject medalFrame;
		/// <summary>
		/// Read with mCategory - 1 when the slot is empty and nothing better can be worn, so
		/// category 1 reads the first entry; the six entries cover categories 1 to 6.
		/// </summary>
		int []lowIds = { 800101, 800102, 800103, 800104, 871100, 872100 };
        /// <summary>
        /// Cleared by HideName. The refresh paths still write the name text while this is false,
        /// but they never re-activate the label.
        /// </summary>
        private bool isShowName = true;

		/// <summary>
		/// Finds the child widgets by name, then routes clicks on the behaviour's object to
		/// OnTipDetail.
		/// </summary>
		public EquipmentNestView (LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel();
			ListenerEvent();
		}

		private void InitModel ()
		{
			// iconMountChildWidget, starLabel, intensifyLv and openLevelLabel are inherited fields
			// that are filled here.
			canPutedSign = mBehavior.GetSprite("HeroInfo_PutedEquipmentSign_Sprite");
			iconMountChildWidget = mBehavior.GetSprite("HeroInfo_PutedEquipIcon");
			equipNameLabel = mBehavior.GetLabel("HeroInfo_PuteEquipName");
			equipBg = mBehavior.GetSprite("HeroInfo_PutedEquipmentIcon_Sprite");
			starLabel = mBehavior.GetLabel("HeroInfo_PutedEquipmentStart_Obj");
			intensifyLv = mBehavior.GetLabel("HeroInfo_PutedEquipmentIntensifyLv");
			openLevelLabel = mBehavior.GetLabel("HeroInfo_open_level_label");
			medalFrame = mBehavior.GetCtrl("HeroInfo_medal_frame");
		}

		void OnDestroy ()
		{
		}

		public void ChangeEidolonId(int id)
		{
			mEidolonId = id;
		}

		public void HideName()
		{
			isShowName = false;
			if (equipNameLabel)
				equipNameLabel.gameObject.SetActive(false);
		}

		/// <summary>
		/// When the medal frame is shown, the name label is moved lower (y -123.69 instead of
		/// -101.08) so that it sits below the frame.
		/// </summary>
		public void ActiveFrame(bool newState = true)
		{
			medalFrame.SetActive(newState);
			if (newState)
				equipNameLabel.transform.localPosition = new Vector3(0,-123.69f, 0);
			else
				equipNameLabel.transform.localPosition = new Vector3(0,-101.08f, 0);
		}

		private void ListenerEvent ()
		{
			UIEventListener.Get (mBehavior.gameObject).onClick = OnTipDetail;
		}

		/// <summary>
		/// Replaces the click handler, so OnTipDetail stops running for this slot.
		/// </summary>
		public void ChangeListenerEvent (UIEventListener.VoidDelegate onclick)
		{
			UIEventListener.Get (mBehavior.gameObject).onClick = onclick;
		}
			
		/// <summary>
		/// mEidolonId is set after construction; OnTipDetail later passes it to
		/// EquipmentDetailTip.Create.
		/// </summary>
		public static EquipmentNestView Create (GameObject parent, int eidolonId)
		{
			GameObject obj = AssetBundleLoad.Instance.CreateGameObject (EQUIPMENT_NEST_VIEW);
			NGUIUtility.SetParent (obj, parent);
			EquipmentNestView view = obj.GetControllerObj <EquipmentNestView> ();
			view.mEidolonId = eidolonId;
			return view;
		}

		/// <summary>
		/// Unlike the role-based overload, this leaves mRoleId alone, skips the background and
		/// notification dot, and draws only through the equipment path.
		/// </summary>
		public void Refresh (HeroEquipmentInfo	equipInfo, int category)
		{
			Debug.Log("---------------------------------------REFRESH");
			mCategory = category;
			mCurEquipInfo = equipInfo;
			RefreshEquip (mCurEquipInfo);
		}

        /// <summary>
        /// Goes straight to the medal icon coroutine and bypasses the name label and the dot.
        /// madelInfo must not be null, because GetId is called on it.
        /// </summary>
        public void RefreshMedalInfo(MedalInfo madelInfo, int category)
        {
            mCategory = category;
            mCurMedalInfo = madelInfo;
            ShowMedalInfo(mCurMedalInfo.GetId());
        }

        public void Refresh(int roleId,int category, HeroEquipmentInfo equipInfo = null,MedalInfo config = null)
        {
            // Names the GameObject after the category number, for example "5" for the first medal
            // slot.
            mBehavior.gameObject.name = category+"";
            mRoleId = roleId;
            mCategory = category;
            mCurEquipInfo = equipInfo;
            mCurMedalInfo = config;
            RefreshView();
        }

        public void RefreshView()
        {
            // The background sprite is named after the EquipmentEnum member that has this
            // category's value.
            equipBg.spriteName = Enum.GetName(typeof(EquipmentEnum), mCategory);
            openLevelLabel.gameObject.SetActive(false);
            if (mCategory <= 4)
            {
                RefreshEquip(mCurEquipInfo);
            }
            else
            {
                RefreshMedal(mCurMedalInfo);
            }

            SetNotif(IsTip());
        }

        /// <summary>
        /// Decides the notification dot. Below equipOpenLevel it returns false. Worn equipment
        /// counts only if guide step 10019 is fulfilled, its step is below the hero level, and the
        /// cost of the next step is in stock. Worn medals never count. An empty equipment slot
        /// counts when a better piece exists. An empty medal slot counts only past medalOpenLevel
        /// and only when a better medal exists.
        /// </summary>
        bool IsTip()
        {
            int level = HeroManager.GetInstance().GetLevel();
            if (level < GlobalConfig.GetInstance().equipOpenLevel)
            {
                return false;
            }

            if (mCurEquipInfo != null)
            {
                // Swaps the cached info for HeroManager's current record, so the step check reads
                // the latest step.
                mCurEquipInfo = HeroManager.GetInstance().GetHeroInfoById(mCurEquipInfo.GetId());
                NavigationStepData navStepData = NavigationDataManager.instance.GetNavPathConfig(10019);
                if (navStepData != null && !GuideCondition.IsFulfil(navStepData.conditionConfig, true))
                {
                    return false;
                }

                // The step is capped by hero level: at level 30, step 29 can still advance and
                // step 30 cannot.
                if (mCurEquipInfo.GetStep() >= level)
                {
                    return false;
                }
                // Builds a copy of the item one step higher, with the same ids, extra props and
                // upgrade level, only to read that step's cost configuration.
                HeroEquipmentInfo info = new HeroEquipmentInfo(mCurEquipInfo.GetId(),
                                    mCurEquipInfo.GetEquipmentId(), mCurEquipInfo.GetStep() + 1,
                                    mCurEquipInfo.GetExtraProp(), mCurEquipInfo.GetUpgradeLevel());

                // Only the first entry of the cost list is checked against the knapsack.
                if (KnapsackManager.GetInstance().IsItemEnough(info.GetEquipmentStepConfig().GetCostInfo()[0]))
                {
                    return true;
                }
                return false;
            }
            else if (mCurMedalInfo != null)
            {
                return false;
            }
            else
            {

                if (mCategory <= 4)
                {
                    mBestInfo = HeroManager.GetInstance().GetBestEquipmentByCategory(mCategory, mRoleId);
                    return (mBestInfo != null);
                }
                if (level < GlobalConfig.GetInstance().medalOpenLevel)
                {
                    return false;
                }
                // Medal categories are shifted by 4 for MedalManager, so slot category 5 asks for
                // medal category 1.
                mBestMedalInfo = MedalManager.GetInstance().GetBestMedalByCategory(mCategory - 4, mRoleId);
                return (mBestMedalInfo != null);
            }

        }

		void SetNotif(bool isNotif)
		{
			// The dot control is optional; if it isn't found, nothing changes.
			var sn = mBehavior.GetCtrl("CanAdvNotifSprite");
			if (sn != null)
			{
				sn.SetActive(isNotif);
			}
		}

		/// <summary>
		/// A null item gives the empty-slot look with a hidden name. Otherwise it draws the worn
		/// item and sets the name text and colour from the equipment id.
		/// </summary>
		void RefreshEquip (HeroEquipmentInfo equipInfo)
		{
			if(equipInfo == null)
			{
				RefreshNoneDressedEquip ();
				if (equipNameLabel != null)
				{
					equipNameLabel.gameObject.SetActive (false);
				}
			}
			else
			{
				RefreshDressedEquip ();
				if (equipNameLabel != null)
                {
                    if (isShowName)
                    {
                        equipNameLabel.gameObject.SetActive(true);
                    }
                    
					equipNameLabel.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackName(equipInfo.GetEquipmentId()));
					WarehouseManager.GetInstance().RefreshItemNameLabColor(equipNameLabel, equipInfo.GetEquipmentId());
				}
			}
		}

        /// <summary>
        /// Same as RefreshEquip, but the name and colour are keyed by the medal id.
        /// </summary>
        void RefreshMedal(MedalInfo medalInfo)
        {
            if (medalInfo == null)
            {
                RefreshNoneDressedEquip();
                if (equipNameLabel != null)
                {
                    equipNameLabel.gameObject.SetActive(false);
                }
            }
            else
            {
                RefreshDressedEquip();
                if (equipNameLabel != null)
                {
                    if (isShowName)
                    {
                        equipNameLabel.gameObject.SetActive(true);
                    }
                    
                    equipNameLabel.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackName(medalInfo.GetMedalId()));
                    WarehouseManager.GetInstance().RefreshItemNameLabColor(equipNameLabel, medalInfo.GetMedalId());
                }
            }
        }

		/// <summary>
		/// Reads mCurEquipInfo or mCurMedalInfo according to mCategory, and that info must be
		/// non-null. The equipment branch also clears the medal star display.
		/// </summary>
		public void RefreshDressedEquip ()
		{
            if (mCategory <= 4)
            {
                ShowInfo(mCurEquipInfo.GetId());
                SetMedalStar(0,false);
            }
            else
            {
                ShowMedalInfo(mCurMedalInfo.GetId());
            }
            canPutedSign.gameObject.SetActive(false);
		}

        /// <summary>
        /// The icon is mounted on the placeholder widget's parent. The coroutine runs on mBehavior,
        /// since this view starts it through the behaviour.
        /// </summary>
        public virtual void ShowMedalInfo(string infoId)
        {
            GameObject iconMount = iconMountChildWidget.transform.parent.gameObject;
            this.mInfoId = infoId;
            mBehavior.StartCoroutine(RefreshIcon(iconMount));
        }

        IEnumerator RefreshIcon(GameObject iconMount)
        {
            // Waits one frame before touching the icon.
            yield return 0;
            // An empty id clears the icon, the stars and the intensify level, and shows nothing.
            if (mInfoId == null || mInfoId == string.Empty)
            {
                iconMountChildWidget.gameObject.SetActive(false);
                starLabel.gameObject.SetActive(false);
                SetMedalStar(0, false);

                if (iconView_ != null)
                {
                    GameObject.Destroy(iconView_.gameObject);
                    iconView_ = null;
                }
                intensifyLv.gameObject.SetActive(false);
                yield break;
            }

            starLabel.gameObject.SetActive(false);

            // Any earlier icon is destroyed first, so repeated refreshes never stack icons under
            // the mount.
            if (iconView_ != null)
            {
                GameObject.Destroy(iconView_.gameObject);
                iconView_ = null;
            }

            // The icon is keyed by mCurMedalInfo's medal id, while mInfoId only decides the empty
            // case. The new icon takes the placeholder's depth and size, and the placeholder is
            // then hidden.
            iconView_ = KnapsackManager.GetInstance().CreateIconBgView(mCurMedalInfo.GetMedalId(), iconMount);
            iconView_.SetDepth(iconMountChildWidget.depth);
            iconView_.RefreshSize(iconMountChildWidget.width, iconMountChildWidget.height);
            iconMountChildWidget.gameObject.SetActive(false);
            int starNum = mCurMedalInfo.GetStar();
            SetMedalStar(starNum, true);

            // A level of 3 shows "+3". A level of 0 hides the label.
            if (intensifyLv != null && (mCurMedalInfo.GetLevel() > 0))
            {
                intensifyLv.gameObject.SetActive(true);
                intensifyLv.text = "+" + mCurMedalInfo.GetLevel().ToString();
            }
            else if (intensifyLv != null)
            {
                intensifyLv.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Looks up both widgets by name on every call. The label's visibility follows isShow
        /// alone. A star of 0 blanks the text and hides the star sprite; any other value shows the
        /// number and the sprite.
        /// </summary>
        public void SetMedalStar(int star, bool isShow)
        {
            UISprite medalStarSprite = mBehavior.GetSprite("MedalStarSprite");
            UILabel medalStarLabel= mBehavior.GetLabel("HeroInfo_PutedMedalStart_Obj");

            medalStarLabel.gameObject.SetActive(isShow);
            
            if (medalStarLabel != null)
            {
                if (star != 0)
                {
                    medalStarLabel.text = star.ToString();
                    medalStarSprite.gameObject.SetActive(true);
                }
                else
                {
                    medalStarLabel.text = string.Empty;
                    medalStarSprite.gameObject.SetActive(false);
                }
            }
        }

		private void RefreshNoneDressedEquip ()
		{
            // Below the unlock level for this slot type, it shows the formatted unlock message
            // instead of the can-put sign.
            if (mCategory <= 4)
            {
                if (HeroManager.GetInstance().GetLevel() < GlobalConfig.GetInstance().equipOpenLevel)
                {
                    openLevelLabel.gameObject.SetActive(true);
                    openLevelLabel.text = string.Format(LanguageManager.GetInstance().GetText("hero_promote_notEnough"), GlobalConfig.GetInstance().equipOpenLevel);
                }
                else
                {
                    canPutedSign.gameObject.SetActive(true);
                }
            }
            else
            {
                if (HeroManager.GetInstance().GetLevel() < GlobalConfig.GetInstance().medalOpenLevel)
                {
                    openLevelLabel.gameObject.SetActive(true);
                    openLevelLabel.text = string.Format(LanguageManager.GetInstance().GetText("hero_promote_notEnough"), GlobalConfig.GetInstance().medalOpenLevel);
                }
                else
                {
                    canPutedSign.gameObject.SetActive(true);
                }
            }

			// Whatever the level, the empty slot ends with no intensify level, no stars, no icon
			// and a hidden placeholder.
			intensifyLv.gameObject.SetActive(false);
			starLabel.gameObject.SetActive(false);
            SetMedalStar(0,false);
			if(iconView_ != null)
			{
				GameObject.Destroy(iconView_.gameObject);
				iconView_ = null;
			}
            iconMountChildWidget.gameObject.SetActive(false);
		}

		/// <summary>
		/// Needs mBestInfo from IsTip. The callback marks the item as worn in HeroManager, makes it
		/// the current item and redraws. The argument tells the action whether this is a medal
		/// slot.
		/// </summary>
		void PutOnBestEquip ()
		{
			mPutOffAction = new HeroEquipmentPutOffAction();
			mPutOffAction.InitPutOnAction(mBestInfo.GetId(), mRoleId, delegate () {
				HeroManager.GetInstance().PutOnEquipment(mBestInfo, mRoleId);
				mCurEquipInfo = mBestInfo;
				RefreshDressedEquip();
			});
            mPutOffAction.PutOnEquipment(mCategory > 4);
		}

		/// <summary>
		/// Equipment slots broadcast the click before the level gate, while medal slots broadcast
		/// only after passing it. A worn item opens the detail tip only when
		/// EquipTrainController.isInfoView is true. An empty slot with a better candidate opens the
		/// list panel, and with no candidate it opens the get-path panel for this category's lowIds
		/// entry.
		/// </summary>
		public override void OnTipDetail (GameObject go)
		{
			if (mCategory <= 4)
			{
				if (mCurEquipInfo != null)
				{
					EventNotificationCenter.GetInstance().Broadcast<string>("on_equipment_cilck" ,mCurEquipInfo.GetId());
				}
				if (HeroManager.GetInstance().GetLevel() < GlobalConfig.GetInstance().equipOpenLevel)
				{
					WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("equip_sys_open_level"), GlobalConfig.GetInstance().equipOpenLevel), true);
					return;
				}

				if (mCurEquipInfo != null)
				{
					if (EquipTrainController.isInfoView)
					{
						EquipmentDetailTip equipmentTip = EquipmentDetailTip.Create(mEidolonId);
						equipmentTip.Init(mCurEquipInfo.GetId());
						equipmentTip.RefreshDressBtns();
					}
				}

				else if (mBestInfo != null)
				{
					EquipmentListPanelController panle = EquipmentListPanelController.Create(mCategory, mRoleId);
				}
				
				else if(mCurEquipInfo == null && mBestInfo == null)
				{

					GetPathPanelController.Create(lowIds[mCategory - 1]);
				}
			}
			else
			{
				if (HeroManager.GetInstance().GetLevel() < GlobalConfig.GetInstance().medalOpenLevel)
				{
					WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("medal_sys_open_level"), GlobalConfig.GetInstance().medalOpenLevel), true);
					return;
				}
				if (mCurMedalInfo != null)
				{
					EventNotificationCenter.GetInstance().Broadcast<string>("on_equipment_cilck", mCurMedalInfo.GetId());
				}

				if (mCurMedalInfo != null)
				{ if (EquipTrainController.isInfoView)
					{
						EquipmentDetailTip equipmentTip = EquipmentDetailTip.Create(mEidolonId);
						equipmentTip.Init(mCurMedalInfo.GetId());
						equipmentTip.RefreshDressBtns();
					}
				}

				else if (mBestMedalInfo != null)
				{
					EquipmentListPanelController panle = EquipmentListPanelController.Create(mCategory, mRoleId);
				}

				else
				{

					GetPathPanelController.Create(lowIds[mCategory - 1]);
				}
			}
		}
	}
}
