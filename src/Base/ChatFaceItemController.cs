/*
 * Builds one clickable face icon in the face picker grid. Create clones a template under a parent
 * and keeps the clone only if the sprite atlas has a sprite named after the icon id. It then shows
 * that sprite and links the picker, whose Exit runs when the icon is clicked.
 */
using System;
using UnityEngine;

namespace Base {
	public class ChatFaceItemController{
		private LSharpBehavior behavior_;
		private UISprite sprite;
		private ChatInsertController chatC;
		public ChatFaceItemController(LSharpBehavior behavior){
			behavior_ = behavior;
			sprite = behavior_.GetSprite ("chat_mooditem_sprite");
			UIEventListener.Get (sprite.gameObject).onClick = SelectedAndExit;
		}
		public static ChatFaceItemController Create(GameObject parent,GameObject preItem,int iconId,ChatInsertController chatC_){
			//实例化对象
			GameObject go = NGUITools.AddChild (parent, preItem);
			go.SetActive (true);

			ChatFaceItemController ctrl = go.GetControllerObj<ChatFaceItemController>();

			//若此图标不存在，将其删除
			if(!ctrl.IsExisSprite(iconId.ToString())) {
				go.transform.parent = null;
				UnityEngine.Object.DestroyImmediate(go);
				return null;
			}

			ctrl.ShowFaceIcon(iconId);
			ctrl.chatC = chatC_;
			return ctrl;
		}
		public void Start(){}

		private void ShowFaceIcon(int iconId_){
			sprite.spriteName = iconId_.ToString();

		}
		public void SelectedAndExit(GameObject go){
			chatC.Exit ();
		}
		public bool IsExisSprite(string spriteName)
		{
			if(sprite.atlas.GetSprite(spriteName) != null) {
				return true;
			}
			
			return false;
		}

	}

}
