/*
 * Lets the player pick a guild logo from the sprites of an atlas and sends the choice to the
 * server. Create instantiates the panel under the parent controller's panel, stores that parent
 * and then calls Init. Init clones one item per sprite name and preselects the current logo. Item
 * clicks only update curCheckIconId. Confirm sends that id with ON_CHANGE_GUILD_LOGO. On the
 * reply, ChangeSuccess updates the parent view and the guild info, runs the close callback and
 * destroys the panel.
 */
using UnityEngine;
namespace Base{
	public class GuildChangeIconController {
	
		private const string GUI_PATH = "GuildChangeIconPanel";

		protected LSharpBehavior mBehaviour;
		protected BJLanguageTextPair guildChangeIconTitle;
		protected BJLanguageTextPair cancerText;
		protected BJLanguageTextPair confirmText;

		protected GameObject cancerBtn;
		protected GameObject comfirmBtn;
		protected GameObject parentObj;
		protected GameObject preItem;
		protected GuildInfoInfoController parentC_;
		/// <summary>
		/// Starts at 0 and changes only if currentId matches a sprite name in Init or an item is
		/// clicked.
		/// </summary>
		private int curCheckIconId = 0;
		protected SystemDelegate.GoDelegate closeCallback;


		public GuildChangeIconController(LSharpBehavior behaviour)
		{
			mBehaviour = behaviour;
			guildChangeIconTitle = mBehaviour.GetTextPair ("guild_change_icon_title_label");
			confirmText = mBehaviour.GetTextPair ("guild_change_confirm_label");
			comfirmBtn = mBehaviour.GetCtrl ("guild_change_confirm_btn");
			parentObj = mBehaviour.GetCtrl ("guild_change_icon_grid");
			preItem = mBehaviour.GetCtrl ("guild_change_icon_item");

			UIEventListener.Get(comfirmBtn).onClick = OnConfirm;

		}

		public static GuildChangeIconController Create(int currentId,GuildInfoInfoController parentC)
		{
			GameObject controllerObj = AssetBundleLoad.Instance.CreateGameObject (GUI_PATH);

			controllerObj.transform.SetParent(parentC.GetPanelObj().transform);
			controllerObj.transform.localPosition = new Vector3(0,0,0);
			controllerObj.transform.localScale = Vector3.one;
			
			GuildChangeIconController c = BaseBehavior.GetControllerObj<GuildChangeIconController> (controllerObj);
			// parentC_ must be set here before any confirm, since ChangeSuccess calls RefreshLogo
			// on it.
			c.parentC_ = parentC;
			c.Init (currentId);
			return c;
		}

		public void SetCloseCallback(SystemDelegate.GoDelegate callback)
		{
			closeCallback = callback;
		}

		private void Init(int currentId)
		{
			Transform icon = preItem.transform.Find ("guild_item_logo_icon");
			UISprite sp = icon.gameObject.GetComponent<UISprite> ();
			// The item template's logo sprite supplies the atlas, and every sprite name in it
			// becomes one selectable logo.
			BetterList<string> _list = sp.atlas.GetListOfSprites ();
			string[] spNames = _list.ToArray ();

			for(int i=0;i<spNames.Length;i++)
			{
				// Each sprite name must be an integer string, or int.Parse throws. For example,
				// sprite "12" yields an item with id 12.
				GuildIconItemController item = GuildIconItemController.Create(parentObj,preItem,int.Parse(spNames[i]));
				if (currentId == int.Parse (spNames [i])) {
						curCheckIconId = currentId;
						item.SetStartSelectToggle();
				}
				item.SetClickCallBack(OnClickItem);
			}

		}

		protected void OnClickItem(GameObject obj)
		{
			if(obj != null)
			{
				GuildIconItemController item = BaseBehavior.GetControllerObj<GuildIconItemController>(obj);
				if(item != null)
				{
					curCheckIconId = item.iconId;
				}
			}
		}

		protected void OnExit(GameObject go)
		{
			if (closeCallback != null) {
				closeCallback (null);
				}
			closePanel ();
		}

		protected void OnConfirm(GameObject go)
		{
			SocketNetCommand command = new SocketNetCommand (NetProtocol.ON_CHANGE_GUILD_LOGO, ChangeSuccess);
			command.AddField ("logo", curCheckIconId);
			SocketManager.GetInstance ().Send (command);
		}

		private void ChangeSuccess(JsonValue json)
		{
			parentC_.RefreshLogo (curCheckIconId);
			GuildManager.GetInstance ().GetGuildInfo ().SetGuildLogoId (curCheckIconId);
			if (closeCallback != null) {
				closeCallback (null);
				}
			closePanel ();
		}

		private void closePanel()
		{
			GameObject.Destroy (mBehaviour.gameObject);
		}
	}

}
