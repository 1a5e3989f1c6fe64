/*
 * Extends GuideStepData with three weak-guide values held in public properties: the step type, the
 * type of control to click, and a requested step number. Each is also readable through a matching
 * Get method that returns the property.
 */
using UnityEngine;

namespace Base
{
    //弱制导步骤数据结构体定义
    public class GuideWeakStepData : GuideStepData
    {
        public GuideWeakStepData()
        {
        }

        public GuideManager.WeakGuideStepType stepType { get; set; }            // 步骤类型

        //获得的步骤类型
        public GuideManager.WeakGuideStepType GetStepType()
        {
            return stepType;
        }

        //点击控件类型，针对POINT_TYPE_PICK_HERO
        public GuideManager.PointType pointType { get; set; }

        //获得控件类型
        public GuideManager.PointType GetPointType()
        {
            return pointType;
        }

        public int requestStep { get; set; }

        public int GetRequestStep()
        {
            return requestStep;
        }
    };
}
