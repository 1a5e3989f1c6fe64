/*
 * Shows or hides the assist agents. Showing advances the step in the callback once they reach the
 * field; hiding advances at once.
 */
using UnityEngine;

namespace Base
{
    public class GuideViewBattleShowPlayer : GuideViewModel
    {
        public GuideViewBattleShowPlayer()
        {
            
        }

        public override void StartGuide(GuideStepData data)
        {
            base.StartGuide(data);
            JsonValue json = data.startDataObject;
            int isActiveInt = json.Get("isActive").GetInt();
            // Any positive isActive value shows the agents.
            bool isActive = isActiveInt > 0;
            if (isActive)
            {
                TBDPlayerModel.GetInstance().ShowAssistViewAgents(isActive, AllGoToFieldCallback);
            }
            else
            {
                TBDPlayerModel.GetInstance().ShowAssistViewAgents(isActive, null);
                AllGoToFieldCallback();
            }
        }

        private void AllGoToFieldCallback()
        {
            GuideView.Instance.OnClickStep(null);
        }
    }
}
