/*
 * Pops up a panel listing honors that were just unlocked, then collapses it. Create returns null
 * when the response's "addHonors" array is missing or empty; otherwise it loads the panel, and
 * Init places it on the top layer and adds one honor icon per id. The constructor starts the open
 * animation, whose completion schedules the close animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

namespace Base
{
    public class HonorUnlockPanelCtr
    {
        private const string PATH = "HonorUnlockPanel";
        private LSharpBehavior mBehavior;
        private GameObject mGrid;

        public HonorUnlockPanelCtr(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mGrid = mBehavior.GetCtrl("Grid");
            mBehavior.StartCoroutine(EnterPanel(true));
        }

        public static HonorUnlockPanelCtr Create(JsonValue json)
        {
            // IsNull is checked first, so GetLength is reached only on an existing value.
            if (json.Get("addHonors").IsNull() || json.Get("addHonors").GetLength() == 0)
            {
                return null;
            }
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(PATH);
            HonorUnlockPanelCtr ctr = BaseBehavior.GetControllerObj<HonorUnlockPanelCtr>(obj);
            ctr.Init(json);
            return ctr;
        }

        private void Init(JsonValue json)
        {
            InitStart();
            JsonValue arr = json.Get("addHonors");
            for(int i = 0;i<arr.GetLength();i++)
            {
                HonorIconCtr.Create(mGrid, arr.Get(i).GetInt());
            }
            // Icons added to the grid take their depths from the parent panel so they draw inside
            // it.
            NGUITools.AdjustDepth(mGrid.transform.parent.gameObject, mGrid.transform.parent.GetComponent<UIPanel>().depth);
            mGrid.GetComponent<UIGrid>().repositionNow = true;
        }

        protected void InitStart()
        {
            // The panel is made flat around x and pushed to z -10000 on the top layer.
            Vector3 angle = mBehavior.transform.localEulerAngles;
            angle.x = 0;
            mBehavior.transform.localEulerAngles = angle;
            UIManager.GetInstance().CreateTopLayer(mBehavior.transform);
            Vector3 pos = mBehavior.transform.localPosition;
            pos.z = -10000;
            mBehavior.transform.localPosition = pos;
        }

        private void OnExit()
        {
            mBehavior.StartCoroutine(EnterPanel(false));
        }

        private IEnumerator EnterPanel(bool isEnter)
        {
            GameObject obj = mBehavior.gameObject;
            // The scale is read before any change, so the opening tween grows back to the
            // template's own scale.
            Vector3 sca = mBehavior.gameObject.transform.localScale;
            if (isEnter)
            {
                // Opening: the panel starts flattened vertically and stretches to full height over
                // 0.15 s.
                obj.transform.localScale = new Vector3(1, 0, 1);
            }
            else
            {
                // Closing: the panel stays up about 1.55 s, then flattens from full scale back to
                // zero height.
                yield return new WaitForSeconds(1.55f);
                obj.transform.localScale = new Vector3(1, 1, 1);
                sca = new Vector3(1, 0, 1);
            }
            TweenParms parms = new TweenParms().Prop("localScale", sca);
            if (isEnter)
            {
                // Only the opening tween chains into OnExit, so the panel opens, waits and closes
                // once.
                parms.OnComplete(OnExit);
            }
            HOTween.To(obj.transform, 0.15f, parms);
        }



    }
}
