/*
 * Drives the artifact upgrade panel. It shows a sorted, scrollable list of the player's artifacts,
 * a header with the selected artifact's name, level, stars and model, and four tabs (level, star,
 * step, assist) that each pass the selected uid to a sub-controller created on first use. curId
 * and currentState are the shared state: picking an artifact changes curId and replays the open
 * tab, and clicking a tab changes currentState. InitStart must run once after mBehavior is set,
 * because it caches every widget the other methods use. Sub-controllers call RefreshPanel after a
 * change so the header and list redraw.
 */
using System.Collections.Generic;
using SystemDelegate;
using UnityEngine;

namespace Base
{
    public class ArtifactPromoteCtr
    {
        /// <summary>
        /// Uid of the selected artifact; it stays empty until ShowList or Create sets it, and each
        /// list row compares its uid with it to mark the selected row.
        /// </summary>
        private string curId = string.Empty;
        private LSharpBehavior mBehavior;
        /// <summary>
        /// When isOnCreate is false, the constructor runs InitStart at once on the level tab (state
        /// 1). While Create is running it skips InitStart, so Create can set curId first and then
        /// call InitStart itself.
        /// </summary>
        public ArtifactPromoteCtr(LSharpBehavior mBehavior_)
        {
            this.mBehavior = mBehavior_;
            if (!isOnCreate)
            {
                this.currentState = 1;
                InitStart();
            }
        }

        /// <summary>
        /// Open tab: 1 level, 2 star, 3 step, 4 assist, as RefreshState dispatches it; any other
        /// value leaves the tabs untouched.
        /// </summary>
        private int currentState;
        /// <summary>
        /// Static; Create sets it while building its instance and clears it afterwards, so later
        /// instances built through the constructor still run InitStart.
        /// </summary>
        public static bool isOnCreate { get; private set; }
        UIComponent mRoot;
        GameObject levelBtn;
        GameObject starBtn, stepBtn, assistBtn;
        GameObject levelNotify;
        GameObject starNotify, stepNotify, assistNotify;

        GameObject levelObj;
        GameObject starObj, stepObj, assistObj;
        GameObject guideObj;
        GameObject artifactItem;
        GameObject modeParent;
        UILabel levelLab;
        UILabel starLab, nameLab;
        List<ArtifactInfo> allInfos;

        ArtifactLevelCtr mLevelCtr;
        ArtifactStarCtr mStarCtr;
        ArtifactStepCtr mStepCtr;
        ArtifactAssistCtr mAssistCtr;

        UITexture panelBg;
        UIEndlessList endlessList;


