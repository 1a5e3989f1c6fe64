/*
 * Builds the artifact catalogue panel: a two-per-row endless list of owned artifacts, followed by
 * artifacts that can be summoned now, followed by artifacts not yet owned. InitStart loads and
 * orders the source lists, and OnAllType or ChangTab copy or filter them into the sort lists that
 * OnInitItem reads by index. The owned list is padded with null entries so that an empty row,
 * marked by the split line, separates owned items from configs. Items call InitStart again after a
 * summon, which rebuilds everything and returns to the full view.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class ArtifactHandBookController
    {
        LSharpBehavior mBehavior;
        UIMultiEndlessList endless_;
        GameObject mPreItem;
        GameObject mLine;
        GameObject mCloseBtn;
        UILabel mTitleLab;

        GameObject mAllBtn;
        GameObject mAttackBtn;
        GameObject mMagicBtn;
        GameObject mArmorBtn;

        UILabel mAllBtnLab;
        UILabel mAttackBtnLab;
        UILabel mMagicBtnLab;
        UILabel mArmorBtnLab;

        UILabel mAllBtnLab1;
        UILabel mAttackBtnLab1;
        UILabel mMagicBtnLab1;
        UILabel mArmorBtnLab1;

        public ArtifactHandBookController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            // The list is created here but only initialised on the first OnAllType call, which
            // supplies the item callback and total count.
            endless_ = new UIMultiEndlessList(mBehavior, 2, "all");

            mPreItem = mBehavior.GetCtrl("eidolon_list_item_obj");
            mLine = mBehavior.GetCtrl("eidolon_split_bg");
            mCloseBtn = mBehavior.GetCtrl("eidolon_book_close_btn");

            mAllBtn = mBehavior.GetCtrl("battle_type_0");
            mAttackBtn = mBehavior.GetCtrl("battle_type_1");
            mMagicBtn = mBehavior.GetCtrl("battle_type_2");
            mArmorBtn = mBehavior.GetCtrl("battle_type_3");

            mAllBtnLab = mBehavior.GetLabel("active_lab_0");
            mAttackBtnLab = mBehavior.GetLabel("active_lab_1");
            mMagicBtnLab = mBehavior.GetLabel("active_lab_2");
            mArmorBtnLab = mBehavior.GetLabel("active_lab_3");

            mAllBtnLab = mBehavior.GetLabel("disactive_lab_0");
            mAttackBtnLab = mBehavior.GetLabel("disactive_lab_1");
            mMagicBtnLab = mBehavior.GetLabel("disactive_lab_2");
            mArmorBtnLab = mBehavior.GetLabel("disactive_lab_3");

            UIEventListener.Get(mAllBtn).onClick = OnAllType;
            UIEventListener.Get(mAttackBtn).onClick = OnAttackType;
            UIEventListener.Get(mMagicBtn).onClick = OnMagicType;
            UIEventListener.Get(mArmorBtn).onClick = OnArmorType;

            UIEventListener.Get(mCloseBtn).onClick = OnClose;
            // The listener is keyed by this object's instance id; on resume the visible cells are
            // redrawn without rebuilding the lists.
            behavior.GetComponent<UIComponent>().AddEventListener("OnResume", OnResume, behavior.gameObject.GetInstanceID().ToString());
            // InitStart must come last because it fills the list using the controls looked up
            // above.
            InitStart();
        }

        public static ArtifactHandBookController Create()
        {
            GameObject pre = AssetBundleLoad.Instance.CreateGameObject("ArtifactHandBookPanel");
            ArtifactHandBookController controller = BaseBehavior.GetControllerObj<ArtifactHandBookController>(pre);
            return controller;
        }

        private void OnResume(GameObject go)
        {
            endless_.Refresh(false);
        }

        private void OnAllType(GameObject go)
        {
            // The split line is hidden first and shown again by OnInitItem when the padding row is
            // drawn.
            mLine.SetActive(false);

            sortInfos = new List<ArtifactInfo>(infos);
            // Padding keeps the owned block even in length with at least two empty slots: e.g. 4
            // items gain 2 nulls (6 slots) and 5 items gain 3 (8 slots), so the configs always
            // start on a fresh row after an empty one.
            if (sortInfos.Count % 2 == 0)
            {
                sortInfos.Add(null);
                sortInfos.Add(null);
            }
            else
            {
                sortInfos.Add(null);
                sortInfos.Add(null);
                sortInfos.Add(null);
            }
            sortSummons = new List<ArtifactConfig>(summons);
            sortNoHasConfigs = new List<ArtifactConfig>(noHasConfigs);

            // The list is initialised on the first call only; later calls just update the count
            // and redraw.
            if (endless_.isInited)
            {
                endless_.RefreshTotalCount(sortInfos.Count + sortSummons.Count + sortNoHasConfigs.Count);
                endless_.Refresh(true);
            }
            else
            {
                endless_.Init(OnInitItem, sortInfos.Count + sortSummons.Count + sortNoHasConfigs.Count, mPreItem);
            }

            // With 10 or more entries dragging stays enabled even when the content fits; with
            // fewer, dragging is turned off when it fits.
            if (sortInfos.Count + sortSummons.Count + sortNoHasConfigs.Count >= 10)
            {
                endless_.endlessList.scrollView.disableDragIfFits = false;
            }
            else
            {
                endless_.endlessList.scrollView.disableDragIfFits = true;
            }
        }

        private void OnAttackType(GameObject go)
        {
            ChangTab(1);
        }

        private void OnMagicType(GameObject go)
        {
            ChangTab(2);
        }

        private void OnArmorType(GameObject go)
        {
            ChangTab(3);
        }

        /// <summary>
        /// Filters all three source lists by config type 1, 2 or 3 into the sort lists, pads the
        /// owned block the same way OnAllType does, and redraws; it assumes the list was already
        /// initialised by OnAllType.
        /// </summary>
        private void ChangTab(int type)
        {
            mLine.SetActive(false);

            sortInfos.Clear();
            for (int i = 0; i < infos.Count; i++)
            {
                // Owned artifacts carry no type, so each one's config is looked up by id to
                // compare types.
                if (EidolonManager.GetInstance().GetArtifactConfigById(infos[i].id).type == type)
                {
                    sortInfos.Add(infos[i]);
                }
            }

            if (sortInfos.Count % 2 == 0)
            {
                sortInfos.Add(null);
                sortInfos.Add(null);
            }
            else
            {
                sortInfos.Add(null);
                sortInfos.Add(null);
                sortInfos.Add(null);
            }

            sortSummons.Clear();
            sortNoHasConfigs.Clear();
            for (int i = 0; i < summons.Count; i++)
            {
                if (summons[i].type == type)
                {
                    sortSummons.Add(summons[i]);
                }
            }
            for (int i = 0; i < noHasConfigs.Count; i++)
            {
                if (noHasConfigs[i].type == type)
                {
                    sortNoHasConfigs.Add(noHasConfigs[i]);
                }
            }

            endless_.RefreshTotalCount(sortInfos.Count + sortSummons.Count + sortNoHasConfigs.Count);
            endless_.Refresh(true);

            if (sortInfos.Count + sortSummons.Count + sortNoHasConfigs.Count >= 10)
            {
                endless_.endlessList.scrollView.disableDragIfFits = false;
            }
            else
            {
                endless_.endlessList.scrollView.disableDragIfFits = true;
            }
        }

        private void OnClose(GameObject go)
        {
            mBehavior.GetComponent<UIComponent>().End();
        }

        /// <summary>
        /// Source lists filled by InitStart; the sort lists are what the endless list actually
        /// shows for the current tab.
        /// </summary>
        List<ArtifactInfo> infos = new List<ArtifactInfo>();
        List<ArtifactInfo> sortInfos = new List<ArtifactInfo>();

        //召唤
        List<ArtifactConfig> summons = new List<ArtifactConfig>();
        List<ArtifactConfig> sortSummons = new List<ArtifactConfig>();

        /// <summary>
        /// Configs whose summon cost is not met and which isHasWeapon reports as not held.
        /// </summary>
        List<ArtifactConfig> noHasConfigs = new List<ArtifactConfig>();
        List<ArtifactConfig> sortNoHasConfigs = new List<ArtifactConfig>();
        /// <summary>
        /// Reloads owned artifacts and configs from the managers, splits configs into summonable
        /// and not-held lists, and shows the full tab.
        /// </summary>
        public void InitStart()
        {
            infos = EidolonManager.GetInstance().GetAllArtifactInfoList();
            infos = SortArtifactInfo(infos);

            List<int> configs = new List<int>(EidolonManager.GetInstance().GetAllArtifactConfig().Keys);
            // One pass of adjacent swaps that moves a config behind its right neighbour whenever
            // its levelUpType is lower; one pass carries the lowest levelUpType to the end.
            for (int i = 0; i < configs.Count - 1; i++)
            {
                ArtifactConfig currentConfig = EidolonManager.GetInstance().GetArtifactConfigById(configs[i]);
                ArtifactConfig nextConfig = EidolonManager.GetInstance().GetArtifactConfigById(configs[i + 1]);

                if (currentConfig.levelUpType < nextConfig.levelUpType)
                {
                    int configId = configs[i];
                    configs[i] = configs[i + 1];
                    configs[i + 1] = configId;
                }
            }
            summons.Clear();
            noHasConfigs.Clear();
            for (int i = 0; i < configs.Count; i++)
            {
                // Configs whose first cost item is available go to summons; of the rest, only
                // those not held go to noHasConfigs, so held ones whose cost is unmet appear in
                // neither list.
                if (KnapsackManager.GetInstance().IsItemEnough(EidolonManager.GetInstance().GetArtifactConfigById(configs[i]).costInfo[0]))
                {
                    summons.Add(EidolonManager.GetInstance().GetArtifactConfigById(configs[i]));
                }
                else if(!EidolonManager.GetInstance().isHasWeapon(configs[i]))
                {
                    noHasConfigs.Add(EidolonManager.GetInstance().GetArtifactConfigById(configs[i]));
                }
            }

            OnAllType(null);
        }

        /// <summary>
        /// Bubble sort in place by priority: the lineup artifact first, then artifacts with a
        /// helper, then higher star, then higher level, then higher config levelUpType. Each
        /// comparison stops at the first rule that separates the pair, and the same list is
        /// returned.
        /// </summary>
        public List<ArtifactInfo> SortArtifactInfo(List<ArtifactInfo> list)
        {

            ArtifactInfo temp = null;

            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 0; j < list.Count - 1 - i; j++)
                {
                    // When j is the lineup artifact it already ranks first, so no later rule is
                    // checked for this pair.
                    bool isLineup = list[j].uid == EmbattleManager.GetInstance().lineupArtifact;
                    if (isLineup)
                    {
                        //j优先级高于j+1，则不处理
                        continue;
                    }
                    else
                    {
                        bool isNextLineup = list[j + 1].uid == EmbattleManager.GetInstance().lineupArtifact;
                        if (isNextLineup)
                        {
                            //j+1的优先级高，将j+1的顺序替换到前面
                            temp = list[j];
                            list[j] = list[j + 1];
                            list[j + 1] = temp;
                            temp = null;
                            continue;
                        }
                    }

                    // A helper is present when assistId is non-zero; an assisted artifact ranks
                    // ahead of one without.
                    bool isAssist = list[j].assistId != 0;
                    bool isNextAssist = list[j + 1].assistId != 0;

                    if (isAssist == true && isNextAssist == false)
                    {
                        continue;
                    }
                    else if (isAssist == false && isNextAssist == true)
                    {
                        temp = list[j];
                        list[j] = list[j + 1];
                        list[j + 1] = temp;
                        temp = null;
                        continue;
                    }


                    if (list[j].star > list[j + 1].star)
                    {
                        //j优先级高于j+1，则不处理
                        continue;
                    }
                    else
                    {
                        if (list[j].star < list[j + 1].star)
                        {
                            //j+1的优先级高，将j+1的顺序替换到前面
                            temp = list[j];
                            list[j] = list[j + 1];
                            list[j + 1] = temp;
                            temp = null;
                            continue;
                        }
                    }

                    if (list[j].level > list[j + 1].level)
                    {
                        //j优先级高于j+1，则不处理
                        continue;
                    }
                    else
                    {
                        if (list[j].level < list[j + 1].level)
                        {
                            //j+1的优先级高，将j+1的顺序替换到前面
                            temp = list[j];
                            list[j] = list[j + 1];
                            list[j + 1] = temp;
                            temp = null;
                            continue;
                        }
                    }

                    // Final tie-break when star and level are equal; equal levelUpType leaves the
                    // pair as is.
                    ArtifactConfig art1Config = EidolonManager.GetInstance().GetArtifactConfigById(list[j].id);
                    ArtifactConfig art2Config = EidolonManager.GetInstance().GetArtifactConfigById(list[j + 1].id);
                    if (art1Config.levelUpType < art2Config.levelUpType)
                    {
                        //j+1的优先级高，将j+1的顺序替换到前面
                        temp = list[j];
                        list[j] = list[j + 1];
                        list[j + 1] = temp;
                        temp = null;
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Maps a list position onto the three blocks in order: owned slots (including null
        /// padding), then summonable configs, then not-held configs. E.g. with 8 owned slots and 2
        /// summons, index 9 shows summons[1] and index 10 shows noHasConfigs[0].
        /// </summary>
        private void OnInitItem(GameObject itemObj, int realIndex)
        {
            if (sortInfos.Count > realIndex)
            {
                // Null padding cells are hidden; the even one opens the empty row and places the
                // split line at its row, e.g. index 6 puts it at y = -170 * 3 = -510.
                if (sortInfos[realIndex] == null)
                {
                    itemObj.SetActive(false);

                    if (realIndex % 2 == 0)
                    {
                        mLine.SetActive(true);
                        mLine.transform.localPosition = new Vector3(0f, -170 * (realIndex / 2));
                    }
                }
                else
                {
                    itemObj.SetActive(true);
                    ArtifactHandBookItem controller = BaseBehavior.GetControllerObj<ArtifactHandBookItem>(itemObj);
                    controller.InitInfo(sortInfos[realIndex], this);
                }
            }
            else if (sortSummons.Count > realIndex - sortInfos.Count)
            {
                itemObj.SetActive(true);
                ArtifactHandBookItem controller = BaseBehavior.GetControllerObj<ArtifactHandBookItem>(itemObj);
                controller.InitConfig(sortSummons[realIndex - sortInfos.Count], this);
            }
            else if (sortNoHasConfigs.Count > realIndex - sortInfos.Count - sortSummons.Count)
            {
                itemObj.SetActive(true);
                ArtifactHandBookItem controller = BaseBehavior.GetControllerObj<ArtifactHandBookItem>(itemObj);
                controller.InitConfig(sortNoHasConfigs[realIndex - sortInfos.Count - sortSummons.Count], this);
            }
        }
    }
}
