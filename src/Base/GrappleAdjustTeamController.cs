/*
 * Controls one team of six slots in the adjustment panel. CreateTeamItem builds the slots from the
 * team's JSON id array and gives each a global index of team * 6 + position. It also reports every
 * placed id through callBack_ and sums the team's starting power. The parent uses IsCanEmBattle
 * and isCanDownEmbattle to check moves against one to three placed members. OnQuickEmBattle fills
 * the first three positions by broadcasting moves for the parent to resolve, and a buff choice
 * opens a picker and reports the team number and buff id through ChangeBuffDel.
 */
using UnityEngine;


/// <summary>
/// 格斗上阵 单个队伍
/// </summary>
namespace Base
{
    public class GrappleAdjustTeamController
    {
        private LSharpBehavior mBehaviour;

        #region 变量定义

        /// <summary>
        /// 每个队伍显示上阵伙伴最大数量
        /// </summary>
        private const int MAX_EMBATTLE_NUM = 6;

        /// <summary>
        /// 可出战伙伴数量
        /// </summary>
        private const int CAN_IN_BATTLE_NUM = 3;

        private const int FRAME_COUNT = 20;


        public const float OPEN_DUR = 0.5f;


        private GameObject itemParent;
        private GameObject itemObj;
        private UILabel teamTitle;
        private UILabel teamTitle1;
        private BJLanguageTextPair teamPowerText;
        private UILabel teamPowerValLabel;
        private UILabel teamPowerValLabel1;

        private SystemDelegate.IntDelegate callBack_;

        private GrappleAdjustController adjustCtr_;
        /// <summary>
        /// Global index of this team's first slot (team * 6), unlike curTeamIndex, which holds the
        /// team number.
        /// </summary>
        private int teamIndex;    //队伍
        /// <summary>
        /// Power when the team was built; SetTeamPower measures mDiffVal against it.
        /// </summary>
        private int mTeamPower;
        private int mDiffVal;


        private UILabel buffBtnLabel;
        private GameObject buffBtn;


        private const int BUFF_ATACK = 1;
        private const int BUFF_DEFEND = 2;
        private const int BUFF_MAGIC_DEFEND = 3;
        private const int BUFF_CURE = 4;

        /// <summary>
        /// Drives the buff icon and is what gets reported to the parent; SaveBuffId sets it
        /// together with mBuffTypeTeam.
        /// </summary>
        private int mBuffType = BUFF_ATACK;
        private int mBuffTypeTeam = BUFF_ATACK;


        private GrappleInfo mGrappleInfo;

        private UISprite buffIcon;

        private UILabel buffIconNameLabel;
        private UILabel buffIntroduceLabel;

        private GrappleBuffConfig mGrappleBuffConfig;

        private int curTeamIndex;

        #endregion

        #region 控制
        /// <summary>
        /// 队伍button里所有出战伙伴item控制器
        /// </summary>
        private TeamItemController[] itemArray = new TeamItemController[MAX_EMBATTLE_NUM];

        public GrappleAdjustTeamController(LSharpBehavior behaviour)
        {
            mBehaviour = behaviour;

            itemParent = mBehaviour.GetCtrl("team_item_parent");
            itemObj = mBehaviour.GetCtrl("team_item_obj");
            teamTitle = mBehaviour.GetLabel("team_title");
            teamTitle1 = mBehaviour.GetLabel("team_title1");
            teamPowerText = mBehaviour.GetTextPair("team_power_text");

            teamPowerValLabel = mBehaviour.GetLabel("team_power_val_label");
            teamPowerValLabel1 = mBehaviour.GetLabel("team_power_val_label1");

            buffBtn = mBehaviour.GetCtrl("buff_btn");
            buffBtnLabel = mBehaviour.GetLabel("buff_btn_label");
            buffBtnLabel.text = LanguageManager.GetInstance().GetText("buff_btn_label");

            buffIcon = mBehaviour.GetSprite("buff_icon");

            buffIconNameLabel = mBehaviour.GetLabel("buff_icon_name_label");
            buffIntroduceLabel = mBehaviour.GetLabel("buff_introduce_label");

            // Grapple info captured once at construction; CreateTeamItem reads this team's attack
            // buff from it.
            mGrappleInfo = EidolonGrappleManager.GetInstance().GetGrappleInfo();

            UIEventListener.Get(buffBtn).onClick = OnBuffType;

            RefreshText();
        }

