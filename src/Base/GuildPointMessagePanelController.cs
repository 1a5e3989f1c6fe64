/*
 * Shows a text panel explaining either the guild point rules or the occupy rules. Create loads the
 * prefab, gets the controller bound to it and fills the title and message for the given
 * ExplainType; tapping the exit collider closes it.
 */
using UnityEngine;

namespace Base
{
    public class GuildPointMessagePanelController
    {
        private const string PANEL_NAME = "guildPointMessagePanel";     //prefab名
        private LSharpBehavior mBehavior;       //behaviro对象
        private UILabel mTitleLab;              //title文本
        private UILabel mMessageLab;            //Message文本
        private GameObject mExitBg;            //是否退出

        /// <summary>
        /// The constructor only binds widgets; the texts depend on the type, so Init is run from
        /// Create.
        /// </summary>
        public GuildPointMessagePanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        /// <summary>
        /// 创建界面
        /// </summary>
        /// <returns></returns>
        public static GuildPointMessagePanelController Create(ExplainType type = ExplainType.GuildPointExplain)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            GuildPointMessagePanelController controller = BaseBehavior.GetControllerObj<GuildPointMessagePanelController>(go);
            // Init needs the type, so it runs right after the controller is obtained; callers get
            // null back rather than the controller.
            controller.Init(type);
            return null;
        }

        /// <summary>
        /// 初始化控件模型
        /// </summary>
        private void InitModel()
        {
            mTitleLab = mBehavior.GetLabel("title_lab");
            mMessageLab = mBehavior.GetLabel("message_lab");
            mExitBg = mBehavior.GetCtrl("exit_collider");
        }

        /// <summary>
        /// 初始化界面内容
        /// </summary>
        private void Init(ExplainType type)
        {
            UIEventListener.Get(mExitBg).onClick = OnExit;

            // Only these two types fill the labels; any other value leaves the prefab's text
            // unchanged.
            if (type == ExplainType.GuildPointExplain)
            {                                                  //据点说明
                mTitleLab.text = LanguageManager.GetInstance().GetText("guild_point_explain_title");
                mMessageLab.text = LanguageManager.GetInstance().GetText("guild_point_explain_val");
            }
            else if (type == ExplainType.GuildOccupyExilain)
            {                                        //占领说明
                mTitleLab.text = LanguageManager.GetInstance().GetText("guild_occury_rule_title");
                mMessageLab.text = LanguageManager.GetInstance().GetText("guild_occupy_rule_val");
            }

        }

        /// <summary>
        /// 退出界面
        /// </summary>
        /// <param name="go"></param>
        private void OnExit(GameObject go)
        {
            // Closing ends the panel's UIComponent.
            mBehavior.gameObject.GetComponent<UIComponent>().End();
        }
    }
}
