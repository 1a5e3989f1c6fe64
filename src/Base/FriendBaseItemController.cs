/*
 * Base controller for one row of a friend list. It looks up the row's widgets by name, fills them
 * from a FriendInfo, and offers handlers for visiting that friend or battling them. The battle
 * path sends a request with the player's id and the friend's uid, then builds and loads a battle
 * scene from the reply. Init must run before the handlers, since they read friendInfo_.
 */
using System;

using UnityEngine;

namespace Base
{
    public class FriendBaseItemController
    {
        /// <summary>
        /// Blocks repeat battle requests: it is cleared on click and set again only in
        /// SuccessFriendsPlay, so clicks are ignored until a reply arrives.
        /// </summary>
        private bool isClickOne = true;
        protected GameObject iconReplace;     //icon根节点
        protected UILabel lvLabel;            //等级
        protected UILabel nameLabel;          //名字
        protected BJLanguageTextPair lastLoginLabel;      //最后登录时间
        protected BJLanguageTextPair fightPowerLabel;     //"战斗力"文本
        protected UILabel powerNumLabel;      //战斗力数字

        protected GameObject firstBtn;        //按钮1
        protected GameObject secondBtn;       //按钮2
        protected GameObject threeBtn;        //按钮3
        protected GameObject fourBtn;        //按钮4
        protected GameObject fiveBtn;        //按钮5
        protected UILabel firstBtnLabel;      //按钮文本
        protected UILabel secondBtnLabel;     //按钮文本
        protected UILabel threeBtnLabel;      //按钮文本
        protected UILabel fourBtnLabel;      //按钮文本
        protected UILabel fiveBtnLabel;      //按钮文本
        protected UISprite friend_five_btn_sprite;        //5号按钮图片
        protected UISprite friend_four_btn_sprite;        //4号按钮图片

        protected UILabel mVipLab;

        protected FriendInfo friendInfo_;
        private LSharpBehavior behavior_;


        public FriendBaseItemController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart();
        }

        /// <summary>
        /// This runs from the base constructor, so an override runs before the subclass constructor
        /// body and cannot rely on fields that body assigns. An override that skips base.InitStart
        /// leaves these widgets null.
        /// </summary>
        public virtual void InitStart()
        {
            mVipLab = behavior_.GetLabel("vip_level_lab");
            iconReplace = behavior_.GetCtrl("list_icon_repalce");
            lvLabel = behavior_.GetLabel("friend_player_level_label");
            nameLabel = behavior_.GetLabel("player_list_name_label");
            lastLoginLabel = behavior_.GetTextPair("time_of_final_login");
            fightPowerLabel = behavior_.GetTextPair("friend_fighting_capacity");
            powerNumLabel = behavior_.GetLabel("friend_fighting_num_label");
            firstBtn = behavior_.GetCtrl("friend_first_btn");
            secondBtn = behavior_.GetCtrl("friend_second_btn");
            threeBtn = behavior_.GetCtrl("friend_three_btn");
            fourBtn = behavior_.GetCtrl("friend_four_btn");
            fiveBtn = behavior_.GetCtrl("friend_five_btn");
            firstBtnLabel = behavior_.GetLabel("friend_first_btn_label");
            secondBtnLabel = behavior_.GetLabel("friend_second_btn_label");
            threeBtnLabel = behavior_.GetLabel("friend_three_btn_label");
            fourBtnLabel = behavior_.GetLabel("friend_four_btn_label");
            fiveBtnLabel = behavior_.GetLabel("friend_five_btn_label");
            friend_four_btn_sprite = behavior_.GetSprite("friend_four_btn_sprite");
            friend_five_btn_sprite = behavior_.GetSprite("friend_five_btn_sprite");
        }

        /// <summary>
        /// Keeps the info for the handlers and redraws the row; a later call with new info reuses
        /// the same widgets.
        /// </summary>
        public virtual void Init(FriendInfo info)
        {
            friendInfo_ = info;
            RefreshItem(info);
        }

        /// <summary>
        /// 刷新好友item信息
        /// </summary>
        /// <param name="friendInfo"></param>
        private void RefreshItem(FriendInfo friendInfo)
        {
            KnapsackIconView iconCon = iconReplace.GetComponent<KnapsackIconView>();
            iconCon.Refresh(friendInfo.iconId, 1, true);

            // Shows the VIP level as, e.g., VIP.5 for level 5.
            mVipLab.text = ("VIP." + friendInfo.mVipLevel);
            lvLabel.text = friendInfo.level.ToString();
            nameLabel.text = friendInfo.nickName;
            // GuildManager writes the elapsed-time text straight into the text pair's label.
            GuildManager.GetInstance().GetLastUpTime(friendInfo.fromLastUpdateTime, lastLoginLabel.label, false);
            fightPowerLabel.Refresh();
            powerNumLabel.text = friendInfo.fightPower.ToString();
        }

        public void OnVisit(GameObject go)
        {
            VisitManager.GetInstance().OnVisit(friendInfo_.uid.ToString());
        }

        public void OnClickBattleBtn(GameObject go)
        {
            if (isClickOne)
            {
                isClickOne = false;
                OnFightForPlay();
            }
        }

        public void OnFightForPlay()
        {
            // The friend's uid goes out as friendGpId, and SuccessFriendsPlay handles the reply.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_FRIENDSPLAY_BATTLE, SuccessFriendsPlay);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("friendGpId", GetFriendItemUid());
            SocketManager.GetInstance().Send(command);
        }

        private void SuccessFriendsPlay(JsonValue jsonData)
        {
            JsonValue playJson = jsonData.Get("battleParam");
            // The flag is added before Wrap and GetSceneName, so the json both receive already
            // carries isVideo = 1.
            playJson.Add("isVideo", 1);
            int isWin = jsonData.Get("isWin").GetInt();
            PlayerBattlePlaySceneHandler.Wrap(playJson, isWin);
            string sceneName = BattleSceneFactory.GetSceneName(TBBattleType.friendsPlayBattle, playJson);
            isClickOne = true;
            // The navigation path holds only FriendPanel and is set before the battle scene loads.
            JsonValue goNaviPath = JsonValue.Array();
            goNaviPath.Add("FriendPanel");
            ReductionManager.GetInstance().SetReductNaviPath(goNaviPath);
            var battleScene = new BattlePlayerScene(playJson, sceneName);
            battleScene.Init();
            // The current scene is recorded before LoadScene replaces it.
            battleScene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
            HTSceneManager.GetInstance().LoadScene(battleScene);
        }

        public int GetFriendItemUid()
        {
            return friendInfo_.uid;
        }

    }

}
