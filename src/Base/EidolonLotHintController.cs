/*
 * Shows a panel with one row per fate id found in a JSON object. Create instantiates the panel
 * asset, fetches its controller and calls Init with that object. For each key Init finds the
 * fate's eidolon, records the fate in the hero's or that eidolon's fate map when missing, clones a
 * row from the template item and lets the row controller fill it; the title text depends on the
 * fate level found. The exit button ends the panel through its UIComponent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class EidolonLotHintController
    {
        private LSharpBehavior behavior_;

        private UILabel mHintTitleLabel;
        private UILabel mHintTipLabel;

        //list
        private GameObject mItemParent;
        private GameObject mItem;

        private UIComponent mRoot;

        private GameObject mExitBtn;

        private List<EidolonLotHintItemController> mItemList = new List<EidolonLotHintItemController>();

        /// <summary>
        /// Looks up the parts once; the tip label text is fixed here and is never changed by Init.
        /// </summary>
        public EidolonLotHintController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            mRoot = behavior_.GetComponent<UIComponent>();
            mHintTitleLabel = behavior_.GetLabel("hint_title_label");
            mExitBtn = behavior_.GetCtrl("eidolon_lot_hint_exit_btn");
            mHintTipLabel = behavior_.GetLabel("hint_tip_label");
            mItemParent = behavior_.GetCtrl("eidolon_list_grid");
            mItem = behavior_.GetCtrl("eidolon_list_item");
            mHintTipLabel.text = LanguageManager.GetInstance().GetText("eidolon_lot_hint_title_3");
            UIEventListener.Get(mExitBtn).onClick = OnConfirm;
        }

        public static GameObject Create(JsonValue json)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject("eidolon_lot_hint_panel");
            EidolonLotHintController behavior = BaseBehavior.GetControllerObj<EidolonLotHintController>(obj);
            behavior.Init(json);
            return obj;
        }

        public void Init(JsonValue json)
        {
            EidolonInfo cInfo = null;
            // Each key is parsed with int.Parse, so a non-numeric key throws before any row for it
            // is made.
            foreach (string skey in json.GetKeys())
            {
                EidolonFateInfo fateInfo = EidolonManager.GetInstance().GetEidolonFateInfoById(int.Parse(skey));
                int eidolonId = fateInfo.GetEidolonID();

                if (eidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                {
                    // Added before the row is built, because both the title lookup below and the
                    // row's Init index the map by skey.
                    if (!HeroManager.GetInstance().GetHeroInfo().GetFateInfoMap().ContainsKey(skey))
                    {
                        HeroManager.GetInstance().GetHeroInfo().SetFateInfoMap(skey);
                    }
                }
                else
                {
                    EidolonInfo cEidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId);
                    // An eidolon the player has no info for is skipped entirely: no map update, no
                    // row, no title change.
                    if (cEidolonInfo == null)
                    {
                        continue;
                    }

                    if (!cEidolonInfo.GetFateInfoMap().ContainsKey(skey))
                    {
                        cEidolonInfo.SetFateInfoMap(skey);
                    }
                }

                GameObject item = NGUITools.AddChild(mItemParent, mItem);
                item.SetActive(true);
                EidolonLotHintItemController itemController =
                    BaseBehavior.GetControllerObj<EidolonLotHintItemController>(item);

                //设置里面的碰撞器（该物体在父节点下 设置格子的时候就出现问题）
                itemController.behavior_.gameObject.GetComponent<BoxCollider>().enabled = false;
                //如果是英杰点
                if (eidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                {
                    // Hero fates set the title each time one with a level entry is met, so a later
                    // hero key overwrites an earlier title; level 1 picks tip_1, any other level
                    // tip_2.
                    FateLvInfo lvInfo = HeroManager.GetInstance().GetHeroInfo().GetFateInfoMap()[skey];
                    if (lvInfo != null)
                    {
                        if (lvInfo.GetFateLevel() == 1)
                        {
                            mHintTitleLabel.text = LanguageManager.GetInstance().GetText("eidolon_lot_hint_tip_1");
                        }
                        else
                        {
                            mHintTitleLabel.text = LanguageManager.GetInstance().GetText("eidolon_lot_hint_tip_2");
                        }
                    }

                }
                else if (cInfo == null)
                {
                    // cInfo is only assigned here, so only the first non-hero fate with eidolon
                    // info sets the title; later non-hero keys leave it alone.
                    cInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId);
                    FateLvInfo lvInfo = cInfo.GetFateInfoMap()[skey];

                    if (lvInfo != null)
                    {
                        if (lvInfo.GetFateLevel() == 1)
                        {
                            mHintTitleLabel.text = LanguageManager.GetInstance().GetText("eidolon_lot_hint_tip_1");
                        }
                        else
                        {
                            mHintTitleLabel.text = LanguageManager.GetInstance().GetText("eidolon_lot_hint_tip_2");
                        }
                    }
                }

                itemController.Init(skey);
                mItemList.Add(itemController);

            }


            // Reflows the grid once, after all rows exist.
            mItemParent.GetComponent<UIGrid>().repositionNow = true;

            AudioManager.GetInstance().PlaySoundEffect("Audio/sound_effect/reward_show");
        }

        System.Collections.IEnumerator DelayDestroy()
        {
            yield return new WaitForSeconds(1.5f);
            mRoot.End();
        }

        /// <summary>
        /// Ends the panel immediately through the root UIComponent.
        /// </summary>
        void OnConfirm(GameObject obj)
        {
            mRoot.End();
        }
    }
}
