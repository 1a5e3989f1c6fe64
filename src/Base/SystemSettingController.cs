/*
 * Runs the system settings panel: music and sound toggles, a language-change button, a
 * clear-local-data button and several localized text pairs. The constructor calls InitStart and
 * then creates an InterludeSettingController on the same behaviour. InitStart finds the widgets by
 * name, wires the clicks, shows or hides optional buttons, starts a coroutine that fills the
 * current-language label, syncs the toggle visuals with SessionManager and refreshes the text
 * pairs. Toggle clicks flip the session flag, save the session and update the audio mute state,
 * and OnDestroy saves the session again.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;

namespace Base
{
//启动界面
public class SystemSettingController
{
    public GameObject     music_ ;
    public GameObject     musicSelect_;
    public GameObject     musicUnSelect_;

    public GameObject     sound_;
    public GameObject     soundSelect_;
    public GameObject     soundUnSelect_;

    public GameObject     changeLanguageBtn; //cambia el idioma
    public GameObject     removeConfigBtn_;


	public UILabel removeConfigLab_;
    public UILabel changeLanguageLab; //cambia el idioma
    public UILabel CurLanguageLab;//mustra el idioma
    public UILabel LanguageSetTitleText;//idioma popup
    public BJLanguageTextPair systemSetTitleText_;
    public BJLanguageTextPair twelveGetPpLabelText_;
    public BJLanguageTextPair eighteenGetPpLabelText_;
    public BJLanguageTextPair systemPushTitleText_;
    public BJLanguageTextPair ppFullLabelText_;
    public BJLanguageTextPair battleAttackedLabelText_;

    UIComponent root_;

    LSharpBehavior behavior_;

    public SystemSettingController(LSharpBehavior behavior)
    {
        behavior_ = behavior;

        InitStart(); 

		// The interlude settings controller is created after the widgets are set up, and no
		// reference to it is kept here.
		new InterludeSettingController(behavior_);
    }

    public void InitStart()
    {
        root_ = behavior_.gameObject.GetComponent<UIComponent>();


		removeConfigBtn_ = behavior_.GetCtrl("RemoveConfigBtn");
		removeConfigLab_ = behavior_.GetLabel ("RemoveConfigLab");
		removeConfigLab_.text = LanguageManager.GetInstance().GetText("RemoveConfigLab");
        changeLanguageBtn = behavior_.GetCtrl("ChangeLanguageBtn");  //cambia idioma
        changeLanguageLab = behavior_.GetLabel("ChangeLanguageBtnLab");

        LanguageSetTitleText = behavior_.GetLabel("Language_set_title_text");//idioma del popup
        // Optional labels and buttons are tested with Unity's object truth check, so a missing
        // widget is skipped rather than dereferenced.
        if (LanguageSetTitleText)
        {
            LanguageSetTitleText.text = LanguageManager.GetInstance().GetText("Language_set_title_text");
        }
        CurLanguageLab = behavior_.GetLabel("CurLanguageLab");//mostrar idioma varibale

        music_ = behavior_.GetCtrl("music1");
        musicSelect_ = behavior_.GetCtrl("music1_select");
        musicUnSelect_ = behavior_.GetCtrl("music1_unselect");

        sound_ = behavior_.GetCtrl("music2");
        soundSelect_ = behavior_.GetCtrl("music2_select");
        soundUnSelect_ = behavior_.GetCtrl("music2_unselect");

        systemSetTitleText_ = behavior_.GetTextPair("system_set_title_text");
        twelveGetPpLabelText_ = behavior_.GetTextPair("twelve_get_pp_label");
        eighteenGetPpLabelText_ = behavior_.GetTextPair("eighteen_get_pp_label");
        systemPushTitleText_ = behavior_.GetTextPair("push_title_label");
        ppFullLabelText_ = behavior_.GetTextPair("get_pp_full_label");
        battleAttackedLabelText_ = behavior_.GetTextPair("battle_attacked_label");

        UIEventListener.Get(removeConfigBtn_).onClick = OnRemoveConfig;
        UIEventListener.Get(music_).onClick = OnClickMusicBtn;
        UIEventListener.Get(sound_).onClick = OnClickSoundBtn;

        // The clear button shows only when PlayerInfo is missing or GetGpId returns null or empty.
        if (PlayerInfo.GetInstance() == null || string.IsNullOrEmpty(PlayerInfo.GetInstance().GetGpId()))
        {
            removeConfigBtn_.SetActive(true);
        }
        else {
            removeConfigBtn_.SetActive(false);
        }

        if (changeLanguageBtn)
        {
            //cambia el idioma
            UIEventListener.Get(changeLanguageBtn).onClick = OnChangeLanguage; //si apla en el btn
        }
        // This line checks that ChangeLanguageBtn exists, as the listener setup above does.
        if (changeLanguageBtn && !PlatformMetaData.Instance.canChangeLanguage)
        {
            changeLanguageBtn.SetActive(false);
        }
        if (changeLanguageLab)
        {
            changeLanguageLab.text = LanguageManager.GetInstance().GetText("change_language_btn_lab");
        }

        behavior_.StartCoroutine(SetCurLanguageLab());
        SetMusicOn();
        SetSoundOn();

        RefreshText();
    }

    IEnumerator SetCurLanguageLab()
    {
        // Yielding a plain value makes Unity resume on the next frame, so the label is filled one
        // frame after InitStart returns.
        yield return 1;
        if (!CurLanguageLab)
        {
            yield break;
        }
		var languages = GlobalConfig.DIALOG_LANAGUAGE_LIST;
        // The Indonesia platform reads its own language list. An empty list ends the coroutine and
        // leaves the label unchanged.
        if(GamePlatform.GetInstance().IsIndonesia()){
			languages = GlobalConfig.DIALOG_LANAGUAGE_LIST_INDOFUN;
		}
		if (string.IsNullOrEmpty(languages))
        {
            yield break;
        }
        JsonValue jsonData = JsonUtility.ToObjectFromJS(languages);
        if (jsonData == null || jsonData.IsNull())
        {

        }
        else
        {
            for (int i = 0; i < jsonData.GetLength(); i++)//presenta la cantidad de idiomas de las bundle disponibles
            {
                JsonValue curLevelSingle = jsonData.Get(i);//cada bundle tiene un simbolo de idioma
                // The list is a JSON array of objects with language and display fields. The first
                // entry matching the current language sets the label to the prefix text plus its
                // display name, and no match leaves the label untouched.
                if (curLevelSingle.Get("language").GetString() == LanguageManager.GetInstance().GetLanguage())//find character codes
                {
                    CurLanguageLab.text = LanguageManager.GetInstance().GetText("cur_language_lab") + curLevelSingle.Get("display").GetString();
                    languages = null;
                    jsonData = null;
                    break;
                }
            }
        }
    }

    //cambia el idioma
    private void OnChangeLanguage(GameObject go)
    {
        //创建语言切换界面
        LanguageChangeController.Create();
    }

    private void SetMusicOn()
    {
        // Each toggle has a select object and an unselect object, and exactly one of them is
        // active, mirroring the session flag.
        musicSelect_.SetActive(SessionManager.GetInstance().GetIsMusicOn());
        musicUnSelect_.SetActive(!SessionManager.GetInstance().GetIsMusicOn());
    }

    private void SetSoundOn()
    {
        soundSelect_.SetActive(SessionManager.GetInstance().GetIsSoundOn());
        soundUnSelect_.SetActive(!SessionManager.GetInstance().GetIsSoundOn());
    }

    private void OnClickMusicBtn(GameObject go)
    {
        // The flag is flipped and the visuals resynced before saving, so the saved value matches
        // what is shown. The audio manager then reapplies mute from the session.
        SessionManager.GetInstance().SetMusicOn(!SessionManager.GetInstance().GetIsMusicOn());
        SetMusicOn();
        SessionManager.GetInstance().Save();
        //音乐管理器根据Session设置的静音情况更新
        AudioManager.GetInstance().UpdateMuteState();
    }

    private void OnClickSoundBtn(GameObject go)
    { 
        SessionManager.GetInstance().SetSoundOn(!SessionManager.GetInstance().GetIsSoundOn());
        SetSoundOn();
        SessionManager.GetInstance().Save();
        //音乐管理器根据Session设置的静音情况更新
        AudioManager.GetInstance().UpdateMuteState();
    }

    /// <summary>
    /// refresh the text
    /// </summary>
    private void RefreshText()
    {
        // Each text pair refreshes itself, and this runs once from InitStart.
        systemSetTitleText_.Refresh();
        twelveGetPpLabelText_.Refresh();
        eighteenGetPpLabelText_.Refresh();
        systemPushTitleText_.Refresh();
        ppFullLabelText_.Refresh();
        battleAttackedLabelText_.Refresh();
    }

    public void OnRemoveConfig(GameObject target)
    {
        // The chat cache folder is deleted recursively, including its subfolders.
        if(Directory.Exists(BJUtility.GetWritablePath("ChatLocalData")))
        {
            DirectoryInfo dir = new DirectoryInfo(BJUtility.GetWritablePath("ChatLocalData"));
            dir.Delete(true);
        }

        var suffixName = string.Empty;
        // Only files with this build's cache suffix are considered: .json in debug mode and .bjs
        // otherwise.
        if(PlatformMetaData.Instance.isDebugMode)
        {
            suffixName = ".json";
        }else{
            suffixName = ".bjs";
        }
        // GetFiles lists only the top level of the writable folder, and the markers are matched
        // anywhere in the full path. For example, in release a file ending "Mail_Cache_Data_7.bjs"
        // is deleted, while the same name ending ".json" is kept.
        var infos = Directory.GetFiles(BJUtility.GetWritablePath(string.Empty));
        for (int i = 0; i < infos.Length; i ++ )
        {
           if (infos[i].EndsWith(suffixName))
            {
                if (infos[i].Contains("guild_point_invade_record_")
                || infos[i].Contains("guild_log_local_data_")
                || infos[i].Contains("ArenaLogs_Cache")
                || infos[i].Contains("FishMaterialMsg")
                || infos[i].Contains("FishMsg_")
                || infos[i].Contains("RobRecordLog")
                || infos[i].Contains("MarriageMsg_")
                || infos[i].Contains("Zone_2_Data")
                || infos[i].Contains("Zone_3_Data")
                || infos[i].Contains("Mail_Cache_Data"))
                {
                    if(File.Exists(infos[i]))
                        File.Delete(infos[i]);
                }
            }
        }

        BJUtility.RemoveConfigs();//删除assetbundle的平台配置
        // The success tip comes after every deletion step, so it appears only if none of them
        // threw.
        BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("config_remove_success"), true);
    }

    public void OnDestroy()
    {
        // Other players are cleared only when InterludeManager.otherPlayerLimit is 0. The session
        // is saved on every close.
        if (InterludeManager.otherPlayerLimit == 0)
        {
            InterludeManager.Instance.ClearAllOtherPlayer();
        }
        SessionManager.GetInstance().Save();
    }
}
}
