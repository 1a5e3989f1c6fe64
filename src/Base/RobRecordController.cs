/*
 * Drives the robbing record panel. Create loads the panel prefab and Init requests any records
 * newer than the stored lastLogTime. The reply is merged into the local log by RobManager, read
 * back, and each entry is shown as a RobRecordItemController row, or a placeholder is shown when
 * there are none.
 */
using UnityEngine;
using SystemDelegate;

namespace Base
{
	public class RobRecordController
	{
		private const string GUI_PATH = "RobRecordPanel";

		private LSharpBehavior mBehaviour;
		private UIComponent mRoot;

		private UILabel mRobUpTitle;
		private UILabel mRobNoneRecord;

		private GameObject mLogItem;
		private GameObject mLogParent;
		private GameObject mCloseBtn;

		private GameObject mNoApplySpriteBg;


		public RobRecordController(LSharpBehavior behaviour)
		{
			mBehaviour = behaviour;
			mRoot = mBehaviour.GetComponent<UIComponent>();

			mRobUpTitle = mBehaviour.GetLabel("rob_up_title_label");
			mRobNoneRecord = mBehaviour.GetLabel("none_tip");
			mLogItem = mBehaviour.GetCtrl("message_item");
			mLogParent = mBehaviour.GetCtrl("message_guild_parent");
			mCloseBtn = mBehaviour.GetCtrl("exit_btn");
			mNoApplySpriteBg = mBehaviour.GetCtrl("no_apply_sprite_bg");
			
			mRobUpTitle.text = LanguageManager.GetInstance().GetText("rob_record_title");
			mRobNoneRecord.text = LanguageManager.GetInstance().GetText("rob_record_none");

			// Opening the panel clears the reward tip and broadcasts that change, so the
			// notification goes away as soon as the records are shown.
			RobManager.GetInstance().SetRobIsShowRewardTip(false);
			EventNotificationCenter.GetInstance().Broadcast("rob_reward_notif", false);
			UIEventListener.Get(mCloseBtn).onClick = OnExit;
		}

		public static RobRecordController Create()
		{
			GameObject panelPre = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			
			RobRecordController objCtrl = BaseBehavior.GetControllerObj<RobRecordController>(panelPre);
			
			objCtrl.Init();
			
			return objCtrl;
		}


		private void Init()
		{
			SendGetRecord();
		}

		public void SendGetRecord()
		{
			// Sends 0 when there is no local log yet.
			long lastLogTime = 0;
			
			JsonValue oldJson = RobManager.GetInstance().LoadRobRecord();
			
			if (oldJson != null)
			{
				lastLogTime = oldJson.Get("lastLogTime").GetLong();
			}
			
			SocketNetCommand cmd = new SocketNetCommand(mBehaviour, NetProtocol.ROB_RECORD_GET, RecordSuccess);
			
			cmd.AddField("lastLogTime", lastLogTime);
			
			SocketManager.GetInstance().Send(cmd);
		}

		/// <summary>
		/// The log is saved first and then read back, so the rows show up to 20 merged entries and
		/// not only the server's reply.
		/// </summary>
		private void RecordSuccess(JsonValue json)
		{
			RobManager.GetInstance().SaveRobRecord(json);
			JsonValue logJson = RobManager.GetInstance().LoadRobRecord().Get("logInfo");
			
			if (logJson != null && !logJson.IsNull())
			{
				mNoApplySpriteBg.SetActive(false);
				
				for (int i = 0; i < logJson.GetLength(); i++)
				{
					RobRecordItemController.Create(mLogParent, mLogItem, logJson.Get(i));
				}
				// An empty array still creates no rows, so it is handled here by showing the
				// placeholder.
				if (logJson.GetLength() == 0)
				{
					mNoApplySpriteBg.SetActive(true);
				}
			}
			else
			{
				mNoApplySpriteBg.SetActive(true);
			}
			// The grid is repositioned once, after all the rows have been added.
			mLogParent.GetComponent<UIGrid>().repositionNow = true;
		}

		private void OnExit(GameObject go)
		{
			mRoot.End();
		}
	}
}
