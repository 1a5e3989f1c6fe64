/*
 * Fills one row of the fate hint panel. The constructor finds the labels, presets two title texts,
 * and hides both the first-level group and the level-up group so that Init can reveal one. Init
 * resolves the fate's owner (the hero or an eidolon), names it, reads the owner's FateLvInfo for
 * the key, and fills the bonus labels from the hero or eidolon fate level table. It then reveals
 * the first-level group for level 1 or the level-up group otherwise. LoadItem rebuilds the icon
 * strip from mFateInfo_, which Init sets first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class EidolonLotHintItemController
    {
        public LSharpBehavior behavior_;

        /// <summary>
        ///注灵亦或者新缘分
        /// </summary>
        private UILabel mHintLotNameLabel;
        /// <summary>
        /// 获得注灵之力
        /// </summary>
        private UILabel mHintLotTitleLabel1;
        /// <summary>
        /// 所有相关武魂福利增加
        /// </summary>
        private UILabel mHintLotTitleLabel2;
        /// <summary>
        /// 	缘分提升 缘分内容  缘分1
        /// </summary>
        private UILabel mHintLotNameLabel2;
        /// <summary>
        /// 	武魂名字
        /// </summary>
        private UILabel mHintLotTitleLabel3;
        /// <summary>
        /// 武魂名字[d07b48]赤兔[-]
        /// </summary>
        private UILabel mHintEidolonNameLabel;
        /// <summary>
        ///  [00b400]++100[-][0049ff]ATK[-]
        /// </summary>
        private UILabel mHintEidolonBonusesLabel;
        /// <summary>
        ///加成属性增加一波  [00b400]++100[-]
        /// </summary>
        private UILabel mHintEidolonBonusesLabel1;

        //item
        private GameObject mItemParent;
        private GameObject mItem;

        private int mEidolonId;
        /// <summary>
        /// Set only for a non-hero owner; the hero branch reads the hero's own fate map instead.
        /// </summary>
        private EidolonInfo cInfo;
        /// <summary>
        /// Fate definition loaded in Init from lv's fate id; supplies the description text and the
        /// member ids LoadItem reads.
        /// </summary>
        private EidolonFateInfo mFateInfo_;

        private List<EidolonLotIconItemController> mItemList = new List<EidolonLotIconItemController>();

        /// <summary>
        /// Icon order: the owner first, then the fate's listed members with duplicates dropped.
        /// </summary>
        private List<int> mEidolonList = new List<int>();

        public EidolonLotHintItemController(LSharpBehavior behavior)
        {
            behavior_ = behavior;

            mHintLotNameLabel = behavior_.GetLabel("hint_lot_name_label_1");
            mHintLotTitleLabel1 = behavior_.GetLabel("hint_lot_name_title_label_1");
            mHintLotTitleLabel2 = behavior_.GetLabel("hint_lot_name_title_label_1_1");
            mHintEidolonNameLabel = behavior_.GetLabel("hint_eidolon_name_label");
            mHintEidolonBonusesLabel = behavior_.GetLabel("hint_eidolon_bonuses_label");
            mHintEidolonBonusesLabel1 = behavior_.GetLabel("hint_eidolon_bonuses_label1");

            mHintLotNameLabel2 = behavior_.GetLabel("hint_lot_name_label_2");
            mHintLotTitleLabel3 = behavior_.GetLabel("hint_lot_name_title_label_2");


            mItemParent = behavior_.GetCtrl("info_lot_item_list");
            mItem = behavior_.GetCtrl("eidolon_list_icon_item");

            mHintLotTitleLabel1.text = LanguageManager.GetInstance().GetText("eidolon_lot_hint_title");
            mHintLotTitleLabel2.text = LanguageManager.GetInstance().GetText("eidolon_lot_hint_title_4");

            mHintLotNameLabel.gameObject.SetActive(false);
            mHintLotTitleLabel1.gameObject.SetActive(false);
            mHintLotTitleLabel2.gameObject.SetActive(false);

            mHintLotNameLabel2.gameObject.SetActive(false);
            mHintLotTitleLabel3.gameObject.SetActive(false);
        }

        public void Init(string skey)
        {
            EidolonFateInfo info = EidolonManager.GetInstance().GetEidolonFateInfoById(int.Parse(skey));

            mEidolonId = info.GetEidolonID();

            // The hero is recognised by matching the hero's charactor id; its row shows the
            // player's name rather than a config name.
            if (mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                mHintEidolonNameLabel.text = PlayerInfo.GetInstance().GetName();
            }
            else
            {
                cInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId);
                EidolonConfig config = EidolonManager.GetInstance().GetEidolonConfig(mEidolonId);
                mHintEidolonNameLabel.text = config.GetName();
            }
           
               
            FateLvInfo lv;
            if (mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                lv = HeroManager.GetInstance().GetHeroInfo().GetFateInfoMap()[skey];
            }
            else
            {
                lv = cInfo.GetFateInfoMap()[skey];
            }
            // With no level entry the row keeps only its name: the bonus labels stay as they were,
            // both text groups stay hidden and no icons are built.
            if (lv != null)
            {
                if (mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                {
                    // Level rows are keyed "fateId_level". Example: fate id "301" at level 3 looks
                    // up "301_3" and, if that row is missing, falls back to "301_1".
                    HeroFateLevelInfo heroLevelInfo = EidolonManager.GetInstance().GetHeroFateLevelInfoById(lv.GetFateId() + "_" + lv.GetFateLevel());
                    if (heroLevelInfo == null)
                    {
                        heroLevelInfo = EidolonManager.GetInstance().GetHeroFateLevelInfoById(lv.GetFateId() + "_1");
                    }
                    if (heroLevelInfo != null)
                    {
                        // The first strengthen key names the property, localized as "battle_prop_"
                        // plus the key and inserted into the bonus format; the value label is "+"
                        // followed by the hero bonus computed from the whole level entry.
                        if (heroLevelInfo.GetStrengthenInfo().GetKeys().Length > 0)
                        {
                            mHintEidolonBonusesLabel.text = string.Format(
                                LanguageManager.GetInstance().GetText("eidolon_lot_bonuses"),
                                LanguageManager.GetInstance().GetText("battle_prop_" + heroLevelInfo.GetStrengthenInfo().GetKeys()[0]));
                            mHintEidolonBonusesLabel1.text = "+" + EidolonManager.GetInstance().GetHeroBonusesByJsonValue(heroLevelInfo);
                      }
                    }
                }
                else
                {
                    EidolonFateLevelInfo levelInfo = EidolonManager.GetInstance().GetEidolonFateLevelInfoById(lv.GetFateId() + "_" + lv.GetFateLevel());
                    if (levelInfo == null)
                    {
                        levelInfo = EidolonManager.GetInstance().GetEidolonFateLevelInfoById(lv.GetFateId() + "_1");
                    }
                    if (levelInfo != null)
                    {
                        // Same as the hero branch but reads the eidolon level table; nothing is
                        // written when its strengthen info is empty.
                        if (levelInfo.GetStrengthenInfo().Count > 0)
                        {
                            mHintEidolonBonusesLabel.text = string.Format(
                                LanguageManager.GetInstance().GetText("eidolon_lot_bonuses"),
                                LanguageManager.GetInstance().GetText("battle_prop_" + levelInfo.strengthenInfoFirstKey()));
                            mHintEidolonBonusesLabel1.text = "+" + EidolonManager.GetInstance().GetBonusesByJsonValue(levelInfo);
                        }
                    }
                }
                mFateInfo_ = EidolonManager.GetInstance().GetEidolonFateInfoById(int.Parse(lv.GetFateId()));

                // Example: level 1 shows the name and both title labels; level 3 shows the second
                // group, with the level-up title followed by "3".
                if (lv.GetFateLevel() == 1)
                {
                    mHintLotNameLabel.gameObject.SetActive(true);
                    mHintLotTitleLabel1.gameObject.SetActive(true);
                    mHintLotTitleLabel2.gameObject.SetActive(true);
                    mHintLotNameLabel.text = "[d2c1ac]" + LanguageManager.GetInstance().GetText(mFateInfo_.GetDesc()) + "[-]";
                }
                else
                {
                    mHintLotNameLabel2.gameObject.SetActive(true);
                    mHintLotTitleLabel3.gameObject.SetActive(true);
                    mHintLotNameLabel2.text = "[d2c1ac]"+LanguageManager.GetInstance().GetText(mFateInfo_.GetDesc())+"[-]";
                    mHintLotTitleLabel3.text = LanguageManager.GetInstance().GetText("eidolon_lot_hint_title_2") + lv.GetFateLevel();
                }
                LoadItem();
            }
        }

        /// <summary>
        /// Clears both lists and the parent's children first, so calling Init again rebuilds the
        /// strip instead of stacking icons.
        /// </summary>
        private void LoadItem()
        {
            mItemList.Clear();
            mEidolonList.Clear();
            BJUtility.ClearChild(mItemParent);

            mEidolonList.Add(mEidolonId);

            // GetTEidolonIds is JSON array text. Example: owner 1005 with members [1005, 1012,
            // 1020] yields [1005, 1012, 1020], and the owner is not repeated.
            JsonValue fateInfoJson = JsonUtility.ToObject(mFateInfo_.GetTEidolonIds());
            for (int i = 0; i < fateInfoJson.GetLength();i++ )
            {
                if (!mEidolonList.Contains(fateInfoJson.Get(i).GetInt()))
                {
                    mEidolonList.Add(fateInfoJson.Get(i).GetInt());
                }
            }

            // Only the first icon, which is always the owner, gets first = true; the icon
            // controller uses that flag to hide the seal label and to skip the sealed look.
            bool isFirst = true;
            foreach (int id in mEidolonList)
            {
                GameObject item = NGUITools.AddChild(mItemParent, mItem);
                item.SetActive(true);
                //将灵体换背景
                EidolonLotIconItemController itemController =
                    BaseBehavior.GetControllerObj<EidolonLotIconItemController>(item);

                itemController.Init(id,isFirst);
                if (isFirst)
                {
                    isFirst = false;
                }
                mItemList.Add(itemController);

                // Both events fire once per icon, so a strip of three icons broadcasts each event
                // three times, and the second event carries each icon's id.
                EventNotificationCenter.GetInstance().Broadcast("eidolon_info_refresh");
                EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel", id);
  
            }

            // Reflows the icon grid once all icons are added.
            mItemParent.GetComponent<UIGrid>().repositionNow = true;
        }
    }
}
