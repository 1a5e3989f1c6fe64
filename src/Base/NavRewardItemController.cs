/*
 * Shows an entry for the first navigation reward whose guide condition currently allows it, and
 * hides itself when none does. The constructor wires a click and three notification events, and
 * each event re-runs Init to pick the reward again. A click opens the reward panel with Init as
 * its callback, so the panel can make this entry re-evaluate. OnDestroy removes the listeners and
 * destroys the entry.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
namespace Base
{
    public class NavRewardItemController
    {


        public UILabel title1;

        public UILabel title2;

        public UISprite icon;

        public GameObject rewardObj;
        public GameObject storyObj;

        private KnapsackIconView mIconView;

        private NavigationRewardData mData;

        private LSharpBehavior mBehavior;

        private SystemDelegate.VoidDelegate mCallBack;

        public NavRewardItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
            Init();
        }

	    private void InitModel()
        { 
            title1 = mBehavior.GetLabel("nav_title1");
            title2 = mBehavior.GetLabel("nav_title2");
            icon = mBehavior.GetSprite("icon_sprite");
            rewardObj = mBehavior.GetCtrl("icon_obj");
            storyObj = mBehavior.GetCtrl("story_obj");
            mIconView = icon.GetComponent<KnapsackIconView>();
        }

        private void ListenerEvent()
        {
            UIEventListener.Get(mBehavior.gameObject).onClick = OnShowPanel;
            EventNotificationCenter.GetInstance().AddListener("cost_info_event", Init);
            // RefreshInfo only adapts this typed event to Init and ignores its payload.
            EventNotificationCenter.GetInstance().AddListener<JsonValue>("add_new_eidolon", RefreshInfo);
            EventNotificationCenter.GetInstance().AddListener("refresh_activity", Init);
        }

        private void RefreshInfo(JsonValue data)
        {
            Init();
        }


        public void SetCallBack(SystemDelegate.VoidDelegate callBack)
        {
            mCallBack = callBack;
        }

        private void Init()
        {
            // Returns early when an event arrives for an entry whose behaviour or object is gone.
            if(mBehavior == null || mBehavior.gameObject == null)
            {
                return;
            }

            mData = GetCurRewardData();
            if (mData == null)
            {
                mBehavior.gameObject.SetActive(false);
                return;
            }
            ShowView();
            
            
        }

        private void ShowView()
        {
            mBehavior.gameObject.SetActive(true);
            rewardObj.SetActive(true);
            storyObj.SetActive(false);
            title1.text = LanguageManager.GetInstance().GetText(mData.GetTitle1());
            title2.text = LanguageManager.GetInstance().GetText(mData.GetTitle2());
            RewardInfo rewardInfo = RewardInfo.CreateRewardInfo(mData.GetBgInfo());

            // With no reward items the icon is not refreshed. The story marker replaces it when a
            // story id is set; otherwise the reward object stays shown with whatever icon it
            // already had.
            if (rewardInfo.GetItems().Count <= 0)
            {
                if (mData.GetStoryId() > 0)
                {
                    storyObj.SetActive(true);
                    rewardObj.SetActive(false);
                }
                return;
            }

            // Only the first reward item's type is shown in the icon.
            KnapsackItem itme = rewardInfo.GetItems()[0];
            mIconView.Refresh(itme.GetItemType(),false);
           
        }

        private NavigationRewardData GetCurRewardData()
        {
            Dictionary<int, NavigationRewardData> datas =  NavigationDataManager.instance.GetRewardDatas();
            // Returns the first reward, in the dictionary's enumeration order, that passes
            // IsShowGuideReward, or null when none does.
            foreach(KeyValuePair<int,NavigationRewardData> item in datas)
            {
                if(GuideCondition.IsShowGuideReward(item.Value,false))
                {
                    return item.Value;
                }
            }

            return null;
        }

        public void OnDestroy()
        {
            // Removes the same three listeners added in ListenerEvent before the object is
            // destroyed; nothing happens when mBehavior is null.
            if (mBehavior != null)
            {
                EventNotificationCenter.GetInstance().RemoveListener("cost_info_event", Init);
                EventNotificationCenter.GetInstance().RemoveListener<JsonValue>("add_new_eidolon", RefreshInfo);
                EventNotificationCenter.GetInstance().RemoveListener("refresh_activity", Init);
                Object.Destroy(mBehavior.gameObject);
            }
        }



        private void OnShowPanel(GameObject go)
        {
            if(mData ==  null)
            {
                return;
            }
            // Passing Init as the callback lets the panel make this entry pick its reward again.
            NavRewardPanelController controller = NavRewardPanelController.Create();
            controller.Init(mData,Init);

        }
    }
}
