/*
 * Shows the victory panel for a hero star advance. Create builds the panel under the UI anchor,
 * gets its controller and runs Init. The constructor caches widgets, fills the three skill parents
 * and wires the exit button. Init then adds one skill item per skill of the current hero, loads
 * the hero model playing its victory trigger, and refreshes the level, name, nature sprite and
 * skill texts. Exit hides the camera node, broadcasts a hero data refresh, ends the panel and goes
 * back to the advance UI.
 */
using UnityEngine;
using Base;
using BattleUI;
using Newtonsoft.Json;

namespace BattleUI
{
    public class HeroAdvanceStarWinController
    {
        protected const string BATTLEEND_PATH = "HeroAdvanceStarWinPanel";

        protected LSharpBehavior mBehaviour;
        protected GameObject modleParent_;
        protected GameObject skillItem;
        protected BJLanguageTextPair modleLevel_;
        protected BJLanguageTextPair mainSkillText;
        protected BJLanguageTextPair secSkillText;
        protected UILabel palyerName_;
        protected UISprite playerNature;
        protected GameObject exitBtn;
        protected UIComponent root;
        /// <summary>
        /// Three slots hold the skill item parents. Init puts the n-th skill of the hero's skill
        /// list under the n-th slot.
        /// </summary>
        GameObject[] parentArray = new GameObject[3];


        public HeroAdvanceStarWinController(LSharpBehavior behaviour)
        {
            mBehaviour = behaviour;
            root = mBehaviour.gameObject.GetComponent<UIComponent>();
            skillItem = mBehaviour.GetCtrl("hero_advance_skill_obj");
            modleParent_ = mBehaviour.GetCtrl("hero_info_model_obj_site");
            palyerName_ = mBehaviour.GetLabel("hero_info_name_label");
            playerNature = mBehaviour.GetSprite("hero_info_nature_sprite");
            modleLevel_ = mBehaviour.GetTextPair("player_level_label");
            mainSkillText = mBehaviour.GetTextPair("main_skill_label");
            secSkillText = mBehaviour.GetTextPair("sec_skill_label");
            exitBtn = mBehaviour.GetCtrl("advance_exit_panel");
            // Parents are found by adding the suffix 0, 1 or 2 to the shared control name.
            for (int i = 0; i < parentArray.Length; i++)
            {
                parentArray[i] = mBehaviour.GetCtrl("hero_advance_skill_parent_" + i);
            }
            UIEventListener.Get(exitBtn).onClick = ExitPanel;
        }

        public static HeroAdvanceStarWinController Create(HeroImproveBattleSceneHandler handler)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(BATTLEEND_PATH);
            NGUIUtility.SetParent(go, UIManager.GetInstance().GetUIAnchor());
            HeroAdvanceStarWinController controller = BaseBehavior.GetControllerObj<HeroAdvanceStarWinController>(go);
            controller.Init(handler);
            return controller;
        }

        private void Init(HeroImproveBattleSceneHandler handler)
        {
            int index = 0;
            // Skills follow the order in which the list's Values enumerate. The index grows by one
            // per skill, so three skills land in slots 0, 1 and 2.
            foreach (BattleSkill skill in HeroManager.GetInstance().GetHeroInfo().GetSkillList().Values)
            {
                Base.HeroPromoteSkillItemController.Create(skillItem, parentArray[index], skill);
                index++;
            }
            InitModle();
            mainSkillText.Refresh();
            secSkillText.Refresh();
        }

        private void InitModle()
        {
            HeroInfo info = HeroManager.GetInstance().GetHeroInfo();
            HeroModel ctrlObj = HeroManager.GetInstance().LoadHeroModel(modleParent_);
            Animator animator = ctrlObj.GetComponent<Animator>();
            // The trigger name is the enum member's name, taken through ToString.
            animator.SetTrigger(TBBattleAnimTrigger.victory.ToString());
            modleLevel_.Refresh(info.GetLevel().ToString());
            palyerName_.text = PlayerInfo.GetInstance().GetName();
            // The sprite name is the NatureType member name for the hero's suit nature, so the
            // atlas needs a sprite named after each such member.
            playerNature.spriteName = System.Enum.GetName(typeof(NatureType), info.GetNatureBySuit());
        }

        void ExitPanel(GameObject go)
        {
            if (CameraManager.GetInstance() != null && CameraManager.GetInstance().cameraNode != null)
            {
                CameraManager.GetInstance().cameraNode.SetActive(false);
            }
            // Listeners are told to refresh hero data before the panel ends and the advance UI
            // reopens.
            EventNotificationCenter.GetInstance().Broadcast("refresh_hero_data");
            root.End();

            HeroImproveBattleSceneHandler.BackAdvanceUI();
        }
    }
}
