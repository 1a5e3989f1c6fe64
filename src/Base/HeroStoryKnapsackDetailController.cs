/*
 * Fills a detail panel for one knapsack item in the hero story UI. The constructor resolves the
 * icon, name, level and description widgets and subscribes to the root UIComponent's "NextFrame"
 * event. Init only stores the item, and the display is built when that event fires. ShowInfo swaps
 * the item type for a hero-specific type when a mapping exists, then shows that type's icon and
 * texts, plus a level limit for ids in the equipment range. OnClose ends the root component.
 */
using UnityEngine;
namespace Base
{
    public class HeroStoryKnapsackDetailController
    {
        public UISprite icon;
        public UILabel name;
        public UILabel limitLv;
        public UILabel desc;
        //道具描述第二行
        public UILabel descTwo;
        private const string HEROSTORY_KNAPSACK_DETAIL = "GUI/HeroStory/HeroStoryKnapsackDetailPanel";


        private UIComponent root_;
        private KnapsackItem knapsackItem_;
        private KnapsackIconView iconView_;
        private LSharpBehavior behavior_;

        public HeroStoryKnapsackDetailController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart();
        }

        public void InitStart()
        {
            root_ = behavior_.gameObject.GetComponent<UIComponent>();
            icon = behavior_.GetSprite("hero_story_detail_icon_sprite");
            name = behavior_.GetLabel("hero_story_detail_name_label");
            limitLv = behavior_.GetLabel("hero_story_detail_limitlv_label");
            desc = behavior_.GetLabel("hero_story_detail_desc_label");
            descTwo = behavior_.GetLabel("hero_story_detail_desc_two_label");
            // The display waits for the "NextFrame" event instead of running in Init, so Init must
            // have stored the item before that event fires. The listener is keyed by this
            // behaviour's instance id.
            root_.AddEventListener("NextFrame", NextFrame, behavior_.GetInstanceID().ToString());
        }

        public void Init(KnapsackItem item)
        {
            knapsackItem_ = item;
        }

        void NextFrame(GameObject go)
        {
            ShowInfo();
        }

        private void ShowInfo()
        {
            GameObject iconBg = icon.transform.parent.gameObject;
            int showItemId = knapsackItem_.GetItemType();
            int playerCurCharactorId = HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
            int showTypeId = 0;
            HeroBagTypeMappingConfig mappingConfig = null;
            // Items listed in the hero bag mapping are replaced by the type that fits the player's
            // current character id; unmapped items keep their own type.
            if (HeroManager.GetInstance().GetHeroBagTypeMappingMap().ContainsKey(showItemId))
            {
                mappingConfig = HeroManager.GetInstance().GetHeroBagTypeMappingMap()[showItemId];
            }
            if (mappingConfig == null)
            {
                showTypeId = showItemId;
            }
            else
            {
                showTypeId = mappingConfig.GetHeroBagTypeByHeroId(playerCurCharactorId);
            }
            // The icon view is created once under the icon's parent at the icon's depth and is
            // refreshed in place after that. The original icon sprite is hidden behind it.
            if (iconView_ != null)
            {
                iconView_.Refresh(showTypeId, false);
            }
            else
            {
                iconView_ = KnapsackManager.GetInstance().CreateIconBgView(showTypeId, iconBg, false, false);
                iconView_.SetDepth(icon.depth);
            }
            icon.gameObject.SetActive(false);
            name.text = KnapsackManager.GetInstance().GetItemName(showTypeId);
            desc.text = KnapsackManager.GetInstance().GetItemDesc(showTypeId);
            descTwo.text = KnapsackManager.GetInstance().GetItemDescTwo(showTypeId);
            // Both bounds are exclusive, so 800001 and 809999 get no level row. The row is shown
            // again whenever an item in range is displayed.
            if (showTypeId > 800001 && showTypeId < 809999)
            {
                limitLv.transform.parent.gameObject.SetActive(true);
                // Inside the range, the shown value is the level limit of the equipment config for
                // that type.
                limitLv.text = HeroManager.GetInstance().GetEquipmentByType(showTypeId).GetLevelLimit().ToString();
            }
            else
            {
                limitLv.transform.parent.gameObject.SetActive(false);
            }
        }

        public void OnClose()
        {
            root_.End();
        }
    }
}
