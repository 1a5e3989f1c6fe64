/*
 * Popup comparing a unit before and after a rune level-up. Each Create overload loads the panel,
 * parents it under the 2D UI camera and calls the matching Refresh. Both Refresh overloads read
 * the currently stored info from HeroManager or EidolonManager. They show the old icon at stored
 * rune level minus one and the new icon at the stored level. Quality labels come from the step of
 * the first rune entry and the step before it. The close button ends the panel's UIComponent.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public class RunesLevelUpTipController
    {
        public LSharpBehavior mBehavior;
        
        const string PATH = "RunesLevelUpTip";

        private PlayerInfoEmbattleIconCtrl mOldItem;
        private PlayerInfoEmbattleIconCtrl mNewItem;

        private UIComponent mRoot;
        private UILabel mOldQuality;
        private UILabel mNewQuality;
        private UILabel mMainTitle;
        private UILabel mCloseLab;
        private UILabel mTitle;
        Color mLabelCol = new Color(0.003921569f, 0.003921569f, 0.003921569f, 1f);
        public RunesLevelUpTipController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // Kept so OnClose can end the panel through its UIComponent.
            mRoot = mBehavior.GetComponent<UIComponent>();
            InitStart();
            UIEventListener.Get(mBehavior.GetCtrl("close_btn")).onClick = OnClose;
        }

        public static RunesLevelUpTipController Create(HeroInfo newInfo)
        {
            GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(PATH);

            RunesLevelUpTipController ctrObj = BaseBehavior.GetControllerObj<RunesLevelUpTipController>(panelObj);

            NGUIUtility.SetParent(panelObj, UIManager.GetInstance().camera2D.gameObject);

            ctrObj.Refresh(newInfo);
            return ctrObj;
        }

        public static RunesLevelUpTipController Create(EidolonInfo newInfo)
        {
            GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(PATH);

            RunesLevelUpTipController ctrObj = BaseBehavior.GetControllerObj<RunesLevelUpTipController>(panelObj);

            NGUIUtility.SetParent(panelObj, UIManager.GetInstance().camera2D.gameObject);

            ctrObj.Refresh(newInfo);
            return ctrObj;
        }

        public void Refresh(HeroInfo newInfo)
        {
            HeroInfo oldInfo = HeroManager.GetInstance().GetHeroInfo();
            // Reads the hero from HeroManager, not from the argument. A stored rune level of 4
            // shows 3 on the old icon and 4 on the new one.
            Refresh(oldInfo.GetCharactorId(), oldInfo.GetLevel(), oldInfo.GetStar(), oldInfo.GetNature(), oldInfo.GetRuneLv() - 1, oldInfo.GetRuneLv());

            // Only the first rune entry is used, because the loop breaks at once. An empty map
            // leaves the quality labels unset.
            foreach (var item in oldInfo.GetRuneInfo().Values)
            {
                // The entry's current step is the new quality, e.g. step 3 labels the old quality
                // as step 2 and the new as step 3.
                int sp = item.GetRuneStep(item.GetId());
                RefreshLabel(sp - 1, sp);
                break;
            }
        }

        public void Refresh(EidolonInfo newInfo)
        {
            // Only the eidolon id is taken from the argument. Level, star, nature and rune data
            // come from the stored info.
            EidolonInfo oldInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(newInfo.GetEidolonID());
            Refresh(oldInfo.GetEidolonID(), oldInfo.GetLevel(), oldInfo.GetStar(), oldInfo.GetNature(), oldInfo.GetRuneLv() - 1, oldInfo.GetRuneLv());

            foreach (var item in oldInfo.GetRuneInfo().Values)
            {
                int sp = item.GetRuneStep(item.GetId());
                RefreshLabel(sp - 1, sp);
                break;
            }
        }

        void InitStart()
        {
            mOldItem = BaseBehavior.GetControllerObj<PlayerInfoEmbattleIconCtrl>(mBehavior.GetCtrl("oldRoleItem"));            
            mNewItem = BaseBehavior.GetControllerObj<PlayerInfoEmbattleIconCtrl>(mBehavior.GetCtrl("newRoleItem"));
            mOldQuality = mBehavior.GetLabel("old_quality_label");
            mNewQuality = mBehavior.GetLabel("new_quality_label");
            mMainTitle = mBehavior.GetLabel("main_title_label");
            mTitle = mBehavior.GetLabel("title_label");
            mCloseLab = mBehavior.GetLabel("close_label");
            mCloseLab.text = LanguageManager.GetInstance().GetText("change_equip_tip");
            mTitle.text = LanguageManager.GetInstance().GetText("quality_title_lab");
            mMainTitle.text = LanguageManager.GetInstance().GetText("runesLevelUp");
            // The sound plays when the panel is constructed, before any Refresh.
            AudioManager.GetInstance().PlaySoundEffect("Audio/sound_effect/reward_show");
        }


        void OnClose(GameObject go)
        {
            mRoot.End();
        }

        void Refresh(int unitId, int level, int starNum, int nature, int oldRuneLv, int newRuneLv)
        {
            mOldItem.Refresh(unitId, level, starNum, nature, oldRuneLv);
            mNewItem.Refresh(unitId, level, starNum, nature, newRuneLv);
        }

        void RefreshLabel(int oldQuality, int newQuality)
        {
            // Both names are requested with the same flag, so they differ only by step.
            string oldText = GlobalConfig.GetInstance().GetRuneStepName(oldQuality, true);
            string newText = GlobalConfig.GetInstance().GetRuneStepName(newQuality, true);
            mOldQuality.text = oldText;
            mNewQuality.text = newText;
            mOldQuality.color = new Color(1, 1, 1);
            mNewQuality.color = new Color(1, 1, 1);
        }

        /// <summary>
        /// Returns quality minus the last list threshold that is at or below it. Example:
        /// thresholds [0,5,10] and quality 7 give 5, returning 2. A quality below every threshold
        /// returns itself.
        /// </summary>
        private static int GetQualityOutofStep(int quality_)
        {
            int quality = 0;
            quality = quality_;
            List<int> stepList = GlobalConfig.GetInstance().GetRuneQualityStep();
            int retQuanlity = 0;
            int stepQuality = 0;
            for (int i = 0; i < stepList.Count; i++)
            {
                if (quality >= stepList[i])
                {
                    stepQuality = stepList[i];
                }
                else
                {
                    continue;
                }
            }

            retQuanlity = quality - stepQuality;
            return retQuanlity;
        }

        /// <summary>
        /// Returns the index of the last threshold at or below quality. With [0,5,10], quality 7
        /// gives 1. A quality below every threshold gives 0.
        /// </summary>
        private static int GetQualityStep(int quality_)
        {
            int quality = 0;
            quality = quality_;
            List<int> stepList = GlobalConfig.GetInstance().GetRuneQualityStep();
            int retQuanlity = 0;
            for (int i = 0; i < stepList.Count; i++)
            {
                if (quality >= stepList[i])
                {
                    retQuanlity = i;
                }
                else
                {
                    continue;
                }
            }
            return retQuanlity;
        }

    }
}
