/*
 * Collects the UI panels that sit below a given panel in the UI manager's stack, and moves them
 * off screen or back as a group. The constructor stores the target panel and fills the list once.
 * HidePreUIs and ShowPreUIs act only on that stored list, so panels opened later are not included
 * until RefreshPreUIs runs again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base{
    /// <summary>
    /// 用于管理状态UI
    /// </summary>
    public class PreviousUIsController{
        private UIComponent mUI;

        private List<UIComponent> mPreviousUIs=new List<UIComponent>();

        public PreviousUIsController(UIComponent targetUI){
            mUI=targetUI;
            RefreshPreUIs();
        }

        public void RefreshPreUIs(){
            // Panels are looked up in this stack under the negated depth, so a panel at depth d is
            // found under key -d.
            SortedList<int,UIComponent> stack=UIManager.GetInstance().GetUIStack();

            int currentUIDepth=mUI.GetPanel().depth;
            int depthAdded=UIManager.GetInstance().depthAdded;

            //向下查找在UI栈里的UI
            int mayBeinStackDepth=currentUIDepth-depthAdded;
            int startDepth= UIManager.GetInstance().startDepth;

            // The loop makes Count passes, starting one depthAdded below the target and stepping
            // down by depthAdded each time. With depth 30, depthAdded 10, startDepth 10 and three
            // entries, it checks 20, 10 and 0; it keeps 20 and 10 if present and skips 0 because
            // it is below startDepth. Results are appended to a list that is not cleared, so each
            // call adds to what earlier calls collected.
            for(int i=0;i<stack.Count;i++){
                if(stack.ContainsKey(-mayBeinStackDepth)){
                    if(mayBeinStackDepth>=startDepth)
                        mPreviousUIs.Add(stack[-mayBeinStackDepth]);
                }
                mayBeinStackDepth-=depthAdded;
            }
        }

        /// <summary>
        /// 显示状态UI
        /// </summary>
        public void ShowPreUIs(){
            for(int i=0;i<mPreviousUIs.Count;i++){
                // Entries whose objects have since been destroyed compare equal to null and are
                // skipped.
                if(mPreviousUIs[i]==null)
                    continue;

                mPreviousUIs[i].GetPanel().anchorOffset=false;
                mPreviousUIs[i].transform.localPosition=new Vector3(0,0,mPreviousUIs[i].transform.localPosition.z);
            }
        }
        /// <summary>
        /// 隐藏状态UI
        /// </summary>
        public void HidePreUIs(){
            for(int i=0;i<mPreviousUIs.Count;i++){
                if(mPreviousUIs[i]==null)
                    continue;

                mPreviousUIs[i].GetPanel().anchorOffset=true;
                // The panel is hidden by moving its x and y to 5000 while keeping z, not by
                // deactivating it; ShowPreUIs puts x and y back to 0.
                mPreviousUIs[i].transform.localPosition=new Vector3(5000,5000,mPreviousUIs[i].transform.localPosition.z);
            }
        }

    }
}
