/*
 * Builds one star-quality row of the eidolon preview: a title coloured by quality, a grid of
 * eidolon icons and, in extend mode, a second grid with its own labels. Create clones the row
 * prefab under the panel's scroll view, fetches this controller and runs Init. Init fills the
 * labels and icons, then computes the row height, which the panel reads with GetLookItemHeight to
 * stack rows. SetPosition moves the row vertically and keeps its x and z.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
/**
  * 召唤界面-英灵抽取物品展示组件
  * 实现以下功能：
  * 显示单个条目的星级、英灵视图列表
  */
namespace Base
{
    public class SummonEidolonLookItem
    {
        private LSharpBehavior mBehavior;
        private int mHeight;
        private int mEidolonCount;

        private UILabel mStarLab; 
        private UILabel mE1Lab;
        private UILabel mE2Lab;
        private UILabel mE21Lab;
        private UILabel mE22Lab;

        private GameObject mEidolonLookParent;
        private GameObject mEidolonLookParent2;
        private GameObject mEidolonLookItem;
        private GameObject mClassEidolonItemOut;
        private GameObject mClassEidolonIcon;

        /// <summary>
        /// Scratch list that holds the ids placed in the main grid during one RefreshEidolonLook
        /// call.
        /// </summary>
        private List<int> placedIds = new List<int>();

        public SummonEidolonLookItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mStarLab = mBehavior.GetLabel("class_title");
            mE1Lab = mBehavior.GetLabel("enxtendModeLabel1");
            mE2Lab = mBehavior.GetLabel("enxtendModeLabel2");
            mE21Lab = mBehavior.GetLabel("enxtendModeLabel2_1");
            mE22Lab = mBehavior.GetLabel("enxtendModeLabel2_2");

            mEidolonLookParent = mBehavior.GetCtrl("class_eidolon_parent");
            mEidolonLookParent2 = mBehavior.GetCtrl("class_eidolon_parent2");
            mEidolonLookItem = mBehavior.GetCtrl("class_eidolon_item");
            mClassEidolonItemOut = mBehavior.GetCtrl("class_eidolon_item_out");
            mClassEidolonIcon = mBehavior.GetCtrl("class_eidolon_icon");
        }

        public static SummonEidolonLookItem Create(GameObject parentObj,
                                                   GameObject itemObj,
                                                   int quality,
                                                   JsonValue eidolonJsonArray,
                                                   bool isExtendMode = false,
                                                   JsonValue extendJson = null,
                                                   int limitLevel = 0)
        {
            // AddChild clones itemObj under parentObj, and the clone is switched on explicitly so
            // it shows even if the template is inactive.
            var go = NGUITools.AddChild(parentObj, itemObj);
            go.SetActive(true);

            var info = BaseBehavior.GetControllerObj<SummonEidolonLookItem>(go);
            // Init runs on the controller attached to the clone, so the row is filled before
            // Create returns it.
            info.Init(quality, eidolonJsonArray, isExtendMode, extendJson, limitLevel);

            return info;
        }

        /// <summary>
        /// The height is taken from the icons in the main grid, so extend ids added to it count
        /// too; the second grid of extend mode does not change GetLookItemHeight.
        /// </summary>
        private void Init(int quality, JsonValue eidolonJsonArray, bool isExtendMode = false, JsonValue extendJson = null, int limit = 0)
        {
            // The count starts at the main array length. RefreshEidolonLook raises it for each
            // extend id merged into the main grid, so CalculateLookItemHeight has to run after
            // RefreshEidolonLook.
            mEidolonCount = eidolonJsonArray.GetLength();

            RefreshStarStr(quality);
            RefreshEidolonLook(eidolonJsonArray, isExtendMode, extendJson, limit);
            CalculateLookItemHeight();
        }

        private void RefreshStarStr(int quality)
        {
            // The title text key is built from the quality, for example quality 4 gives
            // "4_look_title".
            mStarLab.text = LanguageManager.GetInstance().GetText(string.Format("{0}_look_title", quality));
            mStarLab.color = GlobalConfig.GetInstance().GetEidolonQualityColor(quality);
        }

