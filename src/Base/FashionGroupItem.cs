/*
 * Shows one handbook group: its title, an icon per member fashion and the group's property bonus.
 * Refresh loads the group data and renames the item's object to the group's order name. It then
 * creates or reuses icons keyed by fashion id and property rows keyed by property name. A
 * coroutine repositions both tables after two frames.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class FashionGroupItem
    {
        private LSharpBehavior mBehavior;
        private UILabel mTitle;
        private GameObject mIconTable;
        private GameObject mIconItemObj;
        private GameObject mPropTable;
        private GameObject mPropItemObj;
        private FashionGroupData mData = new FashionGroupData();
        /// <summary>
        /// Icon and property widgets are kept by key across refreshes, so refreshing the same group
        /// updates the existing widgets instead of cloning new ones.
        /// </summary>
        private Dictionary<int, FashionGropIconItem> mIconMap = new Dictionary<int, FashionGropIconItem>();
        private Dictionary<string, BattlePropItem> mPropMap = new Dictionary<string, BattlePropItem>();

        public FashionGroupItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        private void InitModel()
        {
            mTitle = mBehavior.GetLabel("fashion_handbook_item_title_lab");
            mIconTable = mBehavior.GetCtrl("fashion_handbook_item_table");
            mIconItemObj = mBehavior.GetCtrl("fashion_handbook_icon_item");
            mIconItemObj.SetActive(false);
            mPropTable = mBehavior.GetCtrl("fashion_handbook_item_prop_table");
            mPropItemObj = mBehavior.GetCtrl("fashion_handbook_item_prop_item");
            mPropItemObj.SetActive(false);
        }

        /// <summary>
        /// Clones the template group under the parent and activates it before attaching the
        /// controller.
        /// </summary>
        public static FashionGroupItem Create(GameObject go, GameObject parent)
        {
            var obj = NGUITools.AddChild(parent, go);
            obj.SetActive(true);
            var item = BaseBehavior.GetControllerObj<FashionGroupItem>(obj);
            return item;
        }

        public void Refresh(int id)
        {
            mData.RefreshData(id);
            RefreshView();
        }

        private void RefreshView()
        {
            mTitle.text = mData.GetGruopName();
            // The object name comes from GetOrderName, so it changes as the group's remaining
            // count changes.
            mBehavior.gameObject.name = mData.GetOrderName();
            RefreshIcons();
            RefreshProps();
        }

        private void RefreshProps()
        {
            var props = mData.GetBattleProp();
            foreach(var p in props)
            {
                if(!mPropMap.ContainsKey(p.Key))
                {
                    var item = BattlePropItem.Create(mPropItemObj, mPropTable);
                    item.Refresh(p.Key, p.Value);
                    mPropMap[p.Key] = item;
                }
                else
                {
                    mPropMap[p.Key].Refresh(p.Key, p.Value);
                }
            }
            // One reposition is requested at once, and the coroutine below requests more after two
            // frames.
            mPropTable.GetComponent<UITable>().repositionNow = true;
            mBehavior.StartCoroutine(Repostion());
        }

        /// <summary>
        /// Waits two frames so that new children have laid themselves out, then flags both the
        /// property and icon tables for reposition.
        /// </summary>
        private System.Collections.IEnumerator Repostion()
        {
            yield return 0;
            yield return 0;
            mPropTable.GetComponent<UITable>().repositionNow = true;
            mIconTable.GetComponent<UITable>().repositionNow = true;
        }

        /// <summary>
        /// Icons follow the config's id order. A new id gets a clone that is refreshed straight
        /// away; a known id is refreshed in place.
        /// </summary>
        private void RefreshIcons()
        {
            var ids = mData.GetGruopIds();
            for(int i=0; i<ids.Count; i++)
            {
                if(!mIconMap.ContainsKey(ids[i]))
                {
                    var item = FashionGropIconItem.Create(mIconItemObj, mIconTable);
                    item.Refresh(ids[i]);
                    mIconMap[ids[i]] = item;
                }
                else
                {
                    mIconMap[ids[i]].Refresh(ids[i]);
                }
            }
            // The last icon hides its joining sign. An empty id list has no last icon to hide.
            if(ids.Count > 0)
            {
                mIconMap[ids[ids.Count - 1]].HideAndSign();
            }
        }
    }
}
