/// <summary>
/// Twelve key constants: null_key at 0, ten Unit_ keys, and building_not_have_tip last.
/// </summary>
public enum LanguageUnitKey
{
    null_key,
    Unit_Land_OpenLand_Btn,
    Unit_Land_OpenedLand_Btn,
    Unit_Shop_Build_Btn,
    Unit_Shop_Detail_BuildBtn,
    Unit_Shop_Detail_BuildBtned,
    Unit_Shop_Detail_Close,
    Unit_Shop_Detail_Dismantle,
    Unit_Shop_Detail_Upgrade,
    Unit_Shop_Land_Btn,
    Unit_Shop_Oranment_Btn,
    building_not_have_tip,
}
