/*
 * Runs the detail pop-up for one navigation reward, with two descriptions, the first reward item's
 * icon or a story marker, a go button and a closing background. Create instantiates it, and Init
 * must then be given the reward data and an optional callback. The go button re-checks whether the
 * reward should still be shown. If not, it calls the callback and closes; otherwise it starts
 * navigation along the reward's path and closes.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Base
{
    public class NavRewardPanelController
    {

        private const string NAV_REW_PATH = "NavRewardPanel";

        public UILabel desc1;

        public UILabel desc2;

        public UISprite icon;

        public GameObject navGoBtn;

        public GameObject closeBg;

        public GameObject rewardObj;

        public GameObject storyObj;

        private BJLanguageTextPair mNavGoLabel;

        private KnapsackIconView mIconView;

        private LSharpBehavior mBehavior;

        private NavigationRewardData mData;

        private UIComponent mRoot;

        private SystemDelegate.VoidDelegate mCallBack;

        private Camera mCamera;
        public NavRewardPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
        }

	    private void InitModel()
        {
            mCamera = UIManager.GetInstance().camera3D;
            mRoot = mBehavior.GetComponent<UIComponent>();
            mNavGoLabel = mBehavior.GetTextPair("nav_go_lab");
            mNavGoLabel.Refresh();
            desc1 = mBehavior.GetLabel("nav_rew_desc_1");
            desc2 = mBehavior.GetLabel("nav_rew_desc_2");
            navGoBtn = mBehavior.GetCtrl("nav_go_btn");
            icon = mBehavior.GetSprite("icon_sprite");
            closeBg = mBehavior.GetCtrl("closeBg");
            rewardObj = mBehavior.GetCtrl("icon_obj");
            storyObj = mBehavior.GetCtrl("story_obj");
            mIconView = icon.GetComponent<KnapsackIconView>();
        }

        private void ListenerEvent()
        {
            UIEventListener.Get(navGoBtn).onClick = OnNavGo;
            UIEventListener.Get(closeBg).onClick = OnClose;
        }

        public static NavRewardPanelController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(NAV_REW_PATH);
            NavRewardPanelController controller = BaseBehavior.GetControllerObj<NavRewardPanelController>(go);
            return controller;
        }

        /// <summary>
        /// Null data ends the pop-up at once, which needs a UIComponent on the root. A null
        /// callback leaves any callback stored earlier in place.
        /// </summary>
        public void Init(NavigationRewardData data,SystemDelegate.VoidDelegate calBack)
        {
            mData = data;
            if(mData == null)
            {
                mRoot.End();
                return;
            }
            ShowView();
            if(calBack != null)
            {
                mCallBack = calBack;
            }
        }

        public void OnClose(GameObject go)
        {
            
            DestroyMe();
        }

        /// <summary>
        /// Prefers ending through the UIComponent and falls back to destroying the GameObject; it
        /// does nothing when neither is present.
        /// </summary>
        public void DestroyMe()
        {
            if (mRoot != null)
            {
                mRoot.End();
            }
            else if (mBehavior != null)
            {
                Object.Destroy(mBehavior.gameObject);
            }
        }

        private void ShowView()
        {
            desc1.text = LanguageManager.GetInstance().GetText(mData.GetDesc1());
            desc2.text = LanguageManager.GetInstance().GetText(mData.GetDesc2());
            rewardObj.SetActive(true);
            storyObj.SetActive(false);

            // No reward items shows the story marker only when a story id is set; otherwise the
            // icon keeps whatever it already showed.
            RewardInfo rewardInfo = RewardInfo.CreateRewardInfo(mData.GetBgInfo());
            if (rewardInfo.GetItems().Count <= 0)
            {
                if (mData.GetStoryId() > 0)
                {
                    storyObj.SetActive(true);
                    rewardObj.SetActive(false);
                }

                return;
            }

            KnapsackItem itme = rewardInfo.GetItems()[0];
            mIconView.Refresh(itme.GetItemType(),false);

        }

        private bool IsEndActivity()
        {
            if (mData != null)
            {
                if (mData.GetActivityEventId() <= 0)
                {
                    return false;
                }

                ActivityEventData eventData =ActivityDataManager.instance.GetDataByEventId(mData.GetActivityEventId());

                if (eventData == null)
                {

                    return true;
                }
            }
            return false;
        }

        private void OnNavGo(GameObject go)
        {

            if (mData == null)
            {
                return;
            }
            
            // The reward may have stopped qualifying since the panel opened. The callback then
            // lets the opener, such as the list entry's Init, re-evaluate before the pop-up
            // closes.
            if (!GuideCondition.IsShowGuideReward(mData,false))
            {
                if (mCallBack != null)
                {
                    mCallBack();
                }
                DestroyMe();
                return;
            }
            // Navigation starts from the reward's path id before the pop-up is destroyed.
            NavigationStepData stepData = NavigationDataManager.instance.GetNavPathConfig( mData.GetPathId());
            NavigationDataManager.instance.StartNav(stepData);
            DestroyMe();

        }
    }
}
