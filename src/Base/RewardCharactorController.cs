/*
 * Shows a reward panel for a character the player has gained or advanced, either an eidolon or a
 * dragon. CreateEidolon and CreateDragon turn an id into a RewCharactorModel. Create loads the
 * prefab and passes that model to RefreshView, which writes the labels, loads the 3D model into
 * its site and, two seconds later, marks the panel ready for the guide. The constructor marks it
 * not ready first, so the guide waits out that delay. Clicking the exit background ends the panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
    public class RewardCharactorController
    {
        protected const string REWARD_CHARACTOR_PATH = "Reward_Charactor_Panel";
        protected const string REWARD_STAR_STR = "{0}dragon_reward_star";
        public UILabel nameLab;
        public UILabel lvLab;
        public UISprite natureSp;
        public GameObject exitObj;
        public GameObject modelSite;
        public UILabel exitLab;
        public UILabel rewardPRLab;
        public UILabel rewardStarLab;
        public UILabel charactorStarLab;
        protected RewCharactorModel mRewCharactorModel;
        protected LSharpBehavior mBehavior;
        protected UIComponent mRoot;
        public RewardCharactorController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;
            GuidePause.SetReady(mBehavior.gameObject, false);
            InitModel();
            ListenerEvent();
        }
        protected void InitModel()
        {
            this.mRoot = mBehavior.GetComponent<UIComponent>();
            nameLab = mBehavior.GetLabel("charactor_name");
            lvLab = mBehavior.GetLabel("charactor_lv_val");
            natureSp = mBehavior.GetSprite("charactor_nature_info");
            exitObj = mBehavior.GetCtrl("reward_exitbg");
            modelSite = mBehavior.GetCtrl("reward_model_site");
            exitLab = mBehavior.GetLabel("reward_exit_lab");
            rewardPRLab = mBehavior.GetLabel("reward_info_pr");
            rewardStarLab = mBehavior.GetLabel("reward_info_star");
            charactorStarLab = mBehavior.GetLabel("charactor_info_star");
        }
        protected void ListenerEvent()
        {
            UIEventListener.Get(exitObj).onClick=OnExitPanel;
        }

        public static RewardCharactorController Create(RewCharactorModel model)
        {
            GameObject playerSkillObj = AssetBundleLoad.Instance.CreateGameObject(REWARD_CHARACTOR_PATH);
            RewardCharactorController controller = playerSkillObj.GetControllerObj<RewardCharactorController>();
            controller.RefreshView(model);
            return controller;
        }

        public static RewardCharactorController CreateEidolon(int eidolonId)
        {
            RewCharactorModel model = EidolonTransformModel(eidolonId);
            return RewardCharactorController.Create(model);
        }


        public static RewCharactorModel EidolonTransformModel(int eidolonId)
        {
            // The eidolon must already have an info entry, because its level is read without a
            // null check.
            EidolonInfo eidolonInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(eidolonId);
            EidolonConfig config = EidolonManager.GetInstance().GetEidolonConfig(eidolonId);
            // Star takes the config's quality value. IsAdv and StarStr keep their defaults, so an
            // eidolon reward always shows the gain text and an empty star line.
            RewCharactorModel charactorModel = new RewCharactorModel()
            {
                Name = config.GetEidolonTitle(),
                Lv = eidolonInfo.GetLevel(),
                Nature = config.GetNature(),
                ModelId = eidolonId,
                Star = config.GetQuality()
            };
            return charactorModel;
        }


        public static RewardCharactorController CreateDragon(int dragonId) {
            RewCharactorModel model = DragonTransformModel(dragonId);
            return RewardCharactorController.Create(model);
        }

        public static RewCharactorModel DragonTransformModel(int dragonId)
        {
            DragonItemBLL dragonItemBLL = new DragonItemBLL();
            dragonItemBLL.RefreshData(dragonId);
            RewCharactorModel charactorModel=new RewCharactorModel();
            charactorModel.Name=dragonItemBLL.GetDragonName();
            charactorModel.Lv=dragonItemBLL.GetDragonLv();
            charactorModel.Nature=dragonItemBLL.GetNature();
            charactorModel.ModelId=dragonItemBLL.GetDragonId();
            int dragonStar = dragonItemBLL.GetDragonStar();
            charactorModel.Star=dragonStar;
            // A dragon counts as advanced above one star: star 1 shows the gain text, and star 2
            // or more shows the advancement text.
            charactorModel.IsAdv=dragonStar>1;
            // Filled stars come first, followed by empty ones.
            charactorModel.StarStr=dragonItemBLL.GetStarStr() + dragonItemBLL.GetEmptyStarStr();
            return charactorModel;
        }

        public void RefreshView(RewCharactorModel rewModel)
        {
            this.mRewCharactorModel=rewModel;
            nameLab.text=mRewCharactorModel.Name;
            lvLab.text=mRewCharactorModel.Lv.ToString();
            natureSp.spriteName = GlobalConfig.GetInstance().GetNature(mRewCharactorModel.Nature);
            exitLab.text=LanguageManager.GetInstance().GetText("eidolon_info_continue_label");
            string advStr =this.mRewCharactorModel.IsAdv? "charactor_reward_adv" : "charactor_reward_gain";
            rewardPRLab.text = LanguageManager.GetInstance().GetText(advStr);
            // The localized dragon_reward_star text serves as a format string with Star as
            // argument {0}.
            rewardStarLab.text=string.Format(LanguageManager.GetInstance().GetText("dragon_reward_star"), this.mRewCharactorModel.Star);
            charactorStarLab.text=this.mRewCharactorModel.StarStr;
            RefreshModel();
            // The delayed ready flag runs as a coroutine on the panel's own behavior.
            mBehavior.StartCoroutine(SetGuideReady());
        }

        System.Collections.IEnumerator SetGuideReady() { 
            yield return new UnityEngine.WaitForSeconds(2);
            GuidePause.SetReady(mBehavior.gameObject, true);
        }

        private void RefreshModel(){
            // Existing children are removed before loading, so calling RefreshView again replaces
            // the model instead of adding a second one.
            BJUtility.PurgeChildren(modelSite, false, false);
            GameObject go= CharactorFactory.GetInstance().LoadCharactor(this.mRewCharactorModel.ModelId, this.modelSite);
            CharactorFactory.GetInstance().AdaptToUIShow(go, true);
        }

        public void OnExitPanel(GameObject go){
            // mRoot comes from the behavior's UIComponent; if the object has none, the click does
            // nothing.
            if (mRoot != null) {
                mRoot.End();
            }
        }
    }
}