        /// <summary>
        /// placedIds collects the ids already placed in the main grid. In non-extend mode, an extend id
        /// that is already there is skipped, so no icon appears twice. placedIds is cleared at the end
        /// so a later call starts empty.
        /// </summary>
        private void RefreshEidolonLook(JsonValue eidolonJsonArray, bool isExtendMode =false, JsonValue extendJson = null, int limit = 0)
        {
            for (int i = 0; i < eidolonJsonArray.GetLength(); i++)
            {
                // Main ids are not checked against placedIds, so a duplicate inside
                // eidolonJsonArray gets two icons; only extend ids are deduplicated.
                var item = SummonEidolonLookItemController.Create(mEidolonLookParent, mClassEidolonIcon, eidolonJsonArray.Get(i).GetInt());
                placedIds.Add(eidolonJsonArray.Get(i).GetInt());
            }
            if (extendJson != null)
            {
                for (int i = 0; i < extendJson.GetLength(); i++)
                {
                    if (isExtendMode)
                    {
                        // In extend mode every extend id goes to the second grid, with no
                        // duplicate check and no change to mEidolonCount.
                        var item = SummonEidolonLookItemController.Create(mEidolonLookParent2, mClassEidolonIcon, extendJson.Get(i).GetInt());
                    }
                    else
                    {
                        // Example: main [70001, 70002] and extend [70002, 70003] outside extend
                        // mode add only 70003, which raises mEidolonCount from 2 to 3.
                        if (!placedIds.Contains(extendJson.Get(i).GetInt()))
                        {
                            var item = SummonEidolonLookItemController.Create(mEidolonLookParent, mClassEidolonIcon, extendJson.Get(i).GetInt());
                            placedIds.Add(extendJson.Get(i).GetInt());
                            mEidolonCount++;
                        } 
                    }
                    
                }
            }

            if (isExtendMode)
            {
                mE1Lab.gameObject.SetActive(true);
                mE1Lab.text = LanguageManager.GetInstance().GetText("summon_10_coin_title") + " I";
                mE21Lab.gameObject.SetActive(true);
                // The limit is inserted into the localized format text, and the result is wrapped
                // in parentheses.
                mE21Lab.text = "("+string.Format(LanguageManager.GetInstance().GetText("hero_promote_notEnough"), limit) + ")";
                mE22Lab.text = LanguageManager.GetInstance().GetText("enxtendModeLabel2_2");
                mE2Lab.gameObject.SetActive(true);
                mE2Lab.text = LanguageManager.GetInstance().GetText("summon_10_coin_title") + " II";

                mEidolonLookParent2.SetActive(true);
                // Fixed positions stack the two grids, with the second grid 131 units below the
                // first.
                mEidolonLookParent.transform.localPosition = new Vector3(-317, -174, 0);
                mEidolonLookParent2.transform.localPosition = new Vector3(-317, -305, 0);
            }
            else
            {
                // Outside extend mode, all extend labels and the second grid are hidden, so a
                // reused prefab shows only the main grid.
                mE1Lab.gameObject.SetActive(false);
                mE21Lab.gameObject.SetActive(false);
                mE22Lab.gameObject.SetActive(false);
                mE2Lab.gameObject.SetActive(false);
                mEidolonLookParent2.SetActive(false);
            }

            placedIds.Clear();
        }

        private void CalculateLookItemHeight()
        {
            var grid = mEidolonLookParent.GetComponent<UIGrid>();
            // Integer division plus two extra lines: 10 icons with maxPerLine 8 and cellHeight 150
            // give 10/8 = 1, then 3 lines and a height of 450. Exactly 8 icons also give 3 lines.
            int lines = mEidolonCount / grid.maxPerLine;
            float cellHeight = grid.cellHeight;
            lines += 2;

            mHeight = (int)(lines * cellHeight);
        }

        public void SetPosition(int height)
        {
            // The current x and z are truncated to whole numbers before being written back with
            // the new y.
            int x = (int)mBehavior.gameObject.transform.localPosition.x;
            int z = (int)mBehavior.gameObject.transform.localPosition.z;
            mBehavior.gameObject.transform.localPosition = new Vector3(x, height, z);
        }

        public int GetLookItemHeight()
        {
            return mHeight;
        }
    }
}
