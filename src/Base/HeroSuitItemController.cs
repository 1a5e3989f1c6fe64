/*
 * One equipment slot item in the suit row. Display fields such as the icon, star and level labels,
 * along with mInfoController, mInfoId and ShowInfo, come from HeroEquipmentItemBaseController.
 * Create clones a template, Init sets the category and a new HeroSuitBLL, and RefreshItemIcon
 * draws either the dressed state or the empty state. A click either opens the tip panel for
 * dressed equipment or puts on the best candidate through HeroEquipmentPutOffAction, whose
 * callback hands the item to HeroInfoController.
 */
using UnityEngine;

namespace Base{ 
	public class HeroSuitItemController : HeroEquipmentItemBaseController{
		public UISprite canPutedSign;
		public UISprite equipBg;
		
		private int mCategory;
		private HeroEquipmentPutOffAction mPutOffAction;
		private HeroSuitBLL mSuitBLL;
		private LSharpBehavior mBehavior;
		
		public HeroSuitItemController(LSharpBehavior behavior){
			mBehavior = behavior;
			InitModel ();
			ListenerEvent ();
		}
		
		private void InitModel(){
			canPutedSign = mBehavior.GetSprite ("HeroInfo_PutedEquipmentSign_Sprite");
			iconMountChildWidget = mBehavior.GetSprite ("HeroInfo_PutedEquipIcon");
			equipBg = mBehavior.GetSprite ("HeroInfo_PutedEquipmentIcon_Sprite");
			starLabel = mBehavior.GetLabel ("HeroInfo_PutedEquipmentStart_Obj");
			intensifyLv = mBehavior.GetLabel ("HeroInfo_PutedEquipmentIntensifyLv");
		}
		
		private void ListenerEvent(){
			// The click listener sits on the item's root object, so a tap anywhere on the item
			// triggers OnTipDetail.
			UIEventListener.Get (mBehavior.gameObject).onClick = OnTipDetail;
		}
		
		public static HeroSuitItemController Create(GameObject preObj,GameObject parent)
		{
			// The clone is activated explicitly so it shows whatever the template's active state
			// is.
			GameObject obj = NGUITools.AddChild (parent, preObj);
			obj.SetActive (true);
			HeroSuitItemController controller = BaseBehavior.GetControllerObj<HeroSuitItemController> (obj);
			return controller;
		}
		
		public void Init(int suitPart,HeroInfoController infoController){
			mCategory = suitPart;
			mInfoController = infoController;
			mSuitBLL = new HeroSuitBLL ();
			RefreshItemIcon ();
		}
		
		/// <summary>
		/// Refreshes the BLL for this category first, because the sprite name and the dressed check
		/// both read its model.
		/// </summary>
		public void RefreshItemIcon(){
			mSuitBLL.Refresh (mCategory);
			equipBg.spriteName = mSuitBLL.GetBgIcon ();
			if (mSuitBLL.IsDressed()) {
				RefreshDressedEquip();
			} else {
				RefreshNoneDressedEquip();
			}
		}

		private void RefreshDressedEquip(){
			ShowInfo (mSuitBLL.GetCurDressedEquip().GetId(),null);
			canPutedSign.gameObject.SetActive (false);
		}
		
		/// <summary>
		/// Recomputes the candidates, shows the can-put-on sign only when one exists, hides the
		/// level, star and equipment icon views, and shows the placeholder widget; iconView_ can be
		/// null before any equipment has been shown.
		/// </summary>
		private void RefreshNoneDressedEquip(){
			mSuitBLL.RefreshCanDressEquipList ();
			canPutedSign.gameObject.SetActive (mSuitBLL.IsHaveCanDressEquip ());
			intensifyLv.gameObject.SetActive (false);
			starLabel.gameObject.SetActive (false);
			if(iconView_ != null)
				iconView_.gameObject.SetActive (false);
			iconMountChildWidget.gameObject.SetActive (true);
		}
		
		/// <summary>
		/// A sale leaves a dressed slot as it is; only empty slots recompute their candidates.
		/// </summary>
		public void SellEquiRefreshItem(){
			if (mSuitBLL.IsDressed ()) {
				return;
			} 
			RefreshNoneDressedEquip ();
		}
		
		public void GetOffEquipment(){
			mSuitBLL.GetOffEquip ();
			RefreshNoneDressedEquip ();
		}
		
		public void PutOnEquipment(){
			mSuitBLL.PutOnEquip ();
			RefreshDressedEquip ();
		}
		
		/// <summary>
		/// Starts putting the best candidate on the current hero; PutOnBestEquipment is passed as
		/// the callback.
		/// </summary>
		private void PutOnBestEquip(){
			mPutOffAction = new HeroEquipmentPutOffAction ();
			mPutOffAction.InitPutOnAction (mSuitBLL.GetBestEquipId (), HeroManager.GetInstance ().GetHeroInfo ().GetCharactorId (), PutOnBestEquipment);
			mPutOffAction.PutOnEquipment (false);
		}
		
		/// <summary>
		/// Looks the best candidate up in the knapsack by id and passes it to the info controller.
		/// </summary>
		private void PutOnBestEquipment(){
			HeroEquipmentInfo info = HeroManager.GetInstance().GetKnapsackEquipById (mSuitBLL.GetBestEquipId ());
			mInfoController.PutOnEquipment (info,true);
		}

		/// <summary>
		/// The none state only writes a log message; the dressed state opens the tip panel for
		/// mInfoId; canPutOn equips the best candidate.
		/// </summary>
		public override void OnTipDetail(GameObject go){
			switch (mSuitBLL.GetDressState()) {
			case DressState.none:
				Debug.Log("suitInfo is null");
				break;
			case DressState.dressed:
				HeroEquipmentTipPanelController detailController = HeroEquipmentTipPanelController.Create ();
				detailController.Init (mInfoId,mInfoController);
				break;
			case DressState.canPutOn:
				PutOnBestEquip();
				break;
			}
		}
	}
}
