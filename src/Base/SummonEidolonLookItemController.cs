/*
 * Shows one eidolon icon cell in a preview grid. Create clones the cell template under the grid,
 * activates it and calls Init with the eidolon id. Init refreshes the KnapsackIconView on
 * "class_eidolon_item" with that id and sets the icon's click to open a PropDetailPanelController
 * built from the id's eidolon config.
 */
using UnityEngine;
/**
  * 召唤界面-英灵抽取物品展示组件
  * 实现以下功能：
  * 显示单个英灵图标，点击打开英灵详情
  */
namespace Base
{
    public class SummonEidolonLookItemController
    {
        private const string START_DISC_KEY = "eidolon_info_get_star_label";

        private LSharpBehavior mBehavior;
        private int mHeight;
        private int mEidolonCount;

        private GameObject mClassEidolonItem;
        private GameObject mClassEidolonItemOut;
        private GameObject mEidolonBg;

        public SummonEidolonLookItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            mClassEidolonItem = mBehavior.GetCtrl("class_eidolon_item");
            mClassEidolonItemOut = mBehavior.GetCtrl("class_eidolon_item_out");
            mEidolonBg = mBehavior.GetCtrl("eidolon_bg");

        }

        public static SummonEidolonLookItemController Create(GameObject parentObj,
                                                             GameObject itemObj,
                                                             int id)
        {
            var go = NGUITools.AddChild(parentObj, itemObj);
            go.SetActive(true);

            var info = BaseBehavior.GetControllerObj<SummonEidolonLookItemController>(go);
            // Init must follow the controller lookup, because the icon view is found in the
            // constructor.
            info.Init(id);

            return info;
        }

        private void Init(int id)
        {
            RefreshStar(id);
        }
 
        private void RefreshStar(int id)
        {
            var nicon = mClassEidolonItem.GetComponent<KnapsackIconView>();
            nicon.Refresh(id, 1, false);
            // The delegate captures the id, so the config is looked up each time the icon is
            // clicked, not when the cell is created.
            UIEventListener.Get(nicon.icon_.gameObject).onClick = delegate (GameObject go) {
                var conf = EidolonManager.GetInstance().GetEidolonConfig(id);
                PropDetailPanelController.Create(conf);
            };
        }
    }
}
