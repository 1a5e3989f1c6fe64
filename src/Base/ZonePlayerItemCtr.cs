/*
 * Fills one zone activity entry with another player's icon, level, name and action, and handles
 * its two clicks. Init must run before any click, since the handlers read mPlayer and mParentCtr.
 * Clicking the icon opens a FriendInfoPanelController from the parent's mTempInfos cache keyed by
 * gpid, or requests the player from the server first and caches the reply. The go button passes
 * the gpid to the delegate given to Init.
 */
using UnityEngine;

namespace Base{
	/*玩家动态状态*/
	public class ZonePlayerItemCtr  {
		 
		private LSharpBehavior mBehavior;
		private KnapsackIconView mIcon;
		private UILabel mLevelLab;
		private UILabel mNameLab;
		private UILabel mShowActLab;
        private KnapsackIconView mFloewIcon;
        private UILabel mFLowerNum;
        private UILabel mAddValue;
        private GameObject mIconBg;
        private GameObject mGotoBtn;

        private ShowPlayer mPlayer;
        private SystemDelegate.StringDelegate mGoToZoneDel;
        private MainZonePanelCtr mParentCtr;

		/// <summary>
		/// Looks up the labels and icons by name and binds both click handlers once.
		/// </summary>
		public  ZonePlayerItemCtr( LSharpBehavior behavior )
		{
			mBehavior=behavior;
            mFLowerNum = mBehavior.GetLabel("item_num_label");
			mAddValue = mBehavior.GetLabel("addValueLab");
            mFloewIcon = mBehavior.GetCtrl("flower_item_icon").GetComponent<KnapsackIconView>();
			mIcon = mBehavior.GetCtrl("ItemIcon").GetComponent<KnapsackIconView>();
			mLevelLab = mBehavior.GetLabel("item_level_label");
			mNameLab=mBehavior.GetLabel("ItemNameLabel");
			mShowActLab=mBehavior.GetLabel("ItemActionLab");
			mGotoBtn = mBehavior.GetCtrl("ItemToZoneBtn");
            UIEventListener.Get(mIcon.gameObject).onClick = OnCreateInfoPanel;
            UIEventListener.Get(mGotoBtn).onClick = GoToZone;
		}
		/* 动态更新*/

		public void Init(ShowPlayer player,SystemDelegate.StringDelegate dele,MainZonePanelCtr parentCtr)
		{
            mParentCtr = parentCtr;
            mPlayer = player;
            mGoToZoneDel = dele;
            mIcon.Refresh(player.GetIcon(), 1, true);
			mLevelLab.text=player.GetLevel()+"";
			mNameLab.text=player.GetName();
            if (player.GetActType() == 1)     // 送花动作
            {
                // Flowers per unit of the action times the count, so 10 per unit sent 3 times
                // shows +30; the flower icon is the first cost item's type.
                int AddValue = WarehouseManager.GetInstance().GetFlowerActions()[mPlayer.GetActionId()].flower * mPlayer.GetNum();
                mFloewIcon.Refresh(WarehouseManager.GetInstance().GetFlowerActions()[mPlayer.GetActionId()].costinfo.GetCostItems()[0].GetItemType(), 1, true);
                mShowActLab.text = LanguageManager.GetInstance().GetText("SendYouFlower");
                mFLowerNum.text = player.GetNum() + "";
                mAddValue.text=LanguageManager.GetInstance().GetText("FlowerLab")+"+" + AddValue;
            }        
			else if(player.GetActType()==2) // 来观光
			{
				mShowActLab.text=LanguageManager.GetInstance().GetText("VisitedYourZone");
                // Visit and thumbs-up index the zone action table by the action type itself. Any
                // other type leaves the action and value labels unchanged.
                mAddValue.text=LanguageManager.GetInstance().GetText("PopularityLab")+"+" + WarehouseManager.GetInstance().GetZoneActions()[mPlayer.GetActType()].popularity;
			}
			else if(player.GetActType()==3) // 点赞
			{
				mShowActLab.text=LanguageManager.GetInstance().GetText("ThumbUpForYou");
                mAddValue.text=LanguageManager.GetInstance().GetText("PopularityLab")+"+" + WarehouseManager.GetInstance().GetZoneActions()[mPlayer.GetActType()].popularity;
			}

		}
		private void GoToZone(GameObject go)
		{
			if(mGoToZoneDel!=null)
			{
				mGoToZoneDel(mPlayer.GetGpid());
			}
		}
		private void OnCreateInfoPanel(GameObject go)
		{
			// No info panel for the local player's own entry.
			if(mPlayer.GetGpid()==PlayerInfo.GetInstance().GetGpId())
			{
				return;
			}
            if (mParentCtr.mTempInfos.ContainsKey(mPlayer.GetGpid()))
            {
                FriendInfoPanelController ctr = FriendInfoPanelController.Create(mParentCtr.mTempInfos[mPlayer.GetGpid()]);
                ctr.mMainzonePanelCtr = mParentCtr;
            }
            else
            {
                // Cache miss: SuccessOpen stores the reply in the parent's cache, so later clicks
                // open the panel without a request.
                SocketNetCommand getInfoCom = new SocketNetCommand(NetProtocol.SHOW_PLAYER_EVENT_ID, SuccessOpen, FailOpen);
                getInfoCom.AddField("targetGpId", mPlayer.GetGpid());
                getInfoCom.AddField("mbIndex", 0);
                getInfoCom.AddField("mbPageSize", 0);
                SocketManager.GetInstance().Send(getInfoCom);
            }
		}
        private void FailOpen(JsonValue json)
        {
        }

        private void SuccessOpen(JsonValue json)
        {
            FriendInfo info = new FriendInfo(json.Get("targetInfo"));
            mParentCtr.mTempInfos[mPlayer.GetGpid()] = info;
            FriendInfoPanelController ctr = FriendInfoPanelController.Create(mParentCtr.mTempInfos[mPlayer.GetGpid()]);
            ctr.mMainzonePanelCtr = mParentCtr;
        }
	}
}
