/*
 * Shows red packet log entries in a table. Create loads the panel prefab, the constructor binds
 * controls and exit handlers, and Init sets the title and builds one row per entry by cloning a
 * template row. The background and the exit button both close the panel through its UIComponent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
	public class RedPacketLogsCtr
	{
		private const string PANEL_NAME = "RedPacketLogsPanel";
		private LSharpBehavior mBehavior;
		private GameObject mExitBg;
		private GameObject mExitBtn;
		private GameObject mRecordParent;
		private GameObject mRecordItem;
		private UILabel mTitleLab;
		private List<RedPacketLog> mMyGuildLogInfo = new List<RedPacketLog>();
		public RedPacketLogsCtr(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModol();
		}
		public static RedPacketLogsCtr Create(List<RedPacketLog> guildLogInfo)
		{
			GameObject obj = AssetBundleLoad.Instance.CreateGameObject (PANEL_NAME);
			RedPacketLogsCtr ctr = BaseBehavior.GetControllerObj<RedPacketLogsCtr> (obj);
			ctr.Init (guildLogInfo);
			return ctr;
		}

		private void InitModol()
		{
			mExitBg = mBehavior.GetCtrl("exit_bg");
			mExitBtn = mBehavior.GetCtrl("exit_btn");

			UIEventListener.Get(mExitBg).onClick = OnExit;
			UIEventListener.Get(mExitBtn).onClick = OnExit;

			mRecordParent = mBehavior.GetCtrl("record_parent");
			mRecordItem = mBehavior.GetCtrl("record_item");

			mTitleLab = mBehavior.GetLabel ("record_title_lab");
		}

		private void Init(List<RedPacketLog> guildLogInfo)
		{
			mTitleLab.text = LanguageManager.GetInstance ().GetText ("red_packet_get_log");
			mMyGuildLogInfo = guildLogInfo;
			ShowLog();
		}

		private void ShowLog()
		{
			for (int i = 0; i < mMyGuildLogInfo.Count; ++i )
			{
				// Each row is a clone of record_item under record_parent, and its first child
				// label gets the entry's ToLogString text. The template is hidden afterwards so it
				// does not show as an extra row.
				GameObject child = NGUITools.AddChild(mRecordParent, mRecordItem);
				UILabel lab = child.GetComponentInChildren<UILabel>();
				if (lab)
				{
					lab.text = mMyGuildLogInfo[i].ToLogString();
				}

			}
			mRecordItem.SetActive(false);
			// This immediate layout is followed by a second pass in Reposition, after the cloned
			// rows have had two frames to set up.
			mRecordParent.GetComponent<UITable>().Reposition();
			mBehavior.StartCoroutine(Reposition());
		}

		/// <summary>
		/// 延迟两帧后重新排序
		/// </summary>
		/// <returns></returns>
		private IEnumerator Reposition()
		{
			yield return 0;
			yield return 0;
			mRecordParent.GetComponent<UITable>().Reposition();
		}

		private void OnExit(GameObject go)
		{
			mBehavior.GetComponent<UIComponent>().End();
		}
	}
}
