/*
 * Drives one selectable experience-item entry. Create instantiates the prefab under a parent,
 * stores the selection callback and fills the entry from JSON. Init reads "type" and "exp" from
 * that JSON, shows the icon, name and "+exp", and takes the owned count from the knapsack.
 * Clicking the entry turns its toggle on and hands this controller to the callback.
 */
using UnityEngine;

namespace Base
{
    /// <summary>
    /// 英雄加经验道具Item
    /// </summary>
    public class EidolonUseExpItemController
    {
        /// <summary>
        /// Callback used to tell the owning list which entry was clicked.
        /// </summary>
        public delegate void SetCurrentItem(EidolonUseExpItemController item);
        private GameObject iconParent;
        private UILabel itemName;
        private UILabel addExpLabel;
        private UILabel itemRemainLabel;
        private UILabel mExpDelLab;
        /// <summary>
        /// Set from the knapsack in Init. SetLabel changes only the label, not this field.
        /// </summary>
        public int itemNum;
        public int costNum;
        private Timer timer;
        public int type;
        public int expNum;
        private int eidolonLevel;
        private int startLevel;
        private SetCurrentItem setCurrentItem;
        private bool isCanUp = true;
        private bool isPress;
        private bool canClick = true;
        private const float AFTER_TIME = 1f;
        private const float REPEAT_TIME = 0.2f;

        private LSharpBehavior mBehavior;

        public EidolonUseExpItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            iconParent = mBehavior.GetCtrl("item_exp_icon_parent");
            itemName = mBehavior.GetLabel("item_exp_name_label");
            addExpLabel = mBehavior.GetLabel("use_exp_val_lael");
            mExpDelLab = mBehavior.GetLabel("use_exp_del_lael");
            mExpDelLab.text = "EXP";
            itemRemainLabel = mBehavior.GetLabel("item_num_label");
            // The click handler is attached to the behaviour's own game object.
            UIEventListener.Get(mBehavior.gameObject).onClick = OnClickItem;
        }

        public void SetLabel(int num)
        {
            itemRemainLabel.text = num.ToString();
        }

        public static EidolonUseExpItemController Create(GameObject parent, GameObject preItem, JsonValue json, SetCurrentItem setCurrentItem)
        {
            GameObject go = NGUITools.AddChild(parent, preItem);
            go.SetActive(true);
            EidolonUseExpItemController obj = BaseBehavior.GetControllerObj<EidolonUseExpItemController>(go);
            // Assigned before Init so the callback is ready as soon as the entry is populated.
            obj.setCurrentItem = setCurrentItem;
            obj.Init(json);
            return obj;
        }

        public GameObject GetGameObject()
        {
            return mBehavior.gameObject;
        }

        void OnClickItem(GameObject go)
        {
            // Assumes the clicked object carries a UIToggle and forces it on, rather than toggling
            // it.
            go.GetComponent<UIToggle>().value = true;
            if (setCurrentItem != null)
            {
                setCurrentItem(this);
            }
        }
        public void Init(JsonValue json)
        {
            type = json.Get("type").GetInt();
            iconParent.GetComponent<KnapsackIconView>().Refresh(type, false);
            itemName.text = KnapsackManager.GetInstance().GetItemName(type);
            expNum = json.Get("exp").GetInt();
            addExpLabel.text = "+" + expNum.ToString();
            // The owned count comes from the knapsack, not from the JSON.
            itemNum = KnapsackManager.GetInstance().GetItemNum(type);
            itemRemainLabel.text = itemNum.ToString();

        }
    }
}