        /// <summary>
        /// Instantiates the panel prefab and returns its controller opened on the given artifact.
        /// isOnCreate is raised for the duration, so the constructor does not run InitStart before
        /// curId is set and ShowList keeps this uid instead of picking the first entry.
        /// </summary>
        public static ArtifactPromoteCtr Create(string artifactUid)
        {
            isOnCreate = true;
            GameObject curGo = AssetBundleLoad.Instance.CreateGameObject("ArtifactPromotePanel");
            ArtifactPromoteCtr ctr = BaseBehavior.GetControllerObj<ArtifactPromoteCtr>(curGo);
            ctr.currentState = 1;
            ctr.curId = artifactUid;
            ctr.InitStart();
            isOnCreate = false;
            return ctr;
        }
        /// <summary>
        /// Caches the widgets by name, wires the tab buttons, then builds the list, loads the model
        /// and opens the current tab. ShowList comes first because it may set curId, which
        /// EidolonModelView and RefreshState read.
        /// </summary>
        private void InitStart()
        {
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            levelBtn = this.mBehavior.GetCtrl("level_up_btn");
            starBtn = this.mBehavior.GetCtrl("rising_star_btn");
            stepBtn = this.mBehavior.GetCtrl("upgrade_step_btn");
            assistBtn = this.mBehavior.GetCtrl("assist_btn");

            levelNotify = this.mBehavior.GetCtrl("levelNotifySprite");
            starNotify = this.mBehavior.GetCtrl("starNotifySprite");
            stepNotify = this.mBehavior.GetCtrl("stepNotifySprite");
            assistNotify = this.mBehavior.GetCtrl("assistNotifySprite");


            levelObj = this.mBehavior.GetCtrl("level_obj");
            starObj = this.mBehavior.GetCtrl("star_obj");
            stepObj = this.mBehavior.GetCtrl("step_obj");
            assistObj = this.mBehavior.GetCtrl("assist_obj");
            artifactItem = this.mBehavior.GetCtrl("BattleWeaponItem");

            levelLab = mBehavior.GetLabel("awake_target_level_label");
            starLab = mBehavior.GetLabel("eidolon_info_star_Label_icon");
            nameLab = mBehavior.GetLabel("awake_eidolon_name_label");

            modeParent = mBehavior.GetCtrl("awake_modle_offest");

            panelBg = mBehavior.GetTexture("lineup_panel_bg1");

            UIEventListener.Get(levelBtn).onClick = OnLevelItem;
            UIEventListener.Get(starBtn).onClick = OnStarItem;
            UIEventListener.Get(stepBtn).onClick = OnStepItem;
            UIEventListener.Get(assistBtn).onClick = OnAssistItem;
            ShowList();
            EidolonModelView();
            RefreshState();

        }

        /// <summary>
        /// Switches the selected artifact. The header and model follow the new uid, and
        /// RefreshState replays the open tab, so the player stays on the same tab instead of
        /// returning to the level tab.
        /// </summary>
        public void OnClockItem(string uid)
        {
            curId = uid;
            EidolonModelView();
            RefreshState();
        }
        /// <summary>
        /// Passes null as the clicked object so the tab click handlers can also serve as refreshes;
        /// the handlers never read their argument.
        /// </summary>
        private void RefreshState()
        {
            switch (currentState)
            {
                case 1:
                    OnLevelItem(null);
                    break;
                case 2:
                    OnStarItem(null);
                    break;
                case 3:
                    OnStepItem(null);
                    break;
                case 4:
                    OnAssistItem(null);
                    break;
            }
        }

        /// <summary>
        /// Each tab handler follows the same steps. It records the state, forces the tab toggle on
        /// and calls its Start, and shows only this tab's container. It then creates the tab's
        /// sub-controller on first use, with RefreshPanel as its change callback, or re-inits the
        /// existing one with curId.
        /// </summary>
        private void OnLevelItem(GameObject gameObject)
        {
            currentState = 1;
            UIToggle t = levelBtn.GetComponent<UIToggle>();
            t.value = true;
            t.Start();
            starObj.SetActive(false);
            levelObj.SetActive(true);
            stepObj.SetActive(false);
            assistObj.SetActive(false);

            if (mLevelCtr == null)
            {
                mLevelCtr = ArtifactLevelCtr.Create(curId, levelObj, RefreshPanel);
            }
            else
            {
                mLevelCtr.Init(curId);
            }
        }

        /// <summary>
        /// Change callback handed to all four sub-controllers. It rereads the header labels and
        /// rebuilds the visible list rows, so a new level or star count shows in both places.
        /// </summary>
        private void RefreshPanel()
        {
            ShowInfo();
            endlessList.UpdateItem();
        }

        /// <summary>
        /// Star tab (state 2): the same steps as OnLevelItem, with starObj as the only visible
        /// container.
        /// </summary>
        private void OnStarItem(GameObject gameObject)
        {
            currentState = 2;
            UIToggle t = starBtn.GetComponent<UIToggle>();
            t.value = true;
            t.Start();
            starObj.SetActive(true);
            levelObj.SetActive(false);
            stepObj.SetActive(false);
            assistObj.SetActive(false);

            if (mStarCtr == null)
            {
                mStarCtr = ArtifactStarCtr.Create(curId, starObj, RefreshPanel);
            }
            else
            {
                mStarCtr.Init(curId);
            }

        }

