/*
 * Runs the hero info screen: the top tabs (equipment, detail, promote), the worn-equipment list,
 * the hero model, the detail panels and the strengthen-master and batch-sell buttons. The
 * constructor looks up every widget, wires the click handlers, builds the suit and model
 * controllers, and registers for a "NextFrame" event whose handler, WaitFrame, creates the
 * equipment controller. Until WaitFrame has run, handlers that use the equipment controller cannot
 * work. Putting on, taking off or selling equipment goes through this class, which updates the
 * suit list, the model and then the equipment list together. The hero and monster detail panels
 * share one tab object and are created lazily, with only one shown at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using SystemDelegate;
using JsonObject = System.Collections.Generic.Dictionary<string, object>;

namespace Base
{
    public class HeroInfoController
    {
		public GameObject preSuitList;
		public GameObject preEquipmentList;
		public GameObject closeBtn;
		public GameObject sellSomeBtn;
		public GameObject intensifyBtn;
        //当前装备按钮
		public GameObject equipBtn;
        //详细信息按钮
		public GameObject detailBtn;
        //进阶信息按钮
        public GameObject promoteBtn;
        //装备背包装备界面
        public GameObject allEquipmentTab;
        //英雄模型界面
        public GameObject heroModelObj;
        //英雄详细界面
        public GameObject heroDetailTab;
        //进阶界面
        public GameObject heroPromoteTab;
        //提示界面
        public UILabel activeHeroDetailLab;
        /// <summary>
        /// Set from the same widget as mHeroInfoTopDetailLabel; ChangeText writes both this label
        /// and the selected one, so the detail tab's caption matches in both states.
        /// </summary>
        public UILabel disHeroDetailLab;
        //强化大师Label
        private BJLanguageTextPair mHeroInfoStrengthenMasterLabel;
        //强化Label
        private BJLanguageTextPair mHeroInfoEquipmentIntensifyLabel;
        //批量出售Label
        private BJLanguageTextPair mHeroInfoEquipmentBatchSellLabel;

        //当前装备Label
        private BJLanguageTextPair mHeroInfoTopEquipmentSelLabel;
        private UILabel mHeroInfoTopEquipmentLabel;

        //进阶Label
        private BJLanguageTextPair mHeroInfoTopPromoteSelLabel;
        private UILabel mHeroInfoTopPromoteLabel;
        //详细信息Label
        private BJLanguageTextPair mHeroInfoTopDetailSelLabel;
        private UILabel mHeroInfoTopDetailLabel;
        private GameObject mHeroPromoteTabTip;       //进阶界面需要指定剧情解锁，这是默认不锁定情况下改为可点击
        private GameObject mHeroPromoteLock;        //进阶界面需要指定剧情解锁，这是锁定情况下显示提示
        //测试界面
		public GameObject testView;
        //强化大师按钮
		public GameObject strengthenMasterBtn;
        //装备控制台
		private HeroEquipmentController mEquipController;
        //当前穿戴装备控制器
		private HeroSuitController mSuitController;
        //英雄详细界面
		private HeroDetailController mDetailController;
        //怪物详细界面
        private HeroMonsterDetailController mMonsterDetailController;
        //进阶界面
        private HeroPromoteController mPromoteController;
        //英雄模型界面
		private HeroModelController mHeroModelController;

		private LSharpBehavior mBehavior;
		private UIComponent mRoot;
        private GameObject mDashiEffect;

		//动画层次
		private GameObject mEffectOne;
		private GameObject mEffectTwo; 

		public HeroInfoController(LSharpBehavior behavior)
		{
			this.mBehavior = behavior;
			// InitModel must run first: the handlers below and the suit and model controllers read
			// the objects it looks up.
			InitModel();
			ListenerEvent();
			mSuitController = HeroSuitController.Create(preSuitList);
			mSuitController.Init(this);
			mHeroModelController = HeroModelController.Create(heroModelObj);
			// The model controller calls back here when the hero switches between hero and monster
			// shape, so the detail tab can change caption and content.
			mHeroModelController.SetToggleDetailDel(this.ToggleToHeroDetail, ToggleToMonsterDetail);

			// Overwrites the caption copied in InitModel with the hero-detail text.
			ChangeText(LanguageHeroInfoKey.hero_detail_btn_label.ToString());

			// The equipment controller is not built here but in WaitFrame, when the "NextFrame"
			// event fires on the root component.
			mRoot.AddEventListener("NextFrame", this.WaitFrame, mBehavior.GetInstanceID().ToString());
			EventNotificationCenter.GetInstance().AddListener(SceneEvent.HERO_TIP_CHANGE, SetTips);
            HeroManager.GetInstance().onHeroInfoChangeDelEffect += RefreshEffect;
		}

        /// <summary>
        /// Unregisters the tip-change listener added in the constructor.
        /// </summary>
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener(SceneEvent.HERO_TIP_CHANGE, SetTips);
        }

		private void ListenerEvent()
		{
            UIEventListener.Get(promoteBtn).onClick = this.RefreshPromoteTab;
            UIEventListener.Get(equipBtn).onClick = RefreshEquipTab;
			UIEventListener.Get(detailBtn).onClick = this.RefreshDetailTab;
			UIEventListener.Get(closeBtn).onClick = OnClose;
			UIEventListener.Get(sellSomeBtn).onClick = OnSellSomeEquipment;
			UIEventListener.Get(intensifyBtn).onClick = OnIntensifyEquip;

			UIEventListener.Get(strengthenMasterBtn).onClick = OnClickSMBtn; 
		}

		private void InitModel()
		{
			this.mRoot = mBehavior.GetComponent<UIComponent>();

            this.strengthenMasterBtn = mBehavior.GetCtrl("HeroInfo_StrengthenMasterBtn");
			this.testView = mBehavior.GetCtrl("HeroInfo_AllEquipmentTab_Panel");
			
            this.mHeroPromoteTabTip = mBehavior.GetCtrl("HeroInfo_Promote_Tab_Tip");
            this.mHeroPromoteTabTip.SetActive(false);

            this.mDashiEffect = mBehavior.GetCtrl("qianghuadashi_effect1");
            // Shown only when the strengthen master can open; CanOpenStrengthenMaster returns
            // false, so this effect starts hidden.
            this.mDashiEffect.SetActive(CanOpenStrengthenMaster());

            this.mHeroPromoteLock = mBehavior.GetCtrl("HeroInfo_Promote_Lock");
            this.mHeroPromoteLock.SetActive(false);


            this.heroDetailTab = mBehavior.GetCtrl("HeroInfo_DetailTab_Obj");
            this.heroPromoteTab = mBehavior.GetCtrl("HeroInfo_Promote_Site");
			this.activeHeroDetailLab = mBehavior.GetLabel("HeroInfo_TopDetailSel_Label");
			this.disHeroDetailLab = mBehavior.GetLabel("HeroInfo_TopDetail_Label");
			this.mHeroInfoStrengthenMasterLabel = mBehavior.GetTextPair("HeroInfo_StrengthenMasterLabel");
			this.mHeroInfoEquipmentIntensifyLabel = mBehavior.GetTextPair("HeroInfo_EquipmentIntensify_Label");
			this.mHeroInfoEquipmentBatchSellLabel = mBehavior.GetTextPair("HeroInfo_EquipmentBatchSell_Label");
			this.mHeroInfoTopEquipmentSelLabel = mBehavior.GetTextPair("HeroInfo_TopEquipmentSel_Label");
            this.mHeroInfoTopPromoteSelLabel = mBehavior.GetTextPair("HeroInfo_TopPromoteSel_Label");
			this.mHeroInfoTopDetailSelLabel = mBehavior.GetTextPair("HeroInfo_TopDetailSel_Label");
			this.mHeroInfoTopEquipmentLabel = mBehavior.GetLabel("HeroInfo_TopEquipment_Label");
            this.mHeroInfoTopPromoteLabel = mBehavior.GetLabel("HeroInfo_TopPromote_Label");
			this.mHeroInfoTopDetailLabel = mBehavior.GetLabel("HeroInfo_TopDetail_Label");

			// Each text pair must be refreshed before its label text is copied to the unselected
			// label below, or the copy would take the old text.
			this.mHeroInfoStrengthenMasterLabel.Refresh();
			this.mHeroInfoEquipmentIntensifyLabel.Refresh();
			this.mHeroInfoEquipmentBatchSellLabel.Refresh();
			this.mHeroInfoTopEquipmentSelLabel.Refresh();
			this.mHeroInfoTopEquipmentLabel.text = mHeroInfoTopEquipmentSelLabel.label.text;
            this.mHeroInfoTopPromoteSelLabel.Refresh();
            this.mHeroInfoTopPromoteLabel.text = mHeroInfoTopPromoteSelLabel.label.text;
			this.mHeroInfoTopDetailSelLabel.Refresh();
			this.mHeroInfoTopDetailLabel.text = mHeroInfoTopDetailSelLabel.label.text;

            this.heroModelObj = mBehavior.GetCtrl("HeroInfo_ModelInfo_Obj");
            this.preEquipmentList = mBehavior.GetCtrl("HeroInfo_RightEquipment_Obj");
            this.preSuitList = mBehavior.GetCtrl("HeroInfo_PutedEquipment_Table");

            this.closeBtn = mBehavior.GetCtrl("HeroInfo_TopClose_Sprite");
            this.sellSomeBtn = mBehavior.GetCtrl("HeroInfo_EquipmentBatchSellBg_Sprite");
            this.promoteBtn = mBehavior.GetCtrl("HeroInfo_TopPromote_Btn");
            this.equipBtn = mBehavior.GetCtrl("HeroInfo_TopEquipment_Btn");
            this.detailBtn = mBehavior.GetCtrl("HeroInfo_TopDetail_Btn");
            this.allEquipmentTab = mBehavior.GetCtrl("HeroInfo_AllEquipmentTab_Panel");
            this.intensifyBtn = mBehavior.GetCtrl("HeroInfo_EquipmentIntensify_btn");
			mEffectOne = mBehavior.GetCtrl("HZ_effect_1");
			mEffectTwo = mBehavior.GetCtrl("HZ_effect_2");

		}

		private void WaitFrame(GameObject go)
		{
			// Every handler that uses mEquipController depends on this step having run.
			this.mEquipController = HeroEquipmentController.Create(preEquipmentList);
			this.mEquipController.Init(this);
			SetTips();
            // Runs after the equipment controller exists, so the promote button is locked only
            // once the screen is built.
            this.SetPromoteTabState();
		}

        /// <summary>
        /// 剧情未解锁则锁住进阶界面按钮
        /// </summary>
        private void SetPromoteTabState()
        {
            // When the story requirement is met the promote button is left as a normal toggle.
            if (HeroDataManager.GetInstance().GetHeroPromoteBLL().IsStoryEnough(false))
            {
                return;
            }
            UIToggledObjects togglesObj = this.promoteBtn.GetComponent<UIToggledObjects>();
            UIToggle toggle = this.promoteBtn.GetComponent<UIToggle>();
            //解除剧情未触发则禁止点击按钮
            if (togglesObj != null)
            {
                toggle.enabled = false;
                // Disabling the toggle and removing UIToggledObjects means a click no longer
                // switches tab objects; RefreshPromoteTab also returns early in this state.
                mBehavior.Destroy(togglesObj);
            }
            // Shows the lock marker while the story requirement is unmet.
            mHeroPromoteLock.SetActive(!HeroDataManager.GetInstance().GetHeroPromoteBLL().IsStoryEnough(false));
        }

        /// <summary>
        /// 刷新动画表现(一级动画，二级动画)
        /// </summary>
        private void RefreshEffect(bool isSix)
        {
			// Registered on a shared manager event, so it may be called when this screen has no
			// behaviour.
			if (mBehavior == null)
				return;
			
            if (isSix)
            {
                // Deactivating and then reactivating the effect object restarts it, since Unity
                // re-enables its components; isSix picks the second effect, otherwise the first.
                mEffectTwo.SetActive(false);
                mEffectTwo.SetActive(true);
            }
            else
            {
                mEffectOne.SetActive(false);
                mEffectOne.SetActive(true);
            }
        }

        public void PutOnEquipment(HeroEquipmentInfo info, bool refreshData = true)
		{
			// The suit list is updated by category slot and the model by equipment id; taking off
			// uses the category for both.
			this.mSuitController.PutOnEquipment(info.GetEquipmentCategroyInt());
			this.mHeroModelController.PutOnEquip(info.GetEquipmentId());
			// Passing false lets a caller change several items and refresh once afterwards.
			if (refreshData)
			{
				RefreshEquipData();
			}
		}

		public void GetOffEquipment(HeroEquipmentInfo info, bool refreshData = true)
		{
			this.mSuitController.GetOffEquipment(info.GetEquipmentCategroyInt());
			this.mHeroModelController.TakeOff(info.GetEquipmentCategroyInt());
			if (refreshData)
			{
				RefreshEquipData();
			}
		}

		public void RefreshEquipData()
		{
			// The detail panel is refreshed only when it exists and its tab is shown; otherwise it
			// is brought up to date when the detail tab is next opened.
			if (heroDetailTab.activeSelf && this.mDetailController != null)
			{
				this.mDetailController.RefreshDetail();
			}
			this.mEquipController.RefreshEquipmentList();
            this.mDashiEffect.SetActive(CanOpenStrengthenMaster());
		}

        public void RefreshEquipTab(GameObject go)
        {
            // Slides the category column back in for the equipment tab.
            mBehavior.StartCoroutine(this.mEquipController.PlayTabAnim(true));
			this.mEquipController.RefreshEquipmentList();
            // Re-enables the promote button, which RefreshPromoteTab disables while its own tab is
            // shown.
            this.promoteBtn.GetComponent<BoxCollider>().enabled = true;
        }

        public void RefreshPromoteTab(GameObject go)
        {
            //剧情未解锁则锁住
            if (!HeroDataManager.GetInstance().GetHeroPromoteBLL().IsStoryEnough())
            {
                return;
            }
            // Leaving the equipment tab slides its category column out and hides it.
            mBehavior.StartCoroutine(this.mEquipController.PlayTabAnim(false));
            if (mPromoteController == null)
            {
                // Created on the first visit, refreshed on later ones.
                mPromoteController = HeroPromoteController.Create(heroPromoteTab);
            }
            else
            {
                mPromoteController.RefreshPromotePanel();
            }
            // Disabling its collider stops repeat clicks on the promote tab while it is showing.
            this.promoteBtn.GetComponent<BoxCollider>().enabled = false;
        }

		public void RefreshDetailTab(GameObject go)
		{
            mBehavior.StartCoroutine(this.mEquipController.PlayTabAnim(false));
			// Which panel opens depends on the model's current shape.
			if (mHeroModelController.IsHeroShape())
			{
				RefreshHeroDetail();
			}
			else
			{
				RefreshMonsterDetail();
			}

            this.promoteBtn.GetComponent<BoxCollider>().enabled = true;
		}

		private void RefreshHeroDetail()
		{
			if (this.mMonsterDetailController != null)
			{
				this.mMonsterDetailController.HideMe();
			}
			if (this.mDetailController == null)
			{
				// A new controller is not refreshed here; only an existing one is.
				this.mDetailController = HeroDetailController.Create(heroDetailTab);
			}
			else
			{
				this.mDetailController.RefreshDetail();
			}
			// One level above the screen's root panel so the detail panel draws over it.
			this.mDetailController.SetPanelDepth(this.mRoot.GetPanel().depth + 1);
		}

		private void RefreshMonsterDetail()
		{
			// The monster panel is keyed by the hero's current suit id.
			int suitId = HeroManager.GetInstance().GetHeroInfo().GetSuitId();
			if (this.mDetailController != null)
			{
				this.mDetailController.HideMe();
			}
			if (this.mMonsterDetailController == null)
			{
				// Uses the same tab object as the hero detail panel; the other panel is hidden
				// first so only one shows.
				this.mMonsterDetailController = HeroMonsterDetailController.Create(heroDetailTab);
				this.mMonsterDetailController.Init(suitId);
			}
			else
			{
				this.mMonsterDetailController.Refresh(suitId);
			}
		}

		private void ToggleToHeroDetail()
		{
			// The caption changes even when the detail tab is hidden; the panel itself is
			// refreshed only while the tab is visible.
			ChangeText(LanguageHeroInfoKey.hero_detail_btn_label.ToString());
			if (!heroDetailTab.activeSelf)
			{
				return;
			}
			RefreshHeroDetail();
		}

		private void ChangeText(string text)
		{
			string langeLabel = LanguageManager.GetInstance().GetText(text);
			this.activeHeroDetailLab.text = langeLabel;
			this.disHeroDetailLab.text = langeLabel;
		}

		private void ToggleToMonsterDetail()
		{
			ChangeText(LanguageHeroInfoKey.hero_monster_detail_btn_label.ToString());
			if (!heroDetailTab.activeSelf)
			{
				return;
			}
			RefreshMonsterDetail();
		}

        /// <summary>
        /// The suit list handles the sale by category, then the equipment list is redrawn.
        /// </summary>
        public void SellOneEquipment(int category)
		{
            mSuitController.SellEquipment(category);
            mEquipController.RefreshEquipmentList();

		}

		/// <summary>
		/// Passed as the callback to the batch-sell dialog and as the exit callback of the
		/// strengthen master, so both refresh the suit and equipment lists on closing.
		/// </summary>
		public void RefreshAllEquipmentView()
		{
            mSuitController.RefreshSuitList();
            mEquipController.RefreshEquipmentList();
		}

		public void OnSellSomeEquipment(GameObject go)
		{
            SellSomeEquipmentController.Create().Init(RefreshAllEquipmentView);
		}

		public void OnIntensifyEquip(GameObject go)
		{
		}

		public void OnClickSMBtn(GameObject go)
		{
			// As CanOpenStrengthenMaster returns false, a click shows the "cannot open" tip.
			if (CanOpenStrengthenMaster())
			{
				StrengthenMasterController cont = StrengthenMasterController.Create();
                cont.SetExitCallback(RefreshAllEquipmentView);
			}
			else
			{
                WeakTipController.Create(LanguageManager.GetInstance().GetText("strength_master_cant_open"), true);
			}
		}

		private bool CanOpenStrengthenMaster()
		{
            return false;
		}
        private void SetTips()
        {
            // Called from a shared notification event, so the behaviour may be gone.
            if (mBehavior == null)
            {
                return;
            }
            // The promote tab's tip marker follows the manager's promote state.
            mHeroPromoteTabTip.SetActive(HeroDataManager.GetInstance().IsPromote());
        }

        public void OnClose(GameObject go)
        {
            // Closes the whole screen through the root component.
            mRoot.End();
        }
    }
}
