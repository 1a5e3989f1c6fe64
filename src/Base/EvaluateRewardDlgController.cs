/*
 * Shows the app-rating reward dialog. The constructor binds the widgets, reads the reward from the
 * game config, fills the reward grid, and then wires the two buttons. Confirm sends a network
 * request; when the reply arrives, the app rate is marked as done, the platform rating flow opens
 * and the dialog closes. Exit just closes the dialog.
 */
namespace Base
{
    using System.IO;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    public class EvaluateRewardDlgController
    {
        protected BJLanguageTextPair confirmTxt;
        protected GameObject confirmBtn;
        protected UILabel descLab;
        protected GameObject exitBtn;
        protected BJLanguageTextPair exitTxt;
        protected LSharpBehavior mBehavior;
        protected UIComponent mRoot;
        protected RewardInfo mRewardInfo;
        protected GameObject preTaskItemObj;
        protected GameObject rewardParent;
        private const string EVALUATEDLGPATH = "EvaluateRewardDlg";

        public EvaluateRewardDlgController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;
            // InitModel must run before ListenerEvent, because the handlers are attached to
            // buttons that InitModel looks up.
            this.InitModel();
            this.ListenerEvent();
        }

        public static EvaluateRewardDlgController Create()
        {
            GameObject asset = AssetBundleLoad.Instance.CreateGameObject("EvaluateRewardDlg");
            return BaseBehavior.GetControllerObj<EvaluateRewardDlgController>(asset);
        }

        protected void InitModel()
        {
            this.mRoot = this.mBehavior.GetComponent<UIComponent>();
            this.descLab = this.mBehavior.GetLabel("info_content_label");
            this.confirmTxt = this.mBehavior.GetTextPair("dialog_button_enter");
            this.confirmTxt.Refresh();
            this.exitTxt = this.mBehavior.GetTextPair("dialog_btn_close");
            this.exitTxt.Refresh();
            this.confirmBtn = this.mBehavior.GetCtrl("info_confirm_btn");
            this.exitBtn = this.mBehavior.GetCtrl("info_close_btn");
            // Item template, passed to KnapsackItemController.Create for each reward entry.
            this.preTaskItemObj = AssetBundleLoad.Instance.CreateGameObject("BaseTaskKnapsackItem");
            this.rewardParent = this.mBehavior.GetCtrl("reward_grid");
            // Config must be loaded before RefreshData, which reads mRewardInfo.
            this.LoadConfigVal();
            this.RefreshData();
        }

        protected void ListenerEvent()
        {
            UIEventListener.Get(this.confirmBtn).onClick = new UIEventListener.VoidDelegate(this.OnConfirm);
            UIEventListener.Get(this.exitBtn).onClick = new UIEventListener.VoidDelegate(this.OnExit);
        }

        private void LoadConfigVal()
        {
            // The config root is an array of key/value pairs. It is rebuilt into a keyed JsonValue
            // so appRateRewardInfo can be found by name. That value is a string of JSON, which is
            // parsed again to build the RewardInfo.
            JsonValue json = BJUtility.LoadJsonConfig("GameConfigValues").Get("root");
            JsonValue configMap = new JsonValue();
            for (int i = 0; i < json.GetLength(); i++)
            {
                JsonValue pair = json.Get(i);
                pair.Get("key").GetString();
                pair.Get("value").GetString();
                configMap.Add(pair.Get("key").GetString(), pair.Get("value"));
            }
            JsonValue rewardInfoJson = configMap.Get("appRateRewardInfo");
            this.mRewardInfo = new RewardInfo();
            this.mRewardInfo.InitRewardInfo(JsonUtility.ToObjectFromJS(rewardInfoJson.GetString()));
        }

        protected void OnConfirm(GameObject go)
        {
            // The request carries no payload; SuccessReward runs only once the reply arrives.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_GET_EVALUATEREWARD, new SystemDelegate.NetDelegate(this.SuccessReward));
            SocketManager.GetInstance().Send(command);
        }

        protected void OnExit(GameObject go)
        {
            this.mRoot.End();
        }

        protected void RefreshData()
        {
            this.descLab.text = LanguageManager.GetInstance().GetText("evaluate_reward");
            // One item per reward, each switched to the small atlas. The grid is repositioned
            // once, after all items have been added.
            for (int i = 0; i < this.mRewardInfo.GetItems().Count; i++)
            {
                GameObject go = KnapsackItemController.Create(this.preTaskItemObj, this.rewardParent, this.mRewardInfo.GetItems()[i], false, false);
                go.GetComponent<LSharpBehavior>().CallMethod("RefreshSmallAtlas", true);
            }
            this.rewardParent.GetComponent<UIGrid>().Reposition();
        }

        private void SuccessReward(JsonValue json)
        {
            // The reply body is not inspected.
            AchievementManager.GetInstance().SetAppRate(true);
            GamePlatform.GetInstance().RateApp();
            this.mRoot.End();
        }
    }
}
