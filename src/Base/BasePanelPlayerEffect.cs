/*
 * Shows a coloured frame effect by VIP level. It picks the first of five named child objects whose
 * upper bound in vipRange is at least the level, and hides the rest. It reads the level from
 * PlayerInfo on construction and again on each "vip_info_update" event, until OnDestroy removes
 * the listener.
 */
using UnityEngine;

namespace Base
{
	public class BasePanelPlayerEffect
	{
		private LSharpBehavior mBehavior;
		public string[] colorNames = { "green", "blue", "purple", "glod", "orange" };
		public GameObject[] colorObjs = new GameObject[5];
		/// <summary>
		/// Upper VIP bounds matching colorNames by index. For example, level 8 fails 4 and 7 and
		/// passes 10, so "purple" (index 2) is shown.
		/// </summary>
		public static int[] vipRange ={ 4, 7, 10, 13, 15 };

		public BasePanelPlayerEffect(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel();
			Init();
			EventNotificationCenter.GetInstance().AddListener<JsonValue>("vip_info_update", UpdateVipInfo);
		}
		private void InitModel()
		{
			// Lookups run only when names and slots line up one to one.
			if (colorNames.Length != colorObjs.Length)
				return;

			for (int i = 0; i < colorNames.Length; i++)
			{
				colorObjs[i] = mBehavior.GetCtrl(colorNames[i]);
				colorObjs[i].SetActive(false);
			}
		}

		private void UpdateVipInfo(JsonValue json)
        {
            if (!json.Get("vipLevel").IsNull())
            {
				int vipLevel = json.Get("vipLevel").GetInt();
                RefreshLv(vipLevel);
            }
        }

		public void Init() {
			int vipLevel = PlayerInfo.GetInstance().GetVipLevel();
			RefreshLv(vipLevel);
		}

		private void RefreshLv(int lv)
		{
			// Zero or negative levels return before anything is hidden, so the earlier effect
			// stays.
			if (lv <= 0)
				return;
			for (int i = 0; i < colorNames.Length; i++)
			{
				colorObjs[i].SetActive(false);
			}

			// Levels above the last bound (15) match nothing and leave every effect hidden.
			for (int i = 0; i < vipRange.Length; i++)
			{
				if (lv <= vipRange[i])
                {
					colorObjs[i].SetActive(true);
					SetRenderDirty();
                    return;
                }
			}

		}

		private void SetRenderDirty()
		{
			// Does nothing when the behaviour has no WidgetRenderQueueModifier.
			var widget = mBehavior.GetComponent<WidgetRenderQueueModifier>();
			if (widget != null)
			{
				int count = widget.renderqueue;
				widget.renderqueue = count++;
				widget.renderqueue = count--;
			}
		}

		//prehab删除时
        public void OnDestroy()
        {
			EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("vip_info_update", UpdateVipInfo);
		}
    }
}
