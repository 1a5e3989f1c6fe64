/*
 * Builds the shared parts of an explore scene: the background, the title and a grid of event
 * buttons. If the scene data has a texture name, a 2D background is shown. Otherwise the 3D parent
 * is emptied and refilled with a character model chosen by connectId. Each command gets a button
 * named "ExplorePanel_btnlist" plus its index. An existing button with that name is reused through
 * its ExploreEvent controller, and a new one is created when none exists. Buttons with higher
 * indexes left from an earlier scene are destroyed, and then the grid is repositioned.
 */
using UnityEngine;

namespace Base
{
    public class ExploreCommon : ExploreModel
    {
        public UILabel mTitle;
        public GameObject m2DBg;
        public GameObject m3DParent;
        public UIGrid mExplorePanel_btnlist;
        public ExploreCommon(LSharpBehavior behavior)
        {
            m2DBg = behavior.GetCtrl("ExplorePanel_2D_Background");
            m3DParent = behavior.GetCtrl("ExplorePanel_3D");
            mTitle = behavior.GetLabel("ExplorePanel_Content_Label");
            mExplorePanel_btnlist = behavior.GetCtrl("ExplorePanel_btnlist").GetComponent<UIGrid>();
        }
        public override void Initialize(ExploreData d)
        {
            if (d != null)
            {
                //对话情景
                mTitle.gameObject.SetActive(true);
                // A non-empty texture name selects the 2D background; an empty one selects the 3D
                // model path.
                if (!d.texture.Equals(string.Empty))
                {
                    BJDebug.LogCG("2D");
                    ExploreResUtility.Load(m2DBg, d.texture,string.Empty);
                    m2DBg.gameObject.SetActive(true);
                    m3DParent.gameObject.SetActive(false);
                }
                else
                {
                    // DestroyImmediate removes the child at once, so childCount drops on each
                    // pass. A deferred Destroy would keep the count unchanged within this frame.
                    while (m3DParent.transform.childCount > 0)
                    {
                        Object.DestroyImmediate(m3DParent.transform.GetChild(0).gameObject);
                    }
                    // A connectId of 0 loads no model, but the emptied 3D parent is still shown.
                    if (d.connectId == 0)
                    {
                        BJDebug.LogCG("connectId == 0");
                    }
                    else
                    {
                        ExploreResUtility.Load(m3DParent, d.connectId);
                    }
                    m3DParent.gameObject.SetActive(true);
                    m2DBg.gameObject.SetActive(false);
                }
                mTitle.text = d.GetTitle();
                BJDebug.LogCG(d.sceneId + ",d.cmdlst"+d.cmdlst.Count);
                for (int i=0;i<d.cmdlst.Count;i++)
                {
                    //第几个标签
                    string mExploreEvent = "ExplorePanel_btnlist" + i;
                    BJDebug.LogCG("name:"+mExploreEvent + ",d.cmdlst"+d.cmdlst[i]);
                    // Reuse depends on the button's object name carrying its index, so button i is
                    // always matched to command i.
                    Transform mParent = mExplorePanel_btnlist.transform.Find(mExploreEvent);
                    ExploreEvent mExploreEvent_1 = null;
                    if (mParent != null)
                    {
                        LSharpBehavior mLSharpBehavior = mParent.GetComponent<LSharpBehavior>();
                        mExploreEvent_1 = (ExploreEvent)mLSharpBehavior.controllerInst_;
                        // An existing ExploreEvent is filled again in place with this command and
                        // index.
                        mExploreEvent_1.Create(mExplorePanel_btnlist.transform, Vector3.zero, d.cmdlst[i], i, CallDel);
                    }
                    else
                    {
                        mExploreEvent_1 = new ExploreEvent(mExplorePanel_btnlist.transform, d.cmdlst[i], i, CallDel);
                    }
                }
                // Buttons left over from a scene with more commands are removed.
                for (int j = d.cmdlst.Count; ; j++)
                {
                    Transform mExtra = mExplorePanel_btnlist.transform.Find("ExplorePanel_btnlist" + j);
                    // The loop stops at the first missing index. Example: a previous scene had 4
                    // buttons and this one has 2, so btnlist2 and btnlist3 are destroyed and the
                    // loop stops at btnlist4.
                    if (mExtra == null)
                    {
                        break;
                    }
                    Object.DestroyImmediate(mExtra.gameObject);
                }
                // Reposition runs after all additions and removals. Because the removals were
                // immediate, it lays out only the remaining buttons.
                mExplorePanel_btnlist.Reposition();
            }
            else
            {
                BJDebug.LogCR("ExploreData is null");
            }
        }
        /// <summary>
        /// Only the 3D parent is toggled; the 2D background is left as it is.
        /// </summary>
        public override void Set3DActive(bool isbool)
        {
            //如果设置false 隐藏没有使用的模型
            m3DParent.gameObject.SetActive(isbool);
        }
    }
}
