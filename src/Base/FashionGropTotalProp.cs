/*
 * Shows the combined property bonus of all fully collected fashion groups in a toggleable box.
 * Refresh reads the totals from FashionGruopInfoData and creates or reuses one BattlePropItem per
 * property key. It shows a "none" label when there are no totals. HandView and IsActive let the
 * handbook's button switch the box on and off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class FashionGropTotalProp
    {
        private LSharpBehavior mBehavior;
        public GameObject mPropGrid;
        public GameObject mPropItem;
        public UILabel mNulllab;
        private FashionGruopInfoData mData = new FashionGruopInfoData();
        private Dictionary<string, BattlePropItem> mPropItemMap = new Dictionary<string, BattlePropItem>();
 
        public FashionGropTotalProp(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }
        private void InitModel()
        {
            mPropGrid = mBehavior.GetCtrl("fashion_handbook_total_prop_grid");
            mPropItem = mBehavior.GetCtrl("fashion_handbook_total_prop_item");
            mPropItem.SetActive(false);
            mNulllab = mBehavior.GetLabel("none_desc");
            mNulllab.gameObject.SetActive(false);
        }

        /// <summary>
        /// Deactivates the box before attaching the controller, so a newly created total view
        /// starts hidden until HandView shows it.
        /// </summary>
        public static FashionGropTotalProp Create(GameObject go)
        {
            go.SetActive(false);
            var item = BaseBehavior.GetControllerObj<FashionGropTotalProp>(go);
            return item;
        }

        public void Refresh()
        {
            RefreshView();
        }

        /// <summary>
        /// Widgets are cached by property key and refreshed in place on later calls instead of
        /// being rebuilt.
        /// </summary>
        private void RefreshView()
        {
            var props = mData.GetTotalProp();
            foreach(var item in props)
            {
                if(!mPropItemMap.ContainsKey(item.Key))
                {
                    var prop = BattlePropItem.Create(mPropItem, mPropGrid);
                    mPropItemMap[item.Key] = prop;
                }
                mPropItemMap[item.Key].Refresh(item.Key, item.Value);
            }
            if(props.Count <= 0)
            {
                mNulllab.gameObject.SetActive(true);
            }
            else
            {
                mNulllab.gameObject.SetActive(false);
            }
        }

        public void HandView(bool val)
        {
            mBehavior.gameObject.SetActive(val);
        }

        /// <summary>
        /// Reads activeInHierarchy, so the box counts as inactive whenever any parent is inactive.
        /// </summary>
        public bool IsActive()
        {
            return mBehavior.gameObject.activeInHierarchy;
        }
    }
}
