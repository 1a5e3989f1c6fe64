/*
 * Shows a short pop-up with up to two lines, one for the strengthen master level and one for the
 * star master level. The constructor binds two label and sprite slots and moves the panel onto the
 * top layer. Create instantiates the prefab for a non-empty dictionary, gets its controller and
 * calls Init. Init fills the labels from keys 0 and 1, then starts a scale tween that opens the
 * backgrounds and closes them two seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace Base
{
    public class MasterLevelTipController 
    {

        private const string BATTLE_VAL_TIP_PATH = "MasterValTipPanel";
        private const int FRAME_COUNT = 50;
        public const float OPEN_DUR = 0.5f;

        private LSharpBehavior mBehavior;

        public UILabel[] valLab = new UILabel[2];
        public UILabel[] valSampleLab = new UILabel[2];
        public UISprite[] bgSprite = new UISprite[2];
        private TweenScale[] mScaleTween = new TweenScale[2];


        public MasterLevelTipController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            InitStart();
        }



        /// <summary>
        /// Returns null without creating anything when the dictionary is empty. A non-empty
        /// dictionary without key 0 or 1 still creates the panel, with its labels unchanged.
        /// </summary>
        public static GameObject Create(Dictionary<int, int> master)
        {
            if (master.Count <= 0)
                return null;

            GameObject go = AssetBundleLoad.Instance.CreateGameObject(BATTLE_VAL_TIP_PATH);
            MasterLevelTipController controller = BaseBehavior.GetControllerObj<MasterLevelTipController>(go);
            controller.Init(master);
            return go;
        }


        private void InitModel()
        {
            // Slots 0 and 1 are found by object names suffixed with the slot index.
            for (int i = 0; i < 2; ++i)
            {
                valLab[i] = mBehavior.GetLabel("val_lab" + i);
                valSampleLab[i] = mBehavior.GetLabel("battle_val_PR" + i);
                valSampleLab[i].text = LanguageManager.GetInstance().GetText("master_open_lab");
                bgSprite[i] = mBehavior.GetSprite("batlleVal_bg" + i);
                mScaleTween[i] = bgSprite[i].GetComponent<TweenScale>();
                
            }
        }

        protected void InitStart()
        {
            // Only the X rotation is cleared; Y and Z rotation are kept.
            Vector3 vect = mBehavior.transform.localEulerAngles;
            vect.x = 0;
            mBehavior.transform.localEulerAngles = vect;

            // The position is read before CreateTopLayer and written back after it, so the earlier
            // x and y are restored while z is replaced.
            Vector3 posVect = mBehavior.transform.localPosition;
            UIManager.GetInstance().CreateTopLayer(mBehavior.transform);
            mBehavior.transform.GetComponent<UIPanel>().depth = 799;
            posVect.z = -1e+4f;
            mBehavior.transform.localPosition = posVect;
        }

        private void Init(Dictionary<int,int > list)
        {
            // Key 0 is the strengthen master level and key 1 the star master level. With both keys
            // both rows show. With one key only row 0 shows; e.g. {1: 3} puts the star master text
            // with 3 into row 0 and recolours that label.
            if (list.Count > 1 && list.ContainsKey(0) && list.ContainsKey(1))
            {
                bgSprite[1].gameObject.SetActive(true);
                valLab[0].text = string.Format( LanguageManager.GetInstance().GetText("StrengthenMaster_level_til") , list[0]);
                valLab[1].text = string.Format( LanguageManager.GetInstance().GetText("EquipmentTip_starMaster_til") , list[1]);
            }
            else if(list.ContainsKey(0) || list.ContainsKey(1))
            {
                bgSprite[1].gameObject.SetActive(false);
                if (list.ContainsKey(0))
                {
                    valLab[0].text = string.Format( LanguageManager.GetInstance().GetText("StrengthenMaster_level_til") , list[0]);
                }
                else
                {
                    valLab[0].color = new Color(230.0f / 255.0f, 110.0f / 255.0f, 249.0f / 255.0f);
                    valLab[0].text = string.Format(LanguageManager.GetInstance().GetText("EquipmentTip_starMaster_til"), list[1]);
                }
            }
            mBehavior.StartCoroutine(StarAnim());
        }

        /// <summary>
        /// Waits one frame before playing, then opens the backgrounds, holds for two seconds and
        /// plays the tweens back. The shortened 0.25-second duration stays set on the tweens after
        /// this.
        /// </summary>
        private IEnumerator StarAnim()
        {
            yield return 0;

            for (int i = 0; i < 2; ++i)
            {
                mScaleTween[i].PlayForward();
            }
            yield return new WaitForSeconds(2.0f);
            for (int i = 0; i < 2; ++i)
            {
                mScaleTween[i].duration = 0.25f;
                mScaleTween[i].PlayReverse();
            }
        }
    }
}
