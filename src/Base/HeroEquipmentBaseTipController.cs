/*
 * Fills the shared part of an equipment tip from a HeroEquipTipBLL: icon, name, stars,
 * strengthening lists, level requirement and the suit row. The constructor takes the equipment
 * info once and assigns widget fields, most of them declared in HeroEquipmentBaseProp, by looking
 * up names on the behavior. RefreshEquipText must run before either Show method, because it
 * creates mSuitTip.
 */
using UnityEngine;
using System.Collections.Generic;


namespace Base
{
    public class HeroEquipmentBaseTipController : HeroEquipmentBaseProp
    {
        public UILabel equipmentLimitLv;
        public GameObject suitParent;

        HeroEquipTipBLL mEquipTipBLL;

        HeroEquipSuitTip mSuitTip;

        Dictionary<int, HeroEquipmentTipSuitItemController> mSuitItemMap = new Dictionary<int, HeroEquipmentTipSuitItemController>();

        public HeroEquipmentBaseTipController(LSharpBehavior behavior, HeroEquipTipBLL equipTipBLL)
        {
            mBehavior = behavior;
            mEquipTipBLL = equipTipBLL;
            // The BLL must already be refreshed, since the equipment info is read only once, here.
            mEquipInfo = mEquipTipBLL.GetEquipInfo();
            InitModel();
        }

        void InitModel()
        {
            equipmentIcon = mBehavior.GetSprite("EquipmentTip_Icon_Sprite");
            equimentName = mBehavior.GetLabel("EquipmentTip_Name_Label");
            equipmentStarParent = mBehavior.GetLabel("EquipmentTip_TopBaseStar_Obj");
            equipmentIntensifyLv = mBehavior.GetLabel("EquipmentTip_IntensifyNum_Label");
            basePropItem = mBehavior.GetCtrl("EquipmentTip_BasePropItem_Obj");
            basePropTable = mBehavior.GetCtrl("EquipmentTip_BaseList_Table");
            intensifyPropItem = mBehavior.GetCtrl("EquipmentTip_IntensifyProp_Obj");
            intensifyTable = mBehavior.GetCtrl("EquipmentTip_IntensifyList_Table");
            alreadyDressLab = mBehavior.GetLabel("EquipmentTip_AlreadyDress_Label");
            equipmentLimitLv = mBehavior.GetLabel("EquipmentTip_NeedLvNum_Label");
            suitParent = mBehavior.GetCtrl("EquipmentTip_SuitSite_Obj");
        }

        public void RefreshEquipText()
        {
            GetEquipmentValue();
            equipmentLimitLv.text = "LV." + mEquipTipBLL.GetLvLimit().ToString();
            RefreshSuitIcons();
        }

        void RefreshSuitIcons()
        {
            // Each call creates another HeroEquipSuitTip under suitParent instead of reusing one.
            mSuitTip = HeroEquipSuitTip.Create(suitParent);
            mSuitTip.Init(mEquipInfo.GetId());
            mSuitTip.RefreshText(mEquipTipBLL.GetSuitName(), string.Empty);
        }

        public void ShowAlardyHaveEquips()
        {
            mSuitTip.ShowAlardyHaveEquips();
            // The owned view hides the "already dressed" label, and ShowAlardyDressedEquips shows
            // it.
            alreadyDressLab.gameObject.SetActive(false);
        }

        public void ShowAlardyDressedEquips()
        {
            mSuitTip.ShowAlardyDressedEquips();
            alreadyDressLab.gameObject.SetActive(true);
        }
    }
}
