/*
 * Fills one row of the awake info panel with a level and the total bonus reached at that level;
 * the first row also shows its current-level marker.
 */
using UnityEngine;
namespace Base
{
	public class AwakeInfoLevelItemController
	{
		public UILabel beforeLabel;
		public UILabel afterLabel;
		public UILabel markLevel;
		GameObject currentObj;
		LSharpBehavior mBehavior;
		int addNum;
		public AwakeInfoLevelItemController(LSharpBehavior behaviour)
		{
			mBehavior = behaviour;
			beforeLabel = mBehavior.GetLabel("awake_info_level_before_label");
			afterLabel = mBehavior.GetLabel("awake_info_level_after_label");
			markLevel = mBehavior.GetLabel("awake_info_level_mark");
			currentObj = mBehavior.GetCtrl("awake_info_current_obj");
		}
		public static AwakeInfoLevelItemController Create(GameObject parent, GameObject preItem)
		{
			var go = NGUITools.AddChild(parent, preItem);
			go.SetActive(true);
			return BaseBehavior.GetControllerObj<AwakeInfoLevelItemController>(go);
		}
		/// <summary>
		/// Example: level 5 with addNum 120 shows LV.5, and the localized type name followed by +,
		/// a tab and 120. currentObj is only switched on here, which relies on each row coming
		/// fresh from Create.
		/// </summary>
		public void RefreshText(AwakeType type, int level, int addNum, bool isFirst)
		{
			if(isFirst)
			{
				currentObj.SetActive(true);
			}
			string typeName = LanguageManager.GetInstance().GetText(type.ToString());
			afterLabel.text = typeName + "+\t" + addNum;
			beforeLabel.text = "LV." + level;
		}
	}
}
