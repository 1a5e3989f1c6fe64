/*
 * Detail for upgrading a build: its button shows the localized upgrade label.
 */
namespace Base
{
    public class UpgradeBuildDetail : BaseBuildShopDetail
    {
        public UpgradeBuildDetail():base()
        {
        }

        public override string GetDetailBtnLab ()
        {
            return  LanguageManager.GetInstance().GetText(LanguageUnitKey.Unit_Shop_Detail_Upgrade.ToString());
        }
    }
}
