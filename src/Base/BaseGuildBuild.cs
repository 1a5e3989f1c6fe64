/*
 * Base for alliance buildings in the scene. The constructor stores the behavior, then calls
 * InitModel, ListenerEvent and RefreshViewData in that order, so subclass overrides run before the
 * subclass constructor body. A click on the behavior's object goes to OnEnter. IsUnlockBuild asks
 * GuildManager whether sub-module mBuildModule is open, and when it is locked it shows a weak tip
 * with the minimum open level.
 */
using UnityEngine;
using SystemDelegate;

namespace Base
{
   /// <summary>
   /// 联盟建筑基类
   /// </summary>

   public abstract class BaseGuildBuild
   {
      protected UILabel mTitleLab;              // 标题文本
      protected GameObject mLockIcon;           // 未解锁图标
      protected int mBuildModule = 1;           // 建筑功能子模开启
      protected LSharpBehavior mBehavior;       // 管理建筑视图脚本

      public BaseGuildBuild(LSharpBehavior behavior)
      {
         mBehavior = behavior;
         // InitModel runs first because RefreshViewData reads the controls it binds, such as
         // mTitleLab.
         InitModel();
         ListenerEvent();
         RefreshViewData();
      }

      // 数据模型
      protected abstract void InitModel();

      // 刷新视图
      public abstract void RefreshViewData();

      // 建筑点击响应
      protected abstract void OnEnter(GameObject go);

      // 判断是否已开启，未开启弹出提示
      protected virtual bool IsUnlockBuild(bool isTip = true)
      {
         bool isOpen = GuildManager.GetInstance().HasOpenSubModule(mBuildModule);
         if (isTip && !isOpen)
         {
            string contentColor = LanguageManager.GetInstance().GetText("guild_function_open_level");
            string result = string.Format(contentColor, GuildManager.GetInstance().GetMinOpenLevel(mBuildModule));
            BasicWidgetFactory.GetInstance().CreateWeakTip(result, true);
         }
         return isOpen;
      }

      // 监听事件
      protected virtual void ListenerEvent()
      {
         UIEventListener.Get(mBehavior.gameObject).onClick = OnEnter;
      }
   }
}
