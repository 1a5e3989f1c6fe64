/*
 * Detail for land not yet opened: its button shows the localized open-land label.
 */
namespace Base
{
    public class LandShopDetail : BaseBuildShopDetail
    {
        public LandShopDetail()
            : base()
        {

        }

        public override string GetDetailBtnLab ()
        {
            return LanguageManager.GetInstance().GetText(LanguageUnitKey.Unit_Land_OpenLand_Btn.ToString());
        }
    }
}
