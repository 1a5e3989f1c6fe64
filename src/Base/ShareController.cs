/*
 * Drives a share-reward panel with a go-to-share button and a claim button that swaps to a greyed
 * variant once the reward is claimed. The constructor finds the widgets, wires the clicks, listens
 * for app_share_over and runs Refresh. Refresh copies the share and claim counts from HeroManager
 * into the fields that OnGetReward checks. A claim sends one socket request, and its reply raises
 * the claim count, processes the reward and refreshes the panel. Close must be called to remove
 * the listener and destroy the object.
 */
using UnityEngine;

namespace Base
{
    public class ShareController 
    {
        private LSharpBehavior mBehavior;
        private GameObject goBtnObj;
        private UILabel goBtnLab;
        private GameObject getRewardBtnObj;
        private UILabel getRewardBtnLab;
        private GameObject grayGetRewardBtnObj;
        private UILabel grayGetRewardBtnLab;
        private GameObject rewardPrefab;
        private GameObject rewardParent;

        private int appShareCount;
        private int appShareRecvRewardCount;

        public ShareController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            goBtnObj = mBehavior.GetCtrl("go_btn");
            goBtnLab = mBehavior.GetLabel("go_btn_lab");
            getRewardBtnObj = mBehavior.GetCtrl("get_reward_btn");
            getRewardBtnLab = mBehavior.GetLabel("get_reward_btn_lab");
            grayGetRewardBtnObj = mBehavior.GetCtrl("gray_get_reward_btn");
            grayGetRewardBtnLab = mBehavior.GetLabel("gray_get_reward_btn_lab");

            UIEventListener.Get(goBtnObj).onClick = OnGoShare;
            UIEventListener.Get(getRewardBtnObj).onClick = OnGetReward;

            EventNotificationCenter.GetInstance().AddListener("app_share_over", Refresh);

            Refresh();
        }

        public static ShareController Create(GameObject parent,string goName)
        {
            // The prefab is loaded by the given name and cloned under parent, and the controller
            // comes from the clone's behaviour.
            var go = AssetBundleLoad.Instance.LoadObject<GameObject>(goName, ".prefab");
            var goNew = NGUITools.AddChild(parent, go);
            return BaseBehavior.GetControllerObj<ShareController>(goNew);
        }

        private void OnGoShare(GameObject go)
        {
        }

        private void OnGetReward(GameObject go)
        {
            // Uses the counts cached by the last Refresh. No share gives the not-enough tip, an
            // earlier claim gives the already-claimed tip, and only a share with no claim sends
            // the request.
            if (appShareCount > 0)
            {
                if (appShareRecvRewardCount <= 0)
                {
                    CallGetReward();
                }else{
                    WeakTipController.Create(LanguageManager.GetInstance().GetText("app_share_has_get_reward"), true);
                }
            }else{
                WeakTipController.Create(LanguageManager.GetInstance().GetText("app_share_count_no_enough"), true);
            }
        }

        private void CallGetReward()
        {
            var cmd = new SocketNetCommand(NetProtocol.ON_APP_SHARE_RECV_REWARD, CallOver);
            SocketManager.GetInstance().Send(cmd);
        }

        private void CallOver(JsonValue json)
        {
            // The claim count is raised locally before Refresh runs, so Refresh sees a count above
            // zero and shows the greyed button.
            HeroManager.GetInstance().AddAppShareRecvRewardCount();
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            Refresh();
        }

        private void InitReward()
        {
            KnapsackItemController.Create(rewardPrefab, rewardParent, KnapsackItem.Create(1002, 0, 50), false, false);
        }

        private void Refresh()
        {
            // A count higher than the cached one shows the share-done tip. Because appShareCount
            // starts at 0, the first Refresh also shows that tip whenever a share is already
            // recorded.
            if(HeroManager.GetInstance().GetAppShareCount() > appShareCount)
            {
                var str = LanguageManager.GetInstance().GetText("share_over_tip");
                WeakTipController.Create(str, true);
            }
            appShareCount = HeroManager.GetInstance().GetAppShareCount();
            appShareRecvRewardCount = HeroManager.GetInstance().GetAppShareRecvRewardCount();
            if (appShareCount > 0)
            {
                if(appShareRecvRewardCount > 0)
                {
                    getRewardBtnObj.SetActive(false);
                    grayGetRewardBtnObj.SetActive(true);
                    grayGetRewardBtnLab.text = LanguageManager.GetInstance().GetText("story_star_box_already_fetch");
                }else{
                    getRewardBtnObj.SetActive(true);
                    grayGetRewardBtnObj.SetActive(false);
                    getRewardBtnLab.text = LanguageManager.GetInstance().GetText("achieve_item_get_label");
                }
            }else{
                // With no share yet, the active claim button still shows, so a click on it reaches
                // the not-enough tip in OnGetReward.
                getRewardBtnObj.SetActive(true);
                grayGetRewardBtnObj.SetActive(false);
                getRewardBtnLab.text = LanguageManager.GetInstance().GetText("achieve_item_get_label");
            }
            goBtnLab.text = LanguageManager.GetInstance().GetText("app_share_go_to_share");
        }

        public void Close()
        {
            // The listener added in the constructor is removed only here.
            EventNotificationCenter.GetInstance().RemoveListener("app_share_over", Refresh);

            if (mBehavior != null && mBehavior.gameObject != null)
            {
                mBehavior.gameObject.SetActive(false);
                GameObject.Destroy(mBehavior.gameObject);
            }
        }
    }

}
