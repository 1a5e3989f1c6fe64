/*
 * Makes a chat UILabel clickable: each click on the behavior's object reads the NGUI url under the
 * last touch position and, if there is one, passes it to ChatManager.TriggerLinkWordHandle.
 */
using UnityEngine;

namespace Base
{
	public class ChatOpenPlayerInfo
	{
		private LSharpBehavior behavior_;

		public ChatOpenPlayerInfo(LSharpBehavior behavior)
		{
			behavior_ = behavior;
		    InitStart();
		}

	    public void InitStart()
	    {
            // Assigning onClick replaces any handler already set on this object.
            UIEventListener.Get(behavior_.gameObject).onClick = OnClick;
            
	    }

        private void OnClick(GameObject go)
        {
            UILabel label = behavior_.gameObject.GetComponent<UILabel>();
            if (label!=null)
            {
                string url = label.GetUrlAtPosition(UICamera.lastWorldPosition);
                if (!string.IsNullOrEmpty(url))
                {
                    ChatManager.GetInstance().TriggerLinkWordHandle(url);
                }
            }
        }
    }
}
