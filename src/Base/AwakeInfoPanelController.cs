/*
 * Opens the awake info panel for one AwakeType. It names the type and lists up to four levels,
 * from the current awake level upward, with the cumulative bonus at each. Rows are cloned from a
 * template item into a grid, and the exit button ends the panel through its UIComponent.
 */
using UnityEngine;

namespace Base
{
	public class AwakeInfoPanelController
	{
		const int DEFAULT_SHOW_LEVEL_NUM = 4;
		public GameObject exitBtn;
		public GameObject levelGrid;
		public BJLanguageTextPair InfoDesLabel;
		public BJLanguageTextPair infoNameLabel;
		GameObject itemObj;
		const string GUI_PATH = "awakeInfoPanel";
		protected LSharpBehavior behaviour_;
		protected UIComponent mRoot;

		public AwakeInfoPanelController(LSharpBehavior behaviour)
		{
			behaviour_ = behaviour;
			mRoot = behaviour_.GetComponent<UIComponent>();
			exitBtn = behaviour_.GetCtrl("awake_info_exit_panel");
			levelGrid = behaviour_.GetCtrl("awake_info_level_grid");
			InfoDesLabel = behaviour_.GetTextPair("awake_item_info_des_label");
			infoNameLabel = behaviour_.GetTextPair("awake_item_info_name_label");
			itemObj = behaviour_.GetCtrl("awake_level_item");
			UIEventListener.Get(exitBtn).onClick = OnExitPanel;
		}
		public static AwakeInfoPanelController Create(AwakeType iconId, AwakeInfo aInfo)
		{
			var o = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			var c = BaseBehavior.GetControllerObj<AwakeInfoPanelController>(o);
			
			c.Init(iconId, aInfo);
			return c;
		}
		public void Init(AwakeType iconId, AwakeInfo aInfo)
		{
			string awakeText = LanguageManager.GetInstance().GetText(iconId.ToString());
			InfoDesLabel.Refresh(awakeText);
			infoNameLabel.Refresh (awakeText);
			bool isFirst = true;
			int numNow = 0;
			int totalNum = 0;
			// The first row sums GetStreng over levels 1 to the current level, and each later row
			// adds one level. Example: current level 2 with strengths 10, 20, 30, 40 gives rows
			// LV.2 30, LV.3 60, LV.4 100 and LV.5 140. At level 0 the first sum is 0.
			for(int i = 0; i < DEFAULT_SHOW_LEVEL_NUM; i++)
			{
				totalNum = aInfo.GetAwakeLevel((int)iconId) + i;
				// A level above the eidolon max level ends the list early.
				if(totalNum > GlobalConfig.GetInstance().GetEidolonMaxLevel())
				{
					break;
				}
				var c = AwakeInfoLevelItemController.Create(levelGrid, itemObj);
				if(isFirst)
				{
					numNow = 0;
					for(int w = 1; w < totalNum + 1; w++)
					{
						int getNum = AwakeManager.GetInstance().GetAwakeCostMoney(w, (int)iconId).GetStreng();
						numNow = numNow + getNum;
					}
				}
				else
				{
					AwakeConfig config = AwakeManager.GetInstance().GetAwakeCostMoney(totalNum, (int)iconId);
					if(config == null)
					{
						break;
					}
					numNow = numNow + config.GetStreng();
				}
				
				c.RefreshText(iconId, aInfo.GetAwakeLevel((int)iconId) + i, numNow, isFirst);
				isFirst = false;
			}
			// Lays out the rows just added.
			levelGrid.GetComponent<UIGrid>().Reposition();
		}
		protected void OnExitPanel(GameObject go)
		{
			mRoot.End();
		}
	}
}
