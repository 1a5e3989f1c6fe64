/*
 * Builds one entry of the grapple top-player display from a player's JSON. The constructor looks
 * up the widgets, Create places a copy of the prefab in a row, and Init fills the labels and loads
 * a 3D model. The model shown belongs to the attack-team member with the highest battle combat,
 * looked up in the player's member info.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class EidolonGrappleTopItemController
    {
        LSharpBehavior mBehaviour;
        UISprite mGdsn;
        UISprite rankIcon;
        UISprite mPowerBg;
        UILabel vipLabel;
        UILabel playerName;
        UILabel rankLevelLabel;
        BJLanguageTextPair pointText;
        BJLanguageTextPair powerText;
        GameObject modleSize;
        /// <summary>
        /// The highest combat seen so far; it starts at 0, so the first member with an id above 0
        /// qualifies.
        /// </summary>
        int mHighBattleCom;
        /// <summary>
        /// Model id kept if no member replaces it; ids 1 and 2 load as heroes with equipment.
        /// </summary>
        int mPlayerId = 1;
        public EidolonGrappleTopItemController(LSharpBehavior behaviour)
        {
            mBehaviour = behaviour;
            mGdsn = mBehaviour.GetSprite("gdsn");
            rankIcon = mBehaviour.GetSprite("rank_icon");
            mPowerBg = mBehaviour.GetSprite("power_bg");

            vipLabel = mBehaviour.GetLabel("vip_level_label");
            playerName = mBehaviour.GetLabel("grapple_player_name");
            rankLevelLabel = mBehaviour.GetLabel("player_rank_level_label");
            pointText = mBehaviour.GetTextPair("player_point_label");
            powerText = mBehaviour.GetTextPair("player_power_label");

            modleSize = mBehaviour.GetCtrl("player_modle_size");
        }
        /// <summary>
        /// Each rank step shifts the copy 372 units right, and isFirst also raises it 65 units. For
        /// numRank 2 the offset is (744, 0, 0), or (744, 65, 0) with isFirst.
        /// </summary>
        public static EidolonGrappleTopItemController Create(GameObject parent, GameObject prefab, JsonValue json, int numRank, bool isFirst = false)
        {
            GameObject go = NGUITools.AddChild(parent,prefab);
            go.SetActive(true);
            if (isFirst)
            {
                UnityEngine.Vector3 pos = new UnityEngine.Vector3(372 * numRank, 65, 0);
                go.transform.localPosition += pos;
            }
            else
            {
                UnityEngine.Vector3 pos = new UnityEngine.Vector3(372 * numRank, 0, 0);
                go.transform.localPosition += pos;
            }

            EidolonGrappleTopItemController eidolonGrappleTopItemController = BaseBehavior.GetControllerObj<EidolonGrappleTopItemController>(go);
            eidolonGrappleTopItemController.Init(json);
            return eidolonGrappleTopItemController;
        }

        void Init(JsonValue json)
        {
            vipLabel.text = "VIP."+ json.Get("vipLevel").GetInt();
            playerName.text = json.Get("name").GetString();
            JsonValue jInfo = json.Get("fightingInfo");
            // Both sprite names are built by appending the rank number to a fixed prefix.
            rankIcon.spriteName = ("gds_top" + jInfo.Get("rank").GetInt());
            mGdsn.spriteName = ("gdsn_top_" + jInfo.Get("rank").GetInt());

            int score = jInfo.Get("score").GetInt();
            pointText.Refresh(score.ToString());
            powerText.Refresh(json.Get("battleCombat").ToString());
            JsonValue jItems = json.Get("equipmentIds");

            // The level text comes from the manager's score table, which the manager's Init must
            // already have loaded.
            rankLevelLabel.text = EidolonGrappleManager.GetInstance().GetFightLevelByScore(score).GetDesc();

            JsonValue jMemberInfo = jInfo.Get("memberInfoJo");
            JsonValue jAtkTeam = jInfo.Get("attackTeams");

            for (int i=0; i<jAtkTeam.GetLength();++i)
            {
                JsonValue jOneAtkTeam = jAtkTeam.Get(i);
                for (int j = 0; j< jOneAtkTeam.GetLength(); ++j)
                {
                    int eidolonId = jOneAtkTeam.Get(j).GetInt();
                    if (eidolonId > 0)
                    {
                        // Using >= lets a later member with equal combat replace an earlier one.
                        if (jMemberInfo.Get(eidolonId.ToString()).Get("battleCombat").GetInt() >= mHighBattleCom)
                        {
                            mHighBattleCom = jMemberInfo.Get(eidolonId.ToString()).Get("battleCombat").GetInt();
                            mPlayerId = jMemberInfo.Get(eidolonId.ToString()).Get("icon").GetInt();
                        }
                    }
                }
            }

            // Ids 1 and 2 go through the hero loader together with the equipment ids, and any
            // other id loads a plain character. Both callbacks adapt the model for UI display and
            // tie its render queue to mPowerBg.
            if (1 == mPlayerId || 2 == mPlayerId)
            {
                List<int> equipList = new List<int>();
                for (int i=0; i<jItems.GetLength();++i)
                {
                    equipList.Add(jItems.Get(i).GetInt());
                }
                mBehaviour.StartCoroutine(CharactorFactory.GetInstance().LoadHeroAsnyc(mPlayerId, equipList, modleSize,SetHeroModelObj));
            }
            else
            {
                // This load runs on the GameManager rather than on this item's behaviour.
                GameManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(mPlayerId, modleSize, (GameObject chGo) =>
                {
                    CharactorFactory.GetInstance().AdaptToUIShow(chGo, true);
                    WidgetRenderQueueModifierChange.AddIfNull(chGo, mPowerBg);
                }));
            }
        }

        void SetHeroModelObj(GameObject go)
        {
            CharactorFactory.GetInstance().AdaptToUIShow(go, false);

            WidgetRenderQueueModifierChange.AddIfNull(go, mPowerBg);
        }
    }
}
