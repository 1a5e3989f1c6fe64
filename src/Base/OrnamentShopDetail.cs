/*
 * Detail for an unbuilt ornament: the button shows the localized build label, and the
 * built-over-unlocked count is shown.
 */
namespace Base
{
    public class OrnamentShopDetail : BaseBuildShopDetail
    {
        public OrnamentShopDetail():base()
        {

        }

        public override string GetDetailBtnLab ()
        {
            return LanguageManager.GetInstance().GetText(LanguageUnitKey.Unit_Shop_Detail_BuildBtn.ToString());
        }

        public override bool IsShowShopDetailNum()
        {
            return true;
        }
    }
}
