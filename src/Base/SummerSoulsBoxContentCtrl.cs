/*
 * Loads the souls-box activity content under a parent and fetches its details from the server. The
 * constructor sets the inherited mOActType to summerAct and aom to souls_box, which is 9; Init
 * sends both as holidayType and eventId.
 */
using UnityEngine;

namespace Base
{
	public class SummerSoulsBoxContentCtrl : OtherActContentBaseCtrl
	{
		private const string GUI_PATH = "SummerSoulsBoxContentObj";

		protected JsonValue mData;
		public SystemDelegate.GoDelegate CloseActDel;

		public SummerSoulsBoxContentCtrl(LSharpBehavior behavior)
			:base(behavior)
		{
			mOActType = ActThemeType_.summerAct;
			aom = (int)SummerActType.souls_box;
		}

		public static SummerSoulsBoxContentCtrl Create(GameObject parent)
		{
			GameObject prefab = AssetBundleLoad.Instance.LoadObject<GameObject>(GUI_PATH, ".prefab");
			GameObject go = NGUITools.AddChild(parent, prefab);
			SummerSoulsBoxContentCtrl ctrl = BaseBehavior.GetControllerObj<SummerSoulsBoxContentCtrl>(go);
			ctrl.Init();
			return ctrl;
		}

		private void Init()
		{
			SocketNetCommand data = new SocketNetCommand(NetProtocol.OTHER_ACTIVITY_GET_VENT_DETAILS, HandlerData);
			data.AddField("holidayType", (int)mOActType);
			data.AddField("eventId", aom);
			SocketManager.GetInstance().Send(data);
		}

		private void HandlerData(JsonValue json)
		{
			// Only a status code sc of 0 stores eventJo; any other reply leaves mData unchanged.
			if (json.Get("sc").GetInt() == 0)
			{
				mData = json.Get("eventJo");
			}
		}
	}
}
