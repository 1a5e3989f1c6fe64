/*
 * Fills one selectable row of the recycle selection list from an equipment, a medal, a fashion id
 * or an artifact. Each variant shows the item icon at 150x150, its name, a level, and one title
 * and value pair. The row keeps whichever source object it was filled from in a public field, and
 * isSelect mirrors the highlight sprite so that owners can read the selection. A row can be
 * refilled with a different kind of item, and fields set by an earlier fill are not cleared.
 */
namespace Base
{
    using UnityEngine;
    using System.Collections.Generic;


    public class EquipRecycleSelectItemController
    {
        LSharpBehavior mBehavior;
        /// <summary>
        /// Joined with a property key to form the localization key of the property title.
        /// </summary>
        const string PROP_NAME = "battle_prop_";
        public bool isSelect;
        GameObject mEquipKnapsack;
        UILabel mLevel;
        UILabel mPopertyTil;
        UILabel mPopertyLab;
        GameObject mIconObj;
        UILabel mNameLab;
        GameObject mSelectObj;
        string mEquipId;
        int mTargetRoleId;
        public HeroEquipmentInfo mInfo;
        public MedalInfo mMedalInfo;
        public int mFashionId;
        public ArtifactInfo mArtifactInfo;
        /// <summary>
        /// The controls are looked up once here and reused by every later fill of this row.
        /// </summary>
        public EquipRecycleSelectItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        /// <summary>
        /// Equipment takes precedence when both are given; with both null the row is left
        /// unchanged.
        /// </summary>
        public void RefreshE(HeroEquipmentInfo info = null, MedalInfo medalInfo = null)
        {
            if (info != null)
            {
                Init(info);
            }
            else if (medalInfo != null)
            {
                Init(medalInfo);
            }
        }

        public void RefreshF(int fashionId)
        {
            Init(fashionId);
        }

        /// <summary>
        /// Unlike the other fills, the name label is found through the behavior, and its text is
        /// set to the artifact name rather than coloured through WarehouseManager. The star label
        /// is set directly from the artifact's star count.
        /// </summary>
        public void RefreshA(ArtifactInfo artifactInfo)
        {
            mArtifactInfo = artifactInfo;
            KnapsackItem item = KnapsackItem.Create(artifactInfo.id, 1);
            KnapsackItemController itemContrllor = mEquipKnapsack.GetControllerObj<KnapsackItemController>();
            itemContrllor.Refresh(item, true, true);
            KnapsackIconView iconView = itemContrllor.GetIconView();
            mNameLab = mBehavior.GetLabel("knapsack_item_name_lab");
            mNameLab.text = artifactInfo.GetName();
            mBehavior.GetLabel("knapsack_equip_star_lab").text = BJUtility.CreateStar(artifactInfo.star, "xx|");
            if (iconView != null)
            {
                iconView.RefreshSize(150, 150);
            }
            mLevel.text = string.Format(LanguageManager.GetInstance().GetText("awake_item_level_label"), artifactInfo.level);
        }
        void InitModel()
        {
            mSelectObj = mBehavior.GetCtrl("select_sprite");
            mEquipKnapsack = mBehavior.GetCtrl("item_icon");
            mLevel = mBehavior.GetLabel("item_level_lab");
            mPopertyTil = mBehavior.GetLabel("item_poperty_til");
            mPopertyLab = mBehavior.GetLabel("item_poperty_val");
        }
        /// <summary>
        /// Replaces any earlier click handler on the row's root object, so only the latest delegate
        /// is called.
        /// </summary>
        public void SetListenerEvent(UIEventListener.VoidDelegate onclick)
        {
            UIEventListener.Get(mBehavior.gameObject).onClick = onclick;
        }

        /// <summary>
        /// Keeps isSelect and the highlight sprite in step, so set both through this method.
        /// </summary>
        public void SetSelect(bool o)
        {
            isSelect = o;
            mSelectObj.SetActive(o);
        }

