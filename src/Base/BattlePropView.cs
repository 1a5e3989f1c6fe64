/*
 * Builds a UIGrid of property rows from a BattleProp. InitBattleProp walks every BattlePropEnum
 * value, filters it by viewType and by MAX_SHOW_PROP, reads the value by enum name and creates a
 * BattlePropItemController row for each nonzero value, keyed by enum id in itemMap. Refresh
 * repeats the walk with new data: it updates rows that already exist and adds rows for values that
 * have become nonzero. Both walks end by repositioning the grid on the view's own object. viewType
 * must be set before Init, because it decides which rows are ever created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class BattlePropView
    {
        /// <summary>
        /// onlyBaseProp keeps the values IsBaseBattleProp accepts (up to hp, plus speed).
        /// onlySuperProp keeps every other value. All keeps every value.
        /// </summary>
        public enum ViewType
        {
            onlyBaseProp,
            onlySuperProp,
            All,
        }

        /// <summary>
        /// Enum values whose integer is 50 or more are never shown.
        /// </summary>
        private const int MAX_SHOW_PROP = 50;

        public GameObject battlePropItem;
        private BattleProp battleProp_;
        private LSharpBehavior mBehavior;
        private UIGrid mGrid;
        public ViewType viewType = ViewType.All;

        /// <summary>
        /// Rows are keyed by enum integer and never removed. A value that drops to zero keeps its
        /// row, which then shows "0" after Refresh.
        /// </summary>
        private Dictionary<int, BattlePropItemController> itemMap = new Dictionary<int, BattlePropItemController>();

        public BattlePropView(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            battlePropItem = mBehavior.GetCtrl("PrePropItem_Obj");
        }


        /// <summary>
        /// Instantiates the "PrePropListTable" prefab and parents it.
        /// </summary>
        public static BattlePropView Create(GameObject parent)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject("PrePropListTable");

            NGUIUtility.SetParent(obj, parent);

            BattlePropView com = BaseBehavior.GetControllerObj<BattlePropView>(obj);

            return com;
        }

        /// <summary>
        /// Uses an existing object instead of loading the prefab.
        /// </summary>
        public static BattlePropView Create(GameObject parent, GameObject obj)
        {
            NGUIUtility.SetParent(obj, parent);

            BattlePropView com = BaseBehavior.GetControllerObj<BattlePropView>(obj);

            return com;
        }

        public GameObject GetPropObj()
        {
            return mBehavior.gameObject;
        }

        public void Init(BattleProp battleProp)
        {
            battleProp_ = battleProp;
            // The template row stays inactive. Each clone is activated in
            // BattlePropItemController.Create.
            battlePropItem.SetActive(false);

            InitBattleProp();
        }

        public void Init(BattleProp battleProp, GameObject itemObj)
        {
            // Replaces the template found in the constructor before the rows are built.
            battlePropItem = itemObj;
            
            battleProp_ = battleProp;

            BJDebug.LogCG("------------------"+itemObj.name);

            battlePropItem.SetActive(false);

            InitBattleProp();
        }

        private void InitBattleProp()
        {
            foreach(BattlePropEnum item in System.Enum.GetValues(typeof(BattlePropEnum)))
            {
                //只展示二级战力
                if(viewType == ViewType.onlyBaseProp)
                {
                    if (!IsBaseBattleProp(item))
                    {
                        continue;
                    }
                }
                //只展示具体属性
                if (viewType == ViewType.onlySuperProp)
                {
                    if (IsBaseBattleProp(item))
                    {
                        continue;
                    }
                }

                if ((int)item < MAX_SHOW_PROP)
                {
                    string key = System.Enum.GetName(typeof(BattlePropEnum), (int)item);
                    
                    int val = battleProp_.GetPropByKey(key);

                    // On the first build, zero values get no row.
                    if (val == 0)
                    {
                        continue;
                    }

                    // Skips ids that already have a row, so calling Init again adds no duplicates.
                    if (!itemMap.ContainsKey((int)item))
                    {
                        itemMap.Add((int)item, BattlePropItemController.Create(battlePropItem, mBehavior.gameObject, item, val.ToString()));
                    } 
                }
            }

            mBehavior.GetComponent<UIGrid>().Reposition();
        }

        public void Refresh(BattleProp battleProp)
        {
            battleProp_ = battleProp;
            RefreshBattleProp();
        }

        public void ResetGrid(Vector2 cellSize)
        {
            UIGrid grid = mBehavior.GetComponent<UIGrid>();
            grid.cellWidth = cellSize.x;
            grid.cellHeight = cellSize.y;
            // Flags the grid to lay itself out again with the new cell size.
            grid.repositionNow = true;

        }

        public void ResetGridArragement()
        {
            UIGrid grid = mBehavior.GetComponent<UIGrid>();
            grid.arrangement = UIGrid.Arrangement.Horizontal;
        }

        public void SetRowLimit(int l)
        {
            UIGrid grid = mBehavior.GetComponent<UIGrid>();
            grid.maxPerLine = l;
        }

        private void RefreshBattleProp()
        {
            foreach (BattlePropEnum item in System.Enum.GetValues(typeof(BattlePropEnum)))
            {
                //只展示二级战力
                if (viewType == ViewType.onlyBaseProp)
                {
                    if (!IsBaseBattleProp(item))
                    {
                        continue;
                    }
                }
                //只展示具体属性
                if (viewType == ViewType.onlySuperProp)
                {
                    if (IsBaseBattleProp(item))
                    {
                        continue;
                    }
                }

                if ((int)item < MAX_SHOW_PROP)
                {
                    string key = System.Enum.GetName(typeof(BattlePropEnum), (int)item);

                    int val = battleProp_.GetPropByKey(key);

                    // A zero value is skipped only when it has no row yet. Existing rows are still
                    // updated, even to 0.
                    if (val == 0 && !itemMap.ContainsKey((int)item))
                    {
                        continue;
                    }

                    if (!itemMap.ContainsKey((int)item))
                    {
                        itemMap.Add((int)item, BattlePropItemController.Create(battlePropItem, mBehavior.gameObject, item, val.ToString()));
                    }
                    else
                    {
                        // Only the value text changes here. The row's name label keeps the
                        // property stored at creation.
                        itemMap[(int)item].Refresh(item, val.ToString());
                    }
                }
            }

            mBehavior.GetComponent<UIGrid>().Reposition();
        }

        private bool IsBaseBattleProp(BattlePropEnum prop)
        {
            // Relies on enum order: every value declared at or below hp counts as base, and speed
            // is added explicitly.
            if (prop <= BattlePropEnum.hp
                || prop == BattlePropEnum.speed
                )
            {
                return true;
            }

            return false;
        }
    }
}
