/*
 * Base controller for the extra-battle victory panel. The constructor looks up the header
 * template, the header grid, three button text pairs and the back, again and confirm buttons, then
 * wires the clicks. RefreshBattleMemberInfo adds one header per view agent on the side the player
 * controls. OnBack returns to the previous scene, and OnConfirm destroys the panel and restores
 * the UI context. OnAgain sends a battle start command built from the protected fields
 * remainCount, battleStartCode and storyId, and routes the reply to the virtual BattleSuccess.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BattleUI
{
public class ExtraBattleWinController
{
    protected GameObject confirmBtn;
    protected GameObject againBtn;
    protected GameObject backBtn;
    protected GameObject preItem;
    protected UIGrid itemPrent;
    protected int remainCount;
    protected short battleStartCode;
    protected int storyId;

	protected LSharpBehavior behavior_;

	protected BJLanguageTextPair[] mButtons = new BJLanguageTextPair[3];
    public ExtraBattleWinController(LSharpBehavior behavior)
    {
		behavior_ = behavior;

        preItem = behavior_.GetCtrl("header_item");
        itemPrent = behavior_.GetGrid("battle_headers");
		mButtons[0] = behavior_.GetTextPair("battle_ui_back_to_city");
		mButtons[1] = behavior_.GetTextPair("battle_ui_again");
		mButtons[2] = behavior_.GetTextPair("battle_ui_confirm");
		confirmBtn = behavior_.GetCtrl("confirm_btn");
		againBtn = behavior_.GetCtrl("next_btn");
		backBtn = behavior_.GetCtrl("back_btn");

        UIEventListener.Get(confirmBtn).onClick = OnConfirm;
        UIEventListener.Get(againBtn).onClick = OnAgain;
        UIEventListener.Get(backBtn).onClick = OnBack;
		RefreshButtonTips();
    }

    protected void RefreshBattleMemberInfo(JsonValue json)
    {
        int exp = 0;
        JsonValue rewardJson = json.Get("rewardExps");
        if (rewardJson != null && !rewardJson.IsNull())
        {
            // The exp stays 0 when "rewardExps" is absent or null. Only the non-hero entries
            // receive it.
            exp = JsonUtility.GetInt(rewardJson, "eidolonExp");

        }

        // When the battle context is reverted, the other side's agents are listed as the player's.
        bool isPlayer = !TBBattleContext.GetInstance().IsRevert();
        List<TBDViewAgent> agentViewList = TBViewBattleData.GetInstance().playerModel.GetAllViewAgent(isPlayer);

        foreach (TBDViewAgent viewAgent in agentViewList)
        {
            bool isLvUp = false;
            AgentProxy agentProxy = viewAgent.GetAgentProxy();
            int modelId = agentProxy.GetModelId();
            
            if (agentProxy.GetAgentInfo().IsHero())
            {
                // The hero entry uses the current exp percent as both start and end, 0 as the
                // shown level and no level-up. It is the only call that passes the trailing true.
                float per = HeroManager.GetInstance().GetCurrentExpPercent();
                int newLv = HeroManager.GetInstance().GetLevel();
                int endShowLv = 0;
                float endPer = per;
                BattleHeaderItemController.Create(preItem, itemPrent.gameObject, PlayerInfo.GetInstance().GetIcon(), newLv, endShowLv, per, endPer, isLvUp, true);
            }
            else
            {
                float per = EidolonManager.GetInstance().GetCurrentEidolonExpPercent(modelId);
                int lv = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(modelId).GetLevel();
                // Both level reads use the same current info. For example, level 12 gives lv =
                // newLv = 12, so endPer equals the current percent and isLvUp stays false.
                int newLv = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(modelId).GetLevel();
                float endPer = EidolonManager.GetInstance().GetCurrentEidolonExpPercent(modelId) + newLv - lv;
                if (lv != newLv)
                {
                    isLvUp = true;
                }
                // A float differs from itself only when it is NaN. In that case both bars are set
                // to 1.
                if (per != per)
                {
                    per = 1;
                    endPer = 1;
                }
                BattleHeaderItemController.Create(preItem, itemPrent.gameObject, modelId, newLv, exp, per, endPer, isLvUp);
            }
        }
        // Reposition runs once, after every header has been added.
        itemPrent.Reposition();
    }


	protected void RefreshButtonTips()
	{
		foreach (BJLanguageTextPair textPair in mButtons)
		{
			// Null entries are skipped, so a text pair not found by name does not stop the others
			// refreshing.
			if (textPair != null) textPair.Refresh();
		}
	}

    public void OnBack(GameObject o)
    {
        CameraManager.GetInstance().cameraNode.SetActive(false);
        ReductionManager.GetInstance().SetReductNaviPath(null);
        BaseBattleSceneHandler.BackPreScene();
    }

    public void OnConfirm(GameObject o)
    {
        CameraManager.GetInstance().cameraNode.SetActive(false);
        GameObject.Destroy(behavior_.gameObject);
        HTSceneManager.GetInstance().RecoveryUIContext();
    }

    public void OnAgain(GameObject go)
    {
        // With zero or fewer challenges left, a weak tip is shown and nothing is sent.
        if (remainCount <= 0)
        {
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("challenge_count_not_enough"));
            return;
        }
        // The reply goes to BattleSuccess, which does nothing here and is meant to be overridden.
        SocketNetCommand command = new SocketNetCommand(battleStartCode, BattleSuccess);
        command.AddField("id", storyId);
        SocketManager.GetInstance().Send(command);
    }

    public virtual void BattleSuccess(JsonValue json)
    {

    }
}
}
