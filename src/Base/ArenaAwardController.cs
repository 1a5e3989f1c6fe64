/*
 * Builds the arena reward panel. Create instantiates the panel and fetches its controller. The
 * controller's constructor looks up widgets by name, sets their language keys and hooks Init to
 * the end of the panel's open animation. Init shows the player's current and best rank. It then
 * reads the reward config and clones one row per rank band, with a medal or rank label and up to
 * three positioned reward items. The band containing the current rank is also rendered into the
 * current-reward area. ArenaAwardItem drives one cloned reward cell, showing the reward's icon and
 * count.
 */
using UnityEngine;

namespace Base
{
/// <summary>
/// 竞技场奖励配置
/// </summary>
public class ArenaAward
{
    /// <summary>
    /// One rank band, inclusive at both ends, paired with its reward JSON.
    /// </summary>
    public int rankStart;
    public int rankEnd;
    public JsonValue rewardInfo;

    public ArenaAward(int rankStartValue, int rankEndValue, JsonValue rewardInfoValue)
    {
        rankStart = rankStartValue;
        rankEnd = rankEndValue;
        rewardInfo = rewardInfoValue;
    }
}

/// <summary>
/// 竞技场规则控制器
/// </summary>
public class ArenaAwardController
{
    /// <summary>
    /// Config file read by Init each time it runs; its "root" array lists the rank bands.
    /// </summary>
    string ARENA_AWARD_CONFIG_FILE_NAME = "GameConfigArenaReward";

    /// <summary>
    /// 界面路径
    /// </summary>
    private const string GUI_PATH = "ArenaAwardPanel";

    /// <summary>
    /// 截取终止时间的字符串
    /// </summary>
    private const string END_TIME_FORMAT = ":00";

    /// <summary>
    ///LSharp脚本 
    /// </summary>
    private LSharpBehavior mBehavior;

    /// <summary>
    /// 根节点
    /// </summary>
    private UIComponent mRoot;
     
    /// <summary>
    /// 标题
    /// </summary>
    private BJLanguageTextPair arenaRewardTitle;

    /// <summary>
    /// 当前名次
    /// </summary>
    private BJLanguageTextPair arenaRewardRanknow;

    /// <summary>
    /// 最高
    /// </summary>
    private BJLanguageTextPair arenaRewardRanktop;

    /// <summary>
    /// 先尽名次
    /// </summary>
    private BJLanguageTextPair arenaRewardKeeprank;

    /// <summary>
    /// 奖励规则标题
    /// </summary>
    private BJLanguageTextPair arenaRewardRankrule;

    /// <summary>
    /// 截至时间
    /// </summary>
    private BJLanguageTextPair arenaEndTimeText;

    /// <summary>
    /// 当前名次显示
    /// </summary>
    private UILabel rankNow;

    /// <summary>
    /// 最高名次显示
    /// </summary>
    private UILabel rankTop;

    /// <summary>
    /// 奖励item 主物体
    /// </summary>
    private GameObject awardItemObj;

    /// <summary>
    /// 奖励名次的显示模板
    /// </summary>
    private UILabel rankLabelTemp;

    /// <summary>
    /// 当前排名奖励
    /// </summary>
    private GameObject rankNowAwardTable;

    /// <summary>
    /// 奖励规则table
    /// </summary>
    private UIGrid awardRule;

    /// <summary>
    /// 冠军的图片模板
    /// </summary>
    private GameObject firstSprite;

    /// <summary>
    /// 亚军的图片模板
    /// </summary>
    private GameObject secondSprite;

    /// <summary>
    /// 季军的图片模板
    /// </summary>
    private GameObject thirdSprite;

    /// <summary>
    /// 前三名父物体
    /// </summary>
    private GameObject topThreeObj;

    /// <summary>
    /// 结算时间
    /// </summary>
    private UILabel endTimeLabel;

    /// <summary>
    /// 名次奖励具体一行背景图
    /// </summary>
    private GameObject awardBgSprite;

    /// <summary>
    /// 当前名次奖励背景图片
    /// </summary>
    private GameObject rankNowBG;

    private GameObject fillSprite;

    private UILabel explainLab;

    /// <summary>
    /// 主方法，包含控制器的创建工程
    /// </summary>
    /// <returns></returns>
    public static ArenaAwardController Create()
    {
        // Instantiates the panel prefab by path and returns the controller attached to the new
        // object.
        GameObject panelGo = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH); //创建当前界面

        ArenaAwardController awardController = BaseBehavior.GetControllerObj<ArenaAwardController>(panelGo);

