/*
 * Shows a world-map task hint naming a target NPC, starting with id 5, and moves the player to
 * that NPC when the Bg control is clicked. On the update_world_map_task notification, which
 * NpcChatController broadcasts, UpdateTask picks a new target and Init refreshes both labels from
 * that NPC's info.
 */
using UnityEngine;

namespace Base
{
    public class WorldMapTaskPanel
    {
        const string GUI_PATH = "WorldMapTaskPanel";

        public LSharpBehavior mBehavior;

        public GameObject GoBtn;

        public UILabel title;

        public UILabel content;

        private NpcInfo npcInfo_;
        private int targetNpcId_ = 5;

        public WorldMapTaskPanel(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            GoBtn = mBehavior.GetCtrl("Bg");
            title = mBehavior.GetLabel("title");
            content = mBehavior.GetLabel("content");

            Init();

            EventNotificationCenter.GetInstance().AddListener("update_world_map_task", UpdateTask);

            UIEventListener.Get(GoBtn).onClick = OnGoBtn;
        }

        public void OnGoBtn(GameObject go)
        {
            WorldMapManager.Instance.MovePlayerToTargetNpcPos(targetNpcId_, null);
        }

        public void Init()
        {
            npcInfo_ = WorldMapManager.Instance.GetNpcInfoById(targetNpcId_);
            title.text = "目标：" + LanguageManager.GetInstance().GetText(npcInfo_.npcName);
            content.text = "前往" + LanguageManager.GetInstance().GetText(npcInfo_.funcName) + "处,逼逼叨哔哔叨-----------------";
        }

        public void UpdateTask()
        {
            // The integer Range excludes its upper bound, so ids run 1 to 8, and the same id may
            // be drawn again.
            targetNpcId_ = UnityEngine.Random.Range(1, 9);
            Init();
        }

        void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("update_world_map_task", UpdateTask);
        }

        
    }
}
