/*
 * Drives the info panel for an eidolon or the hero. The constructor binds labels, sprites and
 * buttons from the behavior. Create or HeroCreate then instantiate the prefab and call Init, which
 * goes through RefreshEidolonInfoNow to fill the text (SetInfo), start the asynchronous model load
 * (SetEidolonModel) and switch to the advance layout if needed. The shown id is kept in mEidolonId
 * and compared with the hero's character id throughout, to choose between hero data and eidolon
 * data. The model load ends in OnModelLoadDone, which runs the optional finish callback. ExitPanel
 * ends the UI component and notifies listeners.
 */
namespace Base
{
    using System;
	using System.Collections;
    using System.IO;
	using UnityEngine;

    public class EidolonInfoController
    {
        public BJLanguageTextPair evaluateText;

        public UISprite natureSprite;

        public UILabel lvValLabel;

        public UILabel nameLabel;

        public UILabel starParentObj;

        public BJLanguageTextPair getStarText;

        public UILabel getText;

        public BJLanguageTextPair continueText;

        public GameObject modelParentObj;

        public GameObject evaluateObj;

        public GameObject exitBtn;

        private UISprite mQualitySprite;

        public GameObject upObj;

        public GameObject rightObj;

        public GameObject originPanel;

        public GameObject advanceInfoPanel;

        private UIComponent mRoot;

        private LSharpBehavior mBehavior;

        /// <summary>
        /// Id currently shown. It starts at -1, and each refresh method sets it before SetInfo or
        /// SetEidolonModel reads it.
        /// </summary>
        private int mEidolonId = -1;

        /// <summary>
        /// True when the advance layout is shown. RefreshEidolonInfoNow sets it, and SetInfo reads
        /// it to choose where the star value comes from.
        /// </summary>
        private bool isAdvance_;

        /// <summary>
        /// Receives the loaded model in OnModelLoadDone. Every call to RefreshEidolonInfoNow
        /// replaces it, possibly with null.
        /// </summary>
        private SystemDelegate.GoDelegate mFinishLoadingCallback;

        public SystemDelegate.VoidDelegate closeEidolonCallBack;

        public SystemDelegate.VoidDelegate WaitCallBack;

        /// <summary>
        /// mInitStar, mNature and mName are preset by SetMonsterInfo or filled from config in
        /// SetInfo. An empty mName acts as the signal for SetInfo to reload all three.
        /// </summary>
        private int mInitStar;

        private int mNature;

        private string mName;

        private const int STAR_STR_LENGTH = 4;

        private const string GUI_PATH = "base_eidolon_info_panel";

        private UISprite bg1;

        public EidolonInfoController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;
		// The ready flag is held false while widgets and click handlers are bound, and set back to
		// true at the end of the constructor.
		GuidePause.SetReady (this.mBehavior.gameObject, false);
            this.mRoot = this.mBehavior.GetComponent<UIComponent>();
            this.lvValLabel = this.mBehavior.GetLabel("eidolonInfo_GridVal_Label");
            this.nameLabel = this.mBehavior.GetLabel("eidolon_info_info_name_label");
            this.natureSprite = this.mBehavior.GetSprite("eidolon_info_nature_sprite");
            this.starParentObj = this.mBehavior.GetLabel("eidolon_info_star_Label_icon");
            this.modelParentObj = this.mBehavior.GetCtrl("eidolon_info_info_model_obj_site");
            this.evaluateObj = this.mBehavior.GetCtrl("eidolon_info_info_evaluation_btn");
            UIEventListener.Get(this.evaluateObj).onClick = new UIEventListener.VoidDelegate(this.OnEvaluate);
            this.exitBtn = this.mBehavior.GetCtrl("eidolon_info_exit_btn");
            UIEventListener.Get(this.exitBtn).onClick = new UIEventListener.VoidDelegate(this.ExitPanel);
            this.getStarText = this.mBehavior.GetTextPair("eidolon_info_get_star_label");
            this.getText = this.mBehavior.GetLabel("eidolon_info_get_label");
            this.continueText = this.mBehavior.GetTextPair("eidolon_info_continue_label");
            this.evaluateText = this.mBehavior.GetTextPair("eidolon_evaluate_btn_text");
            this.upObj = this.mBehavior.GetCtrl("eidolon_info_up_obj");
            this.rightObj = this.mBehavior.GetCtrl("eidolon_info_right_obj");
            this.originPanel = this.mBehavior.GetCtrl("originPart");
            this.advanceInfoPanel = this.mBehavior.GetCtrl("propTipPart");
            this.bg1 = this.mBehavior.GetSprite("bg1");
            this.evaluateText.Refresh();
            if (this.continueText != null)
            {
                this.continueText.Refresh();
            }
		GuidePause.SetReady (this.mBehavior.gameObject, true);
        }

