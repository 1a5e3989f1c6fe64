/*
 * Fills the eidolon header in the forum panel. Init looks up the labels and sprites through the
 * behavior, then Refresh writes the icon, the localized name and description, and a nature sprite
 * chosen from the config.
 */
namespace Base
{
    using UnityEngine;
    using System;

    public class SpriteForumItemController
    {
        public GameObject iconParent;
        public UILabel starParent;
        public UILabel eidolonName;
        public UILabel desc;
        public UISprite iconMountChildWidget;
        public UISprite natureSprite;

        private int starNum_;

        private LSharpBehavior behavior_;
        public SpriteForumItemController(LSharpBehavior behavior)
        {
            this.behavior_ = behavior;
        }

        public void Start()
        {

        }

        public void InitModle()
        {
            iconParent = behavior_.GetCtrl("efInfo_iconParent");
            starParent = behavior_.GetLabel("efInfo_starParent");
            eidolonName = behavior_.GetLabel("efInfo_name_label");
            desc = behavior_.GetLabel("efInfo_desc_label");
            iconMountChildWidget = behavior_.GetSprite("efInfo_iconReplace");
            natureSprite = behavior_.GetSprite("efInfo_series_bg");
        }

        /// <summary>
        /// InitModle is what assigns every field, so each call re-resolves the controls before
        /// Refresh uses them.
        /// </summary>
        public void Init(EidolonConfig eidolonConfig)
        {
            InitModle();

            Refresh(eidolonConfig);
        }

        private void Refresh(EidolonConfig eidolonConfig)
        {
            KnapsackIconView icon = iconParent.GetComponent<KnapsackIconView>();
            icon.Refresh(eidolonConfig.GetId(), false);
            // The quality is stored in starNum_, but the star label is emptied rather than filled
            // from it.
            starNum_ = eidolonConfig.GetQuality();
            starParent.text = string.Empty;
            desc.text = LanguageManager.GetInstance().GetText(eidolonConfig.GetDesc());
            // The description is drawn at 70% opacity.
            desc.alpha = 0.7f;
            eidolonName.text = LanguageManager.GetInstance().GetText(eidolonConfig.GetName());
            // The sprite name is the NatureType member name for the config's nature value; a value
            // with no matching member makes Enum.GetName return null.
            natureSprite.spriteName = Enum.GetName(typeof(NatureType), eidolonConfig.GetNature());
        }
    }
}