        /// <summary>
        /// Builds a KnapsackItem with a count of one from the equipment id so that the knapsack
        /// icon controller can be reused, then shows the stars, the step as the level, and the
        /// basic properties.
        /// </summary>
        public void Init(HeroEquipmentInfo info_)
        {
            mInfo = info_;
            //显示道具
            KnapsackItem item = KnapsackItem.Create(mInfo.GetEquipmentId(), 1);
            KnapsackItemController itemContrllor = mEquipKnapsack.GetControllerObj<KnapsackItemController>();
            itemContrllor.Refresh(item, true, true);
            KnapsackIconView iconView = itemContrllor.GetIconView();
            if (iconView != null)
            {
                iconView.RefreshSize(150, 150);
            }
            mNameLab = mEquipKnapsack.transform.Find("knapsack_item_name_lab").gameObject.GetComponent<UILabel>();
            WarehouseManager.GetInstance().RefreshItemNameLabColor(mNameLab, mInfo.GetEquipmentId());
            itemContrllor.RefreshEquipmentStarById(mInfo.GetStar(), mInfo.GetId());
            mLevel.text = string.Format(LanguageManager.GetInstance().GetText("awake_item_level_label"), mInfo.GetStep());

            EquipmentBLL data = new EquipmentBLL();
            data.RefreshData(mInfo);
            // Each entry overwrites the same two labels, so only the last entry enumerated from
            // the basic property map stays visible.
            foreach (var item2 in data.GetBasicProp())
            {
                mPopertyTil.text = LanguageManager.GetInstance().GetText(PROP_NAME + item2.Key);
                mPopertyLab.text = item2.Value;
            }


        }

        /// <summary>
        /// The level comes from FashionData for this id. Only the first property entry enumerated
        /// is shown, because the loop stops at the second.
        /// </summary>
        public void Init(int fashionId_)
        {
            mFashionId = fashionId_;
            //显示道具
            KnapsackItem item = KnapsackItem.Create(fashionId_, 1);
            KnapsackItemController itemContrllor = mEquipKnapsack.GetControllerObj<KnapsackItemController>();
            itemContrllor.Refresh(item, true, true);
            KnapsackIconView iconView = itemContrllor.GetIconView();
            mNameLab = mEquipKnapsack.transform.Find("knapsack_item_name_lab").gameObject.GetComponent<UILabel>();
            WarehouseManager.GetInstance().RefreshItemNameLabColor(mNameLab, fashionId_);
            if (iconView != null)
            {
                iconView.RefreshSize(150, 150);
            }
            FashionData data = new FashionData();
            data.RefreshData(fashionId_);
            mLevel.text = string.Format(LanguageManager.GetInstance().GetText("awake_item_level_label"), data.GetFashionLv());
            Dictionary<string, string> dic = data.GetCurLvProp();
            // Stays true until the first entry has been written.
            bool o = true;
            foreach (var item2 in dic)
            {
                if (o)
                {
                    o = false;
                    mPopertyTil.text = LanguageManager.GetInstance().GetText(PROP_NAME + item2.Key);
                    mPopertyLab.text = item2.Value;

                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Shows the medal's level and, under the arena power title, its combat value instead of a
        /// property.
        /// </summary>
        public void Init(MedalInfo info_)
        {
            mMedalInfo = info_;
            //显示道具
            KnapsackItem item = KnapsackItem.Create(mMedalInfo.GetMedalId(), 1);
            KnapsackItemController itemContrllor = mEquipKnapsack.GetControllerObj<KnapsackItemController>();
            itemContrllor.Refresh(item, true, true);
            KnapsackIconView iconView = itemContrllor.GetIconView();
            mNameLab = mEquipKnapsack.transform.Find("knapsack_item_name_lab").gameObject.GetComponent<UILabel>();
            WarehouseManager.GetInstance().RefreshItemNameLabColor(mNameLab, mMedalInfo.GetMedalId());
            if (iconView != null)
            {
                iconView.RefreshSize(150, 150);
            }
            itemContrllor.RefreshEquipmentStarById(mMedalInfo.GetStar(), mMedalInfo.GetId());
            mLevel.text = string.Format(LanguageManager.GetInstance().GetText("awake_item_level_label"), mMedalInfo.GetLevel());
            mPopertyTil.text = LanguageManager.GetInstance().GetText("arena_power_label");
            mPopertyLab.text = mMedalInfo.GetMedalComBatValue().ToString();
        }

        /// <summary>
        /// Hides or shows the whole row object.
        /// </summary>
        public void SetActive(bool o)
        {
            mBehavior.gameObject.SetActive(o);
        }

    }

}
