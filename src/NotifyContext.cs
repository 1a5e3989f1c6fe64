/*
 * Keeps an open/closed flag per navigation id, fed by "notif_ui" events, and exposes it through a
 * static instance. Awake stores the instance and logs an error if one already exists. Init
 * registers with the monitor manager and adds the event listener; Clear undoes both and empties
 * the map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NotifyContext : MonoBehaviour, IBaseManager
{
    Dictionary<int, bool> mNotifyMap = new Dictionary<int, bool>();

    static NotifyContext mInstance = null;

    void Awake()
    {
        if (mInstance)
        {
            Debug.LogError("Constructor twice!!!");
        }
        mInstance = this;
    }

    public IEnumerator Init()
    {
        MonitorManager.GetInstance().Add(this);
        EventNotificationCenter.GetInstance().AddListener<int, bool>("notif_ui", NotifyRecord);
        yield return 0; 
    }
     
    public void Clear()
    {
        MonitorManager.GetInstance().Remove(this);
        EventNotificationCenter.GetInstance().RemoveListener<int, bool>("notif_ui", NotifyRecord);
        mNotifyMap.Clear();
    }

    public static NotifyContext GetInstance()
    {
        return mInstance;
    }

    public void NotifyRecord(int navId, bool isOpen)
    {
        // A later event for the same id overwrites the earlier value.
        mNotifyMap[navId] = isOpen;
    }

    /// <summary>
    /// Returns the live map, so callers see later updates.
    /// </summary>
    public Dictionary<int, bool> GetNotifyMap() { return mNotifyMap; }

    public bool GetNotifyIsOpen(int navId)
    {
        if (mNotifyMap.ContainsKey(navId))
        {
            return mNotifyMap[navId];
        }
        // Ids never reported count as closed.
        return false;
    }
}
