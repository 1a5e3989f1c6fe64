/*
 * Drives one difficulty panel of a hero story. It binds the panel's widgets, fills them from the
 * story's menu config and the detail config for one difficulty index, and sends a challenge
 * request. Create clones the prefab and calls Init, which builds the drop pool, runs Refresh and
 * wires the battle button; Refresh can be called again to reuse the panel for other data. Refresh
 * resolves the configs, parses the drop JSON and decides whether the hero's level opens the panel.
 * RefreshInfo then shows either a colored, playable layout or a grayed one with a level tip. A
 * successful challenge reply loads a battle scene that returns here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class HeroStoryDifficulityController
    {
        LSharpBehavior mBehavior;
        
        GameObject dropTable;
        GameObject preDropItem;

        UILabel difficulityName;
        UILabel costPP;
        private GameObject battleBtn;
        private UISprite mDiffLogo;

        private UISprite mDiffBg;
        private UILabel mBossLv;

        private GameObject mBossTexObj;
        private GameObject mBossTexGrayObj;

        private BJLanguageTextPair mStoryDropTitle;
        private BJLanguageTextPair mChallengeBtnTitle;

        HeroStoryDetailConfig mStoryDetailconfig; 
        HeroStoryConfig mStoryConfig;

 
        HeroStoryInfo mHeroStoryInfo;
        int mIndex;
        bool mIsOpen;

        /// <summary>
        /// Pool of drop item views; entries are hidden instead of destroyed when fewer drops are
        /// shown, so Count can be larger than the current drop count.
        /// </summary>
        List<HeroStoryDropItemController> mDropItemControllers;
        /// <summary>
        /// JSON array parsed from the detail config's show-drop string; each element is read for
        /// "type" and "num".
        /// </summary>
        JsonValue mDropInfoJson;
        Timer mRandTimer;

        UILabel mNotOpenTip;
        UISprite mHeroStoryGraySprite;
        UIAtlas mGrayAtlas;
        UIAtlas mColorAtlas;

        /// <summary>
        /// Boss icon used when the detail's monster id is not in the monster map.
        /// </summary>
        readonly int defaulBossIconId = 70028;
        private GameObject mStoryDropTipObj;

        public HeroStoryDifficulityController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            dropTable = mBehavior.GetCtrl("hero_story_diff_drop_table_obj");
            preDropItem = mBehavior.GetCtrl("hero_story_diff_pre_drop_item_obj");
            // Hidden template; each drop entry is a clone of it made by
            // HeroStoryDropItemController.Create.
            preDropItem.SetActive(false);
            difficulityName = mBehavior.GetLabel("hero_story_diff_name_label");
            costPP = mBehavior.GetLabel("hero_story_diff_cost_pp_label");
            battleBtn = mBehavior.GetCtrl("hero_story_diff_battle_btn");
            mDiffLogo = mBehavior.GetSprite("herostory_difflogobg_sprite");
            mDiffBg = mBehavior.GetSprite("herostory_diffmainbg_sprite");
            // The color atlas is taken from the background's atlas at construction, and the gray
            // one from the hidden gray sprite below, so RefreshBgLoggoAtlas can swap between them
            // later.
            mColorAtlas = mDiffBg.atlas;

            mBossLv = mBehavior.GetLabel("herostory_bosslv_label");
            mNotOpenTip = mBehavior.GetLabel("herostory_notopentip_label");
            mNotOpenTip.gameObject.SetActive(false);
            mHeroStoryGraySprite = mBehavior.GetSprite("herostory_garyatlas_sprite");
            // This sprite is only the source of the gray atlas and stays hidden.
            mHeroStoryGraySprite.gameObject.SetActive(false);
            mGrayAtlas = mHeroStoryGraySprite.atlas;

            mStoryDropTipObj = mBehavior.GetCtrl("herostory_droptitlebg_sprite");

            mBossTexObj = mBehavior.GetCtrl("herostory_bossicon_go");
            mBossTexGrayObj = mBehavior.GetCtrl("herostory_bossicongray_go");

            mStoryDropTitle = mBehavior.GetTextPair("herostory_storydroptip_label");
            mStoryDropTitle.key = HeroStoryLanguage.GetInstance().herostory_title_storydrop;

            mChallengeBtnTitle = mBehavior.GetTextPair("herostory_challenge_title");
            mChallengeBtnTitle.key = HeroStoryLanguage.GetInstance().herostory_title_challenge;
        }

        public static HeroStoryDifficulityController Create(GameObject preItem, GameObject parent, HeroStoryInfo heroStoryInfo, int index)
        {
            GameObject childGo = NGUITools.AddChild(parent, preItem);
            childGo.SetActive(true);
            HeroStoryDifficulityController controller = childGo.GetControllerObj<HeroStoryDifficulityController>();
            controller.Init(heroStoryInfo, index);
            return controller;
        }

        void Init(HeroStoryInfo heroStoryInfo, int index)
        {
            // The list must exist before Refresh, because Refresh ends in GetDropList, which reads
            // its Count and appends to it.
            mDropItemControllers = new List<HeroStoryDropItemController>();
			Refresh(heroStoryInfo,index);

            // Assigned once here; Refresh does not touch the button handler.
            UIEventListener.Get(battleBtn).onClick = OnBattle;
        }

        //heroStoryInfo 当前关卡对应的英雄故事信息  index是关卡难度
        public void Refresh(HeroStoryInfo heroStoryInfo, int index)
        {
            mHeroStoryInfo = heroStoryInfo;
			mStoryConfig = HeroStoryManager.GetInstance().GetHeroStoryConfigById(heroStoryInfo.menuId);
            // index selects the detail id from storyIdInfo, so HeroStoryInfo.SetData must already
            // have filled that array and index must be inside it.
            mStoryDetailconfig = HeroStoryManager.GetInstance().GetHeroStoryDetailById(heroStoryInfo.storyIdInfo[index]);
            mDropInfoJson = JsonUtility.ToObjectFromJS(mStoryDetailconfig.GetShowDropInfo().GetString());
            mIndex = index;

            // The threshold comes from the menu-level story config, so every difficulty of one
            // story opens at the same hero level; e.g. limit 30 opens at level 30 and stays gray
            // at 29.
            mIsOpen = mStoryConfig.GetLevelLimit() <= HeroManager.GetInstance().GetLevel();


            RefreshLanguageKey();
            RefreshInfo();

        }

        public GameObject gameObject
        {
            get { return mBehavior.gameObject; }
        }

        private void RefreshLanguageKey()
        {
            mStoryDropTitle.Refresh();
            mChallengeBtnTitle.Refresh();
        }

        private void RefreshInfo()
        {
            RefreshBossInfo();

            // The gray boss icon is hidden here and shown again by RefreshHeroStoryOpenInfo when
            // the panel is closed.
            mBossTexGrayObj.SetActive(false);

            RefreshDifficulityLogo();

            costPP.text = mStoryDetailconfig.GetCostPp().ToString();

            RefreshHeroStoryOpenInfo(mIsOpen);

        }

        //创建bossicon
        private void RefreshBossInfo()
        {
            if(mRandTimer != null)
            {
                mRandTimer.StopTimer();
            
                return;
            }

            MonsterConfig mConfig = null;
            // Guarded with ContainsKey so an unknown monster id takes the fallback branch below.
            if (MonsterManager.GetInstance().GetMonsterMap().ContainsKey(mStoryDetailconfig.monsterId))
            {
                mConfig = MonsterManager.GetInstance().GetMonsterMap()[mStoryDetailconfig.monsterId];
            }
            if (mConfig != null)
            {
                int bossIconId = mConfig.GetConnectId();
                // With a connect id of 0 both icons keep their previous content, while the level
                // label below is still updated.
                if (bossIconId != 0)
                {
                    mBossTexObj.GetComponent<KnapsackIconView>().Refresh(bossIconId, mConfig.GetRuneLevel());
                    mBossTexGrayObj.GetComponent<KnapsackIconView>().Refresh(bossIconId, mConfig.GetRuneLevel());
                }
                mBossLv.text = MonsterManager.GetInstance().GetMonsterMapById(mStoryDetailconfig.monsterId).GetLevel().ToString();
            }
            else
            {
                BJDebug.LogCR("怪物id:" + mStoryDetailconfig.monsterId + "不存在于怪物表");
                mBossTexObj.GetComponent<KnapsackIconView>().Refresh(defaulBossIconId, 1);
                mBossTexGrayObj.GetComponent<KnapsackIconView>().Refresh(defaulBossIconId, 1);
                // Fallback shows the story's level limit in place of a boss level.
                mBossLv.text = mStoryConfig.GetLevelLimit().ToString();
            }
        }

        void RefreshHeroStoryOpenInfo(bool isOpen)
        {
            mBossTexObj.SetActive(isOpen);
            mBossTexGrayObj.SetActive(!isOpen);

            RefreshBgLoggoAtlas(isOpen);

            mNotOpenTip.gameObject.SetActive(!isOpen);
            // The tip text is written in both states; only its visibility depends on isOpen.
            mNotOpenTip.text = GuildCommonFunc.GetTextFromKeyArgs(GuildLanguageString.GetInstance().guild_function_condition,
                                                                  mStoryConfig.GetLevelLimit().ToString());
            mBossLv.gameObject.SetActive(isOpen);
            // The label's parent object is toggled along with the label.
            mBossLv.transform.parent.gameObject.SetActive(isOpen);
            battleBtn.SetActive(isOpen);
            mStoryDropTipObj.SetActive(isOpen);
            dropTable.gameObject.SetActive(isOpen);

            //生成掉落物品
            if(isOpen){
                // Drops are rebuilt only when open; a closed panel just hides the table and leaves
                // its items as they were.
                GetDropList();
            }
        }

        //刷新背景图色彩
        void RefreshBgLoggoAtlas(bool isOpen)
        {
            //未开启背景置灰
            if (isOpen)
            {
                // Sprite names are set separately by RefreshDifficulityLogo, so each difficulty
                // sprite name must exist in both atlases.
                mDiffBg.atlas = mColorAtlas;
                mDiffLogo.atlas = mColorAtlas;
                mDiffBg.atlas = mColorAtlas;
            }
            else
            {
                mDiffBg.atlas = mGrayAtlas;
                mDiffLogo.atlas = mGrayAtlas;
                mDiffBg.atlas = mGrayAtlas;
            }
        }

        //刷新难度logo
        void RefreshDifficulityLogo()
        {
            int diffLv = mStoryDetailconfig.GetDifficulityLv();
            // The language key is built from the level, e.g. level 2 gives
            // "heroStory_difficulity_2".
            difficulityName.text = LanguageManager.GetInstance().GetText("heroStory_difficulity_" + diffLv);

            mDiffLogo.spriteName = GetDiffSpriteNameFromDiffLv(diffLv);
            mDiffBg.spriteName = GetDiffSpriteNameFromDiffLv(diffLv, true);
        }

        /// <summary>
        /// Levels 1, 2 and 3 map to their own names and any other value falls back to the level-1
        /// name; isBg appends "tu", e.g. level 3 with isBg gives "kunnanditu".
        /// </summary>
        string GetDiffSpriteNameFromDiffLv(int diffLv, bool isBg = false)
        {
            string diffName = "jiandandi";
            if (diffLv == 1)
            {//简单难度
                diffName = "jiandandi";
            }
            else if (diffLv == 2)
            {//普通难度
                diffName = "putongdi";
            }
            else if (diffLv == 3)
            {//困难难度
                diffName = "kunnandi";
            }
            if (isBg)
            {
                diffName += "tu";
            }
            return diffName;
        }

        //显示掉落物品
        void GetDropList()
        {
            int toCount = mDropInfoJson.GetLength();
            // Passes the wanted drop count and the current pool size; the callbacks below append a
            // new view, reactivate and refresh an existing one, or hide one that is not needed.
            GuildCommonFunc.ItemReusedFunc(toCount, mDropItemControllers.Count, OnItemReuseAdd, OnItemReuseRefresh, OnItemReuseUnused);
            // Re-lays out the table after items were added, shown or hidden.
            dropTable.GetComponent<UITable>().Reposition();
        }

        void OnItemReuseAdd(int index)
        {
            int type = GuildCommonFunc.GetIntFromJson("type", mDropInfoJson.Get(index));
            int num = GuildCommonFunc.GetIntFromJson("num", mDropInfoJson.Get(index));
            // The view is appended, so its list position equals index only when new indexes arrive
            // in order starting at the current pool size.
            mDropItemControllers.Add(HeroStoryDropItemController.Create(preDropItem, dropTable, type, num));
        }

        void OnItemReuseRefresh(int index)
        {
            int type = GuildCommonFunc.GetIntFromJson("type", mDropInfoJson.Get(index));
            int num = GuildCommonFunc.GetIntFromJson("num", mDropInfoJson.Get(index));
            // Reactivated because an earlier refresh with fewer drops may have hidden it.
            mDropItemControllers[index].gameObject.SetActive(true);
            mDropItemControllers[index].Refresh(type, num);
        }

        void OnItemReuseUnused(int index)
        {
            mDropItemControllers[index].gameObject.SetActive(false);
        }

        #region 点击挑战
        void OnBattle(GameObject go)
        {
            // CheckCondition shows its own tip when it fails, so nothing more is shown here.
            if (!CheckCondition())
            {
                return;
            }


            // The server reply is routed to BattleSuccess or BattleFail.
            var netCommand = new SocketNetCommand(NetProtocol.ON_CHALLENGE_BATTLA, BattleSuccess, BattleFail);
            netCommand.AddField("id", mHeroStoryInfo.menuId);//type
            netCommand.AddField("storyId", mStoryDetailconfig.GetId());
            // The difficulty index is sent along with the difficulty level read from the detail
            // config.
            netCommand.AddField("storyIndex", mIndex);
            netCommand.AddField("difficultyLevel", mStoryDetailconfig.GetDifficulityLv());
            SocketManager.GetInstance().Send(netCommand);
        }

        void BattleSuccess(JsonValue jsonData)
        {
            JsonValue battleParam = jsonData.Get("battleParam");
            // The battle handler gets the same index and menu id that were sent in the request.
            HeroDungeonBattleSceneHandler.Wrap(battleParam, mIndex, mHeroStoryInfo.menuId);
           
            string sceneName = BattleSceneFactory.GetSceneName(TBBattleType.heroDungeonBattle, battleParam);
            var battleScene = new BattlePlayerScene(battleParam, sceneName);
            battleScene.Init();
            // Setting the last scene to the current one makes the battle return to this screen.
            battleScene.SetLastScene(HTSceneManager.GetInstance().GetCurrentScene());
            battleScene.SetBackUIState(SceneBackUIState.removeContent);
            HTSceneManager.GetInstance().LoadScene(battleScene);
        }

        void BattleFail(JsonValue jsonData)
        {
            int statusCode = GuildCommonFunc.GetIntFromJson("sc", jsonData);
            // Any other failure code is ignored here.
            if(statusCode == 1404){//高难度关卡未通关
                
                HeroStoryManager.GetInstance().SendGetSingleStoryInfoCommand(0, false, false); //刷新当前英雄故事界面 解锁下一难度关卡
            }
        }

        #region 判断挑战条件
        bool CheckCondition()
        {
            // A count of -1, which HeroStoryInfo stores when the server sends no availableCount,
            // also fails this check.
            if (mHeroStoryInfo.availableCount <= 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageHeroStoryKeys.heroStory_difficulity_limitChallengeTime.ToString()),true);
                return false;
            }
			// Uses the live hero level, not the mIsOpen value cached at Refresh, with the same
			// comparison.
			if (HeroManager.GetInstance().GetLevel() < mStoryConfig.GetLevelLimit())
			{
				WeakTipController.Create(LanguageManager.GetInstance().GetText(LanguageHeroStoryKeys.heroStory_difficulity_limitLv.ToString()),true);
				return false;
			}
			// This is the same cost that RefreshInfo writes into costPP.
			if (!KnapsackManager.GetInstance().IsPpEnough(mStoryDetailconfig.GetCostPp()))
			{
				WeakTipController.Create(GlobalConfig.GetKnapsackNotEnoughTip(1004, true), true);
				return false;
			}
			return true;
        }
        #endregion
        #endregion


    }
}
