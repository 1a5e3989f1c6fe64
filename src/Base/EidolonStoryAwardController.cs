/*
 * Builds a reward popup that lists items from a JSON array, switches between a "get" and a plain
 * confirm button style, and closes itself on confirm or exit. Create instantiates the panel and
 * gets the controller bound to it, so the constructor has already wired the button clicks and the
 * open-animation hook. Create then stores the callback and fills the panel through InitData. Item
 * rows are added under a hidden parent, which OpenAniFinish lays out and shows once the open
 * animation ends. A confirm action set through SetFun runs before the panel closes.
 */
using UnityEngine;
using BattleUI;

namespace Base
{
    public class EidolonStoryAwardController
    {
        private const string AWARD_PANEL_PATH = "EidolonStoryAwardPanel";

        private GameObject confirmBtn;

        private GameObject itemParent;

        private GameObject preItem;

        private UILabel titleLabel;

        private LSharpBehavior mBehaviour;

        private UIComponent root;

        private UILabel confirmLabel;

        private UILabel mGetLab;

        private GameObject mNorBtnSprite;

        private GameObject mGetBtnSprite;

        private GameObject exitBtn;

        /// <summary>
        /// Supplied to Create and invoked once at the start of InitData, before the panel content
        /// is filled, not when the panel closes.
        /// </summary>
        private SystemDelegate.VoidDelegate callBack_;

        /// <summary>
        /// Optional action run by OnConfirm; it stays null unless SetFun is called after Create.
        /// </summary>
        private SystemDelegate.VoidDelegate confirmFun_;

        public EidolonStoryAwardController(LSharpBehavior behaviour)
        {
            this.mBehaviour         = behaviour;
            this.root               = mBehaviour.gameObject.GetComponent<UIComponent>();
            this.confirmBtn         = mBehaviour.GetCtrl("award_panel_confirm_btn");
            this.mNorBtnSprite      = mBehaviour.GetCtrl("award_panel_confirm_btn_sprite");
            this.mGetBtnSprite      = mBehaviour.GetCtrl("award_panel_confirm_get_btn_sprite");
            this.itemParent         = mBehaviour.GetCtrl("eidolon_story_award_item_parent");
            this.preItem            = mBehaviour.GetCtrl("eidolon_story_award_item");
            this.mGetLab            = mBehaviour.GetLabel("award_confirm_btn_lab");
            this.confirmLabel       = mBehaviour.GetLabel("award_confirm_btn");
            this.exitBtn            = mBehaviour.GetCtrl("eidolon_story_exit_btn");
            this.titleLabel         = mBehaviour.GetLabel("eidolon_story_award_title");

            UIEventListener.Get(confirmBtn).onClick = OnConfirm;
            UIEventListener.Get(exitBtn).onClick    = OnExit;

            // Defers the grid layout until the open animation finishes, so the rows are positioned
            // once the panel is in its final place.
            mBehaviour.GetComponent<UIComponent>().openAction.onFinish.Add(new EventDelegate(OpenAniFinish));
        }

        public static EidolonStoryAwardController Create(string titleText, JsonValue json, 
            bool isCanGet = false, SystemDelegate.VoidDelegate callBack = null)
        {
            GameObject prefab = AssetBundleLoad.Instance.CreateGameObject(AWARD_PANEL_PATH);

            // The controller comes from the behaviour on the new prefab, so its constructor
            // lookups and click wiring are done before callBack_ and the data are set.
            EidolonStoryAwardController awardController = BaseBehavior.GetControllerObj<EidolonStoryAwardController>(prefab);
            awardController.callBack_ = callBack;
            awardController.InitData(titleText, json, isCanGet);
            return awardController;
        }

        private void InitData(string titleText, JsonValue json, bool isCanGet)
        {
            if (callBack_ != null)
            {
                callBack_();
            }

            // isCanGet picks which of the two button sprites is shown, and only the label
            // belonging to the visible style gets text.
            if (isCanGet)
            {
                mGetBtnSprite.SetActive(true);
                mNorBtnSprite.SetActive(false);
                mGetLab.text = LanguageManager.GetInstance().GetText("box_award_get_btn_label");
            }
            else
            {
                mGetBtnSprite.SetActive(false);
                mNorBtnSprite.SetActive(true);
                confirmLabel.text = LanguageManager.GetInstance().GetText("box_award_confirm_btn_label");
            }

            titleLabel.text = titleText;
            int type  = 0;
            int cout = 0;

            // Kept inactive while rows are added, and OpenAniFinish repositions the grid and shows
            // it. Each JSON entry needs "type" and "num"; an empty array leaves the grid empty.
            itemParent.SetActive(false);
            for (int i = 0; i < json.GetLength(); i++)
            {
                type = json.Get(i).Get("type").GetInt();
                cout = json.Get(i).Get("num").GetInt();
                KnapsackItem item = KnapsackItem.Create(type, cout, 0);
                EidolonStoryAwardItemController.Create(itemParent, preItem, item);
            }
        }

        public void OpenAniFinish()
        {
            if (itemParent != null)
            {
                itemParent.GetComponent<UIGrid>().Reposition();
                itemParent.SetActive(true);
            }
        }

        public void SetFun(SystemDelegate.VoidDelegate fun_)
        {
            this.confirmFun_ = fun_;
        }

        private void OnConfirm(GameObject go)
        {
            if (confirmFun_ != null)
            {
                confirmFun_();
            }
            // The confirm action runs first, then the panel closes through the same path as the
            // exit button.
            OnExit(null);
        }

        private void OnExit(GameObject go)
        {
            root.End();
        }
    }
}
