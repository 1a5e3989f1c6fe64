/*
 * In battle, flags the current cast-guide skill event for camera animation and guide handling,
 * skipping a null event. In every scene it then advances the step immediately.
 */
using UnityEngine;

namespace Base
{
    public class GuideViewChangeSkillPlayer : GuideViewModel
    {
        public GuideViewChangeSkillPlayer()
        {
            
        }

        public override void StartGuide(GuideStepData data)
        {
            base.StartGuide(data);
            bool isMainScene = HTSceneManager.GetInstance().IsScene("MainScene") && !HTSceneManager.GetInstance().IsLoadingScene();
            bool isBattle = HTSceneManager.GetInstance().IsBattleScene();
            if (isBattle)
            {
                BattleCastGuideInfo info = GuideDataManager.GetInstance().GetCurBattleCastGuideInfo();
                TBSkillEvent evt = info.GetSkillEvent();
                // When the info has no skill event, nothing is flagged, but the step still
                // advances.
                if (evt != null)
                {
                    evt.SetCameraAnim(true);
                    evt.SetGuide(true);
                }
            }
            GuideView.Instance.OnClickStep(null);
        }
    }
}