        return awardController;
    }

    /// <summary>
    /// Resolves every widget by its name in the panel. Five text pairs get language keys from
    /// ArenaLanguageString; the end-time pair keeps whatever key it already has. All pairs are then
    /// refreshed.
    /// </summary>
    public ArenaAwardController(LSharpBehavior behavior)
    {
        mBehavior = behavior;
        mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
        arenaRewardTitle = mBehavior.GetTextPair("arena_standardtitle_label");
        arenaRewardTitle.key = ArenaLanguageString.GetInstance().arena_reward_title;

        arenaRewardRanknow = mBehavior.GetTextPair("arena_ranknow_label");
        arenaRewardRanknow.key = ArenaLanguageString.GetInstance().arena_reward_ranknow;

        arenaRewardRanktop = mBehavior.GetTextPair("arena_ranktop_label");
        arenaRewardRanktop.key = ArenaLanguageString.GetInstance().arena_reward_ranktop;

        arenaRewardKeeprank = mBehavior.GetTextPair("arena_rewardkeeprank_label");
        arenaRewardKeeprank.key = ArenaLanguageString.GetInstance().arena_reward_keeprank;

        arenaRewardRankrule = mBehavior.GetTextPair("arena_awardruletitle_label");
        arenaRewardRankrule.key = ArenaLanguageString.GetInstance().arena_reward_rankrule;

        arenaEndTimeText = mBehavior.GetTextPair("arena_end_time_text");

        rankNow = mBehavior.GetLabel("arena_ranknowvalue_label");
        rankTop = mBehavior.GetLabel("arena_ranktopvalue_label");
        awardItemObj = mBehavior.GetCtrl("arena_rankawarditem_go");
        rankLabelTemp = mBehavior.GetLabel("arena_rank_label");
        rankNowAwardTable = mBehavior.GetCtrl("arena_ranknowaward_table");
        awardRule = mBehavior.GetGrid("arena_awardrule_grid");
        
        firstSprite = mBehavior.GetCtrl("arena_rank_level_first_sprite");
        secondSprite = mBehavior.GetCtrl("arena_rank_level_second_sprite");
        thirdSprite = mBehavior.GetCtrl("arena_rank_level_third_sprite");
        topThreeObj = mBehavior.GetCtrl("arena_top_three_obj");

        endTimeLabel = mBehavior.GetLabel("arena_end_time_label");
        awardBgSprite = mBehavior.GetCtrl("arena_rankaward_bg");
        fillSprite = mBehavior.GetCtrl("Sprite_fill");
        rankNowBG = mBehavior.GetCtrl("arena_ranknowaward_bg");
        explainLab = mBehavior.GetLabel("explain_lab");
        LanguageTextPairInit();
        // Init waits for the open animation to finish, so the panel is filled only after it has
        // opened.
        mBehavior.GetComponent<UIComponent>().openAction.onFinish.Add(new EventDelegate(OpenAniFinish));
    }

    public void OpenAniFinish()
    {
        Init();
    }
    private void LanguageTextPairInit()
    {
        // The explain label is filled directly from its language key, not through a text pair.
        explainLab.text = LanguageManager.GetInstance().GetText("arena_explain_content");
        arenaRewardTitle.Refresh();

        arenaRewardRanknow.Refresh();

        arenaRewardRanktop.Refresh();

        arenaRewardKeeprank.Refresh();

        arenaRewardRankrule.Refresh();

        arenaEndTimeText.Refresh();
    }

