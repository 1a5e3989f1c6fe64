/*
 * Equipment info popup used by hero stories. Create loads the panel prefab named by GUI_PATH, gets
 * its controller and calls Init with an equipment id. The constructor binds the panel's widgets
 * into fields inherited from HeroEquipmentBaseProp, so they are ready before Init calls the
 * inherited GetEquipmentValue. Init then fills the level limit and builds a suit tip under
 * suitItemParent for the same id. The exit button ends the root UIComponent.
 */
using Base;
using UnityEngine;

namespace BattleUI
{
    public class HeroStoryEquipInfoController : HeroEquipmentBaseProp
    {
        const string GUI_PATH = "HeroStoryEquipInfoPanel";

        private BJLanguageTextPair addLabelText;
        private GameObject suitItemParent;

        protected LSharpBehavior mBehaviour;
        UIComponent mRoot;
        GameObject exitBtn;

        UILabel levelLimitLabel; 

        public HeroStoryEquipInfoController(LSharpBehavior behavior)
            : base(behavior)
        {
            mBehaviour = behavior;
            mRoot = mBehavior.GetComponent<UIComponent>();

            levelLimitLabel = mBehaviour.GetLabel("equip_need_level_num_label");
            equipmentIcon = mBehavior.GetSprite("equip_icon_sprite");
            equimentName = mBehavior.GetLabel("equip_name_label");
            equipmentStarParent = mBehavior.GetLabel("equip_star_label");
            equipmentIntensifyLv = mBehavior.GetLabel("Equip_IntensifyNum_Label");
            basePropItem = mBehavior.GetCtrl("equip_base_prop_item");
            basePropTable = mBehavior.GetCtrl("Equip_BasePropList_Tabel");
            intensifyPropItem = mBehavior.GetCtrl("equip_add_prop_item");
            intensifyTable = mBehavior.GetCtrl("Equip_IntensifyList_Table");
            suitItemParent = mBehavior.GetCtrl("equit_suit_item_parent");
            addLabelText = mBehavior.GetTextPair("equip_add_prop_title_text");


            exitBtn = mBehavior.GetCtrl("exit_equip_panel_btn");
            UIEventListener.Get(exitBtn).onClick = OnClose;
        }

        public static HeroStoryEquipInfoController Create(string strId)
        {
            GameObject root = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            var controller = root.GetControllerObj<HeroStoryEquipInfoController>();
            controller.Init(strId);
            return controller;
        }

        void Init(string strId)
        {
            // The id is stored before the inherited value and info calls below, which run after
            // it.
            mEquipId = strId;
            addLabelText.Refresh();

            GetEquipmentValue();

            levelLimitLabel.text = GetEquipInfo().GetLimitLv().ToString();
            // The suit tip is created under its own parent and receives the same id as this panel.
            HeroEquipSuitTip suitTip = HeroEquipSuitTip.Create(suitItemParent);
            suitTip.Init(mEquipId);
            suitTip.ShowAlardyHaveEquips();
        }

        public void OnClose(GameObject go)
        {
            // Closing goes through the root UIComponent taken in the constructor.
            mRoot.End();
        }
    }

}
