/*
 * Detail used for information only: its button shows the localized close label.
 */
using UnityEngine;

namespace Base
{
    public class InfoBuildDetail : BaseBuildShopDetail
    {
        public InfoBuildDetail():base()
        {
        }

        public override string GetDetailBtnLab ()
        {
            return  LanguageManager.GetInstance().GetText(LanguageUnitKey.Unit_Shop_Detail_Close.ToString());
        }
    }

}
