/*
 * Fills a detail view for one required material: its icon, name, owned and needed count (green
 * when owned is at least needed, red otherwise) and one row per acquisition path from the
 * navigation data. Create activates the given object, gets the controller bound to it and calls
 * Init, which draws everything once. Init then starts a coroutine that checks the inventory every
 * frame and redraws the count and colour only when the owned number changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
    public class EidolonRuneMatDetailController//神格升阶提示
    {
        public GameObject matIcon;                  // 升阶需要的材料
        public BJLanguageTextPair matNeedPR;        // 提示文本 需要数量
        public UILabel matName;                     // 材料名称
        public UILabel matNeedNum;                  // 材料获得数量
        public UISprite detailIcon;
        public GameObject matGetPath_;              // 材料的获得途径
        public GameObject matGetParent_;            // 材料获得途径的父节点

        private LSharpBehavior mBehavior;
        private KnapsackItem mItem;
        public EidolonRuneMatDetailController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitStart();
        }

        private void InitStart()
        {
            matIcon                = mBehavior.GetCtrl("eidolon_rune_advance_detail_icon_sprite");
            matNeedPR              = mBehavior.GetTextPair("eidolon_rune_advance_detail_need_num_label");
            matNeedPR.Refresh();
            matName                = mBehavior.GetLabel("eidolon_rune_advance_detail_title_Label");
            matNeedNum             = mBehavior.GetLabel("eidolon_rune_advance_detail_need_value_Label");
            detailIcon             = mBehavior.GetSprite("eidolon_rune_advace_detail_sprite");
            matGetParent_          = mBehavior.GetCtrl("eidolon_advance_get_grid");
            matGetPath_            = mBehavior.GetCtrl("eidolon_rune_mat_get_path_obj");
        }

        /// <summary>
        /// The object is activated first, so Init sees it as active and can start the refresh
        /// coroutine.
        /// </summary>
        public static EidolonRuneMatDetailController Create(GameObject preObj, KnapsackItem item)
        {
            preObj.SetActive(true);
            EidolonRuneMatDetailController scerm = BaseBehavior.GetControllerObj<EidolonRuneMatDetailController>(preObj);

            scerm.Init(item);
            return scerm;
        }

        /// <summary>
        /// Cached by ShowInfo so RefreshTimeShow can compare against the live inventory without
        /// re-reading the item.
        /// </summary>
        int hasNum;
        int itemId;
        int needNum;
        private void Init(KnapsackItem item)
        {
            mItem = item;
            ShowInfo();
            ShowMatGetPath();
            // Unity cannot start a coroutine on an inactive GameObject, so without this check the
            // live count would fail to start.
            if (mBehavior.gameObject.active) {
                mBehavior.StartCoroutine(RefreshTimeShow());
            }
        }

        // 显示物品信息
        public void ShowInfo()
        {
            detailIcon.gameObject.SetActive(false);
            BJUtility.ClearChild(matIcon);
            // The icon takes the depth of the hidden detail sprite so it draws at that sprite's
            // layer.
            KnapsackIconView iconView = KnapsackManager.GetInstance().CreateIconBgView(mItem.GetItemType(), matIcon, false, false);
            iconView.SetDepth(detailIcon.depth);
            // 名称
            needNum = mItem.GetOffset();
            hasNum =KnapsackManager.GetInstance().GetItemNum(mItem.GetItemType());
            itemId = mItem.GetItemType();
            matName.text = KnapsackManager.GetInstance().GetItemName(mItem.GetItemType());
            matNeedNum.text = string.Format("{0}/{1}",hasNum,needNum);
            if (hasNum >= needNum)
            {
                matNeedNum.color = new Color(0.09019608f, 0.59607846f, 0.45882353f, 1f);
            }
            else 
            {
                matNeedNum.color = new Color(0.7176471f,0.38039216f,0.34509805f,1f);
            }
        }

        // 显示物品的获得途径
        private void ShowMatGetPath()
        {
            BJUtility.ClearChild(matGetParent_);
            NavigationData navData = NavigationDataManager.instance.GetNavDataConfig(mItem.GetItemType());
            Dictionary<int, NavigationStepData> navStepData = NavigationDataManager.instance.GetNavPathLst();
            foreach (int step in navData.guideIds)
            {
                EidolonRuneMatGetItemController controller = EidolonRuneMatGetItemController.Create(matGetParent_, matGetPath_, step, navStepData[step]);
            }

            matGetParent_.GetComponent<UIGrid>().repositionNow = true;
        }

        /// <summary>
        /// Polls the inventory once per frame for as long as Unity keeps the coroutine running.
        /// Example: needing 5 and owning 3 shows "3/5" in red; when the count becomes 5 it redraws
        /// "5/5" in green.
        /// </summary>
        private IEnumerator RefreshTimeShow() {
            while (true) {
                if (hasNum != KnapsackManager.GetInstance().GetItemNum(itemId)) {
                    hasNum = KnapsackManager.GetInstance().GetItemNum(itemId);
                    matNeedNum.text = string.Format("{0}/{1}", hasNum, needNum);
                    if (hasNum >= needNum)
                    {
                        matNeedNum.color = new Color(0.09019608f, 0.59607846f, 0.45882353f, 1f);
                    }
                    else
                    {
                        matNeedNum.color = new Color(0.7176471f, 0.38039216f, 0.34509805f, 1f);
                    }
                }
                yield return null;
            } 
        }
    }

}
