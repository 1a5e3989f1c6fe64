/*
 * Detail for land that is already opened: the button shows the localized opened-land label.
 */
namespace Base
{
	public class AlreadyOpenedLandDetail : BaseBuildShopDetail
	{
		public AlreadyOpenedLandDetail():base()
		{
		}

		public override string GetDetailBtnLab ()
		{
            return LanguageManager.GetInstance().GetText(LanguageUnitKey.Unit_Land_OpenedLand_Btn.ToString());
		}

	}
}
