/*
 * Drives one opponent entry in the grappling challenge list. Create clones the item prefab under a
 * parent and takes the controller from the clone; construction caches label and object references
 * and wires two click handlers. UpdateItemInfo fills the entry from an opponent JSON object, keeps
 * that object, loads the hero model asynchronously and repositions two labels. Clicking the model
 * background opens the opponent detail panel, and the challenge button opens fight preparation,
 * both with the stored JSON.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class GrappleChallegeItemController
    {

        private LSharpBehavior mBehaviour;

        private UILabel mVipLevelLab;
        private UILabel mPlayerNameLab;
		private UILabel mRankLevelLab;

        private UILabel mPowerLab;
        private UILabel mGuildLab;
        private UILabel mPointLab;
        private UILabel mPowerValLab;
        private UILabel mPowerValLab1;
        private UILabel mPointValLab;
        private UILabel mGuildName;

        private UILabel mGrappleStartBattleLabel;

        private GameObject mItemMessage;
        private GameObject mBattleBtn;
        private GameObject mModolSize;
        private GameObject mGedousaiEffect;

        /// <summary>
        /// Opponent data from the last non-null UpdateItemInfo call; it stays null until then,
        /// which keeps both click handlers inert.
        /// </summary>
        private JsonValue mOppentJson;

        public GrappleChallegeItemController(LSharpBehavior behaviour)
        {
            mBehaviour = behaviour;
            InitModol();
        }

        public static GrappleChallegeItemController Create(GameObject parent, GameObject prefab)
        {
            GameObject item = NGUITools.AddChild(parent, prefab);
            GrappleChallegeItemController mData = BaseBehavior.GetControllerObj<GrappleChallegeItemController>(item);
            return mData;
        }

        private void InitModol()
        {
            mVipLevelLab = mBehaviour.GetLabel("vip_level_label");
            mPlayerNameLab = mBehaviour.GetLabel("grapple_player_name");
            mRankLevelLab = mBehaviour.GetLabel("grapple_level_label");
            mPowerLab = mBehaviour.GetLabel("player_power_label");
            mGuildLab = mBehaviour.GetLabel("player_guild_label");
            mPointLab = mBehaviour.GetLabel("player_point_label");

            // The three caption labels get fixed localized text once here; only the value labels
            // change per opponent.
            mPowerLab.text = LanguageManager.GetInstance().GetText("GrapplePlayerPowerLab");
            mGuildLab.text = LanguageManager.GetInstance().GetText("GrapplePlayerGuildLab");
            mPointLab.text = LanguageManager.GetInstance().GetText("GrapplePlayerPointLab");


            mPowerValLab = mBehaviour.GetLabel("player_power_val_label");
            mPowerValLab1 = mBehaviour.GetLabel("player_power_val_label1");
            mPointValLab = mBehaviour.GetLabel("player_point_val_label");
            mGuildName = mBehaviour.GetLabel("player_guild_val_label");

            mGrappleStartBattleLabel = mBehaviour.GetLabel("grapple_start_battle_label");

            mModolSize = mBehaviour.GetCtrl("player_modle_size");
            mGedousaiEffect = mBehaviour.GetCtrl("gedousai_effect");

            mItemMessage = mBehaviour.GetCtrl("modle_bg");
            mBattleBtn = mBehaviour.GetCtrl("challege_btn");

            UIEventListener.Get(mBattleBtn).onClick = OnBattle;
            UIEventListener.Get(mItemMessage).onClick = OnShowMessage;
        }

        public void UpdateItemInfo(JsonValue json)
        {
            // Null input returns before anything is touched, so the entry keeps showing the
            // previous opponent and the click handlers keep using the previous JSON.
            if (JsonUtility.IsNull(json))
            {
                return;
            }

            mOppentJson = json;

            mPlayerNameLab.text = json.Get("name").GetString();
            mVipLevelLab.text = "VIP." + json.Get("vipLevel").GetInt();
			
			// Despite the variable name, this is the opponent's score: it fills the point label
			// and selects the rank text below.
			int power = json.Get("fightingInfo").Get("score").GetInt(); 
			
            mPointValLab.text = power.ToString();

            mGuildName.text = json.Get("societyName").GetString();
            // An empty society name means no guild, so a localized placeholder is shown instead.
            if (mGuildName.text == string.Empty)
            {
                mGuildName.text = LanguageManager.GetInstance().GetText("grapple_challege_item_no_guild");
            }

            //等级等级需要转换
            mRankLevelLab.text = EidolonGrappleManager.GetInstance().GetFightLevelByScore(power).GetDesc();

            //计算战力
            int totalPower = 0;
            // defendTeams is an array of teams, each an array of member ids; memberInfoJo maps
            // each id, as a string key, to that member's data.
            JsonValue fightteam = json.Get("fightingInfo").Get("defendTeams");
            JsonValue member = json.Get("fightingInfo").Get("memberInfoJo");
            for (int i = 0; i < fightteam.GetLength(); i++)
            {
                for (int j = 0; j < fightteam.Get(i).GetLength(); j++)
                {
                    int charId = fightteam.Get(i).Get(j).GetInt();
                    // Id 0 marks an empty slot and is skipped. Example: teams [[12,0],[7]] sum the
                    // battleCombat of members "12" and "7"; an id appearing in two teams is added
                    // twice.
                    if (charId == 0)
                    {
                        continue;
                    }
                    totalPower += member.Get(charId.ToString()).Get("battleCombat").GetInt();
                }
            }

            mPowerValLab.text = totalPower.ToString();
            mPowerValLab1.text = totalPower.ToString();

            mGrappleStartBattleLabel.text = LanguageManager.GetInstance().GetText("grapple_battle_label");

            JsonValue equipJson = json.Get("equipmentIds");
            List<int> weaponList = new List<int>();
            for (int i = 0; i < equipJson.GetLength(); i++)
            {
                weaponList.Add(equipJson.Get(i).GetInt());
            }

            // Removes the model from an earlier UpdateItemInfo so a reused entry does not stack
            // two models.
            if (mModolSize.transform.childCount > 0)
            {
                BJUtility.ClearChild(mModolSize);
            }

            // The load runs as a coroutine on this entry's behaviour, with SetHeroModelObj as its
            // callback, so the lines after this one do not wait for it.
            mBehaviour.StartCoroutine(CharactorFactory.GetInstance().LoadHeroAsnyc(json.Get("heroId").GetInt(), weaponList, mModolSize, SetHeroModelObj));
            SetCenter();
            ReFreshEffect();
        }

        private void SetHeroModelObj(GameObject go)
        {
            CharactorFactory.GetInstance().AdaptToUIShow(go, true);
        }

        private void SetCenter()
        {
            // Offsets use integer division on label widths, so the texts above must already be
            // set. Example: name width 100 and VIP width 40 give x = (40 - 100) / 2 - 5 = -35; y
            // and z are kept.
            int playerNameLabWidth = mPlayerNameLab.width;
            int levelLabWidth = mVipLevelLab.width;
            mVipLevelLab.gameObject.transform.localPosition = new Vector3((levelLabWidth - playerNameLabWidth) /
                2 - 5, mVipLevelLab.gameObject.transform.localPosition.y, mVipLevelLab.gameObject.transform.localPosition.z);

            int powerLabWidth = mPowerLab.width;
            int powerValLabWidth = mPowerValLab.width;

            // Same idea for the power caption against the power value: widths 60 and 80 give x =
            // -10.
            mPowerLab.gameObject.transform.localPosition =
                new Vector3((powerLabWidth - powerValLabWidth) / 2, mPowerLab.gameObject.transform.localPosition.y,
                    mPowerLab.gameObject.transform.localPosition.z);
        }

        private void OnShowMessage(GameObject go)
        {
            if (mOppentJson != null)
            {
                GrappleChallegeOppentController.Create(mOppentJson);
            }
        }

        private void OnBattle(GameObject go)
        {
            if (mOppentJson != null)
            {
                GrappleFightReadyController.Create(mOppentJson);
            }
        }

        //刷新特效
        public void ReFreshEffect()
        {
            // Deactivating and then reactivating sends the effect object through disable and
            // enable again on every refresh.
            mGedousaiEffect.SetActive(false);
            mGedousaiEffect.SetActive(true);
        }
    }
}
