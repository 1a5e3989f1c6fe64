/*
 * Handles the shared frame of standard windows: the constructor finds the close button, the title
 * text pair and the title background by fixed control names, shows the title from titleKey, and
 * routes close clicks to actOnClose. Closing only invokes that delegate, so nothing happens on
 * close unless a caller supplies one.
 */
using UnityEngine;
using SystemDelegate;

namespace Base
{
   /// <summary>
   /// 游戏基类界面统一处理
   /// </summary>
   public class BaseStandWindowUiController
   {
      private LSharpBehavior mBehavior;
      private GameObject mCloseBtn;

      private BJLanguageTextPair mTitleLabel;
      private GameObject mTitleBgObj;
      
      public SystemDelegate.VoidDelegate actOnClose;

      public BaseStandWindowUiController(LSharpBehavior behavior,string titleKey, SystemDelegate.VoidDelegate actClos = null)
      {
         mBehavior = behavior;
         if (mBehavior == null)
         {
            BJDebug.LogError("behavior is null");
         }

         mCloseBtn = mBehavior.GetCtrl("base_standclose_btn");
         mTitleLabel = mBehavior.GetTextPair("base_standtitle_label");
         mTitleBgObj = mBehavior.GetCtrl("base_standtitle_sprite");
			
         // The key is set before RefreshTitle, because RefreshTitle with no argument redraws from
         // this key.
         mTitleLabel.key = titleKey;
         RefreshTitle();
         UIEventListener.Get(mCloseBtn).onClick = OnClose;
         actOnClose = actClos;
      }
      
      /// <summary>
      /// 刷新标题
      /// </summary>
      public void RefreshTitle(string content = null)
      {
	      // Explicit text replaces the key-based title; null falls back to refreshing the title
	      // from its key.
	      if (content != null)
	      {
		      mTitleLabel.label.text = content;
	      }
	      else
	      {
		      mTitleLabel.Refresh();
	      }
      }

      /// <summary>
      /// 关闭按钮可见性
      /// </summary>
      public void SetCloseBtnState(bool isShow)
      {
         mCloseBtn.SetActive(isShow);
      }

      /// <summary>
      /// 关闭界面
      /// </summary>
      private void OnClose(GameObject go)
      {
         if (actOnClose != null)
         {
            actOnClose();
         }
         
      }

      /// <summary>
      /// 设置标题容器的可见性
      /// </summary>
      public void SetTitleState(bool isShow)
      {
	      mTitleBgObj.SetActive(isShow);
      }
   }
}
