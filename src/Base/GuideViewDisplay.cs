/*
 * Shows or hides the scene object at the step's path, using the start data's isActive value (above
 * zero means show), then advances the guide at once without waiting for input.
 */
using UnityEngine;

namespace Base
{
    public class GuideViewDisplay : GuideViewModel
    {
        // 直接隐藏删除
        public GuideViewDisplay()
        {

        }

        public override void StartGuide(GuideStepData data)
        {
            base.StartGuide(data);
            GameObject targetGa = FindObjBJUtility.Find(data.path);
            JsonValue startData = data.startDataObject;
            bool isActive = startData.Get("isActive").GetInt() > 0;
            targetGa.SetActive(isActive);
            GuideView.Instance.OnClickStep();
        }
    }
}
