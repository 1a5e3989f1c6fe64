/*
 * Shows one star row of a skill's detail list. Create clones the template under a parent, sets the
 * handbook flag and then calls Init, which stores the skill and star index and either fills the
 * row or hides it. The row is kept only for stars above the skill config's start star.
 */
using UnityEngine;

namespace Base
{
    public class SkillDetailItemController
    {
        public UILabel startLab;
        public UILabel startDescLab;
        public GameObject selSignObj;

        private LSharpBehavior mBehavior;
        private BattleSkill mSkill;
        private int mStarIndex;
        private bool isHandBook_ = false;
        
        
        public SkillDetailItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitStart();
        }

        public void InitStart()
        {
            selSignObj = mBehavior.GetCtrl("SkillDetail_SelBg_Sprite");
            startLab = mBehavior.GetLabel("SkillDetail_Star_Label");
            startDescLab = mBehavior.GetLabel("SkillDetail_StarDesc_Label");

            // The star label component is disabled, so its text is set in ShowInfo but is not
            // rendered.
            startLab.enabled = false;
        }

        public static SkillDetailItemController Create(
            GameObject preObj, GameObject parent, BattleSkill skill, int starIndex, bool isHandBook)
        {
            GameObject skillObj = NGUITools.AddChild(parent, preObj);
            skillObj.SetActive(true);


            SkillDetailItemController controller = BaseBehavior.GetControllerObj<SkillDetailItemController>(skillObj);
            // Set before Init, because ShowInfo reads it to decide the selection marker.
            controller.isHandBook_ = isHandBook;
            controller.Init(skill, starIndex);

            return controller;
        }

        private void Init(BattleSkill skill, int starIndex)
        {
            mSkill = skill;
            mStarIndex = starIndex;

            ShowInfo();
        }

        private void ShowInfo()
        {
            // The row stands for star mStarIndex + 1. With a start star of 2, index 1 gives star
            // 2, which is not above 2, so the row is hidden; index 2 gives star 3, which is shown.
            if (mStarIndex + 1 > mSkill.GetSkillConfig().GetStartStar())
            {
                string starNum = LanguageManager.GetInstance().GetNums((mStarIndex + 1).ToString());
                startLab.text = starNum + LanguageManager.GetInstance().GetText("eidolon_forum_star").ToString();
                startDescLab.text = mSkill.GetSkillConfig().GetDetailDescByStar(mStarIndex + 1);

                // 技能当前level开启状态
                if (mSkill.GetStar() == mStarIndex + 1 && !isHandBook_)
                {
                    // Marks the row matching the skill's current star, except in handbook mode.
                    selSignObj.SetActive(true);
                }
            }
            else
            {
                // Rows at or below the start star hide their whole object, not only their labels.
                mBehavior.gameObject.SetActive(false);

                selSignObj.SetActive(false);
            }
        }


    }
}
