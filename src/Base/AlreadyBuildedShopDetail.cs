/*
 * Detail for a shop that is already built: the button shows the localized built label, and the
 * built count is shown.
 */
namespace Base
{
	public class AlreadyBuildedShopDetail : BaseBuildShopDetail
	{
		public AlreadyBuildedShopDetail():base()
		{
		}

		public override string GetDetailBtnLab ()
		{
			return  LanguageManager.GetInstance().GetText(LanguageUnitKey.Unit_Shop_Detail_BuildBtned.ToString());
		}

        public override bool IsShowShopDetailNum()
        {
            return true;
        }

	}
}
