/*
 * One extra-property row of a medal: the localized property name, its value and, while locked, a
 * hint with the star and level needed to unlock it. Create clones the row template, and Init fills
 * it from the config and the medal's current star and level.
 */
using UnityEngine ;
namespace Base
{
	public class MedalExtraPropItem
	{
		private LSharpBehavior mBehavior;
		private UILabel medalExtraProp;
		private UILabel medalExtraPropValue;
		private UILabel medalExtraUnlock;

		private const string CRITRATE = "critRate";
		private const string HITRATE = "hit";
		private const string DODGERATE = "dodgeRate";
		private const string DEFYCRIT = "defyCrit";
		private string str_;
		private string val_;

		public MedalExtraPropItem (LSharpBehavior behavior)
		{
			mBehavior = behavior;
			medalExtraProp = mBehavior.GetLabel ("medal_extra_prop");
			medalExtraPropValue = mBehavior.GetLabel ("medal_extra_prop_value");
			medalExtraUnlock = mBehavior.GetLabel ("medal_extra_unlock");
		}

		public static MedalExtraPropItem Create (GameObject parent, GameObject preObj, MedalExtraConfig config, MedalInfo medalInfo)
		{
			var go = NGUITools.AddChild (parent, preObj);
			go.SetActive (true);
			MedalExtraPropItem item = BaseBehavior.GetControllerObj<MedalExtraPropItem> (go);
			item.Init (config, medalInfo);
			return item;
		}

		void Init (MedalExtraConfig config, MedalInfo medalInfo)
		{
			var propMaps = config.GetPropInfo().GetPropMap();
			// Only the last entry of the map survives the loop, so the row shows a single
			// property.
			foreach (var item in propMaps) {
				str_ = item.Key;
				val_ = item.Value;
			}
			medalExtraProp.text = LanguageManager.GetInstance ().GetText ("battle_prop_" + str_);
			// Rate-type properties are converted by PropValToRate; the rest are shown as "+" and
			// the raw value.
			if (BattleProp.IsShowRate (str_)) {
				medalExtraPropValue.text = BattleProp.PropValToRate (val_);
			} else {
				medalExtraPropValue.text = "+" + val_;
			}

			// Both thresholds must be met. Config star 3 level 20 against a medal at star 3 level
			// 15 keeps the hint visible.
			if (medalInfo.GetStar() >= config.GetStar() && medalInfo.GetLevel() >= config.GetLevel())
				medalExtraUnlock.gameObject.SetActive(false);
			else
			{
				medalExtraUnlock.gameObject.SetActive(true);
				medalExtraUnlock.text = string.Format(LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_extra_prop_unlock_tip.ToString()), config.GetStar().ToString(), config.GetLevel().ToString());
			}
		}
	}
}
