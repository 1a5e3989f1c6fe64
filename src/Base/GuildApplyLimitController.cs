/*
 * Runs the panel that sets who may apply to join the guild. There are three options, held as the
 * toggle index 0, 1 or 2, plus a minimum fight power. The current settings are read from
 * GuildManager on construction. The power value lives in a label, and the minus and add buttons
 * step it by 10000 while keeping it between 0 and the largest number that fits the input's
 * character limit. Confirm sends the chosen type and power, and only when the reply arrives are
 * they stored back into GuildManager and the panel closed.
 */
using UnityEngine;
using System;

namespace Base
{
    public class GuildApplyLimitController
    {
        
        private const string PANEL_NAME = "GuildApplylimitPanel";
        /// <summary>
        /// Step by which the minus and add buttons change the power value.
        /// </summary>
        private const int BUTTON_POWER = 10000;

        private LSharpBehavior mBehavior;
        //control names of the option toggles
        private string[] mTogglesName = { "no_limit_tab", "all_limit_tab", "power_limit_tab" };

        //current option selected
        private int mLimitType;
        //current power
        private int mLimitPower;


        //Labels
        private UILabel mTitle;

        //Buttons
        private GameObject mBgExitBtn;
        private GameObject mExitBtn;
        private UILabel mNoLimitLab;
        private UILabel mAllLimitLab;
        private UILabel mPowerLimitLab;
        private UILabel mPowerTitle;
        private UILabel mUnPowerTitle;
        private UILabel mPowerInterLab;
        private GameObject mPowerMinusBtn;
        private GameObject mPowerAddBtn;
        private GameObject mConfirmBtn;
        private UILabel mConfirmBtnLab;
        /// <summary>
        /// Filled in InitModel in the same order as mTogglesName, so mToggles[i] is the toggle for
        /// type i.
        /// </summary>
        private UIToggle[] mToggles = new UIToggle[3];

        private GameObject mLimitObj;
        private GameObject mUnLimitObj;

        /// <summary>
        /// Digit count of the input field, used as the cap for OnAdd.
        /// </summary>
        private int mLimitCharCount;

        public GuildApplyLimitController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            Refresh();
        }

        public static GuildApplyLimitController Creat()
        {
            // Loads the panel, places it at a fixed local position, and fetches the controller the
            // panel's behaviour created.
            GameObject con = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            con.transform.localPosition = new Vector3(-13.0f, 33.0f, 0.0f);
            GuildApplyLimitController ctrl = BaseBehavior.GetControllerObj<GuildApplyLimitController>(con);
            ctrl.Init();
            return ctrl;
        }

        private void InitModel()
        {
            //Label
            mTitle = mBehavior.GetLabel("title_lab");

            //Button
            mBgExitBtn = mBehavior.GetCtrl("bg_exit");
            mExitBtn = mBehavior.GetCtrl("exit_btn");
            mNoLimitLab = mBehavior.GetLabel("msg_no_limit");
            mAllLimitLab = mBehavior.GetLabel("msg_all_limit");
            mPowerLimitLab = mBehavior.GetLabel("msg_power_limit");
            mPowerTitle = mBehavior.GetLabel("set_title_lab");
            mUnPowerTitle = mBehavior.GetLabel("unset_title_lab");
            mPowerInterLab = mBehavior.GetLabel("power_limit_lab");
            mPowerMinusBtn = mBehavior.GetCtrl("minus_btn");
            mPowerAddBtn = mBehavior.GetCtrl("add_btn");
            mConfirmBtn = mBehavior.GetCtrl("confirm_btn");
            mConfirmBtnLab = mBehavior.GetLabel("confirm_lab");

            UIEventListener.Get(mBgExitBtn).onClick = OnExit;
            UIEventListener.Get(mExitBtn).onClick = OnExit;
            UIEventListener.Get(mConfirmBtn).onClick = OnConfirm;
            UIEventListener.Get(mPowerMinusBtn).onClick = OnMinus;
            UIEventListener.Get(mPowerAddBtn).onClick = OnAdd;

            //buttons
            for (int i = 0; i < mTogglesName.Length; i++)
            {
                GameObject obj = mBehavior.GetCtrl(mTogglesName[i]);
                mToggles[i] = obj.GetComponent<UIToggle>();
            }

            mLimitObj = mBehavior.GetCtrl("limit_set_obj");
            mUnLimitObj = mBehavior.GetCtrl("limit_un_set_obj");

            //得到最大位数
            UIInput i_Input = mBehavior.GetUIInput("input");
            // The input's character limit serves only as the digit cap for the power value.
            mLimitCharCount = i_Input.characterLimit;
        }

