/*
 * Shows a rounds introduction before a grapple battle, then loads the battle. Create loads the
 * panel under the UI anchor, and Init binds its labels and member templates. RefreshUI then fills
 * both sides from the target JSON stored in EidolonGrappleManager for the round given by
 * battleCount. WaitLoad loads the battle scene three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Base;

namespace Base
{
    public class GrappleRoundsController
    {

        protected const string GRAPPLE_ROUNDS_PATH = "grappleFightRounds";
        protected LSharpBehavior mBehaviour;
        protected BattlePlayerScene battleScene_;

        UILabel attackVipLabel;
        UILabel attackName;
        UILabel attackPowerText;
        UILabel attackPowerVal;
        UILabel attackPowerVal1;
        UISprite attackBuffIcon;
        UILabel defendVipLabel;
        UILabel defendName;
        UILabel defendPowerText;
        UILabel defendPowerVal;
        UILabel defendPowerVal1;
        UISprite defendBuffIcon;

        UILabel roundsNumLab;

        GameObject attackItem;
        GameObject attackParent;
        GameObject defendItem;
        GameObject defendParent;

        public GrappleRoundsController(LSharpBehavior behavior)
        {
            mBehaviour = behavior;
        }

        /// <summary>
        /// battleCount is a 1-based round number; the ready panel passes 1.
        /// </summary>
        public static GrappleRoundsController Create(BattlePlayerScene battleScene, int battleCount)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(GRAPPLE_ROUNDS_PATH);
            NGUIUtility.SetParent(obj, UIManager.GetInstance().GetUIAnchor());
            GrappleRoundsController controller = BaseBehavior.GetControllerObj<GrappleRoundsController>(obj);
            controller.Init(battleScene, battleCount);
            return controller;
        }

        /// <summary>
        /// All lookups finish before RefreshUI uses them, and the load coroutine starts last.
        /// </summary>
        public void Init(BattlePlayerScene battleScene, int battleCount)
        {
            battleScene_ = battleScene;
            attackVipLabel = mBehaviour.GetLabel("player_val_vip");
            attackName = mBehaviour.GetLabel("player_val_name");
            attackPowerText = mBehaviour.GetLabel("player_power");
            attackPowerVal = mBehaviour.GetLabel("player_val_power");
            attackPowerVal1 = mBehaviour.GetLabel("player_val_power1");
            attackBuffIcon = mBehaviour.GetSprite("attack_buff");
            defendVipLabel = mBehaviour.GetLabel("defend_val_vip");
            defendName = mBehaviour.GetLabel("defend_val_name");
            defendPowerText = mBehaviour.GetLabel("defend_power");
            defendPowerVal = mBehaviour.GetLabel("defend_val_power");
            defendPowerVal1 = mBehaviour.GetLabel("defend_val_power1");
            defendBuffIcon = mBehaviour.GetSprite("defend_buff");

            roundsNumLab = mBehaviour.GetLabel("fight_rounds_num_label");

            attackItem = mBehaviour.GetCtrl("attack_team_member_item");
            attackParent = mBehaviour.GetCtrl("attack_team_member_parent");
            defendItem = mBehaviour.GetCtrl("defend_team_member_item");
            defendParent = mBehaviour.GetCtrl("defend_team_member_parent");
            RefreshUI(battleCount);

            mBehaviour.StartCoroutine(WaitLoad());
        }

        /// <summary>
        /// The three-second wait is fixed; the scene loads after it whether or not anything else
        /// happens on the panel.
        /// </summary>
        IEnumerator WaitLoad()
        {
            yield return new WaitForSeconds(3f);
            HTSceneManager.GetInstance().LoadScene(battleScene_);
        }

        /// <summary>
        /// Reads the defendJson and attackJson parts of the target JSON built by the ready panel,
        /// using team index battleCount - 1 on both sides. Each side's power is the sum of
        /// battleCombat over its members with ids above zero.
        /// </summary>
        void RefreshUI(int battleCount)
        {
            JsonValue json = EidolonGrappleManager.GetInstance().GetTargetJson();
            attackPowerText.text = LanguageManager.GetInstance().GetText("team_power_text");
            defendPowerText.text = LanguageManager.GetInstance().GetText("team_power_text");

            // The localized format string gets battleCount as its single argument.
            string str = string.Format(LanguageManager.GetInstance().GetText("grapple_fight_rounds_num"), battleCount);
            roundsNumLab.text = str;

            JsonValue defendJson = json.Get("defendJson");
            defendName.text = defendJson.Get("name").GetString();
            defendVipLabel.text = "VIP." + defendJson.Get("vipLevel").GetInt();
            JsonValue defendFightingInfo = defendJson.Get("fightingInfo");
            // The buff sprite name is read as a string from attackBuff.
            defendBuffIcon.spriteName = defendFightingInfo.Get("attackBuff").GetString();
            JsonValue defendTeam = defendFightingInfo.Get("attackTeams").Get(battleCount - 1);
            JsonValue defendMemberInfoJ = defendFightingInfo.Get("memberInfoJo");
            int defendPowerNum = 0;

            // Ids of zero or less are skipped. Example: ids [12, 0, 7] with combats 300 and 450
            // create two items and show 750.
            for(int i = 0; i < defendTeam.GetLength(); ++i)
            {
                int itemId = defendTeam.Get(i).GetInt();
                if(itemId > 0)
                {
                    defendPowerNum += defendMemberInfoJ.Get(itemId.ToString()).Get("battleCombat").GetInt();
                    // Each member item also receives the defender's name.
                    GrappleRoundsItemController.Create(defendParent, defendItem, defendMemberInfoJ.Get(itemId.ToString()), defendJson.Get("name").GetString());
                }
            }

            // Repositioned once, after all defending items are created.
            defendParent.GetComponent<UIGrid>().Reposition();

            defendPowerVal.text = defendPowerNum.ToString();
            defendPowerVal1.text = defendPowerNum.ToString();


            // The attack side reads the keys that GrappleFightReadyController.ToJson writes, not
            // the server's fightingInfo layout.
            JsonValue attackJson = json.Get("attackJson");
            attackVipLabel.text = "VIP." + attackJson.Get("attackVip").GetInt();
            attackName.text = attackJson.Get("attackName").GetString();
            // attackBuffId is read as a string here, while the ready panel fills it with an array
            // from GetAttackBuffsJson.
            attackBuffIcon.spriteName = attackJson.Get("attackBuffId").GetString();
            JsonValue attackMemberInfoJ = attackJson.Get("attackMemberInfoJ");
            JsonValue attackTeamJ = attackJson.Get("attackTeam").Get(battleCount - 1);
           
            int attackPowerNum = 0;

            for(int i = 0; i < attackTeamJ.GetLength(); ++i)
            {
                int itemId = attackTeamJ.Get(i).GetInt();
                if(itemId > 0)
                {
                    attackPowerNum += attackMemberInfoJ.Get(itemId.ToString()).Get("battleCombat").GetInt();
                    GrappleRoundsItemController.Create(attackParent, attackItem, attackMemberInfoJ.Get(itemId.ToString()), attackJson.Get("attackName").GetString());
                }
            }

            attackParent.GetComponent<UIGrid>().Reposition();

            attackPowerVal.text = attackPowerNum.ToString();
            attackPowerVal1.text = attackPowerNum.ToString();
        }
    }
}
