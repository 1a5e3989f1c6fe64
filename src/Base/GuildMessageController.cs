/*
 * Shows the guild's message history. The constructor caches the title, the endless list, a hidden
 * item template and the close button, then calls Init, which sets the title, binds closing and
 * sends the history request. On success, the "msgs" array is copied into GuildMessageInfo objects
 * and the endless list is initialized with that count. The list calls OnInitItem for each row,
 * which hands the matching entry to that row's item controller. A failed request only shows a tip,
 * and the close button ends the panel's UIComponent.
 */
using UnityEngine;

///////////////////工会历史信息界面
namespace Base
{
    /// <summary>
    /// 控制公会历史信息界面的控制器
    /// </summary>
    public class GuildMessageController
    {
        private const string GUI_PATH = "GuildMessagePanel";
        private LSharpBehavior mBehavior; //方便调用MonoBehaviour里的成员函数
        private UIComponent mRoot; //UIComponent，来控制界面关闭
        private UILabel mTitle; //标题
        private UIEndlessList mEndlessList; //消息列表
        private GameObject mPreBuildItem; //消息item预制体
        private GameObject mCloseBtn; //关闭按钮
        private GuildMessageInfo[] mMsgArr; //公会历史信息数组
        /// <summary>
        /// 构造函数，behavior为guildMessage界面的行为MonoBehaviour
        /// </summary>
        /// <param name="behavior">界面的行为MonoBehaviour对象</param>
        public GuildMessageController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            mTitle = mBehavior.GetLabel("guild_message_title");
            mEndlessList = mBehavior.GetCtrl("guild_message_endlesslist").GetComponent<UIEndlessList>();
            mPreBuildItem = mBehavior.GetCtrl("guild_messageitem_go");
            // The template stays hidden; it only serves as the source copied for list rows.
            mPreBuildItem.SetActive(false);
            mCloseBtn = mBehavior.GetCtrl("guild_messageclose_btn");
            // Init runs last because it uses the title label and close button fetched above. As a
            // result, the request goes out as soon as the controller is constructed.
            Init();
        }

        /// <summary>
        /// 构造方法，初始化controller，挂在一个新的界面上，由外部调用
        /// </summary>
        /// <returns>GuildMessageController，界面控制器</returns>
        public static GuildMessageController Create()
        {
            GameObject gameObject = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            GuildMessageController guildMessageController = BaseBehavior.GetControllerObj<GuildMessageController>(gameObject);
            return guildMessageController;
        }

        /// <summary>
        /// 各种初始化，包括事件监听，发送数据请求命令
        /// </summary>
        private void Init()
        {
            //标题初始化
			mTitle.text = LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().guild_title_msg);
            //关闭按钮初始化
            UIEventListener.Get(mCloseBtn).onClick = OnClose;
            SendGetGuildMsgCommand();
        }

        /// <summary>
        /// 发送获取公会历史信息请求
        /// </summary>
        public void SendGetGuildMsgCommand()
        {
			SocketNetCommand command = new SocketNetCommand(mBehavior, NetProtocol.ON_GUILD_GET_MSG,
                                                            OnGetGuildMsg, OnGetGuildMsgFail);
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// 请求成功后返回服务器数据
        /// </summary>
        /// <param name="jsonValue">回应的信息</param>
        private void OnGetGuildMsg(JsonValue jsonValue)
        {
            JsonValue msgListJson = jsonValue.Get("msgs");
            int msgLength = msgListJson.GetLength();
            // An empty history returns early: mMsgArr stays unset, the list is never initialized
            // and no rows are built.
            if(msgLength == 0)
            {
                return;
            }
            // The array is filled completely before the list is initialized, because list
            // initialization may call OnInitItem, which reads the array by index.
            mMsgArr = new GuildMessageInfo[msgLength];
            for(int i = 0; i < msgLength; ++i)
            {
                mMsgArr[i] = new GuildMessageInfo(msgListJson.Get(i));
            }
            mEndlessList.Init(OnInitItem, msgLength, mPreBuildItem);
        }

        /// <summary>
        /// 请求失败后返回服务器数据
        /// </summary>
        /// <param name="jsonValue">回应的信息</param>
        private void OnGetGuildMsgFail(JsonValue jsonValue)
        {
			WeakTipController.Create(LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().tip_get_guild_msg_fali), true);
        }

        /// <summary>
        /// 列表初始化item的回调
        /// </summary>
        /// <param name="go">Item的GameObject</param>
        /// <param name="realIndex">数据索引</param>
        private void OnInitItem(GameObject go, int realIndex)
        {
            GuildMessageItemController controller = BaseBehavior.GetControllerObj<GuildMessageItemController>(go);
            // realIndex indexes mMsgArr directly, so it must stay below the count passed to
            // mEndlessList.Init.
            controller.Refresh(mMsgArr[realIndex]);
        }

        /// <summary>
        /// 关闭按钮监听
        /// </summary>
        /// <param name="go">关闭按钮GameOject</param>
        private void OnClose(GameObject go)
        {
            // Ending the root UIComponent is how this panel closes.
            mRoot.End();
        }
    }
}