        /// <summary>
        /// Step tab (state 3): the same steps as OnLevelItem, with stepObj visible.
        /// </summary>
        private void OnStepItem(GameObject gameObject)
        {
            currentState = 3;
            UIToggle t = stepBtn.GetComponent<UIToggle>();
            t.value = true;
            t.Start();
            starObj.SetActive(false);
            levelObj.SetActive(false);
            stepObj.SetActive(true);
            assistObj.SetActive(false);

            if (mStepCtr == null)
            {
                mStepCtr = ArtifactStepCtr.Create(curId, stepObj, RefreshPanel);
            }
            else
            {
                mStepCtr.Init(curId);
            }
        }
        /// <summary>
        /// Assist tab (state 4): the same steps as OnLevelItem, with assistObj visible.
        /// </summary>
        private void OnAssistItem(GameObject gameObject)
        {
            currentState = 4;
            UIToggle t = assistBtn.GetComponent<UIToggle>();
            t.value = true;
            t.Start();
            starObj.SetActive(false);
            levelObj.SetActive(false);
            stepObj.SetActive(false);
            assistObj.SetActive(true);
            if (mAssistCtr == null)
            {
                mAssistCtr = ArtifactAssistCtr.Create(curId, assistObj, RefreshPanel);
            }
            else
            {
                mAssistCtr.Init(curId);
            }
        }

