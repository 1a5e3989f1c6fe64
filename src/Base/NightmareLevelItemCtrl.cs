/*
 * Controls one stage row in the nightmare stage list. Init labels the row by stage level and
 * decides whether it is unlocked, and a click passes its config to the stored callback. Create
 * names the clone with the story id; that name is how NightmareLevelCtrl finds the row again and
 * re-runs Init instead of cloning.
 */
using UnityEngine;

namespace Base
{
    public class NightmareLevelItemCtrl
    {
        public delegate void NightmareLevelItemDelegate(NightmareConfig config);

        private LSharpBehavior mBehavior;
        private UILabel unLockLabel;
        private UILabel lockLabel;
        private GameObject lockObj;
        private GameObject selectObj;
        public NightmareLevelItemDelegate callback_;

        private NightmareConfig config_;
        /// <summary>
        /// Result of the last Init; NightmareLevelCtrl reads it to pick the stage selected on load.
        /// </summary>
        private bool mIsOpen;

        public NightmareLevelItemCtrl(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            unLockLabel = mBehavior.GetLabel("level_item_label");
            lockLabel = mBehavior.GetLabel("level_item_lock_label");
            lockObj = mBehavior.GetCtrl("lock_obj");
            selectObj = mBehavior.GetCtrl("select_bg");
            // The highlight starts off. Only SetIconState changes it; Init leaves it untouched.
            selectObj.gameObject.SetActive(false);
            UIEventListener.Get(mBehavior.gameObject).onClick = OnItemClick;
        }

        public static NightmareLevelItemCtrl Create(GameObject preObj, GameObject parent, NightmareConfig config, NightmareLevelItemDelegate callback)
        {
            GameObject go = GameObject.Instantiate(preObj);
            // The name must stay the story id as a string, because the list panel looks rows up
            // with Find on that name.
            go.name = config.GetStoryId().ToString();
            NGUIUtility.SetParent(go, parent);
            NightmareLevelItemCtrl c = go.GetControllerObj<NightmareLevelItemCtrl>();
            c.Init(config, callback);
            return c;
        }

        public bool GetIsOpen()
        {
            return mIsOpen;
        }

        public GameObject GetBehavior()
        {
            return mBehavior.gameObject;
        }


        public void Init(NightmareConfig config, NightmareLevelItemDelegate callback)
        {
            config_ = config;
            callback_ = callback;
            unLockLabel.text = LanguageManager.GetInstance().GetText(string.Format("floor_name_{0}", config_.GetStoryLevel()));
            lockLabel.text = unLockLabel.text;
            // Unlocking needs both conditions. Example: with current story id 3002 and hero level
            // 40, stage 3001 with open level 30 is unlocked, 3003 is locked, and 3002 is locked if
            // it needs level 45.
            if (config_.GetStoryId() <= NightmareManager.GetInstance().GetCurStoryIdByType(config_.GetStoryType())
                && config_.GetOpenLevel() <= HeroManager.GetInstance().GetLevel())
            {
                mIsOpen = true;
                unLockLabel.gameObject.SetActive(true);
                lockLabel.gameObject.SetActive(false);
                lockObj.gameObject.SetActive(false);
            }
            else
            {
                mIsOpen = false;
                unLockLabel.gameObject.SetActive(false);
                lockLabel.gameObject.SetActive(true);
                lockObj.gameObject.SetActive(true);
            }
        }

        private void OnItemClick(GameObject go)
        {
            // Locked rows still call back, so a locked stage can be chosen and its rewards shown;
            // the list panel's buttons do the lock check.
            if (callback_ != null)
            {
                callback_(config_);
            }
        }

        public void SetIconState(bool state)
        {
            selectObj.gameObject.SetActive(state);
        }
    }
}
