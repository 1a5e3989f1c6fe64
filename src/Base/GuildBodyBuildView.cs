/*
 * Main hall building of the alliance. The base constructor binds the title label and the
 * notification marker, subscribes SetMemberTip to the guild_apply_notif event, and sets the title
 * text. A click refreshes guild info and opens the info window only if the player is in a guild.
 * OnDestroy removes the event listener.
 */
using UnityEngine;

namespace Base
{
   /// <summary>
   /// 主殿建筑实现类
   /// </summary>

   public class GuildBodyBuildView : BaseGuildBuild
   {
      private GameObject mNotifTip;                         // 通知标识

      public GuildBodyBuildView(LSharpBehavior behavior) : base(behavior)
      {
      }

      // 初始化数据模型
      protected override void InitModel()
      {
         mTitleLab = mBehavior.GetLabel("titleLab");
         mNotifTip = mBehavior.GetCtrl("guild_body_tip");
      }

      // 监听事件
      protected override void ListenerEvent()
      {
         base.ListenerEvent();
         // base.ListenerEvent keeps the click handler; the subscription added here is removed in
         // OnDestroy.
         EventNotificationCenter.GetInstance().AddListener<bool>("guild_apply_notif", SetMemberTip);
      }

      /// <summary>
      /// 设置成员管理的通知标识
      /// </summary>
      /// <param name="isShow">显示通知</param>
      private void SetMemberTip(bool isShow)
      {
         mNotifTip.SetActive(isShow);
      }

      /// <summary>
      /// 刷新视图数据
      /// </summary>
      public override void RefreshViewData()
      {
         mTitleLab.text = LanguageManager.GetInstance().GetText("guild_hall_title");
      }

      public void OnDestroy()
      {
         EventNotificationCenter.GetInstance().RemoveListener<bool>("guild_apply_notif", SetMemberTip);
      }

      // 建筑点击响应
      protected override void OnEnter(GameObject go)
      {
         GuildManager.GetInstance().RefreshGuildInfo(GuildInfoCreate);
      }

      /// <summary>
      /// 联盟信息界面建立.
      /// </summary>
      private void GuildInfoCreate()
      {
         // The check runs in the refresh callback, so it reads the guild state after the refresh.
         if (GuildManager.GetInstance().GetIsInGuild())
         {
            GuildInfoInfoController.Create();
         }
      }
   }
}
