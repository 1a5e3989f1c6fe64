/*
 * Fills one list entry that shows a diamond-to-coin purchase. Create clones the template under a
 * parent, activates the clone, gets its controller and calls Init. Init writes the cost and the
 * coin amount from the JSON, and shows the crit label only when the multiplier is above 1.
 */
using System;
using UnityEngine;
namespace Base
{
    /*
    购买金币项controller
    */
    public class BuyCoinItemController
    {
        #region Field

        public UILabel itemCostNum_;               //消耗一钻石换成金币
        public UILabel itemGetNum_;             //获得金币数        
        public UILabel critNum_;                   //暴击倍数
        #endregion

        #region Init
        protected LSharpBehavior behavior_;
        /// <summary>
        /// Looks up the three labels by child name once, so that Init can be called again later to
        /// refresh the same entry.
        /// </summary>
        public BuyCoinItemController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            itemCostNum_ = behavior_.GetLabel("buy_coin_cost_label");
            itemGetNum_ = behavior_.GetLabel("buy_coin_get_label");
            critNum_ = behavior_.GetLabel("buy_coin_crit_label");
        }
        public static BuyCoinItemController Create(GameObject parentObj,GameObject preObj, JsonValue json)
        {
            GameObject itemObj = NGUITools.AddChild(parentObj, preObj);
            itemObj.SetActive(true);
            BuyCoinItemController controller = BaseBehavior.GetControllerObj<BuyCoinItemController>(itemObj);
            controller.Init(json);
            return controller;
        }
        //初始化并且更新
        public void Init(JsonValue json)
        {
            itemCostNum_.text = json.Get("costNum").GetInt().ToString();
            itemGetNum_.text = json.Get("coin").GetInt().ToString();
            int critNum = json.Get("coinCrit").GetInt();
            // A crit of 1 or less means there is no bonus, so the label is hidden. For example,
            // coinCrit 3 shows the localized pattern filled with "3".
            if (critNum > 1)
            {
                critNum_.gameObject.SetActive(true);
                String tmpStr = LanguageManager.GetInstance().GetText("buy_coin_crit_label");
                critNum_.text = string.Format(tmpStr, critNum.ToString());
            }
            else
            {
                critNum_.gameObject.SetActive(false);
            }
        }
        #endregion
    }
}
