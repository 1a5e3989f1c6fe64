/*
 * Tracks whether the current hero has anything to upgrade through runes, gifts or skills, or
 * promotion, and keeps per-rune and per-gift flags that other code can query. Init hooks
 * DoHeroInfoChange to hero changes, and that method builds, refreshes or drops the promote logic
 * object. CheckTipsImpl then recomputes the three flags and their combined tip. Some checks ask
 * other systems through broadcasts that carry a callback, and the answer lands in a field that is
 * read right after the broadcast.
 */
using System.Collections;
using System.Collections.Generic;

namespace Base
{
//英雄数据行为脚本
public class HeroDataManager:IBaseManager
{
    public  const int PROMOTE_PATH_ID = 10038;// 晋升路径表ID
    LSharpBehavior mBeh;
    private static HeroDataManager mInstance;
    private HeroPromoteBLL mHeroPromoteBLL;
    private Dictionary<int, bool> mRuneMatCanGetMap = new Dictionary<int, bool>();
    private Dictionary<int, bool> mGiftCanAdvanceMap = new Dictionary<int, bool>();
    private Dictionary<int, bool> mRuneCanAdvanceMap = new Dictionary<int, bool>();
    private bool mIsRuneUp = false;
    private bool mIsGiftUp = false;
    private bool mIsMatCanGet = false;
    private bool isMatGet = false;
    private bool mIsTip;
    private bool mIsTalentStoryEnough;
    private string mGiftStateStr;
    private string mRuneStateStr; 
    private  bool mIsPromote;

    /// <summary>
    /// Only the latest instance is kept. A previous instance loses its notif_ui listener before
    /// this one registers, so only one handler stays attached.
    /// </summary>
    public HeroDataManager(LSharpBehavior behavior)
    {
        mBeh = behavior;
        if (mInstance != null)
        {
            mInstance.Destroy();
        }
        mInstance = this;
        EventNotificationCenter.GetInstance().AddListener<int, bool>("notif_ui", BroadcastNotif);
    }

    void Destroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener<int, bool>("notif_ui", BroadcastNotif);
    }

    public static HeroDataManager GetInstance()
    {
        return mInstance;
    }

    public void Clear()
    {
        MonitorManager.GetInstance().Remove(this);
    }

    public IEnumerator Init()
    {
        MonitorManager.GetInstance().Add(this);
        HeroManager.GetInstance().onHeroInfoChangeDel = DoHeroInfoChange;
        yield return 0;
    }

    private void DoHeroInfoChange()
    {
        // With no hero the promote object is dropped, so CheckTipsImpl must not run until a hero
        // is loaded again.
        if (HeroManager.GetInstance().GetHeroInfo() == null)
        {
            mHeroPromoteBLL = null;
            return;
        }
        if (mHeroPromoteBLL == null)
        {
            mHeroPromoteBLL = new HeroPromoteBLL();
        }
        mHeroPromoteBLL.RefreshPromoteData();
    }

    public HeroPromoteBLL GetHeroPromoteBLL()
    {
        return mHeroPromoteBLL;
    }
    public bool IsRuneUp()
    {
        return mIsRuneUp;
    }

    public bool IsGiftUp()
    {
        return mIsGiftUp;
    }
    public bool IsPromote()
    {
        return mIsPromote ;
    }
    private void CheckEquip(bool ishero)
    {
        if (ishero) return;
        CheckEquipTipsImpl();
    }

    private void CheckEquipTipsImpl()
    {
        bool tip = false;
        tip |= mIsPromote;
        tip |= mIsRuneUp;
        tip |= mIsGiftUp;
        mIsTip = tip;
    }

    /// <summary>
    /// Needs a loaded hero and a promote object. Each flag is recomputed before the flags are
    /// combined, e.g. runes false, gifts true and promote false give a tip of true.
    /// </summary>
    public bool CheckTipsImpl()//brd que son las 3 opciones de notificaciones依据檢測內容修改相應引導
    {
        bool tip = false;
		mIsRuneUp = DoCanRunAdvance();
		mIsGiftUp = DoCanGiftAdvance();
		mIsPromote = !mHeroPromoteBLL.IsCanNotPromote();

        tip |= mIsPromote;
        tip |= mIsRuneUp;
        tip |= mIsGiftUp;
        mIsTip = tip;
        return tip;
    }
    public bool GetIsTip()
    {
        BJDebug.LogCG("mIsRuneUp" + mIsRuneUp + "   mIsGiftUp" + mIsGiftUp);
        return mIsTip;
    }
    public void BroadcastNotif (int id, bool tip)
    {
        // Only a false report for 10004 is handled. If this manager holds a tip, it rebroadcasts
        // 10004 as true, and that rebroadcast comes back here with true and is ignored, so it does
        // not loop.
        if (id == 10004 && !tip)
        {
            tip |= mIsTip;
            if (tip)
            {
                EventNotificationCenter.GetInstance().Broadcast<int, bool>("notif_ui", 10004, tip);
            }
        }
    }
    public bool IsRuneMatGet(int runeId)
    {
        if (!mRuneMatCanGetMap.ContainsKey(runeId))
        {
            return false;
        }
        return mRuneMatCanGetMap[runeId];
    }

