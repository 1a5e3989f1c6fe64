/*
 * Drives a panel with four tabs for recycling equipment, reborning equipment, medals or fashions,
 * picking up to five entries and sending the chosen ids to the server. The active tab lives in the
 * static EidolonRebirthController.mTabState (1 recycle, 2 equipment reborn, 3 medal reborn, 4
 * fashion reborn), and nearly every method switches on it. RefeshData rebuilds the candidate lists
 * from the managers; the selection view and OnClickItem edit the selection lists; RefreshView
 * redraws the five slots, the cost and the merged reward preview from those lists. A confirm
 * dialog sends the ids, and RecycleSuccess clears every selection and runs RefeshData then
 * RefreshView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base{
	public class EquipmentRecycleController
	{
		/// <summary>
		/// Slot objects are found by this prefix plus an index 0 to 4, so the five arrays below
		/// line up index for index with the slots in the scene.
		/// </summary>
		private const string ITEM_NAME = "Equipment_View_Item";
		
		private LSharpBehavior mBehavior;

		private ListIsNullTipControl mNoneTipC;
		private UILabel mSelectBtnLab;
		private UILabel mRecycleBtnLab;
		private UILabel mRebornCostVal;

		private GameObject mRebornLabDes;
		private GameObject mRecycleLabDes;
		private UILabel mConfirmRecycleLab;
		
		private GameObject mSelectBtn;
		private GameObject mRecycleBtn;
		private GameObject mBaseMatGrid;
		private GameObject mPreItem;
		private GameObject mBaseSprite;
		private GameObject mRecycleTabBtn;
		private GameObject mRebornTabBtn;

		private GameObject mMedalRebornTabBtn;
		private GameObject mFashionRebornBtn;
		
		private GameObject mCostObj;
		
		/// <summary>
		/// Five slots match the five-entry selection limit enforced in OnClickItem and in the
		/// one-key pickers.
		/// </summary>
		private GameObject[] mEquipItems = new GameObject[5];
		private EquipmentNestView[] mEquipItemCtrs = new EquipmentNestView[5];

		private Dictionary<string, HeroEquipmentInfo>  mEquipmentData_;
		private Dictionary<string, MedalInfo>  mMedalData_;
		/// <summary>
		/// These lists are public and are also handed out by the getters as the same objects, so
		/// the selection view reads the very lists this class later sends to the server.
		/// </summary>
		public	List<HeroEquipmentInfo> mSelectEquips = new List<HeroEquipmentInfo>();
		public	List<MedalInfo> mSelectMedals = new List<MedalInfo>();
		public	List<int> mSelectFashions = new List<int>();
		private HeroEquipmentInfo[] mEquipList ; 
		private MedalInfo[] mMedalList ; 
		/// <summary>
		/// Reward previews cached per item id; recycle and reborn use separate maps because
		/// GetEquipRecycleReward is called with a different flag for each. Nothing here clears
		/// them.
		/// </summary>
		private Dictionary<string, List<KnapsackItem>> mEquipItemRewardMap=new Dictionary<string, List<KnapsackItem>>();
		private Dictionary<string, List<KnapsackItem>> mEquipRebornItemRewardMap=new Dictionary<string, List<KnapsackItem>>();
		private Dictionary<string,List<KnapsackItem>> mMedalRewardMap = new Dictionary<string, List<KnapsackItem>>();
		/// <summary>
		/// Chooses between equipment reborn (true) and plain recycle (false); only the tab 1 and
		/// tab 2 handlers set it.
		/// </summary>
		private bool mIsReborn; 
		/// <summary>
		/// Per-item prices read once in InitModel; the total shown and checked is the count of
		/// selected entries times the matching price.
		/// </summary>
		private int  mRebornOneCost;
		private int  mRebornMedalCost;
		private int mRebornFashionCost;
		/// <summary>
		/// Candidate fashion ids for tab 4, rebuilt by RefeshData; kept in map order and cut to the
		/// first five by the one-key pick.
		/// </summary>
		private List<int> mFashionIds=new List<int>();
		private KnapsackIconView[] mIconViews = new KnapsackIconView[5];
		private GameObject[] mMasks = new GameObject[5];
		private UILabel[] advLv=new UILabel[5];
		/// <summary>
		/// Optional callback run at the start of every tab switch before any state changes.
		/// </summary>
		public SystemDelegate.VoidDelegate clearEidolonObj;
		
		/// <summary>
		/// Order matters: InitModel must find the controls and read the prices before RefeshData
		/// and the listeners use them. RefeshData runs with whatever tab value is already stored
		/// and with mIsReborn still false.
		/// </summary>
		public EquipmentRecycleController (LSharpBehavior behavior)
		{
			mBehavior = behavior;

			InitModel ();
			RefeshData ();
			ListenerEvent ();
		}

		public void InitModel(){
			for( int i = 0 ; i < mEquipItems.Length ; i++ ){
				// Each slot is renamed to its index, so the slot object's name gives its position
				// 0 to 4.
				mEquipItems[i] = mBehavior.GetCtrl(ITEM_NAME+i);
				mEquipItems[i].name = i.ToString();
				mEquipItemCtrs[i] = BaseBehavior.GetControllerObj<EquipmentNestView>(mEquipItems[i]);
				// Clicking any slot goes to OnSelect, which opens the selection view for the
				// current tab.
				mEquipItemCtrs[i].ChangeListenerEvent(new UIEventListener.VoidDelegate(OnSelect));
				mIconViews[i]=mEquipItems[i].transform.Find("HeroInfo_PutedEquipIcon").GetComponent<KnapsackIconView>();
				mMasks[i]=mEquipItems[i].transform.Find("HeroInfo_PutedEquipmentStart_Obj").gameObject;
				advLv[i]=mEquipItems[i].transform.Find("HeroInfo_PutedEquipmentIntensifyLv").GetComponent<UILabel>();;
			}

			mRebornLabDes=mBehavior.GetCtrl("equipment_reborn_desc");
			mRecycleLabDes=mBehavior.GetCtrl("equipment_recycle_desc");
			mBaseSprite=mBehavior.GetCtrl("equip_Base");
			mBaseMatGrid = mBehavior.GetCtrl("base_grid");
			mPreItem = mBehavior.GetCtrl("baseItem");
			mSelectBtn = mBehavior.GetCtrl("select_equip_btn");
			mRecycleBtn = mBehavior.GetCtrl("equip_recycle_btn");
			mSelectBtnLab = mBehavior.GetLabel("select_equip_btn_label");
			mRecycleBtnLab = mBehavior.GetLabel("equip_recycle_btn_label");
			mRebornTabBtn = mBehavior.GetCtrl("Equipment_reborn_tab");
			mMedalRebornTabBtn = mBehavior.GetCtrl("Madel_reborn_tab");
			mFashionRebornBtn = mBehavior.GetCtrl("fashion_reborn_tab");
			mRecycleTabBtn = mBehavior.GetCtrl("Equipment_recycle_tab");
			mCostObj = mBehavior.GetCtrl("equipment_reborn_cost_obj");
			mRebornCostVal = mBehavior.GetLabel("equipment_reborn_cost_value");
			mConfirmRecycleLab=mBehavior.GetLabel("confirm_recycle_equipment_lab");
			mBaseSprite.SetActive(false);
			mCostObj.SetActive(false);
			
			mConfirmRecycleLab.text=LanguageManager.GetInstance().GetText("confirm_recycle_equipment_lab");
			// Each reborn price comes from a JSON config array whose first element holds a "num"
			// field.
			mRebornOneCost =  JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey("heroEquipmentRebornCostInfo")).Get(0).Get("num").GetInt();
			mRebornMedalCost=JsonUtility.ToObjectFromJS(GlobalConfig.GetInstance().GetGameValueByKey("ornamentRebornCostInfo")).Get(0).Get("num").GetInt();
			// The fashion price falls back to 0 when the key is missing, which makes the fashion
			// cost total 0.
			mRebornFashionCost=GlobalConfig.GetInstance().GetGameIntByKey("fashionRebornCost",0);
		}

		public void ListenerEvent(){
			UIEventListener.Get (mSelectBtn).onClick = OnOneKeySelect;
			UIEventListener.Get (mRecycleBtn).onClick = OnRecycle;
			UIEventListener.Get (mRecycleTabBtn).onClick = OnRecycleTabBtn;
			UIEventListener.Get (mRebornTabBtn).onClick = OnRebornTabBtn;
			UIEventListener.Get (mMedalRebornTabBtn).onClick = OnMedalRebornTabBtn;
			UIEventListener.Get (mFashionRebornBtn).onClick = OnFashionRebornTabBtn;
		}

		/// <summary>
		/// Each tab handler does the same steps: run the clear callback, set the confirm label,
		/// store the tab value, show the matching description, empty the selections, redraw, then
		/// reload candidates. The redraw only reads the now empty selection lists, so it can run
		/// before the reload.
		/// </summary>
		private void OnRecycleTabBtn(GameObject go){
			if (clearEidolonObj != null) {
				clearEidolonObj ();
			}
			mConfirmRecycleLab.text=LanguageManager.GetInstance().GetText("confirm_recycle_equipment_lab");
			EidolonRebirthController.mTabState = 1;
			mRecycleLabDes.SetActive(true);
			mRebornLabDes.SetActive(false);
			mIsReborn = false; 
			// Only the equipment selection is reset here; the medal and fashion lists keep their
			// entries until their own tab handlers reset them.
			mSelectEquips = new List<HeroEquipmentInfo>();
			RefreshView();
			RefeshData();
		}
		private void OnRebornTabBtn(GameObject go){
			if (clearEidolonObj != null) {
				clearEidolonObj ();
			}
			mConfirmRecycleLab.text=LanguageManager.GetInstance().GetText("rebirth_btn_label");
			EidolonRebirthController.mTabState = 2;
			mRecycleLabDes.SetActive(false);
			mRebornLabDes.SetActive(true);
			mIsReborn = true ;
			mSelectEquips = new List<HeroEquipmentInfo>();
			RefreshView();
			RefeshData();
		}
		/// <summary>
		/// Medal tab: both description labels are hidden and mIsReborn is left unchanged.
		/// </summary>
		private void OnMedalRebornTabBtn(GameObject go){
			if (clearEidolonObj != null) {
				clearEidolonObj ();
			}
			mConfirmRecycleLab.text=LanguageManager.GetInstance().GetText("rebirth_btn_label");
			EidolonRebirthController.mTabState = 3;
			mRecycleLabDes.SetActive(false);
			mRebornLabDes.SetActive(false);
			mSelectMedals = new List<MedalInfo>();
			mSelectEquips = new List<HeroEquipmentInfo>();
			RefreshView();
			RefeshData();
		}
		/// <summary>
		/// Fashion tab: all three selection lists are reset, so none carries over into this tab.
		/// </summary>
		private void OnFashionRebornTabBtn(GameObject go){
			if (clearEidolonObj != null) {
				clearEidolonObj ();
			}
			mConfirmRecycleLab.text=LanguageManager.GetInstance().GetText("rebirth_btn_label");
			EidolonRebirthController.mTabState = 4;
			mRecycleLabDes.SetActive(false);
			mRebornLabDes.SetActive(false);
			mSelectMedals = new List<MedalInfo>();
			mSelectEquips = new List<HeroEquipmentInfo>();
			mSelectFashions = new List<int>();
			RefreshView();
			RefeshData();
		}


		/// <summary>
		/// Redraws the five slots from the selection list of the current tab, then sets the cost
		/// text and rebuilds the reward grid.
		/// </summary>
		public void RefreshView(){
			for( int i = 0 ; i < 5 ; i++ ){
				switch(EidolonRebirthController.mTabState)
				{
					case 1:
					case 2:
						if( i < mSelectEquips.Count ){
							mEquipItemCtrs[i].Refresh(mSelectEquips[i],1);
						}else{
							mEquipItemCtrs[i].Refresh(null,1);
						}
						break;
					// Medal slots are drawn through RefreshMedalInfo with mode 5; empty medal
					// slots use the plain Refresh with null and the same mode.
					case 3:
						if( i < mSelectMedals.Count ){
							mEquipItemCtrs[i].RefreshMedalInfo(mSelectMedals[i],5);
						}else{
							mEquipItemCtrs[i].Refresh(null,5);
						}
						break;
					// Fashion slots are not drawn through the slot controllers; RefreshFashions
					// sets their icon, mask and level label directly.
					case 4:
                        break;
				}
	
			}
			switch(EidolonRebirthController.mTabState)
			{
				case 1:
				case 2:
					// With nothing selected the cost block is hidden; otherwise only the text is
					// set here, and the reward method decides visibility. Example: 3 selected
					// items at a price of 20 show "60".
					if(mSelectEquips.Count==0){
						mCostObj.SetActive(false);
					}else{
						mRebornCostVal.text =( mSelectEquips.Count*mRebornOneCost).ToString();
					}
					RefreshReward();
					break;
				case 3:
					if(mSelectMedals.Count==0){
						mCostObj.SetActive(false);
					}else{
						mRebornCostVal.text =( mSelectMedals.Count*mRebornMedalCost).ToString();
					}
					RefreshMedalReward();
					break;
				// RefreshFashions runs first so the slots are drawn before the cost and rewards
				// are computed.
				case 4:
					RefreshFashions();
					if(mSelectFashions.Count==0){
						mCostObj.SetActive(false);
					}else{
						mRebornCostVal.text =( mSelectFashions.Count*mRebornFashionCost).ToString();
					}
  					RefreshFashionReward();  
				   	break;
			}
		
		}
		
		/// <summary>
		/// Sums the reborn rewards of the selected medals into one list, computing each medal's
		/// list once and reusing it from mMedalRewardMap on later redraws.
		/// </summary>
		private void RefreshMedalReward(){
			BJUtility.PurgeChildren(mBaseMatGrid,false,false);			
			List<KnapsackItem> list = new List<KnapsackItem>();
			for( int i = 0 ; i < mSelectMedals.Count ; i++ ){
				// Set inside the loop, so the cost block appears only when at least one medal is
				// selected.
				mCostObj.SetActive(true);
				if(mMedalRewardMap.ContainsKey(mSelectMedals[i].GetId()))
                { 
					EquipmentRecycleRewardInfo.AddReward(list,mMedalRewardMap[mSelectMedals[i].GetId()]);
				}else{
					List<KnapsackItem> itemList = new MedalRebornRewardInfo().GetEquipRecycleReward(mSelectMedals[i]);
					mMedalRewardMap[mSelectMedals[i].GetId()]  = itemList;
					EquipmentRecycleRewardInfo.AddReward(list,mMedalRewardMap[mSelectMedals[i].GetId()]);
				}
			}
			NewMethod(list);
		}
		
		/// <summary>
		/// Fashion rewards are not cached; each redraw asks FashionRecycleRewardInfo again for
		/// every selected id.
		/// </summary>
		private void RefreshFashionReward(){
			BJUtility.PurgeChildren(mBaseMatGrid,false,false);	
            List<KnapsackItem> list = new List<KnapsackItem>();
			for( int i = 0 ; i < mSelectFashions.Count ; i++ ){
				mCostObj.SetActive(true);
					List<KnapsackItem> itemList = new FashionRecycleRewardInfo().GetFashionRecycleReward(mSelectFashions[i]);
					EquipmentRecycleRewardInfo.AddReward(list,itemList);
			}
			NewMethod(list);
		}

		/// <summary>
		/// Rebuilds the reward grid: clones the hidden template once per reward entry, fills each
		/// clone, then toggles the empty tip and the base sprite by whether any reward exists.
		/// </summary>
		private void NewMethod(List<KnapsackItem> list)
		{
			// The template is enabled only while cloning so the clones start active, and is hidden
			// again afterward.
			mPreItem.SetActive(true);
			for( int i = 0 ; i < list.Count ; i++ ){
				GameObject obj = UnityEngine.GameObject.Instantiate(mPreItem);
				NGUIUtility.SetParent(obj,mBaseMatGrid);
				KnapsackItemController ctrl = BaseBehavior.GetControllerObj<KnapsackItemController>(obj);
				ctrl.Refresh(list[i],false,false);
				// Each clone is labelled by kind: equipment gets a star display, items with a
				// price config are named 6 minus their quality (quality 5 gives "1", quality 2
				// gives "4"), and everything else is named "3".
				if(KnapsackManager.GetInstance().IsEquipmentKnapsack(list[i].GetItemType()))
				{
					ctrl.RefreshEquipmentStar(0,"xx|");
				}else if(WarehouseManager.GetInstance().GetItemPriceConfig(list[i].GetItemType())!=null){
					obj.name =(6-WarehouseManager.GetInstance().GetItemPriceConfig(list[i].GetItemType()).GetQuality()).ToString();
				}else{
					obj.name=3.ToString();
				} 		
			}
			// The empty-list tip is created on first need and then only shown or hidden; the base
			// sprite is visible only when rewards exist.
			if( list.Count <= 0 ){
				if(mNoneTipC != null){
					mNoneTipC.ShowTip();
				}else{
					mNoneTipC = ListIsNullTipControl.Create(LanguageManager.GetInstance().GetText("none_tip_lab"),mBehavior.GetCtrl("baseDragCollider"),true);
				}
				mBaseSprite.SetActive(false);
			}else{
				if(mNoneTipC != null){
					mNoneTipC.HintTip();
				}
				mBaseSprite.SetActive(true);
			}
			mPreItem.SetActive(false);
			// The grid is laid out now and again one frame later through GridReposition, once the
			// new clones are in place.
			mBaseMatGrid.GetComponent<UIGrid>().Reposition();
			mBehavior.StartCoroutine(GridReposition());
		}
		
		
		
		/// <summary>
		/// Same merge-and-cache scheme as the medal rewards, but the map and the reward flag follow
		/// mIsReborn. The cost block is turned on only in reborn mode, so plain recycle never shows
		/// a cost.
		/// </summary>
		private void RefreshReward(){
			BJUtility.PurgeChildren(mBaseMatGrid,false,false);
			List<KnapsackItem> list = new List<KnapsackItem>();
			for( int i = 0 ; i < mSelectEquips.Count ; i++ ){
				if(mIsReborn)
				{
					mCostObj.SetActive(true);
					if(mEquipRebornItemRewardMap.ContainsKey(mSelectEquips[i].GetId())==true)
					{
						EquipmentRecycleRewardInfo.AddReward(list,mEquipRebornItemRewardMap[mSelectEquips[i].GetId()]);
					}else{
						List<KnapsackItem> itemList = new EquipmentRecycleRewardInfo().GetEquipRecycleReward(mSelectEquips[i],true);
						mEquipRebornItemRewardMap[mSelectEquips[i].GetId()]  = itemList;
						EquipmentRecycleRewardInfo.AddReward(list,mEquipRebornItemRewardMap[mSelectEquips[i].GetId()]);
					}
				}else{
					if(mEquipItemRewardMap.ContainsKey(mSelectEquips[i].GetId())==true)
					{
						EquipmentRecycleRewardInfo.AddReward(list,mEquipItemRewardMap[mSelectEquips[i].GetId()]);
					}else{
						List<KnapsackItem> itemList = new EquipmentRecycleRewardInfo().GetEquipRecycleReward(mSelectEquips[i],false);
						mEquipItemRewardMap[mSelectEquips[i].GetId()]  = itemList;
						EquipmentRecycleRewardInfo.AddReward(list,mEquipItemRewardMap[mSelectEquips[i].GetId()]);
					}
				}
			}
			NewMethod(list);
		}
		
		/// <summary>
		/// Waits one frame before laying out the grid a second time.
		/// </summary>
		private IEnumerator GridReposition(){
			yield return 0;
			mBaseMatGrid.GetComponent< UIGrid >().Reposition();
		}

		/// <summary>
		/// Reloads the candidate list for the current tab from the managers; the selection lists
		/// are not touched.
		/// </summary>
		public void RefeshData(){
			switch(EidolonRebirthController.mTabState)
			{
				case 1:
				case 2:
					mEquipmentData_ = HeroManager.GetInstance().GetHeroEquipmentData();
					Dictionary<string, HeroEquipmentInfo> newEquipmentData = new Dictionary<string, HeroEquipmentInfo> ();
					// The keys are copied into an array first, and each id is checked again before
					// use.
					string[] array = new string[mEquipmentData_.Count];
					mEquipmentData_.Keys.CopyTo(array,0);
					if(mIsReborn){
						foreach( string id in array ){
							if(mEquipmentData_.ContainsKey(id)){
								int costItemCount=mEquipmentData_[id].GetEquipmentConfig ().GetComposeCostInfo ().GetCostItems ().Count;
								int star = mEquipmentData_[id].GetStar();
								int step = mEquipmentData_[id].GetStep();
								int exp  = mEquipmentData_[id].GetEnchantExp();
								// An equipment piece is offered for reborn only if it has any
								// star, any compose cost items, a step above 1 or any enchant
								// experience; anything at base state is left out.
								if(star>0 || costItemCount!=0 || step>1 || exp!=0){
									newEquipmentData[id] = mEquipmentData_[id];
								}
							}
						}
						// Both branches go through SortHeroEquipmentData, so mEquipList is ordered
						// from highest step, then star, then suit id, down to lowest.
						mEquipList = SortHeroEquipmentData(newEquipmentData);
					}else{
						mEquipList = SortHeroEquipmentData(mEquipmentData_);
					}
					break;
				case 3:
					mMedalData_=MedalManager.GetInstance().GetMedalData();
					Dictionary<string, MedalInfo> newMedalData = new Dictionary<string, MedalInfo> ();
					string[] array2 = new string[mMedalData_.Count];
					mMedalData_.Keys.CopyTo(array2,0);
					foreach( string id in array2 ){
						if(mMedalData_.ContainsKey(id)){
							int star = mMedalData_[id].GetStar();
							int exp  = mMedalData_[id].GetExp();
							// A medal qualifies when it has a star or experience and its config is
							// not marked as an experience medal.
							if(star>0 || exp!=0){
								if(mMedalData_[id].GetConfig().GetIsExp()==false)
								{
									newMedalData[id] = mMedalData_[id];
								}
							}			
						}
					}
					// The medal list is not sorted, so its order is whatever order the filtered
					// dictionary returns its values in.
					mMedalList = new MedalInfo[newMedalData.Count];
					newMedalData.Values.CopyTo(mMedalList,0);
					break;
				case 4:
					mFashionIds.Clear();
					Dictionary<int, FashionInfo> map=FashionManager.GetInstance().GetFashionInfoMap();
					// Ids in the hero's own fashion list are excluded below.
					List<int> formFashions=HeroManager.GetInstance().GetHeroInfo().GetFashions();
					foreach(KeyValuePair<int, FashionInfo> pair in map)
					{
						// A fashion qualifies when the hero is not wearing it, it is above level
						// 1, and it is not already listed. mFashionIds is rebuilt here; the
						// IndexOf check prevents duplicates.
						if(formFashions.IndexOf(pair.Key)==-1 && mFashionIds.IndexOf(pair.Key)==-1 && pair.Value.GetLv()>1)
						{
							mFashionIds.Add(pair.Key);
						}
					}
					break;
			}
		
		}
		/// <summary>
		/// Toggles one entry in the selection view. Deselecting removes it from the current tab's
		/// list; selecting adds it only while fewer than five are chosen, otherwise a limit tip
		/// appears and the entry stays unselected. The slots are not redrawn here.
		/// </summary>
		public void OnClickItem(GameObject go){
			EquipRecycleSelectItemController itemC = BaseBehavior.GetControllerObj<EquipRecycleSelectItemController> (go);
			if(itemC.isSelect) {
				itemC.SetSelect(false);
				switch(EidolonRebirthController.mTabState)
				{
					case 1:
					case 2:
						mSelectEquips.Remove (itemC.mInfo);
						break;
					case 3:
						mSelectMedals.Remove (itemC.mMedalInfo);
						break;
					case 4:
						mSelectFashions.Remove (itemC.mFashionId);
						break;
				}
			
			}else {
				switch(EidolonRebirthController.mTabState)
				{
					case 1:
					case 2:
						if(mSelectEquips.Count < 5) {
							mSelectEquips.Add(itemC.mInfo);
							itemC.SetSelect(true);
						}else{
							WeakTipController.Create(LanguageManager.GetInstance().GetText("recycle_select_limit_tip"),true);
						}
						break;
					case 3:
						if(mSelectMedals.Count < 5) {
							mSelectMedals.Add(itemC.mMedalInfo);
							itemC.SetSelect(true);
						}else{
							WeakTipController.Create(LanguageManager.GetInstance().GetText("RecycleMedalSelectLimitTip"),true);
						}
						break;
					case 4:
						if(mSelectFashions.Count < 5) {
							mSelectFashions.Add(itemC.mFashionId);
							itemC.SetSelect(true);
						}else{
							WeakTipController.Create(LanguageManager.GetInstance().GetText("recycle_select_limit_tip"),true);
						}
						break;
				}
			
			}
	
		}
		/// <summary>
		/// Opens the selection view for the current tab, or shows a tip instead when that tab's
		/// candidate list is empty.
		/// </summary>
		public void OnSelect(GameObject go){
			switch(EidolonRebirthController.mTabState)
			{
				case 1:
				case 2:
					if( mEquipList.Length <= 0 ){
						WeakTipController.Create(LanguageManager.GetInstance().GetText("EquipIntensify_NullEquip_Label"),true);
						return;
					}
					EquipRecycleSelectView.Create(this);
					break;
				case 3:
					if( mMedalList.Length <= 0 ){
						WeakTipController.Create(LanguageManager.GetInstance().GetText("NoMedalCanReborn"),true);
						return;
					}
					EquipRecycleSelectView.Create(this);
					break;
				case 4:
					if( mFashionIds.Count <= 0 ){
						WeakTipController.Create(LanguageManager.GetInstance().GetText("EquipIntensify_NullEquip_Label"),true);
						return;
					}
					EquipRecycleSelectView.Create(this);
					break;
			}

		}
		/// <summary>
		/// These getters return the live lists and arrays rather than copies, so changes made
		/// through them show up in this controller.
		/// </summary>
		public List<int> GetFashionList(){
			return mFashionIds;
		}
		public MedalInfo[] GetMedalList(){
			return mMedalList;
		}
		public List<int>GetSelsctFashionList(){
			return mSelectFashions;
		}
		public List<MedalInfo> GetSelsctMedalList(){
			return mSelectMedals;
		}
		
		public HeroEquipmentInfo[] GetList(){
			return mEquipList;
		}
		public List<HeroEquipmentInfo>GetSelsctList(){
			return mSelectEquips;
		}
		/// <summary>
		/// Fills the current tab's selection automatically and then redraws.
		/// </summary>
		public void OnOneKeySelect(GameObject go){
			switch(EidolonRebirthController.mTabState)
			{
				case 1:
				case 2:
					OneKeyEquip();
					break;
				case 3:
					OneKeyMedal();
					break;
				case 4:
					OneKeyFashion();
					break;
			}
			RefreshView();
		}
		/// <summary>
		/// Takes the first five candidate fashions in list order, or all of them if there are
		/// fewer.
		/// </summary>
		private void OneKeyFashion(){
			if( mFashionIds.Count <= 0 ){
				WeakTipController.Create(LanguageManager.GetInstance().GetText("EquipIntensify_NullEquip_Label"),true);
				return;
			}
			mSelectFashions=new List<int>();
			for( int i = 0 ; i < 5 ; i++ ){
				if( i < mFashionIds.Count ){
					mSelectFashions.Add(mFashionIds[i]);
				}
			}
		}
		/// <summary>
		/// Takes up to five medals from the end of the list: with 7 medals it adds indices 6, 5, 4,
		/// 3, 2; with 2 it adds 1, 0.
		/// </summary>
		private void OneKeyMedal(){
			if( mMedalList.Length <= 0 ){
				WeakTipController.Create(LanguageManager.GetInstance().GetText("NoMedalCanReborn"),true);
				return;
			}
			mSelectMedals = new List<MedalInfo>();
			for( int i = 1 ; i < 6 ; i++ ){
				if( i <= mMedalList.Length){
					mSelectMedals.Add(mMedalList[mMedalList.Length-i]);
				}
			}
		}
		/// <summary>
		/// mEquipList is sorted highest-ranked first, so taking from the end picks the lowest step,
		/// star and suit id pieces. With 8 pieces it adds indices 7 to 3; with 3 it adds 2, 1, 0.
		/// </summary>
		private void OneKeyEquip(){
			if( mEquipList.Length <= 0 ){
				WeakTipController.Create(LanguageManager.GetInstance().GetText("EquipIntensify_NullEquip_Label"),true);
				return;
			}
			mSelectEquips = new List<HeroEquipmentInfo>();
			for( int i = 1 ; i < 6 ; i++ ){
				if( i <= mEquipList.Length){
					mSelectEquips.Add(mEquipList[mEquipList.Length-i]);
				}
			}
		}
		/// <summary>
		/// Preselects one item by id from elsewhere: reloads candidates, reveals the equipment tab
		/// after two frames, puts the item in the matching selection list and switches the tab
		/// toggle.
		/// </summary>
		public void SelectOne(string equipmentId){
			RefeshData();
			mBehavior.StartCoroutine(ShowEquipObj());
			// Only the equipment selection is reset, so in the medal branch the id is added after
			// any medals already selected.
			mSelectEquips = new List<HeroEquipmentInfo>();
			if(EidolonRebirthController.mTabState==3)
			{
				mSelectMedals.Add(MedalManager.GetInstance().GetMedalInfoById(equipmentId));
				// The toggle value is set and Start is called on it directly, so the toggle
				// applies its state right away.
				mMedalRebornTabBtn.GetComponent<UIToggle>().value=true;
				mMedalRebornTabBtn.GetComponent<UIToggle>().Start();
			}else{
				mSelectEquips.Add(HeroManager.GetInstance().GetHeroInfoById(equipmentId));
				mRecycleTabBtn.GetComponent<UIToggle>().value=true;
				mRecycleTabBtn.GetComponent<UIToggle>().Start();
			}
			RefreshView();
		}
		/// <summary>
		/// Waits two frames before enabling the tab object.
		/// </summary>
		private IEnumerator ShowEquipObj(){
			yield return 0;
			yield return 0;
			mBehavior.GetCtrl("equipment_tab_obj").SetActive(true);
		}
		/// <summary>
		/// Routes the confirm button to the handler of the current tab.
		/// </summary>
		public void OnRecycle(GameObject go){
			switch(EidolonRebirthController.mTabState)
			{
				case 1:
				case 2:
					OnEquipR();
					break;
				case 3:
					OnMedalR();
					break;
				case 4:
					OnFashionR();
					break;
			}
			
		} 

		/// <summary>
		/// Fashion reborn requires at least one selection and enough of item 1002 to cover count
		/// times the fashion price; otherwise a tip appears and no dialog opens.
		/// </summary>
		private void OnFashionR(){
			if( mSelectFashions.Count <= 0 ){
				WeakTipController.Create(LanguageManager.GetInstance().GetText("EquipIntensify_NullEquip_Label"),true);
				return;
			}
			KnapsackItem item = KnapsackManager.GetInstance().GetPack().GetItem(1002);
			int haveCost              = item.GetNum();
			string tip                = LanguageManager.GetInstance ().GetText ("fashion_confirm_reborn_tip");
			int costNum        = mSelectFashions.Count * mRebornFashionCost;
			// Example: 2 fashions at a price of 30 need 60; holding 50 shows the not-enough tip.
			if(haveCost<costNum){
				WeakTipController.Create(GlobalConfig.GetKnapsackNotEnoughTip(item.GetItemType(),true),true);
				return;
			}
			// The dialog closes itself after confirming, and confirming sends the fashion reborn
			// request.
			CostDialogController costC = CostDialogController.Create( tip, costNum, OnConfirmFashionReborn, 1002 );
			costC.SetAutoClose( true );
		}
		
		
		/// <summary>
		/// Same check as the fashion path but with the medal price and the medal reborn confirm
		/// handler.
		/// </summary>
		private void OnMedalR(){
			if( mSelectMedals.Count <= 0 ){
				WeakTipController.Create(LanguageManager.GetInstance().GetText("NoMedalCanReborn"),true);
				return;
			}
			KnapsackItem item = KnapsackManager.GetInstance().GetPack().GetItem(1002);
			int haveCost              = item.GetNum();
			string tip                = LanguageManager.GetInstance ().GetText ("equip_confirm_reborn_tip");
			int costNum        = mRebornMedalCost * mSelectMedals.Count;
			if(haveCost<costNum){
				WeakTipController.Create(GlobalConfig.GetKnapsackNotEnoughTip(item.GetItemType(),true),true);
				return;
			}
			CostDialogController costC = CostDialogController.Create( tip, costNum, OnConfirmMedalReborn, 1002 );
			costC.SetAutoClose( true );
		}
		private void OnEquipR(){
			if( mSelectEquips.Count <= 0 ){
				WeakTipController.Create(LanguageManager.GetInstance().GetText("EquipIntensify_NullEquip_Label"),true);
				return;
			}
			
			// Reborn charges item 1002 and is checked against the held amount; plain recycle opens
			// a dialog with cost 0, hides the cost, and does no balance check.
			if(mIsReborn){
				KnapsackItem item = KnapsackManager.GetInstance().GetPack().GetItem(1002);
				int haveCost              = item.GetNum();
				string tip                = LanguageManager.GetInstance ().GetText ("equip_confirm_reborn_tip");
				int costNum        = mRebornOneCost * mSelectEquips.Count;
				if(haveCost<costNum){
					WeakTipController.Create(GlobalConfig.GetKnapsackNotEnoughTip(item.GetItemType(),true),true);
					return;
				}
				CostDialogController costC = CostDialogController.Create( tip, costNum, OnConfirmReborn, 1002 );
				costC.SetAutoClose( true );
			}else{
				string tip = LanguageManager.GetInstance ().GetText ("equip_confirm_recycle_tip");
				CostDialogController costC = CostDialogController.Create( tip, 0, OnConfirmRecycle, 1002 );
				costC.SetAutoClose( true );
				costC.HideCost();
			}	
		}
		/// <summary>
		/// Sends the selected fashion ids themselves, since the fashion selection holds ids and not
		/// info objects.
		/// </summary>
		private void OnConfirmFashionReborn(GameObject go){
			JsonValue ids = JsonValue.Array ();
			for (int i = 0; i < mSelectFashions.Count; i++) {
				ids.Add (mSelectFashions [i]);
			}
			// The same RecycleSuccess handler is passed for both callbacks of the command, so the
			// selection is reset whatever the server replies.
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_FASHION_REBORN ,RecycleSuccess,RecycleSuccess);
			cmd.AddField ("gpId", PlayerInfo.GetInstance ().GetGpId());
			cmd.AddField ("ids", ids);
			SocketManager.GetInstance().Send(cmd);
		}
		
		/// <summary>
		/// Medal reborn sends each selected medal's id under the ornament recycle protocol.
		/// </summary>
		private void OnConfirmMedalReborn(GameObject go){
			JsonValue ids = JsonValue.Array ();
			for (int i = 0; i < mSelectMedals.Count; i++) {
				ids.Add (mSelectMedals [i].GetId());
			}
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_RECYCLE_ORNAMENT ,RecycleSuccess,RecycleSuccess);
			cmd.AddField ("gpId", PlayerInfo.GetInstance ().GetGpId());
			cmd.AddField ("ids", ids);
			SocketManager.GetInstance().Send(cmd);
		}
		
		
		
		/// <summary>
		/// Equipment reborn and plain recycle build the same id payload and differ only in the
		/// protocol sent.
		/// </summary>
		private void OnConfirmReborn(GameObject go)
		{
			JsonValue ids = JsonValue.Array ();
			for (int i = 0; i < mSelectEquips.Count; i++) {
				ids.Add (mSelectEquips [i].GetId());
			}
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_EQUIP_REBORN ,RecycleSuccess,RecycleSuccess);
			cmd.AddField ("gpId", PlayerInfo.GetInstance ().GetGpId());
			cmd.AddField ("ids", ids);
			SocketManager.GetInstance().Send(cmd);
		}
		
		public void OnConfirmRecycle(GameObject go)
		{
			JsonValue ids = JsonValue.Array ();
			for (int i = 0; i < mSelectEquips.Count; i++) {
				ids.Add (mSelectEquips [i].GetId());
			}
			SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_EQUIP_RECYCLE ,RecycleSuccess,RecycleSuccess);
			cmd.AddField ("gpId", PlayerInfo.GetInstance ().GetGpId());
			cmd.AddField ("ids", ids);
			SocketManager.GetInstance().Send(cmd);
		}
		
		/// <summary>
		/// Handles the server reply for all four actions.
		/// </summary>
		private void RecycleSuccess (JsonValue json)
		{
			// Selections are cleared before the status check, so even a failed reply empties the
			// slots.
			mSelectEquips = new List<HeroEquipmentInfo>();
			mSelectMedals = new List<MedalInfo>();
			mSelectFashions=new List<int>();
			// Only a status of 0 applies currency changes and updates the listed fashions; other
			// status values skip straight to the reload.
			if(json.Get("sc").GetInt()==0)
			{
	            RewardManager.GetInstance().ProcessCurrency(json, true, false);
				// Each entry in "changeFashions" is turned into a FashionInfo and stored, so the
				// fashion levels used by RefeshData and RefreshFashions are current.
				if(!json.Get("changeFashions").IsNull()){
					for(int i=0;i<json.Get("changeFashions").GetLength();i++)
					{
						FashionInfo info=new FashionInfo( json.Get("changeFashions").Get(i));
						FashionManager.GetInstance().UpdateFashionInfo(info);
					}
				}
			}
 			// Candidates are reloaded before the redraw so items that were consumed drop out of
 			// the lists.
 			RefeshData ();
			RefreshView ();
		}
		
		/// <summary>
		/// Bubble sort over a copy of the dictionary values: each pass moves the lowest-ranked
		/// piece toward the end. An empty or one-item map comes back unchanged.
		/// </summary>
		public HeroEquipmentInfo[] SortHeroEquipmentData(Dictionary<string, HeroEquipmentInfo> equipMap){
			HeroEquipmentInfo temp = null;
			HeroEquipmentInfo[] equipList = new HeroEquipmentInfo[equipMap.Count];
			equipMap.Values.CopyTo(equipList,0);
			for( int i = 0 ; i < equipList.Length - 1 ; i++ ){
				for( int j = 0 ; j < equipList.Length - 1 - i ; j++ ){
					if( IsSwopSortEquip(equipList[j],equipList[j+1]) ){
						temp = equipList[j+1];
						equipList[j+1] = equipList[j];
						equipList[j] = temp;
					}
				}
			}
			return equipList;
		}
		
		/// <summary>
		/// Draws the fashion slots directly: filled slots show the icon, a mask with its text
		/// cleared and a "+level" label; unused slots hide all three.
		/// </summary>
		private void RefreshFashions(){
			for( int i = 0 ; i < 5 ; i ++ ){
				if(i<mSelectFashions.Count){
					mIconViews[i].gameObject.SetActive(true);
					mIconViews[i].Refresh(mSelectFashions[i],true);
					mMasks[i].GetComponent<UILabel>().text=string.Empty;
					mMasks[i].SetActive(true);
					advLv[i].gameObject.SetActive(true);
					// The level comes from FashionManager at draw time. Example: a fashion at
					// level 4 shows "+4".
					advLv[i].text="+"+FashionManager.GetInstance().GetFashionInfo(mSelectFashions[i]).GetLv();
				}else{
					mIconViews[i].gameObject.SetActive(false);
					advLv[i].gameObject.SetActive(false);
					mMasks[i].SetActive(false);
				}
			}
		}

		/// <summary>
		/// Returns true when the current piece should move after the next one: lower step first,
		/// then lower star, then lower suit id. Example: step 3 star 2 against step 3 star 5
		/// returns true, so the star-5 piece moves ahead.
		/// </summary>
		private bool IsSwopSortEquip(HeroEquipmentInfo curInfo , HeroEquipmentInfo nextInfo){
			if (curInfo.GetStep () < nextInfo.GetStep()) {
				return true;
			}else if (curInfo.GetStep () > nextInfo.GetStep()) {
				return false;
			}
 
			//step 相同 
			if (curInfo.GetStar () < nextInfo.GetStar()) {
				return true;
			}else if (curInfo.GetStar () > nextInfo.GetStar()) {
				return false;
			}

			//star 相同
			if (curInfo.GetSuitId () < nextInfo.GetSuitId()) {
				return true;
			}else if (curInfo.GetSuitId () > nextInfo.GetSuitId()) {
				return false;
			}
			// Equal step, star and suit id return false, so equal pieces keep their order.
			return false;
		}
		
	}
}
