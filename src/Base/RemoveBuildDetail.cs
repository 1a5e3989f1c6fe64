/*
 * Detail for dismantling a build: its button shows the localized dismantle label.
 */
namespace Base
{
    public class RemoveBuildDetail : BaseBuildShopDetail
    {
        public RemoveBuildDetail(): base()
        {
        }
      
        public override string GetDetailBtnLab ()
        {
            return  LanguageManager.GetInstance().GetText(LanguageUnitKey.Unit_Shop_Detail_Dismantle.ToString());
        }
    }
}