        /// <summary>
        /// Instantiates the panel prefab, gets its controller and runs Init. It returns the root
        /// object, not the controller.
        /// </summary>
        public static GameObject Create(int eidolonId, bool isTransition = false)
        {
            GameObject gameObject = AssetBundleLoad.Instance.CreateGameObject("base_eidolon_info_panel");
            EidolonInfoController controllerObj = BaseBehavior.GetControllerObj<EidolonInfoController>(gameObject);
            controllerObj.Init(eidolonId, isTransition);
            return gameObject;
        }

        /// <summary>
        /// Same as Create, but uses the current hero's character id, so Init always takes the
        /// advance branch.
        /// </summary>
        public static GameObject HeroCreate(bool isTransition = false)
        {
            GameObject gameObject = AssetBundleLoad.Instance.CreateGameObject("base_eidolon_info_panel");
            EidolonInfoController controllerObj = BaseBehavior.GetControllerObj<EidolonInfoController>(gameObject);
            HeroInfo heroInfo = HeroManager.GetInstance().GetHeroInfo();
            controllerObj.Init(heroInfo.GetCharactorId(), isTransition);
            return gameObject;
        }

        public void Init(int eidolonId, bool isTransition = false)
        {
            // Showing the hero's own id selects the advance layout; any other id shows the plain
            // layout.
            if (eidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                this.RefreshEidolonInfoNow(eidolonId, true, null);
            }
            else
            {
                this.RefreshEidolonInfoNow(eidolonId, false, null);
            }
            // Without a transition, a clip is played from a path built from the id; for example,
            // id 12 gives Audio/sound_eidolon/player12Sound. With a transition, the PlayAnim
            // coroutine runs instead.
            if (!isTransition)
            {
                string soundPath = "Audio/sound_eidolon/player" + eidolonId + "Sound";
                AudioManager.GetInstance().PlayEidolonMusic(soundPath, true, false, null);
            }
            if (isTransition)
            {
                this.mBehavior.StartCoroutine(this.PlayAnim(eidolonId));
            }
            this.SetQuality(eidolonId);
        }

