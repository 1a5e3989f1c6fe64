/*
 * Shows one or two arrow buttons for an explore scene and sends the chosen action to the server.
 * The constructor binds both arrow panels and the three buttons to one click handler. Initialize
 * picks the layout from the scene type and stores an ExploreAction config in each visible button's
 * Data. OnArrow reads that Data back and sends an EXPLORE_ACTION request, whose replies go to
 * CallDel and on to the explore controller.
 */
using UnityEngine;

namespace Base
{
    public class ExploreArrow : ExploreModel
    {
        //Arrow
        private GameObject mExplorePanel_Arrow1;
        private GameObject mExplorePanel_Arrow2;
        private UIButton Arrow1_Btn;
        private UIButton Arrow2_Btn;
        private UIButton Arrow2_Btn1;
        public ExploreArrow(LSharpBehavior behavior)
        {
            mExplorePanel_Arrow1 = behavior.GetCtrl("ExplorePanel_Arrow1");
            mExplorePanel_Arrow2 = behavior.GetCtrl("ExplorePanel_Arrow2");
            Arrow1_Btn = behavior.GetButton("ExplorePanel_Arrow1_Btn");
            Arrow2_Btn = behavior.GetButton("ExplorePanel_Arrow2_Btn");
            Arrow2_Btn1 = behavior.GetButton("ExplorePanel_Arrow2_Btn1");
            // All three buttons share OnArrow, which tells them apart only by the GameObject it
            // receives and the action stored in that button's Data.
            UIEventListener.Get(Arrow1_Btn.gameObject).onClick = OnArrow;
            UIEventListener.Get(Arrow2_Btn.gameObject).onClick = OnArrow;
            UIEventListener.Get(Arrow2_Btn1.gameObject).onClick = OnArrow;
        }
        public override void Initialize(ExploreData d)
        {
            // Scene type 2 uses the single-arrow panel; every other scene type uses the two-arrow
            // panel.
            if (d.sceneType == 2)
            {
                // Only cmdlst[0] is used here; an empty list logs an error and leaves both panels'
                // visibility as it was.
                if(d.cmdlst.Count>0)
                {
                    mExplorePanel_Arrow1.gameObject.SetActive(true);
                    mExplorePanel_Arrow2.gameObject.SetActive(false);
                    ExploreAction action = ExploreDataManager.instance.GetExploreActionConfig(d.cmdlst[0]);
                    Arrow1_Btn.Data = action;
                }
                else
                {
                    BJDebug.LogError("ERROR sceneType = 2 ,ExploreAction = 1");
                }
            }
            else
            {
                // The two-arrow layout needs at least two commands; it uses entries 0 and 1 and
                // ignores any beyond them.
                if (d.cmdlst.Count>1)
                {
                    mExplorePanel_Arrow1.gameObject.SetActive(false);
                    mExplorePanel_Arrow2.gameObject.SetActive(true);
                    ExploreAction firstAction = ExploreDataManager.instance.GetExploreActionConfig(d.cmdlst[0]);
                    ExploreAction secondAction = ExploreDataManager.instance.GetExploreActionConfig(d.cmdlst[1]);
                    Arrow2_Btn.Data = firstAction;
                    Arrow2_Btn1.Data = secondAction;
                }
                else
                {
                    BJDebug.LogError("ERROR sceneType = 3 ,ExploreAction = 2");
                }
            }
        }

        public void OnArrow(GameObject go)
        {
            if (go == null)
            {
                BJDebug.LogError("ExploreAction(OnArrow) is null");
                return;
            }
            UIButton mUIButton = go.GetComponent<UIButton>();
            // Data holds the ExploreAction that Initialize looked up from the scene's command list
            // for this button.
            ExploreAction exploreAction = (ExploreAction)mUIButton.Data;
            // The same CallDel handles both the success and the failure reply.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.EXPLORE_ACTION, CallDel, CallDel);
            command.AddField("exploreType", ExploreData.exploreType);
            command.AddField("actionId", exploreAction.id);
            SocketManager.GetInstance().Send(command);
        }
    }
}
