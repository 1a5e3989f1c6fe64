/*
 * Modal dialog instantiated from Resources in one of three setups. The pause setup shows bullet
 * counts; confirm commits and cancel resumes. The result setup shows score and coin reward, with a
 * single centered confirm that loads the main scene. The message setup shows caller text, with a
 * single confirm that runs a supplied callback. Each Create instantiates the prefab and calls the
 * matching Init, and every button handler calls End.
 */
using UnityEngine;
using System.Collections.Generic;

public class FishTipPanelController : UIComponent
{
    private const string ITEM_PATH = "Res/Fish/GUI/FishTipPanel";

    public UILabel titleLabel;

    public GameObject resultObj;

    public UILabel content1;

    public UILabel content2;

    public GameObject pauseObj;

    public UILabel content3;

    public GameObject confirmBtnObj;

    public UILabel confirmBtnTxt;

    public GameObject cancelBtnObj;

    public UILabel cancelBtnTxt;

    public enum panelType
    {
        pause = 1,
        result = 2,
    }

    private panelType mType;

    /// <summary>
    /// Set only by the message Init and invoked by OnNetConfirm.
    /// </summary>
    private SystemDelegate.VoidDelegate netCallBack_;

    public static FishTipPanelController Create(int num1, int num2, panelType type)
    {
        GameObject panelObj = Instantiate(Resources.Load(ITEM_PATH)) as GameObject;

        FishTipPanelController panel = panelObj.GetComponent<FishTipPanelController>();

        panel.Init(num1, num2, type);

        return panel;
    }

    public static FishTipPanelController Create(SystemDelegate.VoidDelegate callBack, string content)
    {
        GameObject panelObj = Instantiate(Resources.Load(ITEM_PATH)) as GameObject;

        FishTipPanelController panel = panelObj.GetComponent<FishTipPanelController>();

        panel.Init(callBack, content);

        return panel;
    }

    /// <summary>
    /// Binds only the confirm button. Cancel is hidden and confirm is moved to x = 0 so it sits
    /// alone, and the title reuses the pause title text.
    /// </summary>
    private void Init(SystemDelegate.VoidDelegate callBack, string content)
    {
        netCallBack_ = callBack;

        UIEventListener.Get(confirmBtnObj).onClick = OnNetConfirm;

        resultObj.SetActive(true);

        pauseObj.SetActive(false);

        cancelBtnObj.SetActive(false);

        Vector3 pos = confirmBtnObj.transform.localPosition;

        pos.x = 0;

        confirmBtnObj.transform.localPosition = pos;

        confirmBtnTxt.text = LanguageManager.GetInstance().GetText("confirm_title");

        titleLabel.text = LanguageManager.GetInstance().GetText("fish_pause_title");

        content1.text = content;

        content2.text = string.Empty;

    }

    private void Init(int num1, int num2 , panelType type)
    {
        // mType must be cached first, because InitPanelWithType and both click handlers branch on
        // it.
        this.CacheVariables(type);

        this.InitPanelWithType(num1,num2);

        this.BindEvent();
    }

    private void CacheVariables(panelType type)
    {
        mType = type;
    }

    private void InitPanelWithType(int num1, int num2)
    {
        confirmBtnTxt.text = LanguageManager.GetInstance().GetText("confirm_title");

        if (mType == panelType.pause)
        {
            resultObj.SetActive(false);

            pauseObj.SetActive(true);

            cancelBtnObj.SetActive(true);

            titleLabel.text = LanguageManager.GetInstance().GetText("fish_pause_title");

            cancelBtnTxt.text = LanguageManager.GetInstance().GetText("open_dialog_btn_close");

            // From OnPause, num1 is the remaining bullets and num2 the maximum.
            content3.text = string.Format(LanguageManager.GetInstance().GetText("dialog_fish_commit_immediate"),num1,num2);
        }
        else
        {
            resultObj.SetActive(true);
            
            pauseObj.SetActive(false);

            cancelBtnObj.SetActive(false);

            // Centers the lone confirm button because cancel is hidden in the result layout.
            Vector3 pos = confirmBtnObj.transform.localPosition;

            pos.x = 0;

            confirmBtnObj.transform.localPosition = pos;

            titleLabel.text = LanguageManager.GetInstance().GetText("fish_result_title");

            content1.text = string.Format(LanguageManager.GetInstance().GetText("fish_result_score_get"), num1);

            content2.text = string.Format(LanguageManager.GetInstance().GetText("fish_result_coin_reward"), num2);
        }

    }

    private void BindEvent()
    {
        UIEventListener.Get(confirmBtnObj).onClick = OnConfirm;

        UIEventListener.Get(cancelBtnObj).onClick = CancelFunc;
    }

    private void CancelFunc(GameObject noUse)
    {
        if(mType == panelType.pause)
        {
            FishManager.GetInstance().Pause(false);
        }
        else
        {
            // In the result layout cancel acts as confirm. OnConfirm already calls End, so the
            // return keeps End from running twice.
            OnConfirm(null);

            return;
        }

        End();
    }

    private void OnConfirm(GameObject noUse)
    {
        if (mType == panelType.pause)
        {
            // Confirm in the pause layout commits the current run through FishManager.
            FishManager.GetInstance().CommitImpl();
        }
        else
        {
			// Confirm in the result layout loads the main scene and queues GuildJudgePanel to open
			// once loading finishes.
			MainScene scene = new MainScene();

			scene.Init();
			
			List<string> paths = new List<string>();
			paths.Add ("GuildJudgePanel");
			scene.SetOpenPanelAfterLoadScene(paths);
			
			HTSceneManager.GetInstance().LoadScene(scene);     
        }

        End();
    }

    private void OnNetConfirm(GameObject noUse)
    {
        // The panel ends before the callback runs. netCallBack_ must not be null, or the call
        // throws.
        End();

        netCallBack_();
    }
}
