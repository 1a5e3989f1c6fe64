/*
 * Shows the detail panel for one grappling opponent. Create instantiates the panel asset, takes
 * its controller and calls Init with the opponent JSON. Init fills the labels and portrait, lists
 * the opponent's defending members as cloned icon items sorted by icon id, and computes the points
 * a win would add and a loss would take. The exit button and background close the panel; the
 * add-friend button runs several checks before opening the friend request panel.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class GrappleChallegeOppentController
    {
		/// <summary>
		/// Holds what one member icon needs, collected first so the list can be sorted before any
		/// item is created.
		/// </summary>
		class MemberInfo{
			public int	iconId;
			public int	starId;
			public int	runesLevel;
			public MemberInfo(int	icon,int	star,int	runes){
				iconId = icon;
				starId = star;
				runesLevel = runes;
			}
		}
        protected const string PANEL_NAME = "grappleOppentMessage";

        private LSharpBehavior mBehavior;
        private GameObject mExitBtn;
        private GameObject mExitBg;
        private GameObject mAddFriendBtn;

        private UILabel mVipLevelLab;
        private UILabel mNameLab;
        private UILabel mGuildValLab;
        private UILabel mLevelLab;
        private UILabel mWinScoreLab;
        private UILabel mLostScoreLab;

        private UILabel mTitleLab;
        private UILabel mGuildLab;
        private UILabel mWinLab;
        private UILabel mLostLab;
        private UILabel mSpriteTitleLab;
        private UILabel mAddFriendLab;

        private GameObject mParent;
        private GameObject mItem;
        private GameObject mOppentIcon;


        /// <summary>
        /// Opponent id kept as a string from gpId; OnSendAddFriend checks its prefix before parsing
        /// it as an integer.
        /// </summary>
        private string mOppentId;
        /// <summary>
        /// Built from the same opponent JSON; consulted in OnSendAddFriend before a request is
        /// opened.
        /// </summary>
        private FriendLimit mLimit;

        public GrappleChallegeOppentController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModol();
        }

        public static GrappleChallegeOppentController Create(JsonValue json)
        {
            GameObject item = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            GrappleChallegeOppentController obj = BaseBehavior.GetControllerObj<GrappleChallegeOppentController>(item);
            obj.Init(json);
            return obj;
        }

        private void InitModol()
        {
            mVipLevelLab = mBehavior.GetLabel("vip_val_lab");
            mNameLab = mBehavior.GetLabel("name_val_lab");
            mGuildValLab = mBehavior.GetLabel("guild_val_lab");
            mLevelLab = mBehavior.GetLabel("level_lab");
            mWinScoreLab = mBehavior.GetLabel("win_val_lab");
            mLostScoreLab = mBehavior.GetLabel("lose_val_lab");

            mTitleLab = mBehavior.GetLabel("title_lab");
            mGuildLab = mBehavior.GetLabel("guild_lab");
            mWinLab = mBehavior.GetLabel("win_lab");
            mLostLab = mBehavior.GetLabel("lose_lab");
            mSpriteTitleLab = mBehavior.GetLabel("spriteTitle_lab");
            mAddFriendLab = mBehavior.GetLabel("addFriend_lab");

            mExitBtn = mBehavior.GetCtrl("exit_btn");
            mExitBg = mBehavior.GetCtrl("exit_bg");
            mAddFriendBtn = mBehavior.GetCtrl("addFriend_btn");
            UIEventListener.Get(mExitBtn).onClick = OnExit;
            UIEventListener.Get(mExitBg).onClick = OnExit;
            UIEventListener.Get(mAddFriendBtn).onClick = OnSendAddFriend;

            mParent = mBehavior.GetCtrl("sprite_parent");
            mItem = mBehavior.GetCtrl("sprite_item");
            mOppentIcon = mBehavior.GetCtrl("player_image");
        }

        private void Init(JsonValue json)
        {
            mOppentId = json.Get("gpId").GetString();
            mLimit = new FriendLimit(json); ;
            mVipLevelLab.text = json.Get("vipLevel").GetInt() + "";
            mNameLab.text = json.Get("name").GetString();
            mGuildValLab.text = json.Get("societyName").GetString();
            mLevelLab.text = json.Get("level").GetInt() + "";

            mTitleLab.text = LanguageManager.GetInstance().GetText("playerInfoTiptitleLabel");
            mGuildLab.text = LanguageManager.GetInstance().GetText("detail_player_social_label");
            mWinLab.text = LanguageManager.GetInstance().GetText("grapple_fight_oppent_gain_score");
            mLostLab.text = LanguageManager.GetInstance().GetText("grapple_fight_oppent_gain_score");
            mSpriteTitleLab.text = LanguageManager.GetInstance().GetText("grapple_sprite_title_lab");
            mAddFriendLab.text = LanguageManager.GetInstance().GetText("grapple_add_friend_lab");

            mOppentIcon.GetComponent<KnapsackIconView>().Refresh(json.Get("heroId").GetInt(), false);

            JsonValue FightInfo = json.Get("fightingInfo");
            ShowEidolon(FightInfo);
            // The opponent's score, read again from fightingInfo, feeds the win and loss estimate.
            int gainScore = json.Get("fightingInfo").Get("score").GetInt();
            CountOutScore(gainScore);
        }

        private void ShowEidolon(JsonValue json)
        {
            // Same layout as in the list entry: nested arrays of member ids, details looked up in
            // memberInfoJo by the id as a string key, id 0 meaning an empty slot.
            JsonValue fightteam = json.Get("defendTeams");
			List<MemberInfo> charInfo = new List<MemberInfo>();
            for (int i = 0; i < fightteam.GetLength(); i++)
            {
                for (int j = 0; j < fightteam.Get(i).GetLength(); j++)
                {
                    int charId = fightteam.Get(i).Get(j).GetInt();
                    if (charId == 0)
                    {
                        continue;
                    }
                    int icon = json.Get("memberInfoJo").Get(charId.ToString()).Get("icon").GetInt();
	
                    // Members whose icon id is below 70000 are left out of the panel.
                    if (icon < 70000)
                    {
                        continue;
                    }
                    int star = json.Get("memberInfoJo").Get(charId.ToString()).Get("star").GetInt();
                    int runesLevel = json.Get("memberInfoJo").Get(charId.ToString()).Get("runesLevel").GetInt();
	     
					MemberInfo info = new MemberInfo(icon,star,runesLevel);
					charInfo.Add(info);
                }
            }
            charInfo.Sort((MemberInfo a,MemberInfo b)=>
                {
                    if(a.iconId<b.iconId){
                        return -1;
                    }else if(a.iconId>b.iconId){
                        return 1;
                    }
                    return 0;
				});

            foreach (MemberInfo info2 in charInfo)
            {
                // Each icon is cloned from mItem under mParent and activated by the item
                // controller, so hiding the template afterwards leaves the clones visible.
                GrappleChallegeOppentItemController.Create(mParent, mItem, info2.iconId, info2.starId, info2.runesLevel);
            }
            mItem.SetActive(false);
        }

        private void CountOutScore(int oppentScore)
        {
            int winBaseScore = EidolonGrappleManager.GetInstance().GetAddScoreFightingWinBase();
            int winExitraRate = EidolonGrappleManager.GetInstance().GetAddScoreFightingWinExitraRate();
            int winMax = EidolonGrappleManager.GetInstance().GetAddScoreFightingWinMax();

            int lostBase = EidolonGrappleManager.GetInstance().GetCostScoreFightingLoseBase();
            int lostMax = EidolonGrappleManager.GetInstance().GetCostScoreFightingLoseMax();
            int lostMin = EidolonGrappleManager.GetInstance().GetCostScoreFightingLoseMin();
            int lostRate = EidolonGrappleManager.GetInstance().GetCostScoreFightingLoseExtraRate();

            int myScore = EidolonGrappleManager.GetInstance().GetGrappleInfo().GetScore();

            int addScore = winBaseScore;
            // Win gain is the base plus one point per winExitraRate points the opponent is ahead,
            // capped at winMax. Example: base 20, rate 10, my 1000, opponent 1250 gives 45, cut to
            // 40 if winMax is 40; a weaker opponent gives just the base.
            if (myScore < oppentScore)
            {
                addScore += (oppentScore - myScore) / winExitraRate;
            }
            addScore = addScore > winMax ? winMax : addScore;

            //失败
            int costScore = lostBase;
            // Loss cost shifts the base by the score gap over lostRate, up when the player leads
            // and down when behind, then clamps to [lostMin, lostMax]. Example: base 15, rate 20,
            // my 1200, opponent 1000 gives 25; reversed scores give 5, raised to lostMin if
            // larger.
            if (myScore != oppentScore)
            {
                costScore += (myScore - oppentScore) / lostRate;
            }
            costScore = costScore < lostMin ? lostMin : costScore;
            costScore = costScore > lostMax ? lostMax : costScore;

            mWinScoreLab.text = "+" + addScore;
            mLostScoreLab.text = "-" + costScore;
        }

        private void OnExit(GameObject go)
        {
            // Ends the panel's UIComponent; both the exit button and the background route here.
            mBehavior.GetComponent<UIComponent>().End();
        }

        private void OnSendAddFriend(GameObject go)
        {
            // The request-sent tip appears first, before any check below, so it shows even when no
            // request is made.
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageFriendKey.tip_friend_send_add_request.ToString()), true);
            // Ids whose first eight characters are "fighting" stop here with no request; shorter
            // ids are compared whole and so never match.
            string sys = mOppentId.Length >= 8 ? mOppentId.Substring(0, 8) : mOppentId;
            if (sys == "fighting")
            {
                return;
            }

            // When the limit check fails, a tip formatted with mLimit.mAddLevel is shown instead
            // of the request.
            if (!mLimit.ApplyIsEnough())
            {
                WeakTipController.Create(string.Format(LanguageManager.GetInstance().GetText("add_friend_lv_limit"), mLimit.mAddLevel), true);
                return;
            }

            int gpId = int.Parse(mOppentId);
            FriendAddPanelController.Create(AddFirendSuccess, AddFirendFail, gpId.ToString());
        }

        private void AddFirendSuccess(JsonValue json)
        {
        }

        private void AddFirendFail(JsonValue json)
        {
            int res = json.Get("sc").GetInt();
            // Only these four result codes produce a tip, keyed chat_error_ plus the code; any
            // other code is ignored here.
            if (res == 2018 ||
                res == 2019 ||
                res == 2020 ||
                res == 2017)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("chat_error_" + res), true);
            }
        }
    }
}
