/*
 * Tells the player model to finish the current battle and advances the guide step at once.
 */
using UnityEngine;

namespace Base
{
    public class GuideViewBattleToNextWave : GuideViewModel
    {
        public GuideViewBattleToNextWave()
        {
        }

        public override void StartGuide(GuideStepData data)
        {
            base.StartGuide(data);
            TBDPlayerModel.GetInstance().SetFinishCurrentBattle();
            GuideView.Instance.OnClickStep(null);
        }
    }
}
