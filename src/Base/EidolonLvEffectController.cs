/*
 * Shows a level-up effect. Create instantiates the effect prefab and gets its controller, whose
 * constructor clears the x rotation, moves it to the top UI layer and pushes it to z -5000. Init
 * then writes the gained levels as "+n" and plays the level-up sound.
 */
using UnityEngine;

namespace Base
{
	public class EidolonLvEffectController {

		LSharpBehavior behavior_;
        private UILabel mLvUpLabel;
        private const string TAB_PREFAB_NAME = "yxshengji_effect";
        
		public EidolonLvEffectController(LSharpBehavior behavior)
		{
			behavior_ = behavior;
            InitStart();
        }

		protected void InitStart()
		{
            // Only the x rotation is cleared; y and z are kept.
            Vector3 localEulerAngles=behavior_.transform.localEulerAngles;
            localEulerAngles.x = 0;
            behavior_.transform.localEulerAngles = localEulerAngles;
            UIManager.GetInstance().CreateTopLayer(behavior_.transform);
            Vector3 localPosition = behavior_.transform.localPosition;
            localPosition.z = -5000;
            behavior_.transform.localPosition = localPosition;
        }

        public static GameObject Create(int level)
        {
            var go = AssetBundleLoad.Instance.CreateGameObject(TAB_PREFAB_NAME);
			var effectController = BaseBehavior.GetControllerObj<EidolonLvEffectController>(go);
            effectController.Init(level);
            return go;
        }
			
        public void Init(int upLv)
		{
            mLvUpLabel = behavior_.GetLabel("lv_up_label");
            // Depth 50 draws the label above lower-depth widgets in the same panel.
            mLvUpLabel.depth = 50;
            BJDebug.LogCG("==================================" + upLv);
            // An upLv of 3 shows "+3".
            mLvUpLabel.text = "+" + upLv.ToString();
            AudioManager.GetInstance().PlaySoundEffect("Audio/sound_effect/level_up");
		}
	}
}
