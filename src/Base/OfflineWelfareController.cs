/*
 * Hosts the offline welfare window with two tabs: offline rewards and task recovery. The reward
 * tab shows first. The toggle's onChange shows the reward panel while it is on and the task panel
 * while it is off. Closing asks the manager to re-check the entry button before the window ends.
 */
using UnityEngine;

namespace Base
{
    public class OfflineWelfareController
	{
		LSharpBehavior mBehavior;
		UIComponent mRoot;

		GameObject mCloseBtn;
		GameObject mCloseZone;
		GameObject mOfflineRewardPanel;
		GameObject mTaskRecoveredPanel;

        UIToggle offlineReward_toggle;

		/// <summary>
		/// Set by the constructor, so GetInstance returns the latest window or null.
		/// </summary>
		static OfflineWelfareController instance_;

		public OfflineWelfareController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			instance_ = this;
			InitModel();
		}

		public static OfflineWelfareController GetInstance()
		{
			return instance_;
		}

		void InitModel()
		{
			mRoot = mBehavior.gameObject.GetComponent<UIComponent>();



			mCloseBtn = mBehavior.GetCtrl("offlneWelfare_close_btn");
			mCloseZone = mBehavior.GetCtrl("close_zone");
			mOfflineRewardPanel = mBehavior.GetCtrl("offlineReward_obj");
			mTaskRecoveredPanel = mBehavior.GetCtrl("taskRecovered_obj");
			mBehavior.GetLabel("OfflineWelfarePanelTitleLab").text = LanguageManager.GetInstance().GetText("offline_welfare_title");
			mBehavior.GetLabel("offline_reward_common_tabLabel").text = LanguageManager.GetInstance().GetText("offline_reward_title");
            mBehavior.GetLabel("offline_reward_common_tabUnLabel").text = LanguageManager.GetInstance().GetText("offline_reward_title");
            mBehavior.GetLabel("task_recv_common_tabLabel").text = LanguageManager.GetInstance().GetText("offline_recovered_task");
            mBehavior.GetLabel("task_recv_common_tabUnLabel").text = LanguageManager.GetInstance().GetText("offline_recovered_task");

            offlineReward_toggle = mBehavior.GetCtrl("offlineReward_tab_toggle").GetComponent<UIToggle>();
            // The tab switch is wired only when the toggle object carries a UIToggle.
            if (offlineReward_toggle != null)
            {
                EventDelegate.Add(offlineReward_toggle.onChange, OnToggleChange);
            }


			UIEventListener.Get(mCloseBtn).onClick = OnCloseClick;
			UIEventListener.Get(mCloseZone).onClick = OnCloseClick;
			mOfflineRewardPanel.SetActive(true);
			mTaskRecoveredPanel.SetActive(false);
		}
        public void OnToggleChange()
        {
            // UIToggle.current is the toggle raising the change. On shows the reward panel; off
            // shows the task panel.
            mOfflineRewardPanel.SetActive((UIToggle.current.value == true ? true : false));
            mTaskRecoveredPanel.SetActive((UIToggle.current.value == true ? false : true));
        }
		void OnCloseClick(GameObject go)
		{
			// hideButton runs before End, while this window still exists.
			OfflineWelfareManager.GetInstance().hideButton();

			mRoot.End();
		}

		void GetOfflineReward(GameObject go)
		{
			PanelDisplay(1);
		}

		void GetTaskRecovered(GameObject go)
		{
			PanelDisplay(2);
		}
		void PanelDisplay(int index)
		{
			mOfflineRewardPanel.SetActive(index == 1);
			mTaskRecoveredPanel.SetActive(index == 2);
		}
	}
}
