/*
 * Create loads the panel prefab and calls Init, which asks the embedded member list controller to
 * show itself with an empty completion callback. The close button ends the panel through the
 * UIComponent on the root object, which the constructor fetches once.
 */
using UnityEngine;

namespace Base
{
    public class GuildMemberManagerController
    {
        public const string GUI_PATH = "GuildMemberManagerPanel";
        protected const string close_btn_name = "guild_close_btn";
        protected const string member_list_obj = "guild_memberlist_obj";

        protected LSharpBehavior mBehavior;
        protected UIComponent mRoot;
        protected GuildMemberController mMemberCtrl;

        public GuildMemberManagerController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            // The member list lives on a child object found by name, and its controller is taken
            // from that object.
            mMemberCtrl = BaseBehavior.GetControllerObj<GuildMemberController>(mBehavior.GetCtrl(member_list_obj));
            UIEventListener.Get(mBehavior.GetCtrl(close_btn_name)).onClick = OnClose;
        }

        public static GuildMemberManagerController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            GuildMemberManagerController ctrl = BaseBehavior.GetControllerObj<GuildMemberManagerController>(go);
            ctrl.Init();
            return ctrl;
        }

        protected void Init()
        {
            mMemberCtrl.Show(OnMemberListShown);
        }

        protected void OnMemberListShown()
        {
        }

        protected void OnClose(GameObject go)
        {
            mRoot.End();
        }
    }
}
