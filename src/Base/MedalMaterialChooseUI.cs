/*
 * Provides the UI for picking the materials consumed when a medal is advanced, with MedalManager's
 * advance-material list as the shared state. A slot (MedalMaterialNestItem) opens the chooser
 * panel only when the current medal is below max level and at least one candidate other than the
 * current equip exists. The chooser builds one checkable row per candidate, pre-checking rows
 * already in the manager's list. Confirming rebuilds that list from the checked rows and
 * broadcasts "advance_medal_init_material". Slots show a chosen material, remove it on delete, and
 * run their callback after either change.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class MedalMaterialChooseController
    {
        private const string GUI_PATH = "MedalMaterialSelectPanel";

        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        private GameObject prefab;
        private GameObject parent;
        private GameObject addBtn;
        private UILabel title;
        private UILabel addBtnLabel;

        private string mTargetId;

        /// <summary>
        /// Holds one row per listed candidate. It is the only link between the rows and the final
        /// selection, read by both the five-item limit check and the confirm handler.
        /// </summary>
        List<MedalMaterialChooseItem> chooseItems = new List<MedalMaterialChooseItem>();
        


        /// <summary>
        /// Binds the panel's named child controls and localised texts. The add button confirms the
        /// selection.
        /// </summary>
        public MedalMaterialChooseController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.GetComponent<UIComponent>();
            prefab = mBehavior.GetCtrl("medal_item");
            parent = mBehavior.GetCtrl("medal_parent");
            addBtn = mBehavior.GetCtrl("add_btn");
            addBtnLabel = mBehavior.GetLabel("add_btn_label");
            title = mBehavior.GetLabel("title_lab");
            title.text = LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_choose_material.ToString());
            addBtnLabel.text = LanguageManager.GetInstance().GetText("friend_add");

            UIEventListener.Get(addBtn).onClick = OnAddMaterial;
        }

        /// <summary>
        /// Builds the panel from GUI_PATH and then calls Init, which needs the child controls the
        /// constructor has already bound.
        /// </summary>
        public static MedalMaterialChooseController Create(int category, string target)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            MedalMaterialChooseController ctrl = BaseBehavior.GetControllerObj<MedalMaterialChooseController>(go);
            ctrl.Init(category, target);
            return ctrl;
        }

        private void Init(int category, string tar)
        {
            mTargetId = tar;
            List<MedalInfo> medalInfos = MedalManager.GetInstance().GetCanAddAdvanceMaterial();
            // Clearing first means calling Init again rebuilds the rows instead of appending
            // duplicates.
            chooseItems.Clear();
            foreach (MedalInfo info in medalInfos)
            {
                // The medal whose id matches the target is never offered as a row.
                if (info.GetId() == mTargetId)
                {
                    continue;
                }
                chooseItems.Add(MedalMaterialChooseItem.Create(prefab, parent, info, CheckToggle));
            }
            // Asks the grid to lay out the newly parented rows.
            parent.GetComponent<UIGrid>().repositionNow = true;
        }

        /// <summary>
        /// A row calls this after OnToggle has forced its toggle off. It counts the rows that are
        /// still checked and stops at the first point where the count reaches five. With five
        /// others checked, a tip is shown and the row stays unchecked. With four, the row is
        /// switched back on, giving five.
        /// </summary>
        private void CheckToggle(GameObject go)
        {
            int count = 0;
            foreach (var item in chooseItems)
            {
                if (item.IsCheck())
                {
                    count++;
                }
                if (count >= 5)
                {
                    WeakTipController.Create(LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_choose_count_limit.ToString()), true);
                    return;
                }
            }
            go.GetComponent<UIToggle>().value = true;
        }

        /// <summary>
        /// Clears the manager's list before re-adding, so previously chosen materials that are now
        /// unchecked are dropped. GetInfo returns null for unchecked rows, which filters them out.
        /// </summary>
        private void OnAddMaterial(GameObject go)
        {
            MedalManager.GetInstance().ClearAdvanceMaterials();
            foreach (var item in chooseItems)
            {
                var info = item.GetInfo();
                if (info != null)
                {
                    MedalManager.GetInstance().AddAdvanceMaterial(info);
                }
            }
            // Listeners for this event are notified before the panel's root component is ended.
            EventNotificationCenter.GetInstance().Broadcast("advance_medal_init_material");
            mRoot.End();
        }
    }

    /// <summary>
    /// One checkable row in the chooser. It shows a candidate medal's icon, name, experience value
    /// and level.
    /// </summary>
    public class MedalMaterialChooseItem
    {
        private LSharpBehavior mBehavior;
        private UISprite icon;
        private UILabel level;
        private UILabel name;
        private UILabel prop;
        private UILabel propValue;
        private UIToggle toggle;

        public MedalInfo medalInfo_;
        private SystemDelegate.GoDelegate Callback_;

        public MedalMaterialChooseItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            icon = mBehavior.GetSprite("knapsack_item_icon_obj");
            level = mBehavior.GetLabel("item_level_lab");
            name = mBehavior.GetLabel("knapsack_item_name_lab");
            prop = mBehavior.GetLabel("item_poperty_til");
            propValue = mBehavior.GetLabel("item_poperty_val");
            toggle = mBehavior.GetCtrl("select_toggle").GetComponent<UIToggle>();

            UIEventListener.Get(toggle.gameObject).onClick = OnToggle;
        }

        public static MedalMaterialChooseItem Create(GameObject prefab, GameObject parent, MedalInfo medalInfo, SystemDelegate.GoDelegate Callback)
        {
            GameObject lContain = GameObject.Instantiate(prefab);
            lContain.SetActive(true);
            NGUIUtility.SetParent(lContain, parent);
            MedalMaterialChooseItem ctrl = BaseBehavior.GetControllerObj<MedalMaterialChooseItem>(lContain);
            ctrl.Init(medalInfo, Callback);
            return ctrl;
        }

        private void Init(MedalInfo medalInfo, SystemDelegate.GoDelegate Callback)
        {
            Callback_ = Callback;
            medalInfo_ = medalInfo;

            // The sprite name in the atlas is the medal id as a string.
            NGUIUtility.SetAtlas("ornament_icon_atlas", icon.transform, medalInfo.GetMedalId().ToString());
            name.text = medalInfo.GetConfig().GetName();
            prop.text = LanguageManager.GetInstance().GetText("player_exp_label_text");
            // When the medal's own exp is zero, both branches show the config exp. Otherwise, if
            // the config is an exp item, only the medal's own exp is shown; if not, the two are
            // added. Example: with config 100 and own 40, the value shown is 40 in the first case
            // and 140 in the second.
            if (medalInfo.GetConfig().GetIsExp())
            {
                if (medalInfo.GetExp() == 0)
                {
                    propValue.text = medalInfo.GetConfig().GetExp().ToString();
                }
                else
                {
                    propValue.text = medalInfo.GetExp().ToString();
                }
            }
            else
            {
                if (medalInfo.GetExp() == 0)
                {
                    propValue.text = medalInfo.GetConfig().GetExp().ToString();
                }
                else
                {
                    propValue.text = (medalInfo.GetExp() + medalInfo.GetConfig().GetExp()).ToString();
                }
            }
            // The level label is hidden for level 0. Any positive level is formatted into the
            // localised template.
            if (medalInfo.GetLevel() > 0)
            {
                level.gameObject.SetActive(true);
                level.text = string.Format(LanguageManager.GetInstance().GetText("awake_item_level_label"), medalInfo.GetLevel());
            }
            else
            {
                level.gameObject.SetActive(false);
            }

            // The row starts checked when its medal is already in the manager's advance-material
            // list, so reopening the panel keeps the earlier picks.
            if (MedalManager.GetInstance().GetAdvanceMaterial().Contains(medalInfo))
            {
                toggle.value = true;
            }
            else
            {
                toggle.value = false;
            }
        }

        /// <summary>
        /// Only a toggle that reads as on is handled. It is forced off, and the controller's
        /// callback decides whether to turn it back on under the five-item limit. A toggle that
        /// reads as off is left as it is.
        /// </summary>
        private void OnToggle(GameObject go)
        {
            if (toggle.value)
            {
                toggle.value = false;
                if (Callback_ != null)
                {
                    Callback_(go);
                }
            }
        }

        public void SetToggle(bool state)
        {
            toggle.value = state;
        }

        public bool IsCheck()
        {
            return toggle.value;
        }

        /// <summary>
        /// Returns null for unchecked rows, which lets callers use the result both as the selection
        /// test and as the value.
        /// </summary>
        public MedalInfo GetInfo()
        {
            if (toggle.value)
            {
                return medalInfo_;
            }
            return null;
        }
    }

    /// <summary>
    /// A material slot on the advance screen. It shows whichever medal is assigned through
    /// InitItem, and its add button opens the chooser.
    /// </summary>
    public class MedalMaterialNestItem
    {
        private LSharpBehavior mBehavior;
        private UISprite icon;
        private GameObject addBtn;
        private GameObject delBtn;
        private GameObject haveAddMaterialObj;

        private int category_;
        private MedalInfo medalInfo_;
        private EquipIntensifyController mIntensifyCtrl;
        private SystemDelegate.VoidDelegate CallBack_;

        public MedalMaterialNestItem(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            icon = mBehavior.GetSprite("medal_material_icon");
            addBtn = mBehavior.GetCtrl("medal_material_add_btn");
            delBtn = mBehavior.GetCtrl("del_medal_material_btn");
            haveAddMaterialObj = mBehavior.GetCtrl("have_add_material_obj");

            UIEventListener.Get(addBtn).onClick = OnAdd;
            UIEventListener.Get(delBtn).onClick = OnDel;
        }

        public static MedalMaterialNestItem Create(GameObject prefab, GameObject parent, SystemDelegate.VoidDelegate CallBack, int category, EquipIntensifyController ctr)
        {
            GameObject lContain = GameObject.Instantiate(prefab);
            lContain.SetActive(true);
            NGUIUtility.SetParent(lContain, parent);
            MedalMaterialNestItem ctrl = BaseBehavior.GetControllerObj<MedalMaterialNestItem>(lContain);
            // The intensify controller is assigned before Init, because OnAdd depends on it for
            // the max-level check and the current equip id.
            ctrl.mIntensifyCtrl = ctr;
            ctrl.Init(CallBack, category);
            return ctrl;
        }

        private void Init(SystemDelegate.VoidDelegate CallBack, int category)
        {
            category_ = category;
            CallBack_ = CallBack;
        }

        /// <summary>
        /// Refuses with a tip when the medal is at max level. Otherwise it opens the chooser only
        /// if some candidate's id differs from the current equip; the chooser excludes that same
        /// id.
        /// </summary>
        private void OnAdd(GameObject go)
        {
            if (mIntensifyCtrl.IsMaxMedalLevel())
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("MedalLevelMaxTip"), true);
                return;
            }
            List<MedalInfo> medalInfos = MedalManager.GetInstance().GetCanAddAdvanceMaterial();
            bool hasMaterial = false;
            foreach (var info in medalInfos)
            {
                // The current equip is skipped, so hasMaterial turns true at the first other
                // candidate and the loop stops there.
                if(info.GetId() == mIntensifyCtrl.GetCurEquipId())
                {
                    continue;
                }
                if (info != null)
                {
                    hasMaterial = true;
                    break;
                }
            }
            if (hasMaterial)
            {
                MedalMaterialChooseController.Create(category_, mIntensifyCtrl.GetCurEquipId());
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("no_medal_promote_thing"), true);
            }
        }

        /// <summary>
        /// Hides the filled look, removes this slot's medal from the manager's list, and lets the
        /// owner refresh through the callback.
        /// </summary>
        private void OnDel(GameObject go)
        {
            haveAddMaterialObj.SetActive(false);
            MedalManager.GetInstance().RemoveAdvanceMaterial(medalInfo_);
            if (CallBack_ != null)
            {
                CallBack_();
            }
        }

        /// <summary>
        /// Only hides the filled look. The stored medal and the manager's list are left unchanged.
        /// </summary>
        public void ResetItem()
        {
            haveAddMaterialObj.SetActive(false);
        }

        /// <summary>
        /// Stores the medal, shows the filled look with its icon, then runs the callback the same
        /// way OnDel does.
        /// </summary>
        public void InitItem(MedalInfo medalInfo)
        {
            medalInfo_ = medalInfo;
            haveAddMaterialObj.SetActive(true);
            NGUIUtility.SetAtlas("ornament_icon_atlas", icon.transform, medalInfo.GetMedalId().ToString());
            if (CallBack_ != null)
            {
                CallBack_();
            }
        }
    }
}
