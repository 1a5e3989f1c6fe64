/*
 * A guide step with no visible UI. After the base setup it records the step id with
 * ReductionManager when in a battle scene, then advances the guide at once.
 */
using UnityEngine;

namespace Base
{
	public class GuideViewReduction : GuideViewModel
	{
		
		public GuideViewReduction()
		{
		}
		
		public override void StartGuide(GuideStepData data)
		{
			base.StartGuide(data);
			bool isMainScene = HTSceneManager.GetInstance ().IsScene ("MainScene") && !HTSceneManager.GetInstance().IsLoadingScene();
            bool isInBattleScene = HTSceneManager.GetInstance().IsBattleScene();
            if (isInBattleScene)
            {
                ReductionManager.GetInstance().SetLastGuideId(data.id);
            }
			
			GuideView.Instance.OnClickStep(null);
		}
		
	
		
	}
}
