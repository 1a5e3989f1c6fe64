/*
 * Builds a language-picker panel. The constructor finds the panel's widgets, labels the confirm
 * button and calls RefreshData. RefreshData rebuilds one LanguageChangeItem per entry of a JSON
 * language list and preselects the entry that matches the current language. Item clicks come back
 * through OnSelectItem, which keeps one item highlighted in currentItem_. OnConfirm maps the
 * chosen entry's "language" code to a SystemLanguage, stores it with a simplified-Chinese flag in
 * both the session and the platform metadata, marks the language as fixed, saves and logs out.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;



namespace Base{
public class LanguageChangeController
{
	const string GUI_PATH = "ChangeLanguagePanel";

	public LSharpBehavior mBehavior_;

	GameObject changeLanguageBtn;
	GameObject preItem;
	UIGrid grid;

	UILabel changeLanguageBtnLab;

	LanguageChangeItem currentItem_;

	List<LanguageChangeItem> items_=new List<LanguageChangeItem>();
	
	public LanguageChangeController(LSharpBehavior behavior)
	{
		mBehavior_=behavior;

		changeLanguageBtn=mBehavior_.GetCtrl("change_language_btn");
		changeLanguageBtnLab=mBehavior_.GetLabel("change_language_btn_label");
		grid=mBehavior_.GetGrid("grid");
		preItem=mBehavior_.GetCtrl("ChangeLanguageItem");

		// The caption is localized once here, so it keeps this text until the panel is created
		// again.
		changeLanguageBtnLab.text=LanguageManager.GetInstance().GetText("change_language_btn_lab");

		UIEventListener.Get(changeLanguageBtn).onClick = OnConfirm;
		
		RefreshData();
	}

	public static LanguageChangeController Create()
	{
		GameObject obj= AssetBundleLoad.Instance.CreateGameObject(GUI_PATH );

		LanguageChangeController controller = BaseBehavior.GetControllerObj<LanguageChangeController>(obj);
		return controller;
	}

	public void RefreshData()
	{

		// Old rows are removed and the list and selection reset, so repeated calls don't stack
		// duplicate rows.
		NGUIUtility.ClearChildren(grid.gameObject,1);
		
		currentItem_=null;

		items_.Clear();

		string langList = GlobalConfig.DIALOG_LANAGUAGE_LIST;


        //印尼語切換語言不一樣
        if (GamePlatform.GetInstance().IsIndonesia())
        {
            langList = GlobalConfig.DIALOG_LANAGUAGE_LIST_SELMETO;
        }

        // With a null or empty list the grid stays empty with nothing selected, and Reposition is
        // not reached.
        if (string.IsNullOrEmpty (langList)) {

			return;
		}

        JsonValue jv = JsonUtility.ToObjectFromJS(langList);
        if (jv != null && !jv.IsNull())
        {
            for (int i = 0; i < jv.GetLength(); i++)
            {
                JsonValue obj = jv.Get(i);
                LanguageChangeItem item = LanguageChangeItem.Create(grid.gameObject, preItem, obj, OnSelectItem);


                items_.Add(item);

                // Each entry needs a "language" field. An entry equal to LanguageManager's current
                // language is selected as it is built, so if several match, the last one stays
                // highlighted.
                if (obj.Get("language").GetString() == LanguageManager.GetInstance().GetLanguage())
                {
                    OnSelectItem(item.mBehavior_.gameObject);
                }
            }
        }
		grid.Reposition();
	}


	/// <summary>
	/// Called from RefreshData and as each row's click callback. The argument is the row's root
	/// GameObject, and the row's controller is fetched from it.
	/// </summary>
	public void OnSelectItem(GameObject item)
	{
		
		if (currentItem_ != null) {
			currentItem_.SetSelect(false);
		}

		
		currentItem_ = BaseBehavior.GetControllerObj<LanguageChangeItem>(item) ;
		currentItem_.SetSelect(true);

	}
    
    /// <summary>
    /// Maps a list code to a SystemLanguage: "tw" gives Chinese, "th" Thai, "en" English, "id"
    /// Indonesian and "vn" Vietnamese. Any other code, "zh" included, gives Chinese, and the
    /// platform default read first is overwritten on every path.
    /// </summary>
    private SystemLanguage GetSelectLanguage(string val)
	{
        SystemLanguage language = PlatformMetaData.Instance.GetLanguage();
        if (val == "tw")
        {
            language = SystemLanguage.Chinese;
        }
        else if (val == "th")
        {
            language = SystemLanguage.Thai;
        }
        else if (val == "en")
        {
            language = SystemLanguage.English;
        }
        else if (val == "id")
        {
            language = SystemLanguage.Indonesian;
        }else if (val == "vn")
        {
            language = SystemLanguage.Vietnamese;
        }else{
			language = SystemLanguage.Chinese;
		}
		return language;
    }

    public void OnConfirm(GameObject go)
	{
        
        // With nothing selected, the click does nothing.
        if (currentItem_!=null)
        {

			JsonValue jd = currentItem_.languageJson;
            
            // The session and the platform metadata receive the same mapped language, so they
            // agree after logout.
            SessionManager.GetInstance().SetLanguage(GetSelectLanguage(jd.Get("language").GetString()));
			PlatformMetaData.Instance.language = GetSelectLanguage(jd.Get("language").GetString());
            
            // "zh" and "tw" both map to SystemLanguage.Chinese, so this flag is what tells the two
            // Chinese entries apart.
            if (jd.Get("language").GetString() == "zh")
			{
				SessionManager.GetInstance ().SetIsSimpleChinese(true);
				PlatformMetaData.Instance.isSimpleChinese=true;
                
			}else
			{
				SessionManager.GetInstance ().SetIsSimpleChinese(false);
				PlatformMetaData.Instance.isSimpleChinese=false;
			}

			PlatformMetaData.Instance.isFixedLanguage = true;

			// The choice is saved before Logout leaves the current scene.
			SessionManager.GetInstance().Save();

			HTSceneManager.GetInstance().Logout();
		}

	}




}


}
