/*
 * Builds and runs the guild skill panel. The constructor looks up its labels, sprites and controls
 * by name, fills the fixed captions through LanguageManager, wires the click handlers and
 * subscribes to guild wealth changes. It then asks GuildManager for skill info with RefreshItem as
 * the callback. RefreshItem starts a coroutine that creates one item controller per skill config,
 * one per frame, then lays them out and fades them in. Tab clicks set mType, swap the visible
 * section and the rows of the money and wealth displays, and push the new type to every item built
 * so far. OnDestroy removes the wealth listener, and the second class shows a small explanation
 * popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace Base{
	/// <summary>
	/// 帮派技能 UI
	/// </summary>
	public class GuildSkillController {
		/// <summary>
		/// Prefab name that Create passes to AssetBundleLoad to instantiate this panel.
		/// </summary>
		private const string GUI_PATH = "GuildSkillPanel";
		private const int MONEY_TYPE = 3031;
		private const int DEVOTE_TYPE = 1003;
		
		private LSharpBehavior mBehavior;
		private UIComponent mRoot;
		private UILabel mGuildSkillTitleNameLabel;
		private UILabel mGuildSkillTipLabel;
		private UILabel mGuildSkillSkillUpMax;
		private UILabel mGuildSkillPotentialUpMax;
		private UILabel mSkillTabSelectLabel;
		private UILabel mSkillTabUnselectLabel;
		private UILabel mPotentialTabUnselectLabel;
		private UILabel mPotentialTabSelectLabel;
		private UILabel mSkillTabPotentialHideUnselectLabel;
		private UILabel mGuildSkillMessagePotentialLabel;
		private UILabel mGuildSkillMesPotIntroduceLabel;
		private UILabel mGuildSkillMessageLevelLabel;
		private UILabel mGuildSkillMessageLevelNiticeLabel;
		private UILabel mGuildSkillMessagePropertyLabel;
		private UILabel mGuildSkillMessageNextLevelLabel;
		private UILabel mGuildSkillMessageNextPropertyLabel;
		private UILabel mGuildSkillMesPotNameLabel;
		private UILabel mGuildSkillMessageLevelNowLabel;
		private UILabel mGuildSkillSkillUpLabel;
		private UILabel mGuildSkillSkillUpAllMoney;
		private UILabel mGuildSkillSkillUpAllMoneyLabel;
		private UILabel mGuildSkillSkillUpBtnLabel;
		private UILabel mGuildSkillPotentialUpAllContribute;
		private UILabel mGuildSkillPotentialUpAllContributeLabel;
		private UILabel mGuildSkillPotentialUpLabel;
		private UILabel mGuildSkillPotentialUpLevelLabel;
		private UILabel mGuildSkillPotentialUpLevelIntroduceLabel;
		private UILabel mGuildSkillPotentialUpLevelSseLabel;
		private UILabel mGuildSkillPotentialUpContribute;
		private UILabel mGuildSkillPotentialUpContributeLabel;
		private UILabel mGuildSkillUpBtnLabel;
		private UILabel mGuildSkillPotentialUpLevelNumLabel;
		private UILabel mGuildSkillPotentialUpLevelIntroduce1Label;
		private UILabel mGuildSkillPotentialUpLevelIntroduce2Label;
		/// <summary>
		/// The three cost arrays share one indexing, set in the constructor: slot 0 holds the
		/// contribution controls and slot 1 the money controls, as their control names show.
		/// </summary>
		public UISprite[] mUpMoneyIcon = new UISprite[2];
		public UILabel[] mUpMoneyNumLabel = new UILabel[2];
		public UILabel[] mUpMoenyLabel = new UILabel[2];
		
		private UISprite mGuildSkillPotentialUpAllContributeIcon;
		private UISprite mGuildSkillSkillUpContributeIcon;
		
		/// <summary>
		/// Tab identifiers kept in mType and passed to each item's RefreshType.
		/// </summary>
		private const int GUILDSKILL = 1;
		private const int GUILDPOTENTIAL = 2;
		/// <summary>
		/// The current tab is read when each item is created, so items built after a tab switch
		/// start in the switched mode.
		/// </summary>
		private int mType = GUILDSKILL;
		/// <summary>
		/// Defaults to skill id 1, the same id that ShowGuildSkillItem marks as selected.
		/// </summary>
		private int mSkillNow = 1;
		private int mLevelNow = 0;
		private int mLevelUpNow = 0;
		private int idUpCondition = 0;
		private int levelUpCondition = 0;
		private bool mOtherContidion = true;
		private bool mMoneyEnough = false;
		private bool mDevoteEnough = false;
		/// <summary>
		/// Only appended to, by the build coroutine; ChangeGuildSkillTab walks just the items added
		/// so far.
		/// </summary>
		private List<GuildSkillItemController> mGuildSkillItemList = new List<GuildSkillItemController>();
		
		private GameObject mGuildSkillSkillUp;
		private GameObject mGuildSkillPotentialUp;
		private GameObject mGuildSkillTitleCloseBtn;
		private GameObject mGuildSkillSkillUpBtn;
		private GameObject mGuildSkillUpBtn;
		private GameObject mGuildSkillTabSkillToggle;
		private GameObject mGuildSkillTabPotentialToggle;
		private GameObject mGuildSkillTabPotentialHideToggle;
		
		private GameObject mGuildSkillSelectPanel;
		private GameObject mGuildSkillSelectParent;
		private GameObject mGuildSkillSelectItem;
		
		private GameObject mGuildSkillIntroduceBtn;
		
		private GameObject mMoneyObj;
		private GameObject mGuildWealthObj;
		private UILabel mGuildWealthLab;
		
		private GameObject mGuildSkillSkillUpAll;
		private GameObject mGuildSkillPotentialUpAll;
		
		/// <summary>
		/// Fetched once in the constructor and handed out by GetDuty.
		/// </summary>
		private GuildDuty mGuildDuty;
		
		
		/// <summary>
		/// Every control is bound before the final GetGuildSkillInfo call, so that RefreshItem
		/// finds all fields set whenever the callback runs.
		/// </summary>
		public GuildSkillController (LSharpBehavior behavior){
			mBehavior = behavior;			

			
			mRoot = mBehavior.GetComponent<UIComponent>();
			mGuildDuty = GuildManager.GetInstance().GetPlayerGuildDuty();
			mMoneyObj = mBehavior.GetCtrl("playerMoney");
			mGuildWealthObj = mBehavior.GetCtrl("cost_GuildWealth_Obj");
			
			mGuildWealthLab = mBehavior.GetLabel("cost_GuildWealth_ItemVal_Label");
			//获取UIlable
			mGuildSkillTitleNameLabel = mBehavior.GetLabel("guild_skill_title_name_label");
			// Fixed captions use text keys that match their control names.
			mGuildSkillTitleNameLabel.text = LanguageManager.GetInstance().GetText("guild_skill_title_name_label");
			
			mGuildSkillTipLabel = mBehavior.GetLabel("guild_skill_tip_label");
			mGuildSkillTipLabel.text = LanguageManager.GetInstance().GetText("guild_skill_tip_label");
			
			mGuildSkillSkillUpMax = mBehavior.GetLabel("guild_skill_skill_up_max");
			mGuildSkillPotentialUpMax = mBehavior.GetLabel("guild_skill_potential_up_max");
			
			mSkillTabSelectLabel = mBehavior.GetLabel("skill_tab_select_label");
			mSkillTabUnselectLabel = mBehavior.GetLabel("skill_tab_unselect_label");
			
			mPotentialTabUnselectLabel = mBehavior.GetLabel("potential_tab_unselect_label");
			mPotentialTabSelectLabel = mBehavior.GetLabel("potential_tab_select_label");
			mSkillTabPotentialHideUnselectLabel = mBehavior.GetLabel("skill_tab_potential_hide_unselect_label");
			// The selected and unselected captions of each tab use one text key, so a tab reads
			// the same in both states; the hidden potential tab also uses the potential key.
			mSkillTabSelectLabel.text = LanguageManager.GetInstance().GetText("skill_tab_select_label");
			mSkillTabUnselectLabel.text = LanguageManager.GetInstance().GetText("skill_tab_select_label");
			mPotentialTabUnselectLabel.text = LanguageManager.GetInstance().GetText("potential_tab_select_label");
			mPotentialTabSelectLabel.text = LanguageManager.GetInstance().GetText("potential_tab_select_label");
			mSkillTabPotentialHideUnselectLabel.text = LanguageManager.GetInstance().GetText("potential_tab_select_label");
			
			mGuildSkillMessagePotentialLabel = mBehavior.GetLabel("guild_skill_message_potential_label");
			mGuildSkillMesPotIntroduceLabel = mBehavior.GetLabel("guild_skill_mes_pot_introduce_label");
			
			mGuildSkillMessageLevelLabel = mBehavior.GetLabel("guild_skill_message_level_label");
			mGuildSkillMessageLevelNiticeLabel = mBehavior.GetLabel("guild_skill_message_level_nitice_label");
			mGuildSkillMessageLevelNiticeLabel.gameObject.SetActive(false);
			mGuildSkillMessagePropertyLabel = mBehavior.GetLabel("guild_skill_message_property_label");
			mGuildSkillMessageNextLevelLabel = mBehavior.GetLabel("guild_skill_message_next_level_label");
			mGuildSkillMessageNextPropertyLabel = mBehavior.GetLabel("guild_skill_message_next_property_label");
			mGuildSkillMesPotNameLabel = mBehavior.GetLabel("guild_skill_mes_pot_name_label");
			mGuildSkillMessageLevelNowLabel = mBehavior.GetLabel("guild_skill_message_level_now_label");
			
			mGuildSkillSkillUpAllMoney = mBehavior.GetLabel("guild_skill_skill_up_all_money");
			mGuildSkillSkillUpAllMoneyLabel = mBehavior.GetLabel("guild_skill_skill_up_all_money_label");
			mGuildSkillSkillUpLabel = mBehavior.GetLabel("guild_skill_skill_up_label");
			// The money label and value go in slot 1 and the contribution label and value in slot
			// 0.
			mUpMoenyLabel[1] = mBehavior.GetLabel("guild_skill_skill_up_money");
			mUpMoneyNumLabel[1] = mBehavior.GetLabel("guild_skill_skill_up_money_label");
			mUpMoenyLabel[0] = mBehavior.GetLabel("guild_skill_skill_up_contribute");
			mUpMoneyNumLabel[0] = mBehavior.GetLabel("guild_skill_skill_up_contribute_label");
			mGuildSkillSkillUpBtnLabel = mBehavior.GetLabel("guild_skill_skill_up_btn_label");
			
			mGuildSkillPotentialUpAllContribute = mBehavior.GetLabel("guild_skill_potential_up_all_contribute");
			mGuildSkillPotentialUpAllContributeLabel = mBehavior.GetLabel("guild_skill_potential_up_all_contribute_label");
			mGuildSkillPotentialUpLabel = mBehavior.GetLabel("guild_skill_potential_up_label");
			mGuildSkillPotentialUpLevelLabel = mBehavior.GetLabel("guild_skill_potential_up_level_label");
			mGuildSkillPotentialUpLevelLabel.gameObject.SetActive(false);
			mGuildSkillPotentialUpLevelIntroduceLabel = mBehavior.GetLabel("guild_skill_potential_up_level_introduce_label");
			mGuildSkillPotentialUpLevelSseLabel = mBehavior.GetLabel("guild_skill_potential_up_level_use_label");
			mGuildSkillPotentialUpContribute = mBehavior.GetLabel("guild_skill_potential_up_contribute");
			mGuildSkillPotentialUpContributeLabel = mBehavior.GetLabel("guild_skill_potential_up_contribute_label");
			mGuildSkillUpBtnLabel = mBehavior.GetLabel("guild_skill_up_btn_label");
			mGuildSkillPotentialUpLevelNumLabel = mBehavior.GetLabel("guild_skill_potential_up_level_num_label");
			mGuildSkillPotentialUpLevelIntroduce1Label = mBehavior.GetLabel("guild_skill_potential_up_level_introduce1_label");
			mGuildSkillPotentialUpLevelIntroduce2Label = mBehavior.GetLabel("guild_skill_potential_up_level_introduce2_label");
			// The icons follow the same slot order as the labels above.
			mUpMoneyIcon[1] = mBehavior.GetSprite("guild_skill_skill_up_money_icon");
			mUpMoneyIcon[0] = mBehavior.GetSprite("guild_skill_skill_up_contribute_my_icon");
			mGuildSkillPotentialUpAllContributeIcon = mBehavior.GetSprite("guild_skill_potential_up_all_contribute_icon");
			mGuildSkillSkillUpContributeIcon = mBehavior.GetSprite("guild_skill_potential_up_contribute_icon");
			
			mGuildSkillSkillUp = mBehavior.GetCtrl("guild_skill_skill_up");
			mGuildSkillPotentialUp = mBehavior.GetCtrl("guild_skill_potential_up");
			
			mGuildSkillSelectPanel = mBehavior.GetCtrl("guild_skill_select_panel");
			mGuildSkillSelectParent = mBehavior.GetCtrl("guild_skill_select_parent");
			mGuildSkillSelectItem = mBehavior.GetCtrl("guild_skill_select_item");
			
			mGuildSkillSkillUpAll = mBehavior.GetCtrl("guild_skill_skill_up_all");
			mGuildSkillPotentialUpAll = mBehavior.GetCtrl("guild_skill_potential_up_all");
			
			mGuildSkillIntroduceBtn = mBehavior.GetCtrl("guild_skill_introduce_btn");
			// A click here opens the explanation popup through GuildSkillExplainController.Create.
			UIEventListener.Get(mGuildSkillIntroduceBtn).onClick = OnGuildSkillIntroduceBtn;
			
			mGuildSkillTitleCloseBtn = mBehavior.GetCtrl("guild_skill_title_close_btn");
			UIEventListener.Get(mGuildSkillTitleCloseBtn).onClick = OnGuildSkillClose;
			
			mGuildSkillSkillUpBtn = mBehavior.GetCtrl("guild_skill_skill_up_btn");
			mGuildSkillUpBtn = mBehavior.GetCtrl("guild_skill_up_btn");
			
			mGuildSkillTabSkillToggle = mBehavior.GetCtrl("guild_skill_tab_skill_toggle");
			mGuildSkillTabPotentialToggle = mBehavior.GetCtrl("guild_skill_tab_potential_toggle");
			mGuildSkillTabPotentialHideToggle = mBehavior.GetCtrl("guild_skill_tab_potential_hide_toggle");
			
			// Both visible tabs share OnGuildSkillTab, which tells them apart by the clicked
			// GameObject.
			UIEventListener.Get(mGuildSkillTabSkillToggle).onClick = OnGuildSkillTab;
			// The hidden potential toggle starts off and the normal potential toggle starts on.
			mGuildSkillTabPotentialHideToggle.SetActive(false);
			mGuildSkillTabPotentialToggle.SetActive(true);
			UIEventListener.Get(mGuildSkillTabPotentialToggle).onClick = OnGuildSkillTab;
			
			// Seeds the wealth label with the current value; later values arrive through the
			// Guild_wealth_change event and SetWealth.
			mGuildWealthLab.text = GuildManager.GetInstance().GetGuildInfo().GetSocietyWealth().ToString();
			// OnDestroy must remove this listener, or the notification center keeps a delegate to
			// this controller.
			EventNotificationCenter.GetInstance().AddListener<int>("Guild_wealth_change", SetWealth);
			
			// RefreshItem is the callback, so the item list is built only once GuildManager
			// reports the skill info.
			GuildManager.GetInstance().GetGuildSkillInfo(RefreshItem);
		}
		/// <summary>
		/// 创建
		/// </summary>
		public static GuildSkillController Create(){
			// The controller comes from BaseBehavior.GetControllerObj for the new object; its
			// constructor has already bound the controls.
			GameObject backObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			GuildSkillController back = BaseBehavior.GetControllerObj<GuildSkillController>(backObj);
			return back;
		}
		
		public void RefreshItem(){
			// Each call starts a new build pass that appends another set of items to
			// mGuildSkillItemList.
			mBehavior.StartCoroutine(ShowGuildSkillItem());
		}
		
		/// <summary>
		/// 刷新财富
		/// </summary>
		private void SetWealth(int arg1)
		{
			// Unity's bool conversion on a UnityEngine.Object is false once the label is
			// destroyed, so an event that arrives after that is ignored.
			if (mGuildWealthLab)
			{
				mGuildWealthLab.text = arg1.ToString();
			}
		}
		
		public void OnDestroy()
		{
			EventNotificationCenter.GetInstance().RemoveListener<int>("Guild_wealth_change", SetWealth);
		}
		/// <summary>
		/// 刷新
		/// </summary>
		/// <param name="num">Number.</param>
		private void RefreshAll(int num)
		{
			
		}
		
		public GuildDuty GetDuty()
		{
			return mGuildDuty;
		}
		
		/// <summary>
		/// On the guild skill tab.
		/// </summary>
		/// <param name="go">Go.</param>
		private void OnGuildSkillTab(GameObject go){
			
			// A click from any other object matches neither branch, but ChangeGuildSkillTab still
			// runs with the unchanged mType.
			if(go.Equals(mGuildSkillTabSkillToggle)){
				mType = GUILDSKILL;
				mGuildSkillSkillUp.SetActive(true);
				mGuildSkillPotentialUp.SetActive(false);
				Vector3 obj18Pos = mGuildWealthObj.transform.localPosition;
				// The skill tab puts wealth at y 618 and money at y 503; the potential tab swaps
				// the two. Each keeps its x, and z is reset to 0.
				mGuildWealthObj.transform.localPosition = new Vector3(obj18Pos.x,618f,0f);
				obj18Pos = mMoneyObj.transform.localPosition;
				mMoneyObj.transform.localPosition = new Vector3(obj18Pos.x,503f,0f);
			}else if(go.Equals(mGuildSkillTabPotentialToggle)){
				mType = GUILDPOTENTIAL;
				mGuildSkillSkillUp.SetActive(false);
				mGuildSkillPotentialUp.SetActive(true);
				Vector3 obj18Pos = mGuildWealthObj.transform.localPosition;
				mGuildWealthObj.transform.localPosition = new Vector3(obj18Pos.x,503f,0f);
				obj18Pos = mMoneyObj.transform.localPosition;
				mMoneyObj.transform.localPosition = new Vector3(obj18Pos.x,618f,0f);
			}
			// Runs for every click, so every item in the list is told the current tab.
			ChangeGuildSkillTab();
		}
		
		private void ChangeGuildSkillTab(){
			// An item joins the list only after the frame yield that follows its creation, so a
			// tab switch during that frame does not reach it.
			for(int i=0; i<mGuildSkillItemList.Count; i++){
				mGuildSkillItemList[i].RefreshType(mType);
			}
		}
		/// <summary>
		/// 产生帮派技能item
		/// </summary>
		/// <returns>The guild skill item.</returns>
		private IEnumerator ShowGuildSkillItem(){
			// The panel stays transparent while items are built, so they appear together in the
			// fade at the end.
			mGuildSkillSelectPanel.GetComponent<UIPanel>().alpha = 0f;
			
			foreach(GuildSkillFiveConfig config in GuildManager.GetInstance().GetGuildSkillFiveConfig().Values){
				// The result is null when the player has no entry for this config id; the item is
				// then created at level 0.
				GuildSkillInfo skillInfo = GuildManager.GetInstance().GetGuildSkillMemberIdInfo(config.GetId());
				bool select = false;
				// Only config id 1 starts selected, matching the default mSkillNow.
				if(config.GetId() == 1){
					select = true;
				}
				if(skillInfo!=null){
					GuildSkillItemController item = GuildSkillItemController.Create(mGuildSkillSelectParent,mGuildSkillSelectItem,config,mType,skillInfo.GetLevel(),select,this);
					// Waits one frame per item, so five configs take five frames before the grid
					// is laid out and the fade starts.
					yield return 0;
					mGuildSkillItemList.Add(item);
				}else if(skillInfo == null){
					GuildSkillItemController item = GuildSkillItemController.Create(mGuildSkillSelectParent,mGuildSkillSelectItem,config,mType,0,select,this);
					yield return 0;
					mGuildSkillItemList.Add(item);
				}
			}
			
			// Lays out the grid once, after all children exist.
			mGuildSkillSelectParent.GetComponent<UIGrid>().Reposition();
			
			// AddComponentIfNull reuses an existing tween on later passes; the panel fades from
			// alpha 0 to 1 over 0.3 seconds.
			TweenAlpha ta = BJUtility.AddComponentIfNull<TweenAlpha>(mGuildSkillSelectPanel);
			ta.duration = 0.3f;
			ta.from = 0;
			ta.to = 1;
			ta.PlayForward();
		}
		
		public void SetSkillNow(int skillNow){
			mSkillNow = skillNow;
		}
		
		/// <summary>
		/// On the guild skill potential hide tab.
		/// </summary>
		/// <param name="go">Go.</param>
		private void OnGuildSkillPotentialHideTab(GameObject go){
			// Shows a weak tip built from the guild_skill_up_tip text.
			BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("guild_skill_up_tip"), true);
		}
		/// <summary>
		/// On GuildSkillIntroduceBtn
		/// </summary>
		/// <param name="go">Go.</param>
		private void OnGuildSkillIntroduceBtn(GameObject go){
			GuildSkillExplainController.Create();
		}
		/// <summary>
		/// On the guild skill close.
		/// </summary>
		/// <param name="go">Go.</param>
		private void OnGuildSkillClose(GameObject go){
			// Ending the root UIComponent closes the panel.
			mRoot.End();
		}
	}
	
	/// <summary>
	/// Popup that shows a title and a body text, and closes from either its exit button or its
	/// background.
	/// </summary>
	public class GuildSkillExplainController{
		private const string PANEL_NAME = "GuildSkillExplainPanel";
		private LSharpBehavior mBehavior;
		
		private UILabel mExplainTitle;
		private UILabel mExplainVal;
		
		private GameObject mExitBtn;
		private GameObject mExitBg;
		
		/// <summary>
		/// The constructor binds the controls and their close handlers; the text is filled only by
		/// Init, which Create calls.
		/// </summary>
		public GuildSkillExplainController(LSharpBehavior behavior){
			this.mBehavior = behavior;
			
			InitModol();
		}
		
		public static GuildSkillExplainController Create(){
			GameObject tip = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
			// Init must run after the constructor, because the labels it writes are found in
			// InitModol.
			GuildSkillExplainController controller = BaseBehavior.GetControllerObj<GuildSkillExplainController>(tip);
			controller.Init();
			return controller;
		}
		
		private void InitModol(){
			mExplainTitle = mBehavior.GetLabel("guild_skill_explain_title");
			mExplainVal = mBehavior.GetLabel("guild_skill_explain_val");
			mExitBtn = mBehavior.GetCtrl("guild_skill_explain_exit_btn");
			mExitBg = mBehavior.GetCtrl("guild_skill_explain_exit_bg");

			// The button and the background share OnExit, so a click on either one closes the
			// popup.
			UIEventListener.Get(mExitBtn).onClick = OnExit;
			UIEventListener.Get(mExitBg).onClick = OnExit;
		}
		
		private void Init(){
			// Both texts come from LanguageManager keys that match the label names.
			mExplainTitle.text = LanguageManager.GetInstance().GetText("guild_skill_explain_title");
			mExplainVal.text = LanguageManager.GetInstance().GetText("guild_skill_explain_val");
		}
		
		private void OnExit(GameObject go){
			// Looks up the UIComponent on each close rather than keeping it in a field.
			mBehavior.GetComponent<UIComponent>().End();
		}
	}
}
