/*
 * Binds one row of the guild message list. The constructor fetches the description and time
 * labels. Refresh fills them from a GuildMessageInfo, with the time text produced by
 * GuildCommonFunc from the raw creation value. Create clones a template under a parent and returns
 * the controller bound to the clone.
 */
using UnityEngine;

///////////////////工会历史信息界面的消息Item界面
namespace Base
{
    /// <summary>
    /// 控制公会历史信息界面消息的控制器类
    /// </summary>
    public class GuildMessageItemController
    {
        private LSharpBehavior mBehavior; //方便调用MonoBehaviour里的成员函数
        private UILabel mDescLabel; //消息内容
        private UILabel mTimeLabel; //消息发生时间

        /// <summary>
        /// 构造方法：初始化挂载当前界面控制类的Monobehavior
        /// </summary>
        /// <param name="behavior">要挂载当前界面控制类的Monobehavior（主Item的类）</param>
        public GuildMessageItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mDescLabel = mBehavior.GetLabel("guild_messageItemInfo_label");
            mTimeLabel = mBehavior.GetLabel("guild_messageItemTime_label");
            Init();
        }

        /// <summary>
        /// 根据传入的GameObject生成一个新的Item并挂载当前界面控制类
        /// </summary>
        /// <param name="parent">父GameObject</param>
        /// <param name="preItem">新物体的模板GameObject</param>
        /// <returns>GuildMessageItemController 界面控制类</returns>
        public static GuildMessageItemController Create(GameObject parent, GameObject preItem)
        {
            // The message panel hides its template, so the copy is switched on before its
            // controller is fetched.
            GameObject gobj = NGUITools.AddChild(parent, preItem);
            gobj.SetActive(true);
            GuildMessageItemController controller = BaseBehavior.GetControllerObj<GuildMessageItemController>(gobj);
            return controller;
        }

        public void Start()
        {

        }

        /// <summary>
        /// 界面初始化函数
        /// </summary>
        private void Init()
        {

        }

        /// <summary>
        /// 根据传入的数据刷新界面
        /// </summary>
        /// <param name="msgInfo">数据</param>
        public void Refresh(GuildMessageInfo msgInfo)
        {
            // Both labels are overwritten on every call, so a reused row shows only the latest
            // entry it was given.
            mDescLabel.text = msgInfo.content;
            GuildCommonFunc.SetTimeLabelFromCreateAt(mTimeLabel, msgInfo.createAt);//写为公用方法
        }
    }
}
