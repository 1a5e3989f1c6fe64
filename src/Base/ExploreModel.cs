/*
 * Base class for the explore panel modules. Its properties read and write state held by
 * ExploreController.instance and ExploreDataManager.instance, so every module sees the same scene
 * id, time, behavior and scene data. Subclasses override Initialize, and CallDel forwards server
 * replies to the controller.
 */
using UnityEngine;

namespace Base
{
    //模块
    public class ExploreModel
    {
        public ExploreModel(){}
        public int EventId
        {
            get
            {
                return ExploreController.instance.mSceneId;
            }
        }
        public ExploreData ExploreData
        {
            get
            {
                return ExploreDataManager.instance.ExploreData;
            }
        }
        public LSharpBehavior behavior_
        {
            get
            {
                return ExploreController.instance.behavior_;
            }
        }
        /// <summary>
        /// Writes go straight to the controller's mTime, which ExplorePrison counts down.
        /// </summary>
        public int Time
        {
            get
            {
                return ExploreController.instance.mTime;
            }
            set
            {
                ExploreController.instance.mTime = value;
            }
        }

        public virtual void Initialize(ExploreData d) { }
        public virtual void CallDel(JsonValue json)
        {
            ExploreController.instance.CallDel(json);
        }
        /// <summary>
        /// Does nothing by default; ExploreCommon overrides it to toggle the 3D model parent.
        /// </summary>
        public virtual void Set3DActive(bool isbool)
        {
            //如果设置false 隐藏没有使用的模型
        }
        public virtual void SetActive(bool isbool)
        {
            //如果设置false 隐藏没有使用的模型
        }
    }
}
