/*
 * Shows one guide dialog box in a left, right or center layout inside a prefab, fills in its text
 * and speaker title, and for side layouts puts either a portrait texture or a 3D character model
 * into the head slot. Create builds the prefab under the GuideView object, gets this controller
 * from it and stores the DialogWrapper. StartGuide must run next: it records the step data that
 * InitModel reads, and it resolves every UI reference by putting the layout name in front of fixed
 * keys. Taps on the shared button go to GuideView.OnClickStep unless a camera follow is playing.
 * GuideViewPoint2D uses GetDialog to move the box relative to its arrow.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class GuideViewDialog : GuideViewModel
    {
        private const string DIALOG_PATH = "NewGuide_Dialog";
        private const string DIALOG_OBJ = "_dialog_obj";
        /// <summary>
        /// These keys are suffixes. StartGuide puts "left", "right" or "center" in front of them,
        /// so "left" + CONTENT_UI_KEY gives "left_content".
        /// </summary>
        private const string CONTENT_UI_KEY = "_content";
        private const string HEAD_UI_KEY = "_head"; // head都是chess
        private const string HEAD_TEXTURE_UI_KEY = "_head_texture";
        private const string TITLE_UI_KEY = "_title_label";
        /// <summary>
        /// These two keys have no layout prefix, so all three layouts share one button and one
        /// placeholder object.
        /// </summary>
        private const string BTN_UI_KEY = "mask_btn";
        private const string NOUSE_UI_KEY = "noUse";

        /// <summary>
        /// PLAYER_HALF_IMG_LAST_NAME is appended to the player's icon name to build a texture name.
        /// </summary>
        protected const string PLAYER_HEAD_ID_KEY = "player_head_id";
        protected const string PLAYER_HALF_IMG_LAST_NAME = "_hero_half_pic";

        /// <summary>
        /// InitModel compares these ids with the step's picture string to choose which branch
        /// builds the head.
        /// </summary>
        private const int girlId = 70099;
        private const int picture102 = 102; // 龙的头像
        private const int picture103 = 103; // 沃顿的头像
        private const int picture70039 = 70039;
        private const string picture1 = "1"; // 英雄头像

        /// <summary>
        /// The layout-specific container that StartGuide picks. It stays null until StartGuide
        /// runs, and GetDialog relies on that.
        /// </summary>
        private GameObject mDialog;
        private DialogWrapper mWrapper;
        private UILabel mContent;
        private GameObject mHead;
        private GameObject mBtn;
        private GameObject mNoUse;
        private HeroModel mHeroModel;
        private HeroModelInfoBLL mModelBll;
        /// <summary>
        /// Set only through SetHeroModelObj. InitHeroModel reads a HeroModel from it when it is
        /// set.
        /// </summary>
        private GameObject mHeroModelObj;
        /// <summary>
        /// Behavior of the instantiated prefab. Every control lookup in this class goes through it.
        /// </summary>
        private LSharpBehavior mBeh;
        private UITexture mTexture;
        private UILabel mTitleName;

        /// <summary>
        /// Stores only the behavior. The wrapper arrives later, when Create calls Init.
        /// </summary>
        public GuideViewDialog(LSharpBehavior beh)
        {
            mBeh = beh;
        }

        // menuWrapper 这里其实弹框的数据，写起来就不需要再多一个类
        public static GuideViewDialog Create(DialogWrapper dialogWrapper)
        {
            // Instantiates the dialog prefab and parents it under the guide root. The caller must
            // still call StartGuide before anything is shown.
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(DIALOG_PATH);
            NGUIUtility.SetParent(obj, GuideView.Instance.GetGameObject());
            GuideViewDialog ctrl = BaseBehavior.GetControllerObj<GuideViewDialog>(obj);
            ctrl.Init(dialogWrapper);
            return ctrl;
        }

        private void Init(DialogWrapper dialogWrapper)
        {
            mWrapper = dialogWrapper;
        }

        /// <summary>
        /// Calls base.StartGuide first, because InitModel reads mGuideData and that only exists
        /// after the step data is stored.
        /// </summary>
        public override void StartGuide(GuideStepData data)
        {
            base.StartGuide(data);
            // Any DialogPos other than left or right falls through to "center", so the ToString
            // value is always replaced.
            string position = mWrapper.GetDialogPosition().ToString();
            if (mWrapper.GetDialogPosition() == DialogPos.left)
            {
                position = "left";
            }
            else if (mWrapper.GetDialogPosition() == DialogPos.right)
            {
                position = "right";
            }
            else
            {
                position = "center";
            }
            mNoUse = mBeh.GetCtrl(NOUSE_UI_KEY);
            // Hides the shared placeholder object for every layout.
            mNoUse.SetActive(false);
            // 选中特定方向
            mDialog = mBeh.GetCtrl(position + DIALOG_OBJ);
            // Moves the chosen layout under the behavior's root object.
            NGUIUtility.SetParent(mDialog, mBeh.gameObject);
            mContent = mBeh.GetLabel(position + CONTENT_UI_KEY);
            mHead = mBeh.GetCtrl(position + HEAD_UI_KEY);
            mBtn = mBeh.GetCtrl(BTN_UI_KEY);
            mTexture = mBeh.GetTexture(position + HEAD_TEXTURE_UI_KEY);
            // The center layout has no title label, so mTitleName stays null for a center dialog.
            if (mWrapper.GetDialogPosition() != DialogPos.center)
            {
                mTitleName = mBeh.GetLabel(position + TITLE_UI_KEY);
            }
            // InitModel must come after the lookups above, because it writes to mHead, mTexture
            // and mTitleName.
            InitModel();

            mDialog.SetActive(true);
            string content = mWrapper.GetDialogContent();
            // Replaces every occurrence of the literal token "(player_name)" with the current
            // player's name before the text is shown.
            content = content.Replace("(player_name)", PlayerInfo.GetInstance().GetName());
            mContent.text = content;
            if (mWrapper.IsMask())  // 如果是mask那么就屏蔽btn
            {
                mBtn.SetActive(false);
            }
            // The handler is attached even when the button was hidden for a masked dialog. A
            // hidden button just receives no taps.
            UIEventListener.Get(mBtn.gameObject).onClick = OnClickStep;
        }

        /// <summary>
        /// Used when no hero info exists yet. It loads character 1 with a fixed equipment list into
        /// the head slot and fits it for UI display. The single yield ends the coroutine.
        /// </summary>
        IEnumerator InitGuideBattleHeroModel()
        {
            Dictionary<int, HeroEquipmentConfig> equips = HeroManager.GetInstance().GetEquipmentMap();
            List<int> darkEquips = new List<int>()
            {
                850011, 850012
            };
            GameObject characterGo = CharactorFactory.GetInstance().LoadHero(1, darkEquips, mHead).gameObject;
            CharactorFactory.GetInstance().AdaptToUIShow(characterGo.gameObject, true);
            yield return 1;
        }

        /// <summary>
        /// Fills the head slot and the title of a side dialog from the step's picture and speaker
        /// fields. It returns early for center dialogs.
        /// </summary>
        private void InitModel()
        {
            if (mWrapper.GetDialogPosition() == DialogPos.center)
            {
                return;
            }
            // With an empty picture, no head is built and the speaker title below is skipped too.
            if (!string.IsNullOrEmpty(mGuideData.picture))
            {
                // This branch shows a flat portrait: it sets the localized title and loads a .png
                // texture named after the picture.
                if (mGuideData.picture == girlId.ToString())
                {
                    string pictureName = "";
                    if (mGuideData.picture == PLAYER_HEAD_ID_KEY)
                    {
                        pictureName = PlayerInfo.GetInstance().GetIcon() + PLAYER_HALF_IMG_LAST_NAME;
                    }
                    else
                    {
                        pictureName = mGuideData.picture;
                    }
                    if (mTitleName != null)
                    {
                        mTitleName.text = string.Format(LanguageManager.GetInstance().GetText("guide_girl_name"));
                    }
                    // SetDialogPicture ignores a null texture, so the prefab's current texture
                    // stays if loading fails.
                    SetDialogPicture(AssetBundleLoad.Instance.LoadObject<Texture>(pictureName, ".png"));
                }
                else
                {
                    // Every other branch hides the portrait texture and builds a 3D model under
                    // mHead instead.
                    mTexture.gameObject.SetActive(false);
                    if (mGuideData.picture == picture1 && mWrapper.GetDialogPosition() != DialogPos.center)
                    {
                        // Without hero info the fixed model from InitGuideBattleHeroModel is used,
                        // and no title is set.
                        if (HeroManager.GetInstance().GetHeroInfo() == null)
                        {
                            mBeh.StartCoroutine(InitGuideBattleHeroModel());
                        }
                        else
                        {
                            if (mTitleName != null)
                            {
                                mTitleName.text = PlayerInfo.GetInstance().GetName();
                            }
                            // 英雄模型
                            mModelBll = new HeroModelInfoBLL();
                            // RefreshData must run before InitHeroModel, which reads the character
                            // id from mModelBll.
                            mModelBll.RefreshData();
                            mBeh.StartCoroutine(InitHeroModel());
                        }
                    }
                    else
                    {
                        // 英雄模型
                        int modelId = 0;
                        bool isGuideSet = false;
                        // A picture that is not an integer loads no model.
                        if (int.TryParse(mGuideData.picture, out modelId))
                        {
                            // Picture 102 is turned into 70039, and isGuideSet stops the range
                            // branch below from replacing the localized title. Trace: "102"
                            // becomes 70039, which falls in 70000–70999, so character 70039 is
                            // loaded at scale 400.
                            if (modelId == picture102)
                            {
                                modelId = picture70039;
                                isGuideSet = true;
                                mTitleName.text = string.Format(LanguageManager.GetInstance().GetText("guide_title_name102"));
                            }

                            // Picture 103 loads hero 1 with no equipment. 103 is outside every
                            // range below, so nothing else happens for it.
                            if (modelId == picture103)
                            {
                                mTitleName.text = string.Format(LanguageManager.GetInstance().GetText("guide_title_name103"));
                                Dictionary<int, HeroEquipmentConfig> equips = HeroManager.GetInstance().GetEquipmentMap();
                                List<int> darkEquips = new List<int>();

                                foreach (var v in equips)
                                {
                                    // 先用总暗狩 1229
                                    if (v.Value.GetSuitId() == 506)
                                    {
                                        darkEquips.Add(v.Key);
                                    }
                                }
                                HeroModel go = CharactorFactory.GetInstance().LoadHero(1, new List<int>(), mHead);
                                CharactorFactory.GetInstance().AdaptToUIShow(go.gameObject, true);
                            }
                            // The last range is exclusive at both ends, so 73000 and 73999 load
                            // nothing.
                            if ((modelId >= 70000 && modelId <= 70999) || (modelId >= 71001 && modelId <= 71999) || (modelId > 73000 && modelId < 73999)) // 神将
                            {
                                if (mTitleName != null && !isGuideSet)
                                {
                                    // Ids from 71001 to 71999 take their title from
                                    // DragonManager's config. Other ids use EidolonManager's name,
                                    // or else the key built from the id, for example 70005 gives
                                    // "eidolon_70005_nickname".
                                    if (modelId >= 71001 && modelId <= 71999)
                                    {
                                        Debug.Log("   ");
                                        Debug.Log("   id:" + modelId);
                                        if (DragonManager.GetInstance().GetConfigById(modelId) != null)
                                        {
                                            mTitleName.text = string.Format(LanguageManager.GetInstance().GetText(DragonManager.GetInstance().GetConfigById(modelId).GetName()));
                                        }
                                    }
                                    else
                                    {
                                        if (EidolonManager.GetInstance().GetEidolonConfig(modelId) != null)
                                        {
                                            mTitleName.text = EidolonManager.GetInstance().GetEidolonConfig(modelId).GetName();
                                        }
                                        else
                                        {
                                            mTitleName.text = LanguageManager.GetInstance().GetText(string.Format("eidolon_{0}_nickname", modelId));
                                        }
                                    }
                                }
                                // Ids from 73001 to 73998 use scale 300. The other two ranges use
                                // 400.
                                if (modelId > 73000 && modelId < 73999)
                                {
                                    mHead.transform.localScale = new Vector3(300, 300, 300);
                                }
                                else
                                {
                                    mHead.transform.localScale = new Vector3(400, 400, 400);
                                }

                                // The model loads asynchronously in a coroutine run by
                                // GameManager. The callback gets null on failure and then leaves
                                // the head empty.
                                GameManager.GetInstance().StartCoroutine(
                                    CharactorFactory.GetInstance().LoadCharactorAsync(modelId, mHead, chGo =>
                                    {
                                        if (chGo == null)
                                        {
                                            return;
                                        }
                                        CharactorFactory.GetInstance().AdaptToUIShow(chGo, true);
                                        // Unscaled time keeps these animators playing while
                                        // Time.timeScale is 0.
                                        Animator[] animators = chGo.GetComponentsInChildren<Animator>();
                                        if (animators != null)
                                        {
                                            foreach (var animator in animators)
                                            {
                                                if (animator.runtimeAnimatorController != null)
                                                {
                                                    animator.updateMode = AnimatorUpdateMode.UnscaledTime;
                                                }
                                            }
                                        }
                                        // A child named "GuidePoint" on the model sets the model's
                                        // local position and scale for its display in the dialog.
                                        GameObject guidePoint = FindObjBJUtility.FindChild(chGo, "GuidePoint");
                                        if (guidePoint != null)
                                        {
                                            var pos = guidePoint.transform.localPosition;
                                            chGo.transform.localPosition = (pos);
                                            chGo.transform.localScale = guidePoint.transform.localScale;

                                        }
                                    }));
                            }
                        }
                    }
                }
                // A speaker key replaces whatever title the branches above set.
                if (mTitleName != null && !string.IsNullOrEmpty(mGuideData.speaker))
                {
                    mTitleName.text = LanguageManager.GetInstance().GetText(mGuideData.speaker);
                }
            }
        }

        /// <summary>
        /// Loads the hero with the character id from mModelBll and an empty equipment list, fits it
        /// for UI display, then yields once.
        /// </summary>
        IEnumerator InitHeroModel()
        {
            List<int> equipList = mModelBll.GetEquipList();
            int heroCharactorId = mModelBll.GetHeroCharactorId();

            HeroModel go = CharactorFactory.GetInstance().LoadHero(heroCharactorId, new List<int>(), mHead);
            CharactorFactory.GetInstance().AdaptToUIShow(go.gameObject, true);
            if (mHeroModelObj != null)
            {
                mHeroModel = mHeroModelObj.GetComponent<HeroModel>();
            }
            yield return 0;
        }

        /// <summary>
        /// Stores the object and fits it for UI display, so InitHeroModel can later read its
        /// HeroModel.
        /// </summary>
        private void SetHeroModelObj(GameObject go)
        {
            mHeroModelObj = go;
            CharactorFactory.GetInstance().AdaptToUIShow(go, true);
        }

        /// <summary>
        /// GuideViewPoint2D passes this root object to GuideView.AddToRemovedList.
        /// </summary>
        public override GameObject GetGameObject()
        {
            return mBeh.gameObject;
        }

        /// <summary>
        /// Taps are ignored while UnitViewManager's camera follow is playing. Otherwise the guide
        /// advances and a button sound plays.
        /// </summary>
        void OnClickStep(GameObject go)
        {
            if (UnitViewManager.GetInstance() != null && UnitViewManager.GetInstance().GetCamerMove().IsFollowPlaying())
            {
                return;
            }
            GuideView.Instance.OnClickStep();
            AudioManager.GetInstance().PlaySoundEffect("Audio/sound_effect/button1");
        }

        /// <summary>
        /// A null texture leaves the current one in place.
        /// </summary>
        public void SetDialogPicture(Texture tex)
{
            if (tex != null)
            {
                mTexture.mainTexture = tex;
            }
        }

        /// <summary>
        /// Returns null until StartGuide has chosen a layout.
        /// </summary>
        public Transform GetDialog()
        {
            if (mDialog == null)
            {
                return null;
            }
            return mDialog.transform;
        }
    }
}
