/*
 * Runs the panel where the player sets who may send them friend requests. The constructor resolves
 * widgets and loads the current limit type and level from FriendManager. The minus and add buttons
 * step a level held as label text, and confirm sends the chosen type and level to the server. The
 * chosen limit is stored in FriendManager only when the success callback runs, and the panel then
 * closes.
 */
using UnityEngine;
using System;

namespace Base
{
    public class FriendLimitController
    {
        private const string PANEL_NAME = "FriendlimitPanel";
        private const int BUTTON_POWER = 1;

        private LSharpBehavior mBehavior;

        private int mLimitType;
        private int mLimitLevel;

        private UILabel mTitle;

        private GameObject mBgExitBtn;
        private GameObject mExitBtn;

        /// <summary>
        /// Toggle order fixes the meaning of the limit type: index 0 is the power-limit tab and
        /// index 1 is the no-limit tab.
        /// </summary>
        private string[] mTogglesName = new string[] { "power_limit_tab", "all_limit_tab" };

        private UIToggle[] mToggles = new UIToggle[2];

        private UILabel mAllLimitLab;
        private UILabel mPowerLimitLab;

        private UILabel mPowerTitle;
        private UILabel mUnPowerTitle;
        private UILabel mLevelInterLab;

        private GameObject mPowerMinusBtn;
        private GameObject mPowerAddBtn;
        private GameObject mConfirmBtn;
        private UILabel mConfirmBtnLab;

        private GameObject mLimitObj;
        private GameObject mUnLimitObj;

        /// <summary>
        /// The input's character limit sets the largest level OnAdd allows, 10 to that power minus
        /// 1.
        /// </summary>
        private int mLimitCharCount;

        public FriendLimitController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            Refresh();
        }

        public static FriendLimitController Creat()
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            // The panel is moved to a fixed local offset right after it is instantiated.
            obj.transform.localPosition = new Vector3(-13, 33, 0);
            FriendLimitController ctr = BaseBehavior.GetControllerObj<FriendLimitController>(obj);
            ctr.Init();
            return ctr;
        }
        

        private void InitModel()
        {
            mTitle = mBehavior.GetLabel("title_lab");

            mBgExitBtn = mBehavior.GetCtrl("bg_exit");
            mExitBtn = mBehavior.GetCtrl("exit_btn");

            mAllLimitLab = mBehavior.GetLabel("msg_all_limit");
            mPowerLimitLab = mBehavior.GetLabel("msg_lv_limit");

            mPowerTitle = mBehavior.GetLabel("set_title_lab");
            mUnPowerTitle = mBehavior.GetLabel("unset_title_lab");
            mLevelInterLab = mBehavior.GetLabel("power_limit_lab");

            mPowerMinusBtn = mBehavior.GetCtrl("minus_btn");
            mPowerAddBtn = mBehavior.GetCtrl("add_btn");
            mConfirmBtn = mBehavior.GetCtrl("confirm_btn");
            mConfirmBtnLab = mBehavior.GetLabel("confirm_lab");


            UIEventListener.Get(mBgExitBtn).onClick = OnExit;
            UIEventListener.Get(mExitBtn).onClick = OnExit;
            UIEventListener.Get(mConfirmBtn).onClick = OnConfirm;
            UIEventListener.Get(mPowerMinusBtn).onClick = OnMinus;
            UIEventListener.Get(mPowerAddBtn).onClick = OnAdd;

            for (int i = 0; i < mTogglesName.Length; ++i)
            {
                GameObject obj = mBehavior.GetCtrl(mTogglesName[i]);
                mToggles[i] = obj.GetComponent<UIToggle>();
            }

            mLimitObj = mBehavior.GetCtrl("limit_set_obj");
            mUnLimitObj = mBehavior.GetCtrl("limit_un_set_obj");

            UIInput mLimitInput = mBehavior.GetUIInput("input");
            mLimitCharCount = mLimitInput.characterLimit;
        }

        private void Refresh()
        {
            mLimitType = FriendManager.GetInstance().GetLimitType();
            mLimitLevel = FriendManager.GetInstance().GetLimitLevel();
         
            mLevelInterLab.text = mLimitLevel.ToString();
            // The stored limit type is used directly as an index into the two toggles, so it must
            // be 0 or 1.
            mToggles[mLimitType].Set(true);

            mTitle.text = LanguageManager.GetInstance().GetText("limit_apply_til");

            mAllLimitLab.text = LanguageManager.GetInstance().GetText("guild_apply_limit_type_1");
            mPowerLimitLab.text = LanguageManager.GetInstance().GetText("guild_apply_limit_type_2");


            // Both headings get the same localized level title.
            mUnPowerTitle.text = mPowerTitle.text = LanguageManager.GetInstance().GetText("limit_lv_til");
            mConfirmBtnLab.text = LanguageManager.GetInstance().GetText("confirm_title");
        }

        public void ShowType()
        {
            // Type 1 shows the no-limit section; every other type shows the level setting section.
            if (mLimitType == 1)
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
            // The current level is always read back from the label, which is the only place a
            // changed level is kept until confirm.
            mLimitLevel = int.Parse(mLevelInterLab.text);

            mLimitLevel--;
            // Levels are clamped at 0, so pressing minus at 0 leaves 0.
            if (mLimitLevel < 0)
            {
                mLimitLevel = 0;
            }
            
            mLevelInterLab.text = mLimitLevel.ToString();

        }

        private void OnAdd(GameObject go)
        {
            mLimitLevel = int.Parse(mLevelInterLab.text);
            mLimitLevel++;
            // With a character limit of 3 the cap is 10^3 - 1 = 999, so pressing add at 999 stays
            // at 999.
            if (mLimitLevel >= Math.Pow(10, mLimitCharCount))
            {
                mLimitLevel = (int)Math.Pow(10, mLimitCharCount) - 1;
            }

            mLevelInterLab.text = mLimitLevel.ToString();
            
        }

        private void OnConfirm(GameObject go)
        {
            // The last checked toggle wins; if none is checked, the type loaded in Refresh is
            // kept.
            for (int i = 0; i < mToggles.Length; ++i)
            {
                if (mToggles[i].isChecked)
                {
                    mLimitType = i;
                }
            }

            // Choosing no limit sends a level of 0, whatever the label shows.
            if (mLimitType == 1)
            {
                mLimitLevel = 0;
            }
            else
            {
                mLimitLevel = int.Parse(mLevelInterLab.text);
            }
            SocketNetCommand cmd = new SocketNetCommand(NetProtocol.ON_ADD_FRIEND_LIMIT, ConfirmSuffect);
            cmd.AddField("type", mLimitType);
            cmd.AddField("combat", mLimitLevel);
            SocketManager.GetInstance().Send(cmd);
        }

        private void ConfirmSuffect(JsonValue json)
        {
            // The type and level stored are the fields as they are when the reply arrives, which
            // are the values sent by OnConfirm.
            FriendManager.GetInstance().SetLimit(new FriendLimit(mLimitType, mLimitLevel));
            OnExit(null);
        }

        private void OnExit(GameObject go)
        {
            mBehavior.GetComponent<UIComponent>().End();
        }
    }
}