        public TeamItemController[] GetTeamItemArray()
        {
            return itemArray;
        }

        private void RefreshText()
        {
            teamTitle.text = LanguageManager.GetInstance().GetText("grapple_team_title_text");
            teamTitle1.text = LanguageManager.GetInstance().GetText("grapple_team_title_text");
            teamPowerText.Refresh();
        }



        /// <summary>
        /// 创建玩家伙伴按钮（显示多少个伙伴）
        /// </summary>
        /// <param name="whichTeam">第几队（0最左边）</param>
        /// <param name="teamJson">每队Josn阵位信息</param>
        public void CreateTeamItem(int whichTeam, JsonValue teamJson, GrappleAdjustController adjustCtr)
        {
            adjustCtr_ = adjustCtr;

            int index = 0;
            curTeamIndex = whichTeam;
            // The buff is looked up by team number, so the stored buff list needs one entry for
            // each team.
            mBuffType = mGrappleInfo.GetAttackBuffs()[curTeamIndex];

            // Team 2 gives a teamIndex of 12, so its slots are 12..17.
            teamIndex = whichTeam * MAX_EMBATTLE_NUM;

            int power = 0;      //当前组伙伴战力
            if (itemParent.transform.childCount > 1)
            {
                BJUtility.ClearChild(itemParent);
            }
            for (int i = 0; i < teamJson.GetLength(); i++)
            {
                // One slot per JSON entry, each with its global index; the array has six places.
                itemArray[i] = TeamItemController.Create(itemParent, itemObj, teamJson.Get(i).GetInt(), index + teamIndex, this);

                index++;
                if (teamJson.Get(i).GetInt() > 0)
                {
                    // callBack_ must be set before this call for placed companions to be marked in
                    // the left list. Ids below 70001 add the hero's combat, and other ids add that
                    // companion's.
                    if (callBack_ != null)
                    {
                        callBack_(teamJson.Get(i).GetInt());
                    }
                    if (teamJson.Get(i).GetInt() < 70001)
                    {
                        power += HeroManager.GetInstance().GetHeroInfo().GetBattleCombat();
                    }
                    else
                    {
                        power += EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(teamJson.Get(i).GetInt()).GetBattleCombat();
                    }
                }
            }

            itemParent.GetComponent<UIGrid>().repositionNow = true;

            // The starting power becomes the baseline, so the SetTeamPower call right after it
            // leaves mDiffVal at 0.
            mTeamPower = power;
            SetTeamPower(power);

            changeIcon();
        }

        public SystemDelegate.DoubleIntDelegate ChangeBuffDel;

        public void SetDelegate(SystemDelegate.DoubleIntDelegate del)
        {
            ChangeBuffDel = del;
        }

        /// <summary>
        /// 点开加成
        /// </summary>
        /// <param name="go"></param>
        private void OnBuffType(GameObject go)
        {
            // The picker opens on the current buff and reports the pick to SaveBuffId.
            GrappleAdjustBuffController buffCtrl = GrappleAdjustBuffController.Create(mBuffType);
            buffCtrl.SetCallBack(SaveBuffId);
        }

        private void SaveBuffId(int id)
        {
            mBuffType = id;
            mBuffTypeTeam = id;
            changeIcon();

            if (ChangeBuffDel != null)
            {
                // Reports the team number (0..2), not the slot base, because UpdateBuffs uses it
                // to index the buff list.
                ChangeBuffDel(curTeamIndex, mBuffType);
            }
        }


        /// <summary>
        /// Sprite, name key and description all derive from the buff id. Buff 3, for example, uses
        /// sprite "3" and key "buff_icon_name_3", and its description key comes from that buff's
        /// config.
        /// </summary>
        private void changeIcon()
        {
            buffIcon.spriteName = mBuffType.ToString();

            buffIconNameLabel.text = LanguageManager.GetInstance().GetText("buff_icon_name_" + mBuffType.ToString());

            mGrappleBuffConfig = EidolonGrappleManager.GetInstance().GetBuffConfigById(mBuffType);

            buffIntroduceLabel.text = LanguageManager.GetInstance().GetText(mGrappleBuffConfig.GetBuffDesc());
        }

