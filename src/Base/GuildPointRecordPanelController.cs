/*
 * Shows a popup list of guild point records for one kind: attacks, revenges or help. Fight and
 * revenge lists arrive as JSON from the caller. The help list is requested from the server and
 * read from the reply's "helpJa" array. Each entry becomes a GuildPointRecordItemController. Its
 * callback, SeekAndClose, forwards the ids to the caller's callback and closes the panel. An empty
 * or missing list plays a small pop-in of a "no records" notice instead.
 */
namespace Base
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	using SystemDelegate;
	using Holoville.HOTween;
	
	public class GuildPointRecordPanelController
	{
		private LSharpBehavior mBehavior = null;

		private GuildPointActionType mType;

		private const string PANEL_NAME = "GuildPointRecord";
		
		private GameObject mExitBg = null;
		
		private GameObject mExitBtn = null;
		
		private UILabel mTitleLab = null;

		private GameObject mRecordParent = null;

		private GameObject mRecordItem = null;

		private GameObject mNoInfoObj = null;

		private UILabel mNoInfoLab = null;

		/// <summary>
		/// Caller's handler; it is invoked only through SeekAndClose.
		/// </summary>
		private DoubleStrDelegate mCallBack = null;
		
		public GuildPointRecordPanelController (LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel ();
		}
		
		public static GuildPointRecordPanelController Create(GuildPointActionType type , DoubleStrDelegate callBack ,JsonValue json)
		{
			GameObject go = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
			GuildPointRecordPanelController controller = go.GetControllerObj<GuildPointRecordPanelController>();
			controller.Init(type ,callBack, json);
			return controller;
		}

		private void InitModel()
		{
			mExitBg = mBehavior.GetCtrl ("exit_collider");
			mExitBtn = mBehavior.GetCtrl ("exit_btn");
			
			UIEventListener.Get(mExitBg).onClick = OnExit;
			UIEventListener.Get(mExitBtn).onClick = OnExit;

			mTitleLab = mBehavior.GetLabel ("title_lab");
			mRecordParent = mBehavior.GetCtrl ("record_parent");
			mRecordItem = mBehavior.GetCtrl ("record_item");

			mNoInfoObj = mBehavior.GetCtrl ("no_record_obj");
			mNoInfoLab = mBehavior.GetLabel ("no_record_lab");
		}

		/// <summary>
		/// The title is set by type. For help, GetRecordSuccess runs later as the reply handler
		/// instead of being called directly.
		/// </summary>
		private void Init(GuildPointActionType type , DoubleStrDelegate callBack, JsonValue json)
		{
			mCallBack = callBack;
			mType = type;
			if (type == GuildPointActionType.fight)
			{
				mTitleLab.text = LanguageManager.GetInstance().GetText("guild_point_record_fight_title");
				GetRecordSuccess(json);
			}
			else if (type == GuildPointActionType.revenge)
			{
				mTitleLab.text = LanguageManager.GetInstance().GetText("guild_point_record_invade_title");
				GetRecordSuccess(json);
			}
			else
			{
				mTitleLab.text = LanguageManager.GetInstance().GetText("guild_point_record_help_title");
				SocketNetCommand socketNetCommand = new SocketNetCommand((short)GuildNetCommand.MsgId.gpHelpRecordInfoRequest ,GetRecordSuccess);
				SocketManager.GetInstance().Send(socketNetCommand);
			}
		}

		/// <summary>
		/// Help replies are unwrapped to "helpJa" first, so the null and empty checks apply to the
		/// list itself.
		/// </summary>
		private void GetRecordSuccess(JsonValue json)
		{
			if (mType == GuildPointActionType.help)
			{
				json = json.Get("helpJa");
			}
			if (JsonUtility.IsNull(json))
			{
				mBehavior.StartCoroutine(NoMessageShowtes());
				return;
			}
			else
			{
				if (json.GetLength() == 0)
				{
					mBehavior.StartCoroutine(NoMessageShowtes());
					return;
				}
			}
			// selecPos defaults to the list length, so for non-fight lists the first loop adds
			// nothing and rows keep JSON order.
			int selecPos = json.GetLength();
			if (mType == GuildPointActionType.fight)
			{
				// For fights, selecPos becomes the first index whose createdAt is larger than the
				// previous one. With createdAt [50,40,100,90], selecPos is 2. Rows are then added
				// as indexes 3, 2, 0, 1.
				for (int i = 1;i < json.GetLength();i++)
				{
					if (json.Get(i).Get("createdAt").GetInt() > json.Get(i-1).Get("createdAt").GetInt())
					{
						selecPos = i;
						break;
					}
				}
			}
			for (int i =json.GetLength()-1;i >=selecPos;i--)
			{
				GuildPointRecordItemController.Create(mRecordParent, mRecordItem , mType, new DoubleStrDelegate(SeekAndClose), json.Get(i));
			}
			for (int i = 0;i < selecPos;i++)
			{
				GuildPointRecordItemController.Create(mRecordParent, mRecordItem , mType, new DoubleStrDelegate(SeekAndClose), json.Get(i));
			}
			// The template is hidden after cloning, and the grid lays out the new rows.
			mRecordItem.SetActive(false);
			mRecordParent.GetComponent<UIGrid>().Reposition();
		}

		/// <summary>
		/// Hides the template and flattens the notice to zero height. After 0.2 seconds it shows
		/// the notice, tweens its y scale back to 1 over 0.1 seconds, and sets the text for the
		/// current type.
		/// </summary>
		private IEnumerator NoMessageShowtes()
		{
			mRecordItem.SetActive(false);
			mNoInfoObj.transform.localScale = new Vector3(1, 0f, 1);
			yield return new WaitForSeconds(.2f);
			mNoInfoObj.SetActive (true);
			Vector3 scale = mNoInfoObj.transform.localScale;
			HOTween.To(mNoInfoObj.transform, 0.1f, (new TweenParms()).Prop("localScale", new Vector3(scale.x, 1, scale.z)))
				.Play();

			if (mType == GuildPointActionType.fight)
			{
				mNoInfoLab.text = LanguageManager.GetInstance().GetText("guild_point_no_attack_record");
			}
			else if (mType == GuildPointActionType.revenge)
			{
				mNoInfoLab.text = LanguageManager.GetInstance().GetText("guild_point_no_revenge_record");
			}
			else
			{
				mNoInfoLab.text = LanguageManager.GetInstance().GetText("guild_point_no_help_record");
			}

		}

		private void OnExit(GameObject go)
		{
			mBehavior.gameObject.GetComponent<UIComponent> ().End ();
		}

		private void SeekAndClose(string playerId,string reconve)
		{
			mCallBack(playerId,reconve);
			OnExit(null);
		}

	}
}
