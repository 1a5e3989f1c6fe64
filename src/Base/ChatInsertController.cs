/*
 * Opens the face picker panel and fills its grid with face items. Init passes ids 101, 102 and so
 * on to ChatFaceItemController.Create and stops at the first id whose sprite is missing. For
 * example, sprites "101" to "130" give 30 items, and the attempt for 131 ends the loop. Exit ends
 * the panel's UIComponent.
 */
using UnityEngine;


namespace Base
{
	public class ChatInsertController
	{
		private const string GUI_PATH = "ChatInsertPanel";
		private LSharpBehavior behavior_;
		private UIComponent root_;
		private UIGrid parent;
		private GameObject item;
		public ChatInsertController (LSharpBehavior behavior)
		{
			behavior_ = behavior;
			root_ = behavior_.gameObject.GetComponent<UIComponent>();
			parent = behavior_.GetCtrl ("chat_item_grid").GetComponent<UIGrid> ();
			item = behavior_.GetCtrl ("chat_mooditem_go");
			Init ();
		}
		static public ChatInsertController Create()
		{
			GameObject uiObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);

			var ctrl = uiObj.GetControllerObj<ChatInsertController>();
			return ctrl;
		}

		public void Start() {
			
		}
		private void Init(){
			int faceIndex = 1;
			while (true) {
				int i = 100 + faceIndex;
				if (ChatFaceItemController.Create (parent.gameObject, item, i, this) == null) {
					break;
				}
				faceIndex++;
			}
		}
		public void Exit(){
			root_.End ();
		}

	}
}
