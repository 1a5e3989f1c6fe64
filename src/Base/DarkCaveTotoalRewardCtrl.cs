/*
 * Shows the window of accumulated dark cave rewards and lets the player claim them. The
 * constructor finds its widgets, sets localized text, builds one item cell per reward from
 * DarkCaveManager's stored reward info, and hooks the two buttons. Claiming sends
 * DARK_CAVE_ON_GET_REWARD. On success it applies the currency through RewardManager, clears the
 * manager's stored info, runs the optional callback and ends the window. Closing only ends the
 * window.
 */
using UnityEngine;
using Base;


namespace Base
{
    public class DarkCaveTotoalRewardCtrl
    {
        /// <summary>
        /// Prefab name that Create loads through AssetBundleLoad.
        /// </summary>
        const string GUI_PATH = "DarkCaveTotalRewardsPanel";
        LSharpBehavior mBehavior;
        UIComponent mRoot;

        UILabel titleLabel;
        GameObject rewardPreObj;            // 奖励预设体
        UITable table;                      // 奖励表格
        UILabel getRewardLabel;             // 领取奖励按钮文本
        GameObject getRewardObj;            // 领取奖励按钮对象
        UILabel returnLabel;                // 返回按钮文本   
        GameObject returnObj;               // 返回按钮对象

        /// <summary>
        /// Set through SetDelegate and run only after a successful claim, not on close.
        /// </summary>
        SystemDelegate.VoidDelegate Callback_;

        //================================
        // 构造函数
        //================================
        public DarkCaveTotoalRewardCtrl(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

            titleLabel = mBehavior.GetLabel("TotalRewardWindowTitle");
            rewardPreObj = mBehavior.GetCtrl("reward_item");
            table = mBehavior.GetTabel("reward_table");
            getRewardLabel = mBehavior.GetLabel("OnkeyGetRewardBtnLab");
            getRewardObj = mBehavior.GetCtrl("oneKeyGetRewardBtn");
            returnLabel = mBehavior.GetLabel("BackBtnLab");
            returnObj = mBehavior.GetCtrl("BackBtn");


            // 初始化文本
            titleLabel.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_total_reward_title.ToString());
            getRewardLabel.text = LanguageManager.GetInstance().GetText("get_all_vitality");
            returnLabel.text = LanguageManager.GetInstance().GetText("back_title");

            // Rewards are built in the constructor, so they reflect the manager's state when the
            // window is created.
            InitTotalReward();
            UIEventListener.Get(getRewardObj).onClick = OnGetReward;
            UIEventListener.Get(returnObj).onClick = OnClose;
        }

        //================================
        // 创建控制器
        //================================
        public static DarkCaveTotoalRewardCtrl Create()
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            DarkCaveTotoalRewardCtrl ctrl = BaseBehavior.GetControllerObj<DarkCaveTotoalRewardCtrl>(obj);
            return ctrl;
        }

        //================================
        // 初始化总奖励
        //================================
        void InitTotalReward()
        {
            RewardInfo totalInfo = DarkCaveManager.GetInstance().GetTotalRewardInfo();
            // With no stored reward info, the table stays empty and is not repositioned.
            if (totalInfo == null)
            {
                return;
            }

            foreach (KnapsackItem item in totalInfo.GetDarkCaveRewardItems().Values)
            {
                // Clones the template under the table for each reward item; the two false flags
                // are passed through to KnapsackItemController.
                KnapsackItemController.Create(rewardPreObj, table.gameObject, item,false,false);
            }
            // Lays out the table once, after all cells have been added.
            table.Reposition();
        }

        //================================
        // 领取奖励
        //================================
        void OnGetReward(GameObject go)
        {
            // The request carries no fields; the reply goes to either the success or the failure
            // handler.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.DARK_CAVE_ON_GET_REWARD, OnGetRewardSuccess, OnGetRewardFail);
            SocketManager.GetInstance().Send(command);
        }

        //================================
        // 领取奖励成功回调
        //================================
        void OnGetRewardSuccess(JsonValue jsonData)
        {
            RewardManager.GetInstance().ProcessCurrency(jsonData,true,false);
            // Clearing the stored info empties any later window, but SetTotalRewardInfo leaves
            // hasDarkCaveReward unchanged on null.
            DarkCaveManager.GetInstance().SetTotalRewardInfo(null);
            if (Callback_ != null)
            {
                // The callback runs before the window ends.
                Callback_();
            }
            mRoot.End();
        }

        //================================
        // 领取奖励失败回调
        //================================
        void OnGetRewardFail(JsonValue jsonData)
        {
        }

        public void SetDelegate(SystemDelegate.VoidDelegate Callback)
        {
            // Replaces any earlier callback.
            Callback_ = Callback;
        }

        //================================
        // 关闭按钮回调
        //================================
        void OnClose(GameObject go)
        {
            mRoot.End();
        }
    }

}