        #endregion

        #region 刷新
        private void RefreshUI()
        {
            buffIcon.spriteName = mGrappleInfo.GetAttackBuffs()[curTeamIndex].ToString();       //取阵型顺序调整改变过的数据
        }

        /// <summary>
        /// 队伍战斗力
        /// </summary>
        /// <param name="power"></param>
        public void SetTeamPower(int power)
        {
            // Both labels show the value. mDiffVal is the change from the starting power; 9500
            // after a start of 9000 gives 500.
            teamPowerValLabel.text = power.ToString();
            teamPowerValLabel1.text = teamPowerValLabel.text;
            mDiffVal = power - mTeamPower;
        }
        #endregion

        #region 一键上阵
        /// <summary>
        /// 格斗调整一键上阵
        /// </summary>
        /// <param name="go"></param>
        public void OnQuickEmBattle(GameObject go)
        {
            // infos is sorted strongest first, so the strongest companions not yet placed are
            // tried first.
            EidolonInfo[] infos = adjustCtr_.GetEidolonInfos();
            int j = 0;      //记录自己队里上阵伙伴数（相当于索引 第几位）
            for (int i = 0; i < infos.Length; i++)
            {
                // j is the slot position in this team. Hero slots, with ids 1 to 70000, are
                // skipped. An unplaced companion takes slot j unless the current occupant is at
                // least as strong, and any companion already placed is skipped without moving j.
                // Stops once slot positions 0..2 have been handled, so quick fill never
                // touches positions 3..5.
                if (j >= CAN_IN_BATTLE_NUM)
                {
                    break;
                }
                int nowId = GetTeamItem(j).GetEidolonId();     //当前下标里的id
                //当前下标里的id 是英雄 则跳到下个下标
                if (nowId > 0 && nowId < 70001)
                {
                    j++;
                    i--;
                }
                else
                {
                    if (!adjustCtr_.isEidolonInBattle(infos[i].GetEidolonID()))
                    {      //与阵位里的伙伴比较战斗力 决定是放上 还是继续跳
                        EidolonInfo info = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(nowId);
                        // When the occupant is at least as strong, i-- makes the same companion be
                        // tried again at the next position instead of moving on to the next
                        // companion.
                        if (info != null && info.GetBattleCombat() >= infos[i].GetBattleCombat())
                        {
                            j++;
                            i--;
                            continue;
                        }
                        // Sent with source -1, so the parent treats it as a left-list placement
                        // into slot teamIndex + j; for example, team 1 at position 0 targets slot
                        // 6.
                        EventNotificationCenter.GetInstance().Broadcast<int, int, int>("grapple_embattle_refresh", infos[i].GetEidolonID(), teamIndex + j, -1);
                        j++;
                    }
                }
            }
        }
        #endregion

        public void SetCallBack(SystemDelegate.IntDelegate callBack)
        {
            callBack_ = callBack;
        }

        /// <summary>
        /// 通过下标内索引 获取到按钮item 
        /// </summary>
        /// <param name="teamIndex"></param>
        /// <returns></returns>
        public TeamItemController GetTeamItem(int teamIndex)
        {
            // Positions past the end return the last slot, so 9 gives position 5; a negative
            // position throws IndexOutOfRangeException.
            if (teamIndex <= itemArray.Length - 1)
            {
                return itemArray[teamIndex];
            }
            return itemArray[itemArray.Length - 1];
        }

        /// <summary>
        /// Returns false as soon as three slots hold members, so a team with zero to two members
        /// can take another.
        /// </summary>
        public bool IsCanEmBattle()
        {
            int inBattleCount = 0;
            for (int i = 0; i < itemArray.Length; i++)
            {
                if(itemArray[i].IsHaveEidolonInBattle())
                {
                    inBattleCount++;
                    if(inBattleCount >= CAN_IN_BATTLE_NUM)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// True only when at least two members are placed, so removing one still leaves a member.
        /// </summary>
        public bool isCanDownEmbattle()
        {
            int inBattleCount = 0;
            for (int i = 0; i < itemArray.Length; i++)
            {
                if (itemArray[i].IsHaveEidolonInBattle())
                {
                    inBattleCount++;
                    if (inBattleCount > 1)
                    {
                        return true;
                    }
                }

            }
            return false;
        }
    }
}
