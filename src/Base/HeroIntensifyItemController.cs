/*
 * Builds one line of an equipment tooltip: a localized property name and its formatted value, with
 * optional color markup and a star rating. Create clones the template under a parent, shows it and
 * fills it; SetColor and ShowStar can then restyle the line. The key argument is prefixed to the
 * label names, so one template can serve several label sets.
 */
using UnityEngine;

namespace Base
{
	public class HeroIntensifyItemController
	{
		public UILabel propClass;
		public UILabel propVal;
		public UILabel starLab;

		public string mStr;
		public string mVal;

		private LSharpBehavior mBehavior;

		public HeroIntensifyItemController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
		}

		public static HeroIntensifyItemController Create(GameObject preObj, GameObject parent, string str, string val, string key)
		{
			GameObject obj = NGUITools.AddChild(parent, preObj);
			obj.SetActive(true);

			HeroIntensifyItemController c = BaseBehavior.GetControllerObj<HeroIntensifyItemController>(obj);
			c.Init(str, val, key);
			return c;
		}

		private void Init(string str, string val, string key)
		{
			mStr = str;
			mVal = val;
			propClass = mBehavior.GetLabel(key + "EquipmentTip_IntensifyPropClass_Label");
			propVal = mBehavior.GetLabel(key + "EquipmentTip_IntensifyPropVal_Label");
			propClass.text = LanguageManager.GetInstance().GetText("battle_prop_" + str);
			if (BattleProp.IsShowRate(str))
			{
				// Properties shown as a rate are formatted by BattleProp; the others get a leading
				// plus sign, e.g. "25" becomes "+25".
				propVal.text = BattleProp.PropValToRate(val);
				// The formatted text is kept so SetColor can wrap the same value without
				// formatting it again.
				mVal = propVal.text;
			}
			else
			{
				propVal.text = "+" + val;
				mVal = propVal.text;
			}
		}

		public void SetColor(string color1, string color2)
		{
			// NGUI color markup: "[color]" opens a color and "[-]" restores the previous one; the
			// name is looked up again from mStr.
			propClass.text = "[" + color1 + "]" + LanguageManager.GetInstance().GetText("battle_prop_" + mStr) + "[-]";
			propVal.text = "[" + color2 + "]" + mVal + "[-]";

		}

		public void ShowStar(int starVal)
		{
			// The star label is looked up on each call, and nothing is shown when the template has
			// none.
			starLab = mBehavior.GetLabel("EquipmentTip_Star_Lab");
			if (starLab != null)
			{
				starLab.text = BJUtility.CreateQualityStarMini(starVal);
			}
		}
	}
}
