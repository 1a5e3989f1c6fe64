/*
 * Runs the bulletin editing panel. The constructor caches the UIComponent root, the title and
 * confirm text pairs, the bulletin input and the confirm button. Create instantiates the prefab
 * and refreshes the two texts. Pressing confirm calls OnBulletinSubmit and then ends the panel.
 * OnModifyBulletin broadcasts the input's current text under "event_refresh_bulletin" for any
 * listeners.
 */
using UnityEngine;

/////////////////////工会修改公告界面
namespace Base{
	////////////////////////修改公告界面的类/////////////////////////
	public class GuildModifyBulletinInfoController
	{
        public const string GUI_PATH = "GuildModifyBulletinPanel";
		private LSharpBehavior behavior_; // UI GameObject
		private UIComponent root_;
		
		private BJLanguageTextPair titleLabel;
		private BJLanguageTextPair confirmLabel;
		
		private UIInput bulletinInput;
		
		//原来的公告信息
		private string oldValue_;

		private GameObject confirmBtn_;

		public GuildModifyBulletinInfoController (LSharpBehavior behavior)
		{
			behavior_ = behavior;
			root_ = behavior_.gameObject.GetComponent<UIComponent>();
			
			titleLabel = behavior_.GetTextPair("guild_modify_bulletin");
			confirmLabel = behavior_.GetTextPair("guild_confirm");
			
			bulletinInput = behavior_.GetUIInput("guild_bulletin_input");
			
			
			confirmBtn_ = behavior_.GetCtrl("guild_confirm_btn");
			UIEventListener.Get(confirmBtn_).onClick = OnConfirm; 
		}
		
		public static GuildModifyBulletinInfoController Create()
		{
			GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
			GuildModifyBulletinInfoController controller = BaseBehavior.GetControllerObj<GuildModifyBulletinInfoController>(obj);
			
			controller.Init();
			return controller;
		}
		
		private void Init()
		{
			titleLabel.Refresh();
			confirmLabel.Refresh();
		}

		public void OnBulletinSubmit()
		{
		}

		private void OnModifyBulletin(JsonValue json)
		{
			EventNotificationCenter.GetInstance().Broadcast("event_refresh_bulletin", bulletinInput.value);
		}
		
		private void OnConfirm(GameObject go)
		{
			// Submit runs before End, so it still has the panel and its input available.
			OnBulletinSubmit();
			root_.End();
		}
	}
	
}
