/*
 * Shows the victory panel for a hero improvement, comparing the current and the next star
 * property. Create builds the panel under the UI anchor, gets its controller and passes the scene
 * handler to Init. Init stores the handler and builds icon sprite names and language keys from the
 * battle context's extend data. The back button clears the reduction navigation path and returns
 * to the previous scene. The confirm button ends the panel and opens the advance UI when a handler
 * was stored; otherwise it goes back to the previous scene.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace BattleUI
{
    public class HeroImproveWinController
    {
        protected const string BATTLEEND_PATH = "HeroImproveWinPanel";

        private UISprite currentIcon;
        private UISprite nextIcon;
        private UILabel currentName;
        private UILabel nextName;
        private GameObject backCityBtn;
        private GameObject confirmBtn;

        private BJLanguageTextPair backText;
        private BJLanguageTextPair confimText;
        /// <summary>
        /// Set by Init. OnConfirm uses it to choose between the advance UI and the previous scene.
        /// </summary>
        HeroImproveBattleSceneHandler mHandler;
        protected LSharpBehavior mBehaviour;
        UIComponent mRoot;

        public HeroImproveWinController(LSharpBehavior behaviour)
        {
            mBehaviour = behaviour;
            mRoot = mBehaviour.GetComponent<UIComponent>();
            currentIcon = mBehaviour.GetSprite("current_item_icon");
            nextIcon = mBehaviour.GetSprite("next_item_icon");
            currentName = mBehaviour.GetLabel("current_item_name");
            nextName = mBehaviour.GetLabel("next_item_name");
            backCityBtn = mBehaviour.GetCtrl("hero_improve_back_btn");
            confirmBtn = mBehaviour.GetCtrl("hero_improve_confirm_btn");
            backText = mBehaviour.GetTextPair("battle_ui_back_to_city");
            confimText = mBehaviour.GetTextPair("system_confirm_btn_label");


            UIEventListener.Get(backCityBtn).onClick = OnBackToCity;
            UIEventListener.Get(confirmBtn).onClick = OnConfirm;
        }

        public static HeroImproveWinController Create(HeroImproveBattleSceneHandler handler)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(BATTLEEND_PATH);
            NGUIUtility.SetParent(go, UIManager.GetInstance().GetUIAnchor());
            HeroImproveWinController controller = BaseBehavior.GetControllerObj<HeroImproveWinController>(go);
            controller.Init(handler);
            return controller;
        }

        public void Init(HeroImproveBattleSceneHandler handler)
        {
            mHandler = handler;
            JsonValue json = TBBattleContext.GetInstance().GetBattleExtendData();
            // currentProp is read as a type number, which is shared by both sprite names and both
            // language keys.
            int type = json.Get("currentProp").GetInt();
            // Sprite names put the type first. For example, type 3 with star text "5" gives the
            // sprite name "3_5".
            string currentSprite = type.ToString() + "_" + json.Get("currentStar").GetString();
            string nextSprite = type.ToString() + "_" + json.Get("nextStar").GetString();
            currentIcon.spriteName = currentSprite;
            nextIcon.spriteName = nextSprite;

            // Language keys reverse that order and put the star before the type. Star text "5"
            // with type 3 gives hero_star_prop_desc_5_3.
            string currentKey = string.Format("hero_star_prop_desc_{0}", (json.Get("currentStar").GetString() + "_" + type)); // hero_star_prop_desc_6星_1
            string nextKey = string.Format("hero_star_prop_desc_{0}", (json.Get("nextStar").GetString() + "_" + type)); // hero_star_prop_desc_6星_1
            currentName.text = LanguageManager.GetInstance().GetText(currentKey);
            nextName.text = LanguageManager.GetInstance().GetText(nextKey);
            backText.Refresh();
            confimText.Refresh();
        }

        private void OnBackToCity(GameObject go)
        {
            // Passing null clears the navigation path before the previous scene is restored.
            ReductionManager.GetInstance().SetReductNaviPath(null);
            BaseBattleSceneHandler.BackPreScene();
        }

        private void OnConfirm(GameObject go)
        {
            if (mHandler != null)
            {
                // During a guide that has a next task, the navigation path is cleared as well. In
                // the other case the panel ends and the advance UI opens with the path left
                // untouched.
                if (GuideManager.Instance.IsGuide() && Base.GuideDataManager.GetInstance().GetNextTaskData() != null)
                {
                    ReductionManager.GetInstance().SetReductNaviPath(null);
                    mRoot.End();
                    HeroImproveBattleSceneHandler.BackAdvanceUI();
                }
                else
                {
                    mRoot.End();
                    HeroImproveBattleSceneHandler.BackAdvanceUI();
                }
            }
            else
            {
                // With no handler, confirm goes back like the back button but keeps the navigation
                // path.
                BaseBattleSceneHandler.BackPreScene();
            }
        }
    }
}
