/*
 * Edits the shared WorldMapManager.otherPlayerLimit from a settings panel. The constructor caches
 * widgets, binds the minus, plus and max buttons, fills the static texts and shows the current
 * value. Each button changes the static value directly, then RefreshNum clamps it to the range 0
 * through GlobalConfig's interludeOtherPlayerMaxCount and redraws it, so the setting outlives the
 * panel.
 */
using UnityEngine;

namespace Base
{
    public class InterludeSettingController 
    {
        private LSharpBehavior mBehvaior;

        private UILabel title;
        private UILabel desc;

        private GameObject decBtn;
        private GameObject plusBtn;
        private GameObject maxBtn;

        private UILabel num;

        public InterludeSettingController(LSharpBehavior behavior)
        {
            mBehvaior = behavior;

            title = mBehvaior.GetLabel("interlude_set_title_text");
            desc = mBehvaior.GetLabel("interludeLabel");
            decBtn = mBehvaior.GetCtrl("decBtn");
            plusBtn = mBehvaior.GetCtrl("plusBtn");
            maxBtn = mBehvaior.GetCtrl("maxBtn");
            num = mBehvaior.GetLabel("num");

            Init();
        }

        private void Init()
        {
            BindEvent();
            InitStaticPart();
            // Also clamps a value that was out of range before the panel opened.
            RefreshNum();
        }

        private void BindEvent()
        {
            UIEventListener.Get(decBtn).onClick = OnDec;
            UIEventListener.Get(plusBtn).onClick = OnPlus;
            UIEventListener.Get(maxBtn).onClick = OnMax;
        }

        private void InitStaticPart()
        {
            title.text = LanguageManager.GetInstance().GetText("other_setting_title");
            desc.text = LanguageManager.GetInstance().GetText("interlude_setting_desc");
        }

        private void RefreshNum()
        {
            // Clamping happens after the change: with a maximum of 10, a plus from 10 gives 11 and
            // is set back to 10, and a minus from 0 gives -1 and is set to 0.
            if (WorldMapManager.otherPlayerLimit > GlobalConfig.GetInstance().interludeOtherPlayerMaxCount)
                WorldMapManager.otherPlayerLimit = GlobalConfig.GetInstance().interludeOtherPlayerMaxCount;
            else if (WorldMapManager.otherPlayerLimit < 0)
                WorldMapManager.otherPlayerLimit = 0;
         
            num.text = WorldMapManager.otherPlayerLimit.ToString();
        }

        private void OnDec(GameObject noUse)
        {
            WorldMapManager.otherPlayerLimit--;
            RefreshNum();
        }

        private void OnPlus(GameObject noUse)
        {
            WorldMapManager.otherPlayerLimit++;
            RefreshNum();
        }

        private void OnMax(GameObject noUse)
        {
            WorldMapManager.otherPlayerLimit = GlobalConfig.GetInstance().interludeOtherPlayerMaxCount;
            RefreshNum();
        }

    }

}
