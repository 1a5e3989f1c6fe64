/*
 * Shows the local player's arena battle records in an endless scrolling list. Create loads the
 * panel and registers a NextFrame listener. When that event fires, SetList reads the record count
 * from ArenaManager and hands it, with a hidden row template, to the list. The list then calls
 * OnInitItem for each row it fills, passing the record's index.
 */
using UnityEngine;


namespace Base
{
    public class ArenaRecordController
    {
        private const string GUI_PATH = "ArenaRecordPanel";
        private LSharpBehavior mBehavior;
        private UIComponent mRoot;

        //view
        public GameObject recordItemTemp;
        public UIEndlessList endlessList;
        public UIGrid recordGrid;
        public UILabel noRecordLabel;
        public UIScrollView itemScrollView;
        
        private BJLanguageTextPair mArenaStandardtitleLabel;

        public ArenaRecordController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            recordItemTemp = mBehavior.GetCtrl("arena_recorditem_go");
            // The template is hidden so that only the copies made by the endless list appear.
            recordItemTemp.SetActive(false);

            endlessList = mBehavior.GetCtrl("arena_record_endlessview").GetComponent<UIEndlessList>();
            recordGrid = mBehavior.GetGrid("arena_record_grid");
            noRecordLabel = mBehavior.GetLabel("arena_has_no_record_label");
            itemScrollView = mBehavior.GetCtrl("arena_recordpanel_scrollview").GetComponent<UIScrollView>();
            mArenaStandardtitleLabel = mBehavior.GetTextPair("arena_standardtitle_label");
            mArenaStandardtitleLabel.Refresh();
        }

        public static ArenaRecordController Create()
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            ArenaRecordController recordCtrl = LSharpBehavior.GetControllerObj<ArenaRecordController>(obj);
            recordCtrl.Init();
            return recordCtrl;
        }

        public void Start()
        {
            
        }


        private void Init()
        {
            // The listener is keyed by this behaviour's instance id, and SetList runs when the
            // NextFrame event fires.
            mRoot.AddEventListener("NextFrame", SetList, mBehavior.GetInstanceID().ToString());
        }
        private void SetList(GameObject go)
        {
            int count = ArenaManager.GetInstance().GetArenaLogsInfoCount();
            // With no records, the empty-list label is shown and the list is still initialized
            // with a count of 0.
            if (count == 0)
            {
                noRecordLabel.gameObject.SetActive(true);
                noRecordLabel.text = LanguageManager.GetInstance().GetText("arena_no_record_label");
            }
            // The scroll position and grid are reset before the list is filled, so that rows start
            // from the top.
            itemScrollView.ResetPosition();
            recordGrid.repositionNow = true;
            endlessList.Init(OnInitItem, count, recordItemTemp);
        }

        private void OnInitItem(GameObject go, int realIndex)
        {
            ArenaLogsInfo info = ArenaManager.GetInstance().GetArenaLogsInfoByIndex(realIndex);
            // A null record leaves that row as it was.
            if(info!=null)
            {
                ArenaRecordItem item = LSharpBehavior.GetControllerObj<ArenaRecordItem>(go);
                item.Init(info);
            }
        }

    }
}
