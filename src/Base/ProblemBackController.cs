/*
 * Runs the feedback panel. The constructor caches the input, four category toggles and the texts,
 * binds the confirm button and an input change handler, and disables confirm. Each input change
 * re-enables confirm only while the text is not empty. Confirm maps the checked toggle to a
 * PROBLEM_TYPE and sends the type and the escaped content as REQ_PROBLEM_BACK; a success reply
 * clears the input, and a failure changes nothing.
 */
using UnityEngine;

namespace Base
{
    public class ProblemBackController 
    {
        public GameObject confirmBtn_;
        public UIInput probleContentInput_;

        public UIToggle toggleBug;
        public UIToggle toggleComplain;
        public UIToggle toggleAdvise;
        public UIToggle toggleOther;

        
        public BJLanguageTextPair problemBugLabelText_;
        public BJLanguageTextPair problemAdviseLabelText_;
        public BJLanguageTextPair problemComplainLabelText_;
        public BJLanguageTextPair problemOtherLabelText_;
        public BJLanguageTextPair problemTitleLabelText_;
        public BJLanguageTextPair systemInputLabelText_;
        public BJLanguageTextPair confirmBtnLabelText_;

        private UIComponent root_;

        private LSharpBehavior behavior_;

        /// <summary>
        /// Set on each confirm click just before sending.
        /// </summary>
        private int problemType_;

        public ProblemBackController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart();
        }

        public void InitStart()
        {
            root_ = behavior_.gameObject.GetComponent<UIComponent>();
            confirmBtn_ = behavior_.GetCtrl("problem_confirm_button");
            probleContentInput_ = behavior_.GetUIInput("proble_content_input");

            toggleBug = behavior_.GetCheck("toggle_for_bug");
            toggleComplain = behavior_.GetCheck("toggle_for_complain");
            toggleAdvise = behavior_.GetCheck("toggle_for_advise");
            toggleOther = behavior_.GetCheck("toggle_for_other");

            problemBugLabelText_ = behavior_.GetTextPair("problem_bug_label");
            problemAdviseLabelText_ = behavior_.GetTextPair("problem_addvise_label");
            problemComplainLabelText_ = behavior_.GetTextPair("problem_complaint_label");
            problemOtherLabelText_ = behavior_.GetTextPair("problem_other_label");
            problemTitleLabelText_ = behavior_.GetTextPair("proble_feedback_title_text");
            systemInputLabelText_ = behavior_.GetTextPair("input_problem_label");
            confirmBtnLabelText_ = behavior_.GetTextPair("problem_confirm_btn_text");

            UIEventListener.Get(confirmBtn_).onClick = OnClickComfirmBtn;
            EventDelegate.Add(probleContentInput_.onChange, OnConfirm);

            RefreshText();
        }

        void RefreshText()
        {
            problemBugLabelText_.Refresh();
            problemAdviseLabelText_.Refresh();
            problemComplainLabelText_.Refresh();
            problemOtherLabelText_.Refresh();
            problemTitleLabelText_.Refresh();
            systemInputLabelText_.Refresh();
            confirmBtnLabelText_.Refresh();
            
            // Confirm starts disabled because the input starts empty; OnConfirm is what enables
            // it.
            confirmBtn_.GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
            confirmBtn_.GetComponent<UIButton>().isEnabled = false;
        }
        public void OnConfirm()
        {
            // Both state and isEnabled are set so that the button looks and acts the same.
            if (probleContentInput_.value == string.Empty)
            {
                confirmBtn_.GetComponent<UIButton>().state = UIButtonColor.State.Disabled;
                confirmBtn_.GetComponent<UIButton>().isEnabled = false;
            }
            else
            {
                confirmBtn_.GetComponent<UIButton>().state = UIButtonColor.State.Normal;
                confirmBtn_.GetComponent<UIButton>().isEnabled = true;
            }
        }

        public void OnClickComfirmBtn(GameObject go)
        {
            // Toggles are checked in the order bug, complaint, advise, and the first checked one
            // wins; any other case, including none checked, sends OTHER, so toggleOther itself is
            // never read.
            if (toggleBug.value)
            {
                problemType_ = (int)PROBLEM_TYPE.BUG;
            }
            else if (toggleComplain.value)
            {
                problemType_ = (int)PROBLEM_TYPE.COMPLAINT;
            }
            else if (toggleAdvise.value)
            {
                problemType_ = (int)PROBLEM_TYPE.ADVISE;
            }
            else
            {
                problemType_ = (int)PROBLEM_TYPE.OTHER;
            }
            SendProblemTo();
        }

        private void SendProblemTo()
        {
            SocketNetCommand command = new SocketNetCommand(SocketNetCommand.PROTOCAL.REQ_PROBLEM_BACK, SendSuccess, SendFail);
            command.AddField("type", problemType_);
            // Content is escaped with EscapeJavascriptString before being added as a field.
            command.AddField("content", JsonUtility.EscapeJavascriptString(probleContentInput_.value));
            SocketManager.GetInstance().Send(command);
        }

        void SendSuccess(JsonValue jsonData)
        {
            // Clearing the text readies the panel for another report; the type is recomputed on
            // the next click.
            probleContentInput_.value = string.Empty;
        }

        void SendFail(JsonValue jsonData)
        { }

    }
}
