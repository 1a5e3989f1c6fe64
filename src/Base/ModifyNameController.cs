/*
 * Runs the rename panel. The constructor caches widgets, binds the confirm button and an input
 * change handler that applies GlobalConfig's character limit, and refreshes the texts. Confirm
 * rejects names that are empty or contain '#' or a space, then checks the diamond balance against
 * the configured cost, and only then sends REQ_MODIFY_NAME. Success applies the currency change
 * from the reply, broadcasts and stores the new name and closes the panel; failure shows a tip
 * keyed by the reply's error code.
 */
using UnityEngine;

namespace Base
{
    public class ModifyNameController 
    {
        public GameObject confirmModifyBtn_;

        public BJLanguageTextPair modifyNameTitleText_;
        public BJLanguageTextPair modifyNameInputText_;
        public BJLanguageTextPair modifyNameCostText_;
        public BJLanguageTextPair modifyNameConfirmBtnText_;

        private UIComponent root_;

        public UIInput changeInput;

        private LSharpBehavior behavior_;


        public ModifyNameController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart();
        }

        public void InitStart()
        {
            root_ = behavior_.gameObject.GetComponent<UIComponent>();

            confirmModifyBtn_ = behavior_.GetCtrl("modify_name_confirm_btn");
            changeInput = behavior_.GetUIInput("modify_name_input");

            modifyNameTitleText_ = behavior_.GetTextPair("modify_name_title");
            modifyNameInputText_ = behavior_.GetTextPair("input_modify_name");
            modifyNameCostText_ = behavior_.GetTextPair("cost_modify_name");
            modifyNameConfirmBtnText_ = behavior_.GetTextPair("confim_modify_btn");

            UIEventListener.Get(confirmModifyBtn_).onClick = OnComfirmChangeName;
            // Runs on every input change, so the limit is reapplied as the player types.
            EventDelegate.Add(changeInput.onChange, SetCharacterLimit);

            RefreshText();
        }

        void SetCharacterLimit()
        {
            GlobalConfig.GetInstance().SetCharacterLimit(changeInput);
        }

        void RefreshText()
        {
            modifyNameTitleText_.Refresh();
            modifyNameInputText_.Refresh();
            modifyNameCostText_.Refresh();
            modifyNameConfirmBtnText_.Refresh();
        }

        public void OnComfirmChangeName(GameObject go)
        {
            // The length is a UTF-16 char count; the configured minimum and maximum name limits
            // are not checked here.
            int length = CheckStringAndGetLength(changeInput.value);
            if (length <= 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("player_name_format_tip"), true);
                return;
            }
            // Example: with a cost of 100 and 80 diamonds, the not-enough tip shows and nothing is
            // sent.
            if (GetChangeNameCost() > KnapsackManager.GetInstance().GetDiamond())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackNotEnoughTip((int)ITEM_ID.DIAMOND, true)), true);
                return;
            }
            SocketNetCommand command = new SocketNetCommand(SocketNetCommand.PROTOCAL.REQ_MODIFY_NAME, ModifySuccess, modifyFail);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("name", changeInput.value);
            SocketManager.GetInstance().Send(command);
        }

        void ModifySuccess(JsonValue jsonData)
        {
            // The reply is read as a reward so that ProcessCurrency applies the currency change
            // the server reports.
            RewardInfo Info = new RewardInfo(jsonData);
            RewardManager.GetInstance().ProcessCurrency(Info, false, false);
            WeakTipController.Create(LanguageManager.GetInstance().GetText("change_name_success"), true);
            EventNotificationCenter.GetInstance().Broadcast<string>("modify_player_name", changeInput.value);
            PlayerInfo.GetInstance().SetName(changeInput.value);
            OnExitPanel(null);
        }

        private void modifyFail(JsonValue jsonData)
        {
            // The tip's text key is "global_error_" followed by the reply's sc value.
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("global_error_" + jsonData.Get("sc").GetString()), true);
        }

        public int GetChangeNameCost()
        {
            // int.Parse throws FormatException if the config value is not an integer string; the
            // two limit getters below behave the same way.
            return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("costMoneyOfChangeName"));
        }

        public int GetNameMinLimit()
        {
            return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("playerNameMinLimit"));
        }

        public int GetNameMaxLimit()
        {
            return int.Parse(GlobalConfig.GetInstance().GetGameValueByKey("playerNameMaxLimit"));
        }

        public void OnExitPanel(GameObject go)
        {
            root_.End();
        }

        /// <summary>
        /// Returns -1 at the first '#' or space, else the char count: "ab c" gives -1, "abc" gives
        /// 3 and "" gives 0, which the caller also rejects.
        /// </summary>
        private int CheckStringAndGetLength(string value)
        {
            char[] data = value.ToCharArray();
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] == '#' || data[i] == ' ')
                {
                    return -1;
                }
            }
            return data.Length;
        }

        private bool IsChineseCharactor(char c)
        {
            if (c <= 40891 && c >= 19968)
            {
               return true;
            }
            return false;
        }
    }
}