        private void Refresh()
        {
            // The stored type indexes mToggles directly, so it must be 0, 1 or 2.
            mLimitType = GuildManager.GetInstance().GetGuildApplyLimitType();
            mLimitPower = GuildManager.GetInstance().GetGuildApplyLimitPower();
            // The label starts with the stored power; from then on the minus, add and confirm
            // handlers read the value back from this label.
            mPowerInterLab.text = mLimitPower.ToString();

            // Only the stored option's toggle is set on here; the toggle component handles the
            // others.
            mToggles[mLimitType].Set(true);

            mTitle.text = LanguageManager.GetInstance().GetText("limit_apply_til");
            mNoLimitLab.text = LanguageManager.GetInstance().GetText("guild_apply_limit_type_0");
            mAllLimitLab.text = LanguageManager.GetInstance().GetText("guild_apply_limit_type_1");
            mPowerLimitLab.text = LanguageManager.GetInstance().GetText("guild_apply_limit_type_2");
            mPowerTitle.text = mUnPowerTitle.text = LanguageManager.GetInstance().GetText("limit_power_til");
            mConfirmBtnLab.text = LanguageManager.GetInstance().GetText("confirm_title");
        }

        public void ShowType()
        {
            // Type 1 shows the layout without the power setting; types 0 and 2 show the layout
            // with it.
            if(mLimitType == 1)
            {
                mUnLimitObj.SetActive(true);
                mLimitObj.SetActive(false);
            }
            else
            {
                mUnLimitObj.SetActive(false);
                mLimitObj.SetActive(true);
            }
        }

        private void Init()
        {
        }

        private void OnMinus(GameObject go)
        {
            // Reads the label back before stepping, so the value always follows what is on screen.
            mLimitPower = int.Parse(mPowerInterLab.text);
            mLimitPower -= BUTTON_POWER;

            // Clamped at zero, e.g. 5000 - 10000 = -5000 becomes 0.
            if (mLimitPower < 0)
            {
                mLimitPower = 0;
            }

            mPowerInterLab.text = mLimitPower.ToString();
        }

        private void OnAdd(GameObject go)
        {
            mLimitPower = int.Parse(mPowerInterLab.text);
            mLimitPower += BUTTON_POWER;

            // Capped at 10^digits - 1, e.g. with a 6-character limit, 995000 + 10000 = 1005000
            // becomes 999999.
            if (mLimitPower >= Math.Pow(10,mLimitCharCount))
            {
                mLimitPower = (int)Math.Pow(10, mLimitCharCount) - 1;
            }

            mPowerInterLab.text = mLimitPower.ToString();
        }

        private void OnConfirm(GameObject go)
        {
            //get toggled number
            for (int i = 0; i < mToggles.Length; i++)
            {
                if (mToggles[i].isChecked)
                {
                    mLimitType = i;
                }
            }

            //get inputed value
            if(mLimitType == 1)
            {
                // Type 1 always sends a power of 0, while the other types send the label's current
                // value.
                mLimitPower = 0;
            }
            else
            {
                mLimitPower = int.Parse(mPowerInterLab.text);
            }

            //发送消息
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_GET_GUILD_APPLY_LIMIT, ConfirmSuffect);
            command.AddField("type", mLimitType);
            command.AddField("combat", mLimitPower);
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// Stores exactly the type and power held in the fields when the reply arrives, then closes
        /// the panel.
        /// </summary>
        private void ConfirmSuffect(JsonValue json)
        {
            GuildManager.GetInstance().SetGuildApplyLimitType(mLimitType);
            GuildManager.GetInstance().SetGuildApplyLimitPower(mLimitPower);

            OnExit(null);
        }

        private void OnExit(GameObject go)
        {
            // Closing ends the UIComponent on this panel's behaviour.
            mBehavior.GetComponent<UIComponent>().End();
        }
    }
}