    /// <summary>
    /// 初始化方法
    /// </summary>
    public void Init()
    {
        ArenaHeroInfo heroInfo = ArenaManager.GetInstance().GetArenaHeroInfo();
        rankNow.text = heroInfo.GetHeroRank();
        rankTop.gameObject.SetActive(false);
        // The rank values arrive as strings and must parse as integers. A best rank of 1, 2 or 3
        // shows a cloned medal under topThreeObj and keeps the numeric label hidden. Any other
        // value shows the number instead.
        int topRankInt = int.Parse(heroInfo.GetHeroTopRank());
        if (topRankInt == 1)
        {
            GameObject topSprite = NGUITools.AddChild(topThreeObj, firstSprite);
            topSprite.SetActive(true);
        }
        else if (topRankInt == 2)
        {
            GameObject topSprite = NGUITools.AddChild(topThreeObj, secondSprite);
            topSprite.SetActive(true);
        }
        else if (topRankInt == 3)
        {
            GameObject topSprite = NGUITools.AddChild(topThreeObj, thirdSprite);
            topSprite.SetActive(true);
        }
        else
        {
            rankTop.gameObject.SetActive(true);
            rankTop.text = topRankInt.ToString();
        }

        // The end-time label is the hero's end-time string with END_TIME_FORMAT appended.
        endTimeLabel.text = heroInfo.GetArenaEndTime() + END_TIME_FORMAT;

        int rankNowInt = int.Parse(heroInfo.GetHeroRank());
        int rankStart = 0, rankEnd = 0;
        // Each root entry supplies rankStart, rankEnd and a rewardInfo string. Bands are processed
        // in file order, and the grid lays out the rows in that order at the end.
        JsonValue root = BJUtility.LoadJsonConfig(ARENA_AWARD_CONFIG_FILE_NAME).Get("root");
        //解析完每个类型的奖励之后，依次创建对应名次的奖励显示对象
        for (int key = 0; key < root.GetLength(); key++)
        {
            JsonValue v = root.Get(key);
            rankStart = v.Get("rankStart").GetInt();
            rankEnd = v.Get("rankEnd").GetInt();

            // rewardInfo is a JSON-encoded string, so it is parsed separately into an array of
            // rewards.
            JsonValue rewardInfoJson = JsonUtility.ToObjectFromJS(v.Get("rewardInfo").GetString());
            // Each band gets a named parent under the grid, a cloned background, and a UITable for
            // its own layout.
            GameObject awardItemParent = NGUITools.AddChild(awardRule.gameObject);
            awardItemParent.name = "RewardRuleItemParent" + key;
            GameObject bgSpriteObj = NGUITools.AddChild(awardItemParent, awardBgSprite);
            bgSpriteObj.SetActive(true);
            UITable awardTable = awardItemParent.AddComponent<UITable>();
            // Rows are chosen by rankStart alone. Rank 1 gets only the gold medal. Ranks 2 and 3
            // get their medal plus the fill sprite. Any other start gets a cloned rank label.
            if (rankStart == 1)
            {
                GameObject topSprite = NGUITools.AddChild(bgSpriteObj, firstSprite);
                topSprite.transform.localPosition = new Vector3(-369.0f, 0, 0);
                topSprite.SetActive(true);
            }
            else if (rankStart == 2)
            {
                GameObject topSprite = NGUITools.AddChild(bgSpriteObj, secondSprite);
                GameObject fillSpriteObj = NGUITools.AddChild(bgSpriteObj, fillSprite);
                topSprite.transform.localPosition = new Vector3(-369.0f, 0, 0);
                fillSpriteObj.transform.localPosition = new Vector3(-369.0f, 7.05f, 0);
                fillSpriteObj.SetActive(true);
                topSprite.SetActive(true);
            }
            else if (rankStart == 3)
            {
                GameObject topSprite = NGUITools.AddChild(bgSpriteObj, thirdSprite);
                GameObject fillSpriteObj = NGUITools.AddChild(bgSpriteObj, fillSprite);
                topSprite.transform.localPosition = new Vector3(-369.0f, 0, 0);
                fillSpriteObj.transform.localPosition = new Vector3(-369.0f, 7.05f, 0);
                fillSpriteObj.SetActive(true);
                topSprite.SetActive(true);
            }
            else
            {
                UILabel rankLabel = NGUITools.AddChild(bgSpriteObj, rankLabelTemp.gameObject).GetComponent<UILabel>();
                // A single-rank band uses one format argument; a wider band such as 4 to 10 passes
                // both 4 and 10 to the two-value text.
                if (rankStart == rankEnd)
                {
                    rankLabel.text = string.Format(LanguageManager.GetInstance().GetText("arena_rank_top_ten_show"), rankStart);
                }
                else
                {
                    rankLabel.text = string.Format(LanguageManager.GetInstance().GetText("arena_reward_rank_two"), rankStart, rankEnd);
                }
                GameObject fillSpriteObj = NGUITools.AddChild(bgSpriteObj, fillSprite);
                fillSpriteObj.transform.localPosition = new Vector3(-369.0f, 7.05f , 0);
                fillSpriteObj.SetActive(true);
                rankLabel.transform.localPosition = new Vector3(-517.46f, -3.0f, 0);
                rankLabel.gameObject.SetActive(true);
            }
            // Rewards 0, 1 and 2 are placed left to right at fixed x positions. Any further
            // rewards stay where AddChild created them.
            for (int key2 = 0; key2 < rewardInfoJson.GetLength(); key2++)
            {
                ArenaAwardItem awardItem =
                    ArenaAwardItem.Create(this.awardItemObj, bgSpriteObj);
                awardItem.AnalyseAwardInfo(rewardInfoJson.Get(key2));
                awardItem.gameObject.name += key2;
                if (key2 == 0)
                {
                    awardItem.gameObject.transform.localPosition = new Vector3(-190.0f, -6.2f, 0);
                }
                if (key2 == 1)
                {
                    awardItem.gameObject.transform.localPosition = new Vector3(57.4f, -6.2f, 0);
                }
                if (key2 == 2)
                {
                    awardItem.gameObject.transform.localPosition = new Vector3(344.82f, -6.2f, 0);
                }
            }
            awardTable.Reposition();
            UITable temTable = rankNowAwardTable.AddComponent<UITable>();
            // Only the band that contains the current rank, with both ends inclusive, is copied
            // into the current-reward area. For example, rank 5 matches the band 4 to 10.
            if (rankNowInt <= rankEnd && rankNowInt >= rankStart )
            {
                for (int key2 = 0; key2 < rewardInfoJson.GetLength(); key2++)
                {
                    ArenaAwardItem awardItem =
                        ArenaAwardItem.Create(this.awardItemObj, rankNowBG);
                    awardItem.gameObject.name += key2;
                    // Items are created in reverse data order but placed right to left. With three
                    // rewards, key2 = 0 shows reward 2 at x 341.7 and key2 = 2 shows reward 0 at x
                    // -191.8. This gives the same left-to-right order as the rule rows.
                    awardItem.AnalyseAwardInfo(rewardInfoJson.Get(rewardInfoJson.GetLength() - key2-1)); //显示顺序是倒着来的，所以dataindex要-key2
                    if (key2 == 2)
                    {
                        awardItem.gameObject.transform.localPosition = new Vector3(-191.8f , -1.9f, 0);
                    }
                    if (key2 == 1)
                    {
                        awardItem.gameObject.transform.localPosition = new Vector3(55.7f, -1.9f, 0);
                    }
                    if (key2 == 0)
                    {
                        awardItem.gameObject.transform.localPosition = new Vector3(341.7f, -1.9f, 0);
                    }
                }
                temTable.Reposition();
            }
        }
        // Lays out all band rows in the grid once they have been created.
        awardRule.Reposition();
    }
}



