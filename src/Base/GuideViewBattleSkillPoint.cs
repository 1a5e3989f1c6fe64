/*
 * Weak pointer for skippable battle steps: it keeps the 2D pointer but drops the mask and
 * full-screen collider so the battle goes on. It is not registered for DeleteObj, so it outlives
 * its step. It destroys itself when the battle ends or breaks, when the task's attacking player
 * dies, or when GUIDE_END is acknowledged after a tap. Its task is marked ended as soon as it
 * starts.
 */
using UnityEngine;

namespace Base
{
    public class GuideViewBattleSkillPoint : GuideViewPoint2D
    {
        public GuideViewBattleSkillPoint(LSharpBehavior beh) : base(beh)
        {
        }

        public static GuideViewBattleSkillPoint CreateWeakPoint()
        {
            // Instantiates the pointer prefab under GuideView and attaches a behavior that owns
            // this controller.
            GameObject guideViewStepObj = AssetBundleLoad.Instance.CreateGameObject(RES_PATH);
            NGUIUtility.SetParent(guideViewStepObj, GuideView.Instance.GetGameObject());
            BaseBehavior.Create(guideViewStepObj, "Base.GuideViewBattleSkillPoint");
            GuideViewBattleSkillPoint point = BaseBehavior.GetControllerObj<GuideViewBattleSkillPoint>(guideViewStepObj);
            return point;
        }

        public override void StartGuide(GuideStepData data)
        {
            base.StartGuide(data);
            // These three listeners are removed in OnDestroy.
            EventNotificationCenter.GetInstance().AddListener<int>("battle_dead_event", OnPlayerDead);
            EventNotificationCenter.GetInstance().AddListener("battle_end_set_active", DestroySelf);
            EventNotificationCenter.GetInstance().AddListener("battle_break_set_active", DestroySelf);
            // The task is marked ended as soon as the pointer starts, not when it is tapped.
            mStepData.GetGuideTaskData().isEnd = true;
            ChangeToNoMask();
            mFullCollider.SetActive(false);

        }

        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<int>("battle_dead_event", OnPlayerDead);
            EventNotificationCenter.GetInstance().RemoveListener("battle_break_set_active", DestroySelf);
            EventNotificationCenter.GetInstance().RemoveListener("battle_end_set_active", DestroySelf);
        }


        /// <summary>
        /// Reacts only to attacking units, comparing the dead unit's model id with the task's
        /// player id. The step's task must be a GuideBattleTask for the cast to succeed.
        /// </summary>
        private void OnPlayerDead(int targetPlayer)
        {
            if (TBDPlayerModel.GetInstance() == null)
            {
                return;
            }
            TBDViewAgent dViewAgent = TBDPlayerModel.GetInstance().GetViewAgent(targetPlayer);
            if (dViewAgent == null)
            {
                return;
            }
            AgentProxy proxy = dViewAgent.GetAgentProxy();
            int modelId = proxy.GetModelId();
            bool isAttack = proxy.IsAttack();
            if (!isAttack)
            {
                return;
            }
            GuideBattleTask task = (GuideBattleTask)mStepData.GetGuideTaskData();
            if (modelId == task.GetPlayerId())
            {
                DestroySelf();
            }
        }

        /// <summary>
        /// Enables the target's collider only for TriggerEvent and then disables it again. It hides
        /// the pointer, destroys any dialog and reports GUIDE_END, destroying itself on the reply
        /// or at once when there is no hero info. It does not call GuideDataManager to advance the
        /// step.
        /// </summary>
        protected override void WeakStep(GameObject obj)
        {
            BoxCollider collider = mTargetObj.GetComponent<BoxCollider>();
            if (collider != null)
            {
                collider.enabled = true;
            }
            FindObjBJUtility.TriggerEvent(mTargetObj);
            if (collider != null)
            {
                collider.enabled = false;
            }
            mBeh.gameObject.SetActive(false);
            if (mDialogViewModel != null)
            {
                Object.Destroy(mDialogViewModel.GetGameObject());
                mDialogViewModel = null;
            }

            if (HeroManager.GetInstance().GetHeroInfo() == null)
            {
                GuideEnd(null);
            }
            else
            {
                SocketNetCommand command = new SocketNetCommand(GuideManager.Instance, NetProtocol.GUIDE_END, GuideEnd);
                command.AddField("guideId", mStepData.id);
                SocketManager.GetInstance().Send(command);
            }
        }

        private void GuideEnd(JsonValue json)
        {
            DestroySelf();
        }

        /// <summary>
        /// Returns without a behavior; otherwise it destroys the pointer's object and any dialog it
        /// still holds.
        /// </summary>
        private void DestroySelf()
        {
            if (mBeh == null)
            {
                return;
            }
            if (mBeh.gameObject != null)
            {
                Object.Destroy(mBeh.gameObject);
            }
            if (mDialogViewModel != null)
            {
                Object.Destroy(mDialogViewModel.GetGameObject());
            }
        }

    }
}
