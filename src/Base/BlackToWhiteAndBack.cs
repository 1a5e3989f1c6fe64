/*
 * Shows a fade panel loaded from an asset bundle, runs an optional callback partway through, then
 * closes itself. Create builds the object, takes its controller and calls Init. Init reads the
 * fade duration and starts a coroutine that waits that long, invokes the callback, waits the same
 * time again and ends the root UI component.
 */
using UnityEngine;
using System.Collections;

namespace Base
{
    public class BlackToWhiteAndBack 
    {
        //gui
        private const string GUI_PATH = "BlackToWhiteAndBack";
        //成员
        protected UIComponent mRoot;
        protected LSharpBehavior mBehaviour;

        //控件
        GameObject mWhiteToBlackSprite=null;
        
        //变量
		float mWhiteToBlackTime=0;
        SystemDelegate.VoidDelegate mFun;
        public BlackToWhiteAndBack(LSharpBehavior behavior)
        {
            mBehaviour = behavior;            
            mRoot = mBehaviour.gameObject.GetComponent<UIComponent>();
            mWhiteToBlackSprite=mBehaviour.GetCtrl("white_to_black_sprite");
        }

        public static BlackToWhiteAndBack Create(SystemDelegate.VoidDelegate fun=null)
        {
            GameObject csGameObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            BlackToWhiteAndBack csWeakTip = BaseBehavior.GetControllerObj<BlackToWhiteAndBack>(csGameObj);
            csWeakTip.Init(fun);

            return csWeakTip;
        }

        void Init(SystemDelegate.VoidDelegate fun)
        {            
            mFun=fun;
            // Both waits use this one tween duration, so the panel lives for twice its length:
            // with a duration of 0.5, the callback runs at 0.5 and the panel ends at 1.0.
            mWhiteToBlackTime=mWhiteToBlackSprite.GetComponent<TweenAlpha>().duration;
            EndObjEnd();

        }

        void EndObjEnd()
        {
            mBehaviour.StartCoroutine(WhiteToBlackAndExit());
        }

        IEnumerator WhiteToBlackAndExit()
        {
            yield return new WaitForSeconds(mWhiteToBlackTime);
            // The callback is optional; with null, the panel still waits both periods and closes.
            if (mFun != null)
                mFun();
            yield return new WaitForSeconds(mWhiteToBlackTime);
            mRoot.End();
        }
    }
}