        private void SetQuality(int eidolonId)
        {
            // The sprite name is the EidolonQuality enum name of the config's quality value. When
            // there is no config for the id, such as for the hero, the sprite is hidden.
            this.mQualitySprite = this.mBehavior.GetSprite("eidolon_list_item_quality_sprite");
            if (this.mQualitySprite != null)
            {
                if (EidolonManager.GetInstance().GetEidolonConfig(eidolonId) != null)
                {
                    this.mQualitySprite.spriteName = ((EidolonQuality)EidolonManager.GetInstance().GetEidolonConfig(eidolonId).GetQuality()).ToString();
                    this.mQualitySprite.MakePixelPerfect();
                }
                else
                {
                    this.mQualitySprite.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Waits 3 seconds, spawns the transform effect on reward_mount_obj and waits for the
        /// duration it returns. It then clears the model and effect nodes and shows the reward
        /// item.
        /// </summary>
        private IEnumerator PlayAnim(int eidolonId)
        {
            yield return new WaitForSeconds(3f);
            float timeNode = SummonEffectFactory.GetInstance().CreateTransformItemEffect(this.mBehavior.GetCtrl("reward_mount_obj"));
            RenderQueueModifier.AddIfNull(this.mBehavior.GetCtrl("reward_mount_obj").transform.Find("EidolonItem_Trans_Effect").gameObject, 3050);
            yield return new WaitForSeconds(timeNode);
            BJUtility.PurgeChildren(this.mBehavior.GetCtrl("EidolonInfo_InfoModel_Obj"), false, false);
            BJUtility.PurgeChildren(this.mBehavior.GetCtrl("base_edidolon_effect"), false, false);
            this.GetRewardItem(eidolonId);
            yield break;
        }

        private void GetRewardItem(int eidolonId)
        {
            this.mBehavior.GetCtrl("reward_mount_obj").SetActive(true);
            // Uses the first entry of the config's transform info, so the config must exist and
            // that list must not be empty.
            SummonRewardItemController summonRewardItemController = SummonRewardItemController.Create(this.mBehavior.GetCtrl("pre_reward_item_obj"), this.mBehavior.GetCtrl("reward_mount_obj"), EidolonManager.GetInstance().GetEidolonConfig(eidolonId).GetTransformatInfo()[0]);
            summonRewardItemController.PlaySingleSummonAnim();
            summonRewardItemController.SetPos(this.mBehavior.GetCtrl("pre_reward_item_obj").transform.localPosition);
        }

        /// <summary>
        /// Coroutine that fills the info and hides the up and right groups. Unless delay is true,
        /// it loads the model, waits 3 seconds, then shows both groups and calls WaitCallBack
        /// through SetBottomBtnActive. With delay true, the groups stay hidden and no model is
        /// loaded.
        /// </summary>
        public IEnumerator RefreshEidolonInfo(int id, bool delay = false)
        {
            this.mEidolonId = id;
            this.SetInfo();
            this.upObj.SetActive(false);
            this.rightObj.SetActive(false);
            if (!delay)
            {
                this.SetEidolonModel();
                yield return new WaitForSeconds(3f);
                this.upObj.SetActive(true);
                this.rightObj.SetActive(true);
                this.SetBottomBtnActive();
            }
            yield return new WaitForSeconds(0f);
            yield break;
        }

        /// <summary>
        /// Redirects where the model is spawned; null keeps the current site. Call it before a
        /// refresh, so that SetInfo clears the new site and SetEidolonModel fills it.
        /// </summary>
        public void SetBirthSite(GameObject birthSite)
        {
            if (birthSite != null)
            {
                this.modelParentObj = birthSite;
            }
        }

        /// <summary>
        /// Summon display path: it starts the model load, fills the info, and disables the exit
        /// button's collider so that ExitPanel cannot be triggered by tapping.
        /// </summary>
        public void RefreshSummonEidolon(int id)
        {
            this.mEidolonId = id;
            this.SetEidolonModel();
            this.SetInfo();
            this.exitBtn.GetComponent<BoxCollider>().enabled = false;
        }

        public void RefreshEidolonInfoNow(int id, bool isAdvance = false, SystemDelegate.GoDelegate finishDel = null)
        {
            // State is set before SetInfo, which reads isAdvance_ and mEidolonId, and before
            // SetEidolonModel, whose load callback reads mFinishLoadingCallback.
            this.isAdvance_ = isAdvance;
            this.mEidolonId = id;
            this.SetQuality(id);
            this.mFinishLoadingCallback = finishDel;
            this.SetInfo();
            this.SetEidolonModel();
            if (this.isAdvance_)
            {
                this.ChangeToAdvanceVersion();
            }
            else if (this.advanceInfoPanel)
            {
                this.advanceInfoPanel.SetActive(false);
            }
            if (this.getText != null)
            {
                // In the advance layout, the obtain text is swapped and moved, and the
                // quality-star label is hidden.
                if (this.isAdvance_)
                {
                    this.getText.text = string.Format(LanguageManager.GetInstance().GetText("eidolon_info_advance"), new object[0]);
                    this.getText.transform.localPosition = new Vector3(-29f, -361f, 0f);
                    this.getStarText.label.gameObject.SetActive(false);
                }
                else
                {
                    this.getText.text = string.Format(LanguageManager.GetInstance().GetText("eidolon_info_get"), new object[0]);
                }
            }
        }

        /// <summary>
        /// Shifts the base info group aside and passes the current id to the advance panel's own
        /// controller.
        /// </summary>
        private void ChangeToAdvanceVersion()
        {
            this.originPanel.transform.localPosition = new Vector3(-345f, 0f, 0f);
            this.advanceInfoPanel.SetActive(true);
            EidolonAdvanceInfoController controllerObj = BaseBehavior.GetControllerObj<EidolonAdvanceInfoController>(this.advanceInfoPanel);
            controllerObj.Init(this.mEidolonId);
        }

        public void SetEidolonModel()
        {
            // The hero is loaded with its current fashions; other eidolons are loaded by id alone.
            // Both loads run as coroutines on GameManager, not on this panel's behavior.
            bool isHero = this.mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
            if (!isHero)
            {
                GameManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(this.mEidolonId, this.modelParentObj, new SystemDelegate.LoadGODelegate(this.OnModelLoadDone)));
            }
            else
            {
                GameManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadHeroAsnyc(this.mEidolonId, HeroManager.GetInstance().GetHeroInfo().GetFashions(), this.modelParentObj, new SystemDelegate.LoadGODelegate(this.OnModelLoadDone)));
            }
        }

        /// <summary>
        /// Plays the victory trigger when the model has an Animator. It removes every other child
        /// of the model site so only this model remains, fits the model to its parent, then passes
        /// it to the finish callback. When bg1 exists, the model's render queue is tied to that
        /// sprite.
        /// </summary>
        private void OnModelLoadDone(GameObject go)
        {
            Animator component = go.GetComponent<Animator>();
            if (component != null)
            {
                component.SetTrigger("victory");
            }
            BJUtility.ClearOtherChild(this.modelParentObj, go, false);
            CharactorFactory.GetInstance().AdaptToParentShow(go, true);
            if (this.mFinishLoadingCallback != null)
            {
                this.mFinishLoadingCallback(go);
            }
            if (this.bg1 != null)
            {
                WidgetRenderQueueModifierChange.AddIfNull(go, this.bg1, 2, false);
            }
        }

        /// <summary>
        /// Clears the star icons and shows a quality title plus a star count. The value from
        /// GetStarQuality is offset by 1 for both the text key and the color. For example, a
        /// quality value of 2 with 3 stars shows the text for runes_level_key_3 followed by "3".
        /// </summary>
        public void SetEidolonStar(int initstar)
        {
            this.starParentObj.text = string.Empty;
            int eidolonId = EidolonTool.GetStarQuality(initstar);
            int starNum = EidolonTool.GetStarNum(initstar);
            if (this.getStarText != null)
            {
                this.getStarText.Refresh(LanguageManager.GetInstance().GetText("runes_level_key_" + (eidolonId + 1)) + starNum);
                this.getStarText.label.color = GlobalConfig.GetInstance().GetQualityColor(eidolonId + 1);
            }
        }

        /// <summary>
        /// Advance-layout variant for the hero: the star icons are built from the hero's current
        /// star instead of being cleared.
        /// </summary>
        private void SetEidolonStar(HeroInfo info)
        {
            EidolonConfig eidolonConfig = EidolonManager.GetInstance().GetEidolonConfig(this.mEidolonId);
            this.starParentObj.text = BJUtility.CreateQualityStar(info.GetStar(), false);
            int eidolonId = EidolonTool.GetStarQuality(info.GetStar());
            int starNum = EidolonTool.GetStarNum(info.GetStar());
            if (this.getStarText != null)
            {
                this.getStarText.Refresh(LanguageManager.GetInstance().GetText("runes_level_key_" + (eidolonId + 1)) + starNum);
                this.getStarText.label.color = GlobalConfig.GetInstance().GetQualityColor(eidolonId + 1);
            }
        }

        /// <summary>
        /// Advance-layout variant for an owned eidolon, reading its current star.
        /// </summary>
        public void SetEidolonStar(EidolonInfo info)
        {
            EidolonConfig eidolonConfig = EidolonManager.GetInstance().GetEidolonConfig(this.mEidolonId);
            this.starParentObj.text = BJUtility.CreateQualityStar(info.GetStar(), false);
            int eidolonId = EidolonTool.GetStarQuality(info.GetStar());
            int starNum = EidolonTool.GetStarNum(info.GetStar());
            if (this.getStarText != null)
            {
                this.getStarText.Refresh(LanguageManager.GetInstance().GetText("runes_level_key_" + (eidolonId + 1)) + starNum);
            }
            this.getStarText.label.color = GlobalConfig.GetInstance().GetQualityColor(eidolonId + 1);
        }

        /// <summary>
        /// Creates the SpriteForumPanel inactive and hands it, along with the current eidolon's
        /// config, to its controller's Init.
        /// </summary>
        public void OnEvaluate(GameObject go)
        {
            GameObject asset = AssetBundleLoad.Instance.CreateGameObject("SpriteForumPanel");
            SpriteForumController controllerObj = BaseBehavior.GetControllerObj<SpriteForumController>(asset);
            asset.SetActive(false);
            controllerObj.Init(asset, EidolonManager.GetInstance().GetEidolonConfig(this.mEidolonId));
        }

        /// <summary>
        /// Overrides apply to the next SetInfo only. The name key is translated now, and since
        /// SetInfo clears mName afterwards, later refreshes fall back to config values.
        /// </summary>
        public void SetMonsterInfo(int nature, int initStar, string name)
        {
            this.mNature = nature;
            this.mInitStar = initStar;
            this.mName = LanguageManager.GetInstance().GetText(name);
        }

        protected void SetInfo()
        {
            BJUtility.ClearChild(this.modelParentObj);
            EidolonConfig eidolonConfig = EidolonManager.GetInstance().GetEidolonConfig(this.mEidolonId);
            // An empty name means no override was given. Quality, nature and title then come from
            // the eidolon config. Without a config, the star is 1, the nature is the hero's and
            // the name is the player's.
            if (string.IsNullOrEmpty(this.mName))
            {
                if (eidolonConfig != null)
                {
                    this.mInitStar = eidolonConfig.GetQuality();
                    this.mNature = eidolonConfig.GetNature();
                    this.mName = eidolonConfig.GetEidolonTitle();
                }
                else
                {
                    HeroInfo heroInfo = HeroManager.GetInstance().GetHeroInfo();
                    this.mInitStar = 1;
                    this.mNature = heroInfo.GetNature();
                    this.mName = PlayerInfo.GetInstance().GetName();
                }
            }
            this.nameLabel.text = this.mName;
            // Clearing the name makes the override single-use.
            this.mName = string.Empty;
            // The sprite name is the NatureType enum name for the value; a value with no enum
            // member yields null.
            this.natureSprite.spriteName = Enum.GetName(typeof(NatureType), this.mNature);
            if (this.lvValLabel != null)
            {
                // The hero's level comes from hero info. For anyone else it comes from the owned
                // eidolon entry, which must exist.
                if (this.mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                {
                    this.lvValLabel.text = HeroManager.GetInstance().GetHeroInfo().GetLevel().ToString();
                }
                else
                {
                    this.lvValLabel.text = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(this.mEidolonId).GetLevel().ToString();
                }
            }
            // The plain layout uses the initial or config star; the advance layout uses the
            // current star of the hero or the owned eidolon.
            if (!this.isAdvance_)
            {
                this.SetEidolonStar(this.mInitStar);
            }
            else if (this.mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                this.SetEidolonStar(HeroManager.GetInstance().GetHeroInfo());
            }
            else
            {
                this.SetEidolonStar(EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(this.mEidolonId));
            }
        }

        public void SetExitBtnActive(bool val)
        {
            this.exitBtn.SetActive(val);
        }

        /// <summary>
        /// Ends the UI component, runs the close callback, hides the camera node if there is one,
        /// and broadcasts refresh_hero_data. When the hero was shown, it also returns to the
        /// advance UI.
        /// </summary>
        public void ExitPanel(GameObject go)
        {
            if (this.mRoot != null)
            {
                this.mRoot.End();
            }
            if (this.closeEidolonCallBack != null)
            {
                this.closeEidolonCallBack();
            }
            if (CameraManager.GetInstance() != null && CameraManager.GetInstance().cameraNode != null)
            {
                CameraManager.GetInstance().cameraNode.SetActive(false);
            }
            EventNotificationCenter.GetInstance().Broadcast("refresh_hero_data");
            if (this.mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                HeroImproveBattleSceneHandler.BackAdvanceUI();
            }
        }

        /// <summary>
        /// Called once the delayed groups appear in RefreshEidolonInfo.
        /// </summary>
        protected void SetBottomBtnActive()
        {
            if (this.WaitCallBack != null)
            {
                this.WaitCallBack();
            }
        }
    }
}