        /// <summary>
        /// Rebuilds the sorted list. Outside Create, the selection jumps to the first,
        /// highest-ranked entry, or to an empty uid when the player has no artifacts.
        /// </summary>
        public void ShowList()
        {
            allInfos = SortArtifactInfo(EidolonManager.GetInstance().GetAllArtifactInfoList());
            if (!isOnCreate)
            {
                curId = allInfos.Count > 0 ? allInfos[0].uid : string.Empty;
            }

            this.endlessList = mBehavior.GetCtrl("eidolon_list_panel_obj").GetComponent<UIEndlessList>();
            int infoCount = allInfos.Count;
            // The list always gets at least five slots. With 3 artifacts it gets 5, and OnInitItem
            // draws slots 3 and 4 as empty items; with 7 artifacts it gets exactly 7.
            endlessList.Init(OnInitItem, (infoCount > 4) ? infoCount : 5, artifactItem);
        }
        /// <summary>
        /// Sorts the given list in place with a bubble sort and returns the same list. The ranking,
        /// highest first: the lineup artifact, then artifacts with a non-zero assistId, then higher
        /// star, then higher level, then higher levelUpType in the artifact's config. A pair is
        /// swapped only when the right item ranks strictly higher, so tied items keep their order.
        /// </summary>
        public List<ArtifactInfo> SortArtifactInfo(List<ArtifactInfo> list)
        {
            ArtifactInfo mInfo = null;
            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 0; j < list.Count - 1 - i; j++)
                {
                    bool isLinUp = list[j].uid == EmbattleManager.GetInstance().lineupArtifact;
                    //如果在阵容中
                    if (isLinUp)
                    {
                        continue;
                    }
                    //不在阵容中               
                    bool isLinUp1 = list[j + 1].uid == EmbattleManager.GetInstance().lineupArtifact;
                    if (isLinUp1)
                    {
                        mInfo = list[j];
                        list[j] = list[j + 1];
                        list[j + 1] = mInfo;
                        mInfo = null;
                    }
                    else
                    {
                        //都不在阵容中
                        bool isAssit = list[j].assistId != 0;
                        bool isAssit1 = list[j + 1].assistId != 0;
                        //第一个正在助力中
                        if (isAssit && !isAssit1)
                        {
                            continue;
                        }
                        //第二个正在助力中
                        if (!isAssit && isAssit1)
                        {
                            mInfo = list[j];
                            list[j] = list[j + 1];
                            list[j + 1] = mInfo;
                            mInfo = null;
                        }
                        else
                        {
                            //如果都不在助力中
                            if (list[j].star > list[j + 1].star)
                            {
                                continue;
                            }
                            if (list[j].star < list[j + 1].star)
                            {
                                mInfo = list[j];
                                list[j] = list[j + 1];
                                list[j + 1] = mInfo;
                                mInfo = null;
                            }
                            else
                            {
                                //星级相同
                                if (list[j].level > list[j + 1].level)
                                {
                                    continue;
                                }
                                if (list[j].level < list[j + 1].level)
                                {
                                    mInfo = list[j];
                                    list[j] = list[j + 1];
                                    list[j + 1] = mInfo;
                                    mInfo = null;
                                }
                                else
                                {
                                    // Reached only when both items tie on lineup, assist state,
                                    // star and level.
                                    ArtifactConfig m_Config = EidolonManager.GetInstance().GetArtifactConfigById(list[j].id);
                                    ArtifactConfig m_Config1 = EidolonManager.GetInstance().GetArtifactConfigById(list[j + 1].id);
                                    //如果第一个的稀有度小于第二个
                                    if (m_Config.levelUpType < m_Config1.levelUpType)
                                    {
                                        mInfo = list[j];
                                        list[j] = list[j + 1];
                                        list[j + 1] = mInfo;
                                        mInfo = null;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// UIEndlessList calls this for each slot it draws. An index past the end of allInfos is a
        /// padding slot from ShowList and gets a null info. For the selected artifact, the row
        /// toggle is switched on only when it is off, so a toggle that is already on is not started
        /// again.
        /// </summary>
        private void OnInitItem(GameObject itemObj, int realIndex)
        {
            ArtifactItem ctr = BaseBehavior.GetControllerObj<ArtifactItem>(itemObj);
            if (realIndex < allInfos.Count)
            {
                ArtifactInfo mInfo = allInfos[realIndex];
                ctr.InitE(mInfo, this);
                if (mInfo.uid == curId)
                {
                    UIToggle t = itemObj.GetComponent<UIToggle>();
                    if (!t.value)
                    {
                        t.value = true;
                        t.Start();
                    }

                }
                ctr.SetSelected(mInfo.uid == curId);
            }
            else
            {
                ctr.InitE(null, this);
            }
        }
        private int modelId;
        /// <summary>
        /// Refreshes the header, then reloads the model only when the artifact's config id differs
        /// from the one on screen. Two artifacts that share an id keep the same model. modelId
        /// starts at 0, so the first call loads a model unless that id is 0.
        /// </summary>
        private void EidolonModelView()
        {

            ShowInfo();
            ArtifactInfo mInfo = EidolonManager.GetInstance().GetArtifactInfo(this.curId);
            if (modelId == mInfo.id) return;
            else modelId = mInfo.id;
            // Removes the existing children of modeParent before the new model loads into it
            // asynchronously. The callback activates the loaded object, fits it for UI display and
            // ties its render order to panelBg with an offset of 10.
            BJUtility.PurgeChildren(this.modeParent, false, false);
            GameManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(mInfo.id, modeParent, (GameObject chGo) =>
            {
                chGo.SetActive(true);
                CharactorFactory.GetInstance().AdaptToUIShow(chGo, true);
                //为模型添加上特效
                WidgetRenderQueueModifierChange.AddIfNull(chGo, this.panelBg, 10, false);
            }));
        }

        /// <summary>
        /// Writes the level as "Lv." followed by the number (level 12 gives "Lv.12"), the star row
        /// that BJUtility.CreateStar builds from the star count, and the display name.
        /// </summary>
        private void ShowInfo()
        {
            ArtifactInfo mInfo = EidolonManager.GetInstance().GetArtifactInfo(curId);
            this.levelLab.text = "Lv." + mInfo.level;
            this.starLab.text = BJUtility.CreateStar(mInfo.star, "bqx|");
            this.nameLab.text = mInfo.GetName();
        }


    }
}
