/*
 * Plays a demo skill for one battle unit during a guide and advances the step when its effect
 * finishes. It reads playerId and isAttack from the step's start data, finds the view agent with
 * that model id on that side, and sends a demo skill event marked as a guide event. It then waits
 * for a PLAYING_EFFECT_EVENT reporting that same event finished. Outside battle, or with no
 * matching agent, it advances immediately.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public class GuideViewAddBattleDemo : GuideViewModel
    {
        /// <summary>
        /// Compared by reference in OnFinishEvent. A new step overwrites it because this model is
        /// shared through GuideView's map.
        /// </summary>
        private TBSkillEvent mSkillEvent;
        public GuideViewAddBattleDemo()
        {

        }

        public override void StartGuide(GuideStepData data)
        {
            base.StartGuide(data);
            bool isMainScene = HTSceneManager.GetInstance().IsScene("MainScene") && !HTSceneManager.GetInstance().IsLoadingScene();
            bool isBattle = HTSceneManager.GetInstance().IsBattleScene();
            if (isBattle)
            {
                JsonValue json = data.startDataObject;
                int playerId = json.Get("playerId").GetInt();
                int isArrayInt = json.Get("isAttack").GetInt();
                // Any positive value means true; for example, 1 gives true and 0 gives false.
                bool isAttack = isArrayInt > 0;
                TBDViewAgent item = GetAgent(playerId, isAttack);
                if (item == null)
                {
                    GuideView.Instance.OnClickStep(null);
                    return;
                }
                mSkillEvent = new TBSkillEvent(item.GetId(), TBEventType.demo, playerId);
                mSkillEvent.SetGuide(true);
                TBDPlayerModel.GetInstance().SendEvent(mSkillEvent);
            }
            else
            {
                // Nothing plays outside battle, so the step advances at once.
                GuideView.Instance.OnClickStep(null);
                return;
            }

            // The listener is added only in battle, where an event is sent. It is also never
            // removed here.
            EventNotificationCenter.GetInstance().AddListener<TBSkillEvent, bool>("PLAYING_EFFECT_EVENT", OnFinishEvent);
        }

        private void OnFinishEvent(TBSkillEvent tbEvent, bool isFinish)
        {
            // Reference equality means finish reports for any other skill event are ignored.
            if (isFinish && tbEvent == mSkillEvent)
            {
                GuideView.Instance.OnClickStep(null);
            }
        }


        /// <summary>
        /// Returns the first agent on the given side whose model id equals playerId, or null when
        /// none matches.
        /// </summary>
        private TBDViewAgent GetAgent(int playerId, bool isAttack)
        {
            List<TBDViewAgent> agents = TBDPlayerModel.GetInstance().GetAllViewAgent(isAttack);
            foreach (var item in agents)
            {
                int modelId = item.GetAgentProxy().GetModelId();

                if (modelId == playerId)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
