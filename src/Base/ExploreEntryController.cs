/*
 * Drives the explore entry panel, which lists one clickable item per explore class. InitStart
 * builds the items in the dictionary's enumeration order, lays out the grid and marks the guide
 * pause as done. A click checks the hero level, stores the selection and sends EXPLORE_LOAD. The
 * reply opens the explore panel with the returned scene, option count and remaining time, then
 * ends this panel.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Base
{
    public class ExploreEntryController
    {
        private LSharpBehavior behavior_ = null;
        private UIScrollView mUIScrollView; 
        private UIComponent mRoot;
        /// <summary>
        /// This constructor leaves behavior_ null, and InitStart cannot run until behavior_ is set.
        /// </summary>
        public ExploreEntryController(){}
        public ExploreEntryController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart();
        }

        public void InitStart()
        {
            mRoot = behavior_.GetComponent<UIComponent>();
            GameObject mExploreEntryPanel_ReturnButton = behavior_.GetCtrl("ExploreEntryPanel_ReturnButton");
            GameObject mExploreEntryPanel_List_gird = behavior_.GetCtrl("ExplorePanel_List_gird");
            mUIScrollView = behavior_.GetCtrl("ExplorePanel_View").GetComponent<UIScrollView>();

            Dictionary<int, ExploreClass> mExploreClasslst = ExploreDataManager.instance.GetExploreClassLst(); 
            int i = 0;
            foreach (int id in mExploreClasslst.Keys)
            {
                UpdateItem(mExploreEntryPanel_List_gird.transform, mExploreClasslst[id], i);
                i++;
            }
            mExploreEntryPanel_List_gird.GetComponent<UIGrid>().Reposition();

            BJDebug.LogCR("GuidePause");
            // The guide pause is marked done only after the list has been built.
            behavior_.GetComponent<GuidePause>().IsDone = true;
            behavior_.GetComponent<GuidePause>().IsDone = true;
        }

        public void UpdateItem(Transform grid, ExploreClass item, int i)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject("ExplorePanel_Item");

            // Each item gets its own ExploreItem controller through BaseBehavior.Create.
            LSharpBehavior behavior = BaseBehavior.Create(obj, new ExploreItem());
            UIDragScrollView TownMap_Building_UIDragScrollView = null;
            TownMap_Building_UIDragScrollView = obj.GetComponent<UIDragScrollView>();
            if (TownMap_Building_UIDragScrollView == null)
            {
                TownMap_Building_UIDragScrollView = obj.AddComponent<UIDragScrollView>();
            }
            // Linking the scroll view lets a drag that starts on an item scroll the whole list.
            TownMap_Building_UIDragScrollView.scrollView = mUIScrollView;


            UILabel Name = behavior.GetLabel("BuildList_Item_Title_Name_1");
            Name.text = LanguageManager.GetInstance().GetText(item.name);
            // This name is the path key that ExploreBattle.StartBattle builds to navigate back to
            // the item.
            obj.name = "ExplorePanel_Item_" + item.exploreType;
            obj.transform.parent = grid;
            // The grid's Reposition in InitStart later sets the item's final position.
            obj.transform.localPosition = Vector3.one;
            obj.transform.localScale = Vector3.one;

            UIButton uiButton = obj.GetComponent<UIButton>();
            // The ExploreClass stored here is what OnBtn reads back when the item is clicked.
            uiButton.Data = item;
            UIEventListener.Get(obj.gameObject).onClick = OnBtn;
        }

        public void OnBtn(GameObject obj)
        {
            UIButton uiButton = obj.GetComponent<UIButton>();
            ExploreClass item = (ExploreClass)uiButton.Data;
            int level = HeroManager.GetInstance().GetLevel();
            // Example: hero level 10 and item level 15 show the tip text followed by "15", and no
            // request is sent.
            if (level < item.level)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("runerequestlevel_label") + item.level,true);
                return;
            }
            // The selection is stored before sending, so ExploreBattle can later read it through
            // GetSelectExploreClass.
            ExploreDataManager.instance.SetSelectExploreClass(item);
            //发送，设置参数
            SocketNetCommand command = new SocketNetCommand(NetProtocol.EXPLORE_LOAD, Call28200, Call28200);
            command.AddField("exploreType", item.exploreType);
            SocketManager.GetInstance().Send(command);
        }

        private void Call28200(JsonValue json)
        {
            int sc = json.Get("sc").GetInt();
            if (sc == 0)
            {
                // These defaults apply when the reply leaves a field null: scene 1, no options,
                // and time -1.
                int sceneId = 1;
                int availableCount = 0; //正确的是选项，0没有选项,-1未知 
                int time = -1;
                if (json!=null)
                {
                    if (!json.Get("remainingTime").IsNull())
                    {
                        //结束时间
                        time = json.Get("remainingTime").GetInt();
                    }
                    if (!json.Get("sceneId").IsNull())
                    {
                        sceneId = json.Get("sceneId").GetInt();
                    }
                    if (!json.Get("availableCount").IsNull())
                    {
                        availableCount = json.Get("availableCount").GetInt();
                    }
                }

                ExploreEntryController.OpenExplorePanel(sceneId, availableCount, time);
                // The entry panel ends only after the explore panel has been created.
                mRoot.End();
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("rune_level_tip2"),true);
            }
        }

        public static void OpenExplorePanel(int sceneId, int availableCount,int time)
        {
            GameObject explorePanel = AssetBundleLoad.Instance.CreateGameObject("ExplorePanel");
            ExploreController controller = new ExploreController(sceneId,availableCount,time);
            LSharpBehavior behavior = BaseBehavior.Create(explorePanel, controller);
            // The behavior is assigned before Start is called, so the controller already has it
            // when Start runs.
            controller.behavior_ = behavior;
            behavior.CallMethod("Start", true);
        }
    }
}
