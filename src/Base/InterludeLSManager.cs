/*
 * Loads the interlude NPC list from the "GameConfigInterludeNpc" config and starts the interlude
 * scene with it. The newest manager becomes the static instance. Init registers with
 * MonitorManager, reads each "root" entry into an InterludeNpcData, and stops early when the
 * config is null. CreateInterlude passes 1 and the list through the static instance, so a manager
 * must have been constructed first.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

namespace Base
{
    public class InterludeLSManager : IBaseManager
    {
        private LSharpBehavior mBehavior;
        private static InterludeLSManager instance_;
        private const string CONFIG_NAME = "GameConfigInterludeNpc";
        /// <summary>
        /// The list is created with the manager and only emptied by Clear, so running Init again
        /// without Clear appends a second copy of every entry.
        /// </summary>
        private List<InterludeNpcData> npcList = new List<InterludeNpcData>();
        public InterludeLSManager(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            if (instance_ != null)
            {
                instance_.Destroy();
            }
            instance_ = this;
        }
        public static InterludeLSManager GetInstance()
        {
            return instance_;
        }

        private void Destroy()
        {

        }

        public IEnumerator Init()
        {
            MonitorManager.GetInstance().Add(this);
            JsonValue json = BJUtility.LoadJsonConfig(CONFIG_NAME);
            if (JsonUtility.IsNull(json))
            {
                yield break;
            }
            json = json.Get("root");
            for (int i = 0; i < json.GetLength(); i++)
            {
                InterludeNpcData config = new InterludeNpcData(json.Get(i));
                npcList.Add(config);
            }
            yield return 1;
        }

        public void Clear()
        {
            MonitorManager.GetInstance().Remove(this);
            npcList.Clear();
        }
        /// <summary>
        /// Returns the live list itself, so changes made by a caller affect what CreateInterlude
        /// passes on.
        /// </summary>
        public List<InterludeNpcData> GetNpcList()
        {
            return npcList;
        }
        public static void CreateInterlude()
        {
            InterludeManager.CreateInterludeScene(1, instance_.GetNpcList());
        }
    }

}
