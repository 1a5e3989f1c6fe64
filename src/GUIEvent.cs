/*
 * Per-object event hub: each event name maps to handlers keyed by an ID, and TrigerEvent calls
 * every handler with the GameObject given by SetGameObject. go_ starts as null, so SetGameObject
 * should run before events fire.
 */
using UnityEngine;
using System.Collections.Generic;


public class GUIEvent
{
    public const string POST_INIT = "PostInit";
    public const string POST_START = "PostStart";
    public const string NEXT_FRAME = "NextFrame";
    public const string ON_RESUME = "OnResume";
    public const string END = "End";
    public const string DESTROY_IMPL = "DestroyImpl";
    public const string ON_PRE_PAGE = "OnPrePage";
    public const string ON_NEXT_PAGE = "OnNextPage";
    public const string ACTIVE_TAB = "ActiveTab";
    public const string INACTIVE_TAB = "InActiveTab";
    public const string PRE_CHANGE_TAB = "preChangeTab";

    public delegate void FrameDelegate (GameObject go);

    private GameObject go_;
    private Dictionary<string, Dictionary<string,FrameDelegate>> eventCache_ = new Dictionary<string, Dictionary<string,FrameDelegate>>();

    public void SetGameObject (GameObject go)
    {
        go_ = go;
    }

    /// <summary>
    /// Empty names are ignored, and an ID already registered for the event keeps its first handler.
    /// </summary>
    public void AddEventListener (string eventName, FrameDelegate func, string ID)
    {
        if (string.IsNullOrEmpty (eventName))
            return;
        if (!eventCache_.ContainsKey (eventName))
            eventCache_.Add(eventName, new Dictionary<string, FrameDelegate>());
        
        if (eventCache_[eventName].ContainsKey(ID))
        	return;
        eventCache_[eventName].Add(ID, func);
    }

    public void RemoveEventListener(string eventName, string ID)
	{
		if (string.IsNullOrEmpty (eventName))
			return;
		if (eventCache_.ContainsKey(eventName) && eventCache_[eventName].ContainsKey(ID)) {
			eventCache_[eventName].Remove(ID);
		}
	}

    public void RemoveAllListener ()
    {
        eventCache_.Clear();
    }

    public void TrigerEvent (string eventName)
    {
		if (eventCache_.ContainsKey (eventName)) {
			Dictionary<string,FrameDelegate> handleDic = eventCache_ [eventName];
			if(handleDic != null) {
				// Handlers are copied first, so a handler may add or remove listeners without
				// breaking the loop; call order follows dictionary enumeration.
				FrameDelegate[] handles = new FrameDelegate[handleDic.Values.Count];
				handleDic.Values.CopyTo(handles,0);
				foreach (FrameDelegate handle in handles) {
					handle(go_);
				}
			}
		}
    }
}
