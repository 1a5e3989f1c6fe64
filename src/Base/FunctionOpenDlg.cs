/*
 * Drives the popup that announces a newly opened function. Create instantiates the prefab, fetches
 * this controller and calls Init with a FunctionOpenConfig and a continuation callback. Init wires
 * the two buttons, and Refresh fills the title, icon and description from the config's language
 * keys. Confirming either returns to the previous scene or closes the dialog and runs the
 * callback. Cancelling marks the configured guide tasks ended, tells the server, closes the dialog
 * and runs the callback.
 */
using UnityEngine;

namespace Base
{
    public class FunctionOpenDlg
    {
        private const string INFO_DLG_NAME = "FunctionOpenDlg";

        private UILabel mOpenText;
        private GameObject mBtnTableObj;
        private GameObject mConfirmBtn;
        private GameObject mCancelBtn;
        private UISprite mIcon;
        private UILabel mIconName;
        private UILabel mContext;
        private UILabel mTitle;
        private UILabel mTitleOpen;

        //怪物模块选中的地图的任务
        private const int UNLOCK_DIFFICUL_ID = 190;

        /// <summary>
        /// Language text pairs for the close and enter buttons, refreshed together at the end of
        /// Refresh.
        /// </summary>
        BJLanguageTextPair[] texts;

        private UIComponent mRoot;
        private LSharpBehavior mBehavior;
        private FunctionOpenConfig mFunOpenConfig;
        private SystemDelegate.VoidDelegate mContinueDel;

        public FunctionOpenDlg(LSharpBehavior behaviour)
        {
            mBehavior = behaviour;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mBtnTableObj = mBehavior.GetCtrl("Table");
            mConfirmBtn = mBehavior.GetCtrl("info_confirm_btn");
            mCancelBtn = mBehavior.GetCtrl("info_close_btn");
            mContext = mBehavior.GetLabel("info_content_label");
            mTitle = mBehavior.GetLabel("info_title_label");
            mTitleOpen = mBehavior.GetLabel("info_title_label1");
            mIcon = mBehavior.GetSprite("icon");
            mIconName = mBehavior.GetLabel("icon_name_label");

            texts = new BJLanguageTextPair[2];
            texts[0] = mBehavior.GetTextPair("open_dialog_btn_close");
            texts[1] = mBehavior.GetTextPair("open_dialog_button_enter");
        }

        #region public interface

        public static FunctionOpenDlg Create(FunctionOpenConfig funOpenConfig, SystemDelegate.VoidDelegate continueDel)
        {
            GameObject newObj = AssetBundleLoad.Instance.CreateGameObject(INFO_DLG_NAME);
            // Init must follow creation, because Refresh and both click handlers read
            // mFunOpenConfig and mContinueDel, which are unset until then.
            FunctionOpenDlg dlg = BaseBehavior.GetControllerObj<FunctionOpenDlg>(newObj);
            dlg.Init(funOpenConfig, continueDel);
            return dlg;
        }

        #endregion

        public void Init(FunctionOpenConfig funOpenConfig, SystemDelegate.VoidDelegate continueDel)
        {
            mFunOpenConfig = funOpenConfig;
            mContinueDel = continueDel;
            // Forced guides hide the cancel button so only confirming is possible; the table is
            // repositioned after the visibility change so its layout reflects the active buttons.
            mCancelBtn.SetActive(!mFunOpenConfig.IsForceGuide());
            //UI处理
            mBtnTableObj.GetComponent<UITable>().Reposition();

            mContext.text = LanguageManager.GetInstance().GetText(mFunOpenConfig.GetFunOpenKey());


            UIEventListener.Get(mConfirmBtn).onClick = OnConfirmGuide;
            UIEventListener.Get(mCancelBtn).onClick = OnCancelGuide;
            Refresh();
        }

        private void Refresh()
        {
            mTitle.text = string.Format(LanguageManager.GetInstance().GetText(mFunOpenConfig.GetFunOpenNameKey()));
            mTitleOpen.text = LanguageManager.GetInstance().GetText("open_label");
            // The icon sprite is chosen by the function id as text, e.g. id 12 selects sprite
            // "12".
            mIcon.spriteName = mFunOpenConfig.GetFunOpenId().ToString();
            mIconName.text = string.Format(LanguageManager.GetInstance().GetText(mFunOpenConfig.GetFunOpenNameKey()));
            mContext.text = string.Format(LanguageManager.GetInstance().GetText(mFunOpenConfig.GetFunOpenKey()));

            foreach (BJLanguageTextPair pair in texts)
            {
                pair.Refresh();
            }
        }

        //确认回调
        private void OnConfirmGuide(GameObject go)
        {
            // On the back-to-main-scene path the camera node is disabled and the stored navigation
            // path cleared before leaving; this branch neither ends the dialog nor calls the
            // continuation callback.
            if (mFunOpenConfig.IsBackToMainScene())
            {
                CameraManager.GetInstance().cameraNode.SetActive(false);
                ReductionManager.GetInstance().SetReductNaviPath(null);
                
                BaseBattleSceneHandler.BackPreScene();
            }
            else
            {
                mRoot.End();
                mContinueDel();
            }
        }

        //拒绝回调
        private void OnCancelGuide(GameObject go)
        {
            //取消引导按钮 任务。。
            string gId = mFunOpenConfig.GetGuideTaskId();
            // The guide task id is a comma-separated list, e.g. "101,102" marks tasks 101 and 102
            // ended. Parts that fail int parsing or have no task config are skipped, but the whole
            // raw string is sent as guideId.
            string[] strGuides = gId.Split(',');

            foreach (string str in strGuides)
            {
                int taskId = 0;
                if (int.TryParse(str, out taskId))
                {
                    GuideTaskData taskData = GuideDataManager.GetInstance().GetTaskDataConfig(taskId);
                    if (taskData != null)
                    {
                        taskData.isEnd = true;
                    }
                }
            }

            SocketNetCommand cmd = new SocketNetCommand(GuideManager.Instance, NetProtocol.GUIDE_END, GuideEnd);
            cmd.AddField("guideId", gId);
            SocketManager.GetInstance().Send(cmd);

            mRoot.End();
            // Only an exact match with "190" broadcasts the map refresh, so a list such as
            // "190,191" does not trigger it.
            if (gId.Equals(UNLOCK_DIFFICUL_ID.ToString()))
            {
                EventNotificationCenter.GetInstance().Broadcast("story_map_info_refresh");
            }
            mContinueDel();
        }

        /// <summary>
        /// Response handler for the guide-end request; the reply is ignored.
        /// </summary>
        private void GuideEnd(JsonValue json)
        {

        }

    }
}
