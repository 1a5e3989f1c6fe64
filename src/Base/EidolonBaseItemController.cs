/*
 * Controls one eidolon list item. The constructor finds the level label, nature sprite, star label
 * and icon parent by fixed keys, and RefreshEidolonItem fills them from EidolonManager. Create
 * clones a template under a parent and refreshes the clone for one eidolon id.
 */
namespace Base
{
    public class EidolonBaseItemController
    {
        public UISprite natureIcon_;
        public UILabel starLabel_;
        private const string eidolon_level_label_key = "pre_eidolon_item_level_label";
        private const string eidolon_nature_key = "pre_eidolon_item_nature";
        private const string eidolon_star_label_key = "pre_eidolon_item_star_label";
        private const string eidolon_icon_parent_obj_key = "pre_eidolon_item_icon_parent";
        public UnityEngine.GameObject itemIconParent_;
        public UILabel eidolonLevel_;

        private LSharpBehavior behavior_;


        public EidolonBaseItemController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            natureIcon_ = behavior_.GetSprite(eidolon_nature_key);
            starLabel_ = behavior_.GetLabel(eidolon_star_label_key);
            itemIconParent_ = behavior_.GetCtrl(eidolon_icon_parent_obj_key);
            eidolonLevel_ = behavior_.GetLabel(eidolon_level_label_key);
        }

        public static UnityEngine.GameObject Create(UnityEngine.GameObject preItem, UnityEngine.GameObject parent, int eidolonId)
        {
            // The template is active only while it is being cloned, so the clone starts active.
            // The template is then left inactive whatever its earlier state.
            preItem.SetActive(true);
            UnityEngine.GameObject equipmentUIParent = NGUITools.AddChild(parent, preItem);
            preItem.SetActive(false);

            equipmentUIParent.SetActive(true);

            EidolonBaseItemController controller = BaseBehavior.GetControllerObj<EidolonBaseItemController>(equipmentUIParent);

            controller.RefreshEidolonItem(eidolonId);

            return equipmentUIParent;
        }

        /// <summary>
        /// Each widget is optional. The nature sprite is always hidden and the star text cleared.
        /// The icon is refreshed for the eidolon with a count of 1 and the given hideBattleType,
        /// which defaults to true. The level comes from the eidolon's info, not its config.
        /// </summary>
        public void RefreshEidolonItem(int eidolonId, bool hideBattleType = true)
        {
            EidolonConfig eidolonconfig = EidolonManager.GetInstance().GetEidolonConfig(eidolonId);
            EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId);

            if (natureIcon_ != null)
            {
                natureIcon_.gameObject.SetActive(false);
            }
            if (starLabel_ != null)
            {
                starLabel_.text = string.Empty;
            }

            if (itemIconParent_ != null)
            {
                KnapsackIconView iconView = itemIconParent_.GetComponent<KnapsackIconView>();

                iconView.hideBattleType = hideBattleType;
                iconView.Refresh(eidolonId, 1, false);
            }

            if (eidolonLevel_ != null)
            {
                eidolonLevel_.text = eidolonInfo.GetLevel().ToString();
            }
        }
    }
}
