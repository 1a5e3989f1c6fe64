/*
 * Shows a confirmation dialog before a cross-server chat message is sent. It displays the diamond
 * cost and the number of hours during which the prompt can be suppressed. The dialog must be built
 * through Create, which attaches the ChatController that the yes button later sends through.
 * Confirming checks the diamond balance, records the suppression start time if the toggle is set,
 * sends the message and closes the dialog.
 */
using UnityEngine;

namespace Base
{
    public class CrossChatTipController
    {
        private const string GUI_PATH = "CrossChatTipPanel";
        private LSharpBehavior behavior_;
        BJLanguageTextPair[] labs;
        BJLanguageTextPair isExpendLabel;//是否消耗文字
        BJLanguageTextPair noPromptedLabel;//小时内不再提示
        GameObject mYesBtn;
        GameObject mToggle;
        UIComponent root_;
        bool isOrNot = false;//是否显示下次不再提示，默认否
        ChatController chat_;

        public CrossChatTipController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            root_ = behavior_.gameObject.GetComponent<UIComponent>();
            labs = new BJLanguageTextPair[4];
            labs[0] = behavior_.GetTextPair("cross_tip_title");
            labs[1] = behavior_.GetTextPair("yes_send_cross");
            labs[2] = behavior_.GetTextPair("no_send_cross");
            labs[3] = behavior_.GetTextPair("send_cross_news");
            isExpendLabel = behavior_.GetTextPair("cross_is_not_cost");
            noPromptedLabel = behavior_.GetTextPair("hour_not_tip");
            mYesBtn = behavior.GetCtrl("chat_yes_btn");
            mToggle = behavior_.GetCtrl("chat_check_btn");
            UIEventListener.Get(mYesBtn).onClick = OnClickYesButton;
            UIEventListener.Get(mToggle).onClick = OnClickToggle;
            RefreshText();
        }

        public static CrossChatTipController Create(ChatController chat)
        {
            GameObject gui = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            CrossChatTipController c = gui.GetControllerObj<CrossChatTipController>();
            c.chat_ = chat;
            return c;
        }

        private void RefreshText()
        {
            int length = labs.Length;
            for (int i = 0; i < length; i++)
            {
                labs[i].Refresh();
            }
            // The cost and the hour count come from ChatManager and are passed as text into the
            // two labels' templates.
            isExpendLabel.Refresh(ChatManager.GetInstance().GetCrossChatCost() + "");
            noPromptedLabel.Refresh(ChatManager.GetInstance().GetCrossChatSpaceTime() + "");
        }

        public void OnClickYesButton(GameObject go)
        {
            int diamond = KnapsackManager.GetInstance().GetDiamond();
            // With fewer diamonds than the cost, only a tip is shown: nothing is recorded or sent,
            // and the dialog stays open.
            if (diamond < ChatManager.GetInstance().GetCrossChatCost())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("store_diamond_insufficient"), true);
                return;
            }
            // The suppression start is recorded only when the toggle is ticked, and the session
            // data is saved right away.
            if (isOrNot)
            {
				SessionManager.GetInstance().SetNoPromptedInitTime(GameManager.GetInstance().GetCurrentTime());
                SessionManager.GetInstance().Save();
            }
            SendCrossTo();
        }
        /// <summary>
        /// 发送跨服聊天内容到后台
        /// </summary>
        public void SendCrossTo()
        {
            chat_.MsgContent();
            root_.End();
        }

        public void OnClickToggle(GameObject go)
        {
            // Each click flips the flag, so an even number of clicks leaves it off.
            isOrNot = !isOrNot;
        }

    }
}