public class ArenaAwardItem
{
    private LSharpBehavior mBehavior;
    private UISprite icon;
    private UILabel number;

    /// <summary>
    /// Finds the icon sprite and the count label inside the cloned item.
    /// </summary>
    public ArenaAwardItem(LSharpBehavior behavior)
    {
        mBehavior = behavior;
        icon = mBehavior.GetSprite("arena_awardicon_sprite");
        number = mBehavior.GetLabel("arena_awardnumber_label");
    }

    /// <summary>
    /// Clones the template under parent, activates the clone so it is visible, then fetches its
    /// controller and runs Init on it.
    /// </summary>
    public static ArenaAwardItem Create(GameObject preItem, GameObject parent)
    {
        GameObject itemObj = NGUITools.AddChild(parent, preItem);
        itemObj.SetActive(true);
        ArenaAwardItem awardItem =
                    BaseBehavior.GetControllerObj<ArenaAwardItem>(itemObj);
        awardItem.Init();
        return awardItem;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {


    }

    /// <summary>
    /// 脚本对应物体 
    /// </summary>
    public GameObject gameObject
    {
        get
        {
            return mBehavior.gameObject;
        }
    }

    /// <summary>
    ///将获得的奖励设置的显示在item上
    /// </summary>
    /// <param name="rewardInfo"></param>
    public void AnalyseAwardInfo(JsonValue rewardInfo)
    {
        // If the icon carries a KnapsackIconView, that view renders the reward from its integer
        // type. Otherwise the sprite is looked up by a name equal to the type value's text.
        KnapsackIconView tempClass = icon.GetComponent<KnapsackIconView>();
        if (tempClass != null)
        {
            tempClass.Refresh(rewardInfo.Get("type").GetInt(),true);
        }
        else
        {
            //根据奖励对应的类型ID去资源包加载对应的图片显示
            icon.spriteName = rewardInfo.Get("type").ToString();
        }
       
        // The count is shown as the JSON value's text, and the cell is activated again after
        // filling.
        number.text = rewardInfo.Get("num").ToString();
        gameObject.SetActive(true);
    }

}
}
