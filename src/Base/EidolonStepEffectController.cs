/*
 * Plays a two-stage UI effect and then removes itself. Create instantiates the
 * "eidolon_step_effect" prefab and calls Init, which levels the object, moves it onto a top layer
 * and starts a coroutine. The coroutine fires the first child effect, then the second one 0.3
 * seconds later, and destroys the whole object another 0.3 seconds after that.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
namespace Base
{
    public class EidolonStepEffectController
    {
        private LSharpBehavior mBehavior_;
        private GameObject mXuliEffect;
        private GameObject mBaokaiEffect;


        private const string TAB_PREFAB_NAME = "eidolon_step_effect";

        static public GameObject Create(GameObject parent)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(TAB_PREFAB_NAME);
            EidolonStepEffectController ctl = BaseBehavior.GetControllerObj<EidolonStepEffectController>(obj);

            ctl.Init(parent);

            return obj;
        }

        public EidolonStepEffectController(LSharpBehavior behavior)
        {
            mBehavior_ = behavior;

            mXuliEffect = mBehavior_.GetCtrl("jinhua_effect_xuli");
            mBaokaiEffect = mBehavior_.GetCtrl("jinhua_effect_baokai");
        }
        protected void InitStart()
        {
            // Clears only the x rotation, and after reparenting to the top layer sets z to -5000;
            // the other rotation axes and the x/y position are kept.
            Vector3 temp = mBehavior_.transform.localEulerAngles;
            temp.x = 0;
            mBehavior_.transform.localEulerAngles = temp;
            UIManager.GetInstance().CreateTopLayer(mBehavior_.transform);
            Vector3 tempDepth = mBehavior_.transform.localPosition;
            tempDepth.z = -5000.0f;
            mBehavior_.transform.localPosition = tempDepth;
        }

        IEnumerator CreateEffect(GameObject parent)
        {
            // Deactivating first makes the child effect start over even if the prefab left it
            // active; the second effect uses the same toggle.
            mXuliEffect.SetActive(false);
            mXuliEffect.SetActive(true);
            yield return new WaitForSeconds(0.3f);
            mBaokaiEffect.SetActive(false);
            mBaokaiEffect.SetActive(true);
            yield return new WaitForSeconds(0.3f);

            // Destroys the object that owns this controller, which ends the effect about 0.6
            // seconds after Init.
            UnityEngine.Object.Destroy(mBehavior_.gameObject);
            
        }




        public void Init(GameObject parent)
        {
            InitStart();

            mBehavior_.StartCoroutine(CreateEffect(parent));
        }
    }
}
