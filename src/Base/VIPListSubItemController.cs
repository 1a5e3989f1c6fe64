/*
 * Fills one numbered entry of a VIP list. Init writes the order number through ORDER_FORMAT and
 * the config's localized name into the two labels.
 */
using UnityEngine;
using System;

namespace Base
{
    public class VIPListSubItemController
    {
        public UILabel orderLab;
        public UILabel textLab;

        private LSharpBehavior behavior_;
        /// <summary>
        /// For order 2 this gives "2、 ", the number followed by an ideographic comma and a space.
        /// </summary>
        private String ORDER_FORMAT = "{0}、 ";

        public VIPListSubItemController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitItemInfo();
        }

        private void InitItemInfo()
        {
            orderLab = behavior_.GetLabel("list_sub_order_label");
            textLab = behavior_.GetLabel("list_icon_text_label");
        }

        public void Init(VipItemConfig config, int order)
        {
            orderLab.text = String.Format(ORDER_FORMAT, order.ToString());
            textLab.text = config.GetLocalName();
        }
    }
}
