/*
 * Builds one suit-bonus row. Create clones the row prefab and Init writes a heading from the suit
 * piece count. Init then parses the suit's strengthen info JSON and adds one cloned label per key,
 * giving the localized property name and the value formatted by BattleExtraProp.JudgeRate. Finally
 * it lays out the table.
 */
using UnityEngine;

namespace Base
{
    public class SuitAdditionItemController
    {
        private LSharpBehavior behavior_;

        private BJLanguageTextPair suitDescLabel_;
        private UITable suitAdditionTable_;

        public SuitAdditionItemController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            suitDescLabel_ = behavior_.GetTextPair("suitintroduce_desc_label");
            suitAdditionTable_ = behavior_.GetCtrl("suitintroduce_additiondescparent_table").GetComponent<UITable>();
        }

        public static SuitAdditionItemController Create(GameObject parent, GameObject preBuildItem, GameObject preSubItem, HeroSuitInfoConfig suitInfoConfig)
        {
            GameObject item = NGUITools.AddChild(parent, preBuildItem);
            item.SetActive(true);
            SuitAdditionItemController con = BaseBehavior.GetControllerObj<SuitAdditionItemController>(item);
            con.Init(suitInfoConfig, preSubItem);

            return con;
        }

        private void Init(HeroSuitInfoConfig suitInfoConfig,GameObject preSubItem)
        {
            // The heading is the piece count followed by localized text, e.g. "4" plus the suffix.
            suitDescLabel_.label.text = suitInfoConfig.GetEquipmentNum() + LanguageManager.GetInstance().GetText("hreo_equipment_suitDetail_suitItemName");

            JsonValue additionJson = JsonUtility.ToObjectFromJS(suitInfoConfig.GetStrengthenInfo().GetString());
            // Each JSON key is a property name. It forms the text key "battle_prop_" + key, and
            // its value is read as an int.
            string[] allPropKeys = additionJson.GetKeys();
            for(int i =0 ;i < allPropKeys.Length ; i ++)
            {
                GameObject preSubItemClone = NGUITools.AddChild(suitAdditionTable_.gameObject, preSubItem);
                preSubItemClone.GetComponent<UILabel>().text = LanguageManager.GetInstance().GetText("battle_prop_" + allPropKeys[i]) + " +" + BattleExtraProp.JudgeRate(additionJson.Get(allPropKeys[i]).GetInt().ToString(), allPropKeys[i]);
                preSubItemClone.SetActive(true);
            }
            // Reposition runs once, after all child labels are added, so the table lays them out
            // in a single pass.
            suitAdditionTable_.Reposition();
        }
    }
}
