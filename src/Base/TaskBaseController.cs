/*
 * Base for task list panels that look up their controls by names built from mKeyPrefix, request
 * data over the socket and fill an endless list. A subclass must set mBehavior, mKeyPrefix and
 * mGetInfoDel before InitModel or a reply, and mCount before ShowItem. OnInitItem and ClosePanel
 * do nothing here.
 */
using UnityEngine;
using SystemDelegate;

namespace Base
{
	public class TaskBaseController 
	{
		public UIEndlessList endlessList=null;
		public GameObject itemParent=null;
		public GameObject itemChild=null;
		public GameObject tipObj=null;
		public BJLanguageTextPair titleText=null;
		public BJLanguageTextPair tipText=null;
		public GameObject contentObj=null;
		public GameObject boxObj = null;
		
		/// <summary>
		/// Prefix for control names, e.g. "x" looks up "x_content" and "x_item".
		/// </summary>
		protected string mKeyPrefix = null;
		protected int mCount = 0;
		protected const string ALPHABET_A = "a_";
		protected const string ALPHABET_B = "b_";
		protected const string ALPHABET_C = "c_";
		protected const string ALPHABET_D = "d_";
		protected const string ALPHABET_I = "i";
		protected LSharpBehavior mBehavior;
		protected SystemDelegate.NetDelegate mGetInfoDel = null;

		/// <summary>
		/// The behavior argument is ignored, so mBehavior stays null unless a subclass assigns it.
		/// </summary>
		public TaskBaseController(LSharpBehavior behavior)
		{
	
		}

        public TaskBaseController()
        {
				
        }

        public virtual void InitModel()
		{
			endlessList = mBehavior.GetCtrl(mKeyPrefix  + "_content").GetComponent<UIEndlessList>();
			itemParent = mBehavior.GetCtrl (mKeyPrefix + "_content_grid");
			itemChild = mBehavior.GetCtrl(mKeyPrefix + "_item");
			tipObj=mBehavior.GetCtrl("task_tip_obj");
			titleText=mBehavior.GetTextPair (mKeyPrefix + "_title_name_label");
			tipText=mBehavior.GetTextPair ("task_tip_label");
			contentObj = mBehavior.GetCtrl(mKeyPrefix  + "_content");
			boxObj = mBehavior.GetCtrl(mKeyPrefix + "_box");

			titleText.Refresh();
			tipText.Refresh();
			// The content list stays hidden after setup.
			contentObj.SetActive(false);
		}

		public virtual void SendLookInfo(short key)
		{
			SocketNetCommand mCommand = new SocketNetCommand (mBehavior, key, GetInfoSuccess);
			SocketManager.GetInstance().Send(mCommand);
		}

		private void GetInfoSuccess(JsonValue json)
		{
			// Forwards the reply to the subclass delegate, which must already be set.
			mGetInfoDel.Invoke(json);
		}

		public virtual void ShowItem()
		{
			// The empty tip shows only when mCount is zero or less.
			bool isShow = (mCount > 0) ? false : true;

			tipObj.SetActive(isShow);

			// The list calls OnInitItem for each row it builds from itemChild.
			endlessList.Init(OnInitItem, mCount, itemChild);
		}

		public virtual void RefreshEndlessItem()
		{
			endlessList.UpdateItem();
		}

		public virtual void OnInitItem(GameObject go ,int realIndex)
		{
			
		}

		public virtual void ClosePanel()
		{
			
		}
	}
}
