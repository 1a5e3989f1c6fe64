/*
 * Plays a trail effect that travels between two transforms and then removes itself. Create
 * instantiates the "eidolon_step_move_effect" prefab and calls Init, which sets the object up as a
 * top-layer overlay and starts a coroutine. The coroutine points the trail's TweenTransform from
 * the first transform to the second over 0.5 seconds and destroys the object once that time has
 * passed.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
namespace Base
{
    public class EidolonStepMoveEffectController
    {
        private LSharpBehavior mBehavior_;
        private GameObject mMoveEffect;

        private const string TAB_PREFAB_NAME = "eidolon_step_move_effect";

        static public GameObject Create(Transform from, Transform to)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(TAB_PREFAB_NAME);
            EidolonStepMoveEffectController ctl = BaseBehavior.GetControllerObj<EidolonStepMoveEffectController>(obj);

            ctl.Init(from, to);

            return obj;
        }

        public EidolonStepMoveEffectController(LSharpBehavior behavior)
        {
            mBehavior_ = behavior;

            mMoveEffect = mBehavior_.GetCtrl("jinhua_effect_tuowei");

        }
        protected void InitStart()
        {
            // Uses the same setup as the step effect: zero x rotation, move under the top layer,
            // then z = -5000.
            Vector3 temp = mBehavior_.transform.localEulerAngles;
            temp.x = 0;
            mBehavior_.transform.localEulerAngles = temp;
            UIManager.GetInstance().CreateTopLayer(mBehavior_.transform);
            Vector3 tempDepth = mBehavior_.transform.localPosition;
            tempDepth.z = -5000.0f;
            mBehavior_.transform.localPosition = tempDepth;
        }

        IEnumerator CreateEffect(Transform from, Transform to)
        {
            mMoveEffect.SetActive(true);
            // The trail child must carry a TweenTransform component; from and to are the
            // transforms passed to Create.
            mMoveEffect.GetComponent<TweenTransform>().from = from;
            mMoveEffect.GetComponent<TweenTransform>().to = to;
            mMoveEffect.GetComponent<TweenTransform>().duration = 0.5f;

            // The wait equals the tween duration, so the object is destroyed as the trail reaches
            // its target.
            yield return new WaitForSeconds(0.5f);

            UnityEngine.Object.Destroy(mBehavior_.gameObject);
        }




        public void Init(Transform from, Transform to)
        {
            InitStart();

            mBehavior_.StartCoroutine(CreateEffect(from, to));
        }
    }
}
