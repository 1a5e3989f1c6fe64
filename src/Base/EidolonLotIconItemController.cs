/*
 * Fills one icon in a fate's icon strip. The constructor caches the sprites, labels and
 * KnapsackIconView, turns off battle type on the icon view and clears the star label. Init renames
 * the GameObject after the id and sets the seal label by the first flag. It then takes one of
 * three branches: the hero's id, an id in DragonManager's config map, or an ordinary eidolon,
 * where config status, the first flag and ownership decide between the sealed and the normal icon.
 */
using UnityEngine;

namespace Base
{
    public class EidolonLotIconItemController
    {
        private int mEidolonId;
        //界面控制器
        private LSharpBehavior behavior_;
        private UISprite mEidolonListItemIconSprite;//英灵图片
        private UILabel mEidolonListItemStarLabel; //图释品级
        private UISprite mEidolonListItemNatureSprite;//英灵属性小球
        private UISprite mEidolonListItemBorderSprite; //背景
        //2016.7.5   封印
        private GameObject mEidolonListItemSpriteLabel;
        /// <summary>
        /// 职业图标
        /// </summary>
        private GameObject mTypeObj; //英灵物种
        private KnapsackIconView mIconView;


        public EidolonLotIconItemController(LSharpBehavior behavior)
        {
            this.behavior_ = behavior;
            mTypeObj = behavior_.GetCtrl("eidolon_list_item_type_sprite");
            mEidolonListItemIconSprite = behavior_.GetSprite("eidolon_list_item_icon_sprite");
            mEidolonListItemNatureSprite = behavior_.GetSprite("eidolon_list_item_nature_sprite");
            mEidolonListItemStarLabel = behavior_.GetLabel("eidolon_list_item_star_parent");
            mEidolonListItemBorderSprite = behavior_.GetSprite("eidolon_list_item_border_sprite");
            mEidolonListItemSpriteLabel = behavior_.GetCtrl("eidolon_list_item_sprite_label");
            mIconView = behavior_.GetCtrl("eidolon_list_icon_parent").GetComponent<KnapsackIconView>();
            mIconView.hideBattleType = true;
            // Cleared once here; no branch of Init writes stars into it.
            mEidolonListItemStarLabel.text = string.Empty;
        }
        /// <summary>
        /// 当前英灵条目刷新
        /// </summary>
        public void Init(int eidolonId, bool first)
        {
            mEidolonId = eidolonId;
            // Example: id 1012 names the object "eidolon_list_icon_parent_1012".
            behavior_.gameObject.name = "eidolon_list_icon_parent_" + mEidolonId;
            // Skipped when the seal label was not found; otherwise it is hidden for the first icon
            // and shown for every other one.
            if (mEidolonListItemSpriteLabel != null)
            {
                if (first)
                        {
                            mEidolonListItemSpriteLabel.SetActive(false);
                        }
                        else
                        {
                            mEidolonListItemSpriteLabel.SetActive(true);
                        }
            }
            // Re-enabled on every call because the sealed branch below hides them; every other
            // branch relies on them being visible.
            mEidolonListItemNatureSprite.gameObject.SetActive(true);
            mEidolonListItemBorderSprite.gameObject.SetActive(true);
            //英杰
            if (mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                // The hero hides the type corner and gets no border change.
                mIconView.Refresh(mEidolonId, 1, false);
                mTypeObj.SetActive(false);
                HeroInfo info = HeroManager.GetInstance().GetHeroInfo();
            }
            else if (DragonManager.GetInstance().GetConfigMap().ContainsKey(mEidolonId))
            {
                // Dragons hide the type corner and always get the 4-star border through
                // SetStarBox.
                mTypeObj.SetActive(false); //龙的种类
                mIconView.Refresh(mEidolonId, 1, false);
                SetStarBox(4);
                int star = 0;
                if (DragonManager.GetInstance().GetDragonMap().ContainsKey(mEidolonId))
                {
                    DragonInfo _info = DragonManager.GetInstance().GetDragonMap()[mEidolonId];
                    star = _info.GetDragonStar();
                }
            }
            else
            {
                EidolonInfo info = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId);
                EidolonConfig config = EidolonManager.GetInstance().GetEidolonConfig(mEidolonId);
                //封印
                if (config.GetStatus() == 2 && !first && info == null)
                {
                    // The sealed look needs all three conditions: config status 2, not the first
                    // icon, and no eidolon info for the player. It shows the fixed id 100004 and
                    // hides the nature ball and border, so an icon passed first = true is never
                    // sealed.
                    NGUIUtility.SetAtlas("knapsack_atlas", mEidolonListItemIconSprite.gameObject.transform, 100004 + "");
                    mIconView.Refresh(100004, 1, true);
                    mEidolonListItemNatureSprite.gameObject.SetActive(false);
                    mEidolonListItemBorderSprite.gameObject.SetActive(false);

                }
                else
                {
                    mIconView.Refresh(mEidolonId, 1, false);
                }

                // Runs in both the sealed and the normal case: the corner sprite is the battle
                // type followed by "_corner".
                mTypeObj.GetComponent<UISprite>().spriteName = config.GetBattleType() + "_corner"; 
            }
        }
      
        /// <summary>
        /// 设置边框  背景
        /// </summary>
        /// <param name="quality"></param>
        private void SetStarBox(int quality)
        {
            // Maps quality 1 to 6 onto "N_star_border"; any other value, such as 0 or 7, keeps the
            // default "1_star_border".
            string spriteStarName = "1_star_border";
            switch (quality)
            {
                case 1:
                    spriteStarName = "1_star_border";
                    break;
                case 2:
                    spriteStarName = "2_star_border";
                    break;
                case 3:
                    spriteStarName = "3_star_border";
                    break;
                case 4:
                    spriteStarName = "4_star_border";
                    break;
                case 5:
                    spriteStarName = "5_star_border";
                    break;
                case 6:
                    spriteStarName = "6_star_border";
                    break;
            }

            //重新设置图片
            this.mEidolonListItemBorderSprite.spriteName = spriteStarName;
        }

        /// <summary>
        /// 英灵边框或者英杰边框
        /// </summary>
        /// <param name="borderName"></param>
        private void SetHeroOrEidolongSprite(string borderName)
        {
            this.mEidolonListItemBorderSprite.spriteName = borderName;
        }
    }
}