    public bool IsRuneItemUp(int runeId)
    {
        if (!mRuneCanAdvanceMap.ContainsKey(runeId))
        {
            return false;
        }
        return mRuneCanAdvanceMap[runeId];
    }
    //檢測 rune等級提升所需的資源
    private bool DoCanRunAdvance()
    {
        var skills = new Dictionary<int, EidolonRuneInfo>();
        bool canAdvance = false;
        mRuneStateStr = string.Empty;
        foreach (var item in HeroManager.GetInstance().GetHeroInfo().GetRuneInfo().Values)
        {
            // A rune counts only when both its item check and its level check pass. It raises the
            // overall result only if its own level does not exceed the hero's rune level, e.g.
            // rune level 4 against hero rune level 3 is recorded in the map but not counted.
            mRuneCanAdvanceMap[item.GetId()] = item.ISItemCanUpRune() && item.RuneLvEnoughCanUp();//資源OK ICanUp()與 等級limit OK
            var rlv = item.GetRuneLv() > HeroManager.GetInstance().GetHeroInfo().GetRuneLv();
            canAdvance |= (mRuneCanAdvanceMap[item.GetId()] && !rlv);
            // Builds id:digit pairs with no separator, e.g. ids 3 and 4 with flags true and false
            // give "3:14:0".
            mRuneStateStr += item.GetId().ToString() + ":" + (mRuneCanAdvanceMap[item.GetId()]?1:0).ToString();
            // The next step is looked up by this rune's id plus one. The material flag stored for
            // this rune is whatever mIsMatCanGet holds when the broadcast returns, or false when
            // that step is missing.
            GetRuneMatCanGet(item.GetId() + 1);
            isMatGet |= mIsMatCanGet;
            mRuneMatCanGetMap[item.GetId()] = mIsMatCanGet;
        }
        return canAdvance;
    }

    private void GetRuneMatCanGet(int nextId)//獲取 runeMat所需的資源
    {
		        var step = EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(nextId);
        if (step == null)
        { 
            mIsMatCanGet = false;
            return;
        }

        EventNotificationCenter.GetInstance().Broadcast<List<KnapsackItem>, SystemDelegate.BoolDelegate>("Manager_Tip_Event", step.GetRunCostInfo(), SetMatCanGet);
    }

    private void SetMatCanGet(bool canGet)
    {
        mIsMatCanGet = canGet;
    }
    //判唷是否 某item,grada可提升
    private bool DoCanGiftAdvance()
    {
		// The answer comes back through SetIsStoryEnough. If it is false, gifts and skills are not
		// checked at all and earlier map entries stay as they were.
		EventNotificationCenter.GetInstance().Broadcast<int, bool,SystemDelegate.BoolDelegate>("NavigationDataStoryEnoughEvent", PROMOTE_PATH_ID, false,SetIsStoryEnough);
		if (!mIsTalentStoryEnough) return false;
       

		bool canAdvance = false;
        mGiftStateStr = string.Empty;
        foreach (var item in HeroManager.GetInstance().GetHeroInfo().GetGiftInfo().Values)
        {
            item.SetCurState();
            mGiftCanAdvanceMap[item.GetGiftType() ] = item.IsCanGiftUp();
            canAdvance |=  mGiftCanAdvanceMap[item.GetGiftType()];
            // Appends one digit per gift in dictionary order, e.g. three gifts where only the
            // second can go up give "010".
            mGiftStateStr += (mGiftCanAdvanceMap[item.GetGiftType()]?1:0).ToString();
        }
        return canAdvance || DoCanSkillUp();
    }

    /// <summary>
    /// Returns true at the first skill that meets all of these: its unlock star is reached, its
    /// config allows levelling, it is below its absolute cap, its next level has a non-empty cost
    /// that is covered, and its level is under the cap for the hero's current level.
    /// </summary>
    private bool DoCanSkillUp()
    {
        var heroInfo= HeroManager.GetInstance().GetHeroInfo();
        var skills  =heroInfo.GetSkillList();

        foreach(var item in skills.Values)
        {
            var config = SkillManager.GetInstance().GetSkillMapByID(item.GetSkillID());
            var star = config.GetUnlockStar();
            var enoughisStar = heroInfo.GetStar() >= star;
            if (SkillManager.GetInstance().GetSkillMapByID(item.GetSkillID()).GetHaveLvUp() && enoughisStar)
            {
                var next = SkillManager.GetInstance().GetNextLevel(item.GetSkillID(), item.GetLevel());

                // A skill counts if every cost item is in stock and the skill is still below the
                // level cap allowed at the hero's current level.
                if (!CheckLvMax(item))
                {
                    var list = next.GetCostReward();
                    if (list.Count > 0 && next.CostEnough() && CheckSkillNowLvMax(item))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public bool CheckLvMax(BattleSkill skill)
    {
        var maxLv = SkillManager.GetInstance().GetSkillLvMax(skill.GetSkillID());
        return skill.GetLevel() >= maxLv;
    }

    /// <summary>
    /// Returns true while there is room, e.g. a cap of 5 at the hero's level with the skill at
    /// level 4 gives true, and at level 5 gives false.
    /// </summary>
    bool CheckSkillNowLvMax(BattleSkill skill)
    {
        int maxLv;
        var heroInfo = HeroManager.GetInstance().GetHeroInfo();
        maxLv = SkillManager.GetInstance().GetSkillLvMax_byNow(skill.GetSkillID(), heroInfo.GetLevel());
        return maxLv > skill.GetLevel();
    }

    //獲取 天賦剧情 nods 完成了沒
    private void SetIsStoryEnough(bool isEnough)
    {
        mIsTalentStoryEnough = isEnough;
    }

    bool IsCanPutOn(HeroEquipmentInfo equipInfo)
    {
        // A limit equal to the hero's level still allows the equipment to be worn.
        if (equipInfo.GetLimitLv() > HeroManager.GetInstance().GetLevel())
        {
            return false;
        }
        return true;
    }
}
}
