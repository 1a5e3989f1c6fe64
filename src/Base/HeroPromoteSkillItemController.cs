/*
 * Shows one skill in the promotion panel as a pair: a current form and the form reached after
 * promotion, joined by an arrow. Create clones the prefab under the parent, fetches the controller
 * and calls Init, which stores the skill and renders it. The given skill always goes into the next
 * site. For the current site, a separate display skill is built whose second Init argument depends
 * on whether the hero's star already reaches the skill's unlock star. The frame and arrow switch
 * between the GREEN and GRAY sprites to match.
 */
using UnityEngine;
namespace Base
{
    public class HeroPromoteSkillItemController
    {
        public GameObject curSkillSite;
        public GameObject nextSkillSite;
        public UISprite arrowSprite;
        private BattleSkill mSkill;
        private LSharpBehavior mBehavior;
        private const string GRAY_KUANG = "zdjs_exp_tiao_bg";
        private const string GREEN_KUANG = "zdjs_jinsheng_kuang";
        private const string GRAY_JIANTOU = "zdjs_jiantou_jinsheng_hui";
        private const string GREEN_JIANTOU = "zdjs_jiantou_jinsheng";
        public HeroPromoteSkillItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            curSkillSite = mBehavior.GetCtrl("HeroInfo_RightPromoteCurSkillSite_Obj");
            nextSkillSite = mBehavior.GetCtrl("HeroInfo_RightPromoteNextSkillSite_Obj");
            arrowSprite = mBehavior.GetSprite("HeroInfo_RightPromoteSign_Sprite");
        }
        public static HeroPromoteSkillItemController Create(GameObject preObj, GameObject parent, BattleSkill skill)
        {
            GameObject nextPromote = NGUITools.AddChild(parent, preObj);
            nextPromote.SetActive(true);
            HeroPromoteSkillItemController controller = BaseBehavior.GetControllerObj<HeroPromoteSkillItemController>(nextPromote);
            controller.Init(skill);
            return controller;
        }
        private void Init(BattleSkill skill)
        {
            mSkill = skill;
            ShowSkill();
        }
        private void ShowSkill()
        {
            CallSkillItem(nextSkillSite, mSkill);
            int curStar = HeroManager.GetInstance().GetHeroInfo().GetStar();
            // Display-only copy, so the skill passed in is never changed.
            BattleSkill heroShowSkill = new BattleSkill();
            int maxStar = GlobalConfig.GetInstance().GetHeroMaxStar();
            // Above the configured maximum star, the given skill is shown in both sites and the
            // frame and arrow sprites are left unchanged.
            if (curStar <= maxStar)
            {
                if (mSkill.GetSkillConfig().GetUnlockStar() <= curStar)
                {
                    nextSkillSite.GetComponent<UISprite>().spriteName = GREEN_KUANG;
                    arrowSprite.spriteName = GREEN_JIANTOU;
                    // Unlocked case: second argument is curStar - 1, e.g. star 3 gives 2; the
                    // locked case below passes 0.
                    heroShowSkill.Init(mSkill.GetSkillID(), curStar - 1, 0);
                }
                else
                {
                    nextSkillSite.GetComponent<UISprite>().spriteName = GRAY_KUANG;
                    arrowSprite.spriteName = GRAY_JIANTOU;
                    heroShowSkill.Init(mSkill.GetSkillID(), 0, 0);
                }
                CallSkillItem(curSkillSite, heroShowSkill);
            }
            else
            {
                CallSkillItem(curSkillSite, mSkill);
            }
        }
        private void CallSkillItem(GameObject skillSite, BattleSkill skill)
        {
            int maxStar = GlobalConfig.GetInstance().GetHeroMaxStar();
            SkillItemController itemController = SkillItemController.Create(skillSite, skill, false, true);
            // Resetting localPosition places the created item at its site's origin.
            itemController.GetObj().transform.localPosition = Vector3.zero;
        }
    }
}
