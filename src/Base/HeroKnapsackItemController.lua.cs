/*
 * Shows one knapsack slot. Refresh stores the BLL and border index, renames the object with that
 * index, and shows the equipment for the id, or hides the level, stars and icon when the id is
 * empty. Clicking opens the equipment tip panel for the stored id. Refresh must come before a
 * click, since the tip reads the info controller through the stored BLL.
 */
using System;
using UnityEngine;
namespace Base
{
	public class HeroKnapsackItemController: HeroEquipmentItemBaseController
	{
		public UnityEngine.GameObject ItemBg;
		private HeroKnapsackEquipBLL mKnapsackBLL;
		private Int32 mBorderIndex;
		private LSharpBehavior mBehavior;
		public HeroKnapsackItemController(LSharpBehavior behavior)
		{
            mBehavior = behavior;
            
            this.InitStart();
		}
		public  void InitStart()
		{
            ItemBg = mBehavior.GetCtrl("HeroInfo_KnapsackEquipBg_sprite");
            iconMountChildWidget = mBehavior.GetSprite("HeroInfo_KnaspackEquipmentIcon_Sprite");
            starLabel = mBehavior.GetLabel("HeroInfo_KnapsackEquipmentStarList_Label");
            intensifyLv = mBehavior.GetLabel("HeroInfo_KnapsackEquipItem_IntensifyLv");
            UIEventListener.Get(mBehavior.gameObject).onClick = OnTipDetail;
		}
		public static new HeroKnapsackItemController Create(UnityEngine.GameObject preObj, UnityEngine.GameObject parent)
		{
            UnityEngine.GameObject go = NGUITools.AddChild(parent, preObj);go.SetActive(true);HeroKnapsackItemController ctrl = BaseBehavior.GetControllerObj<HeroKnapsackItemController>(go);return ctrl;
		}
		public  void Refresh(String infoId, HeroKnapsackEquipBLL equipBLL, Int32 borderIndex)
		{
            // Border index 9 names the object "HeroInfo_KnaspackEquipmentItem_Obj_9".
            mKnapsackBLL = equipBLL;mBorderIndex = borderIndex;mBehavior.gameObject.name = "HeroInfo_KnaspackEquipmentItem_Obj_" + mBorderIndex;mInfoId = infoId;RefreshIcon(infoId);
		}
		private void RefreshIcon( String infoId)
		{
            if (infoId == String.Empty){
            intensifyLv.gameObject.SetActive(false);
            starLabel.gameObject.SetActive(false);
            if (iconView_ != null){
            iconView_.gameObject.SetActive(false);}
            return ;}
            ShowInfo(infoId, null);
		}
		public  void PutOnEquipment()
		{
            // Only hides the slot's object and leaves its stored id and BLL in place.
            if (mBehavior != null){
            mBehavior.gameObject.SetActive(false);}
		}
		public override void OnTipDetail(UnityEngine.GameObject go = null)
		{
            // An empty slot only logs and returns, so clicking an empty cell opens no tip.
            if (mInfoId == null || mInfoId == String.Empty){
            Debug.Log("suitInfo is null");return ;}HeroEquipmentTipPanelController ctrl = HeroEquipmentTipPanelController.Create();ctrl.Init(mInfoId, mKnapsackBLL.GetInfoController());
		}
	}
}
