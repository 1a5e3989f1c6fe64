/*
 * Controls the dialog that announces a newly opened function. The constructor caches the dialog's
 * widgets and two language text pairs. Init stores the navigation step, hides the cancel button,
 * wires both buttons and calls Refresh, which fills localized titles and picks an icon by step id.
 * Confirm runs a coroutine on GameManager that leaves a battle scene first when needed, then
 * starts navigation to the step; cancel ends the dialog's root UI component. Refresh reads
 * mFunOpenConfig, so Init must run before it.
 */
using System.Collections;
using System.Collections.Generic;

namespace Base
{
	public class LevelFunctionOpenDlgCtr
	{
		private const string INFO_DLG_NAME = "LevelFunctionOpenDlg";
		/// <summary>
		/// UNLOCK_DIFFICUL_ID is declared but never read in this class.
		/// </summary>
		private const int UNLOCK_DIFFICUL_ID = 190;
        private UILabel mOpenText;
        private UnityEngine.GameObject mBtnTableObj;
        private UnityEngine.GameObject mConfirmBtn;
        private UnityEngine.GameObject mCancelBtn;
        private UISprite mIcon;
        private UILabel mIconName;
        private UILabel mContext;
        private UILabel mTitle;
        private UILabel mTitleOpen;
        /// <summary>
        /// Index 0 holds the close-button text and index 1 the enter-button text; Refresh refreshes
        /// both.
        /// </summary>
        BJLanguageTextPair[] texts;
        private UIComponent mRoot;
        private LSharpBehavior mBehavior;
        private NavigationStepData mFunOpenConfig;

        public LevelFunctionOpenDlgCtr(LSharpBehavior behaviour)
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

		/// <summary>
		/// Instantiates the dialog prefab by name, fetches its controller and initializes it with
		/// the given step before returning.
		/// </summary>
		public static LevelFunctionOpenDlgCtr Create(NavigationStepData funOpenConfig)
		{
			var newDlg = AssetBundleLoad.Instance.CreateGameObject(INFO_DLG_NAME);
			var ctrl = BaseBehavior.GetControllerObj<LevelFunctionOpenDlgCtr>(newDlg);
            ctrl.Init(funOpenConfig);
			return ctrl;
		}
        public void Init(NavigationStepData funOpenConfig)
        {
            mFunOpenConfig = funOpenConfig;
	    
            // Cancel is hidden before the table repositions so the layout leaves no gap for it,
            // though its click handler is still assigned below.
            mCancelBtn.SetActive(false);
            mBtnTableObj.GetComponent<UITable>().Reposition();
            // Refresh later sets the same content text again.
            mContext.text = LanguageManager.GetInstance().GetText(mFunOpenConfig.pathDesc); 
            UIEventListener.Get(mConfirmBtn).onClick = OnConfirmGuide;
            UIEventListener.Get(mCancelBtn).onClick = OnCancelGuide;
            Refresh();
        }


		private void Refresh()
		{
			
		   // Title, icon name and content all show the same localized pathDesc text.
		   mTitle.text = string.Format(LanguageManager.GetInstance().GetText(mFunOpenConfig.pathDesc));
		   mTitleOpen.text = LanguageManager.GetInstance().GetText("open_label");

            // Ids not listed fall to the default sprite, which two of the listed ids also use.
            switch (mFunOpenConfig.id)
            {
                case 10093:
                    mIcon.spriteName = "10018";
                    break;
                case 10018:
                    mIcon.spriteName = "10022";
                    break;
                case 10047:
                    mIcon.spriteName = "10014";
                    break;
                case 10053:
                    mIcon.spriteName = "10011";
                    break;
                case 10055:
                    mIcon.spriteName = "10002";
                    break;
                case 10106:
                    mIcon.spriteName = "10019";
                    break;
                case 10126:
                    mIcon.spriteName = "10019";
                    break;
                default:
                    mIcon.spriteName = "10019";
                    break;

            }
			mIconName.text = string.Format(LanguageManager.GetInstance().GetText(mFunOpenConfig.pathDesc));
            mContext.text = string.Format(LanguageManager.GetInstance().GetText(mFunOpenConfig.pathDesc));
            foreach (var textPair in texts)
            {
                textPair.Refresh();  
            }


			
       }



        
        private void OnConfirmGuide(UnityEngine.GameObject go)
		{
            // The coroutine runs on GameManager, so it does not depend on this dialog's object
            // staying active through a scene change.
            GameManager.GetInstance().StartCoroutine(OpenPanel());
		}

        /// <summary>
        /// In a battle scene it first returns to the previous scene. The do-while then yields three
        /// frames before each check, so loading has time to begin before IsLoadingScene is first
        /// tested. Navigation starts only once loading reports done. Outside battle it closes all
        /// UI and starts navigation at once.
        /// </summary>
        private IEnumerator OpenPanel() 
        {
			if (HTSceneManager.GetInstance ().IsBattleScene()) {
				BaseBattleSceneHandler.BackPreScene();
				do {
					yield return 0;
					yield return 0;
					yield return 0;
				} while(HTSceneManager.GetInstance ().IsLoadingScene());
				NavigationDataManager.instance.StartNav( mFunOpenConfig );
			} else {
				UIManager.GetInstance().CloseAllUI (true, true);
	            NavigationDataManager.instance.StartNav( mFunOpenConfig );
			}
            
        }

        private void OnCancelGuide(UnityEngine.GameObject go)
        {
            mRoot.End();
        }


        private void GuideEnd(JsonValue json)
        {
        }
    }
	
}
