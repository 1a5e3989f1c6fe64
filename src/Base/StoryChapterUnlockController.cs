/*
 * Plays the unlock intro for a story chapter. Create instantiates the panel and gets its
 * controller, and Init then starts the chapter music, fills the background, title and description,
 * and sets the typewriter speed. RefreshDesc waits for the panel's intro clip and then scrolls the
 * description up. When the scroll completes, DescEnd shows and shrinks a tilted end sprite, and
 * its tween then starts Exit. Exit waits 1.5 s, clears the hero delay-upgrade flag, marks the
 * controller finished and hands mRoot.End to StoryUIManager. Callers can poll IsFinish to learn
 * when the sequence is over.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

namespace Base
{
    public class StoryChapterUnlockController
    {
        private const string GUI_PATH = "storyChapterUnlockPanel";
        protected const string CHAPTER_ALTAS = "story_chapter_altas_{0}";
        protected const string CHAPTER_NAME = "story_chapter_{0}";

        protected UIComponent mRoot;
        protected LSharpBehavior mBehaviour;
        /// <summary>
        /// Scroll duration in seconds. Init replaces it with the music length minus 0.5 s when
        /// music plays, so a 10 s clip gives a 9.5 s scroll and a slower typing speed.
        /// </summary>
        private float upTime = 3;
        /// <summary>
        /// Local units the description label rises during the scroll, e.g. a label at y = -200 ends
        /// at y = -70.
        /// </summary>
        private float needVal = 130;
        private GameObject bgSprite;

        private GameObject mPlayerObj;
        private GameObject mEidolonModel;
        private HeroModelInfoBLL mModelBll;

        private GameObject endObj;
        private UILabel titleLabel;
        private UILabel descLabel;
        private UILabel descLabel1;
        private float curTime;
        private const int needTime = 3;
        private float clipLength;

        private bool isLoop = true;

        private bool mIsFinish;


        private BoxType boxType = BoxType.DescObj;
        /// <summary>
        /// Stays -1 when PlayEidolonMusic returns no AudioSource; otherwise it holds the clip
        /// length.
        /// </summary>
        private float audioTime=-1;


        /// <summary>
        /// Widgets are looked up by name on the panel's behaviour; Init and the tweens use these
        /// fields directly.
        /// </summary>
        public StoryChapterUnlockController(LSharpBehavior behavior)
        {
            mBehaviour = behavior;
            mRoot = mBehaviour.gameObject.GetComponent<UIComponent>();
            

            bgSprite = mBehaviour.GetCtrl("story_chapter_bg_texture");
            endObj = mBehaviour.GetCtrl("end_sprite");
            titleLabel = mBehaviour.GetLabel("story_chapter_title");
            descLabel = mBehaviour.GetLabel("story_chapter_desc");
            descLabel1 = mBehaviour.GetLabel("story_chapter_desc1");
            mEidolonModel = mBehaviour.GetCtrl("eidolon_model");
        }
        /// <summary>
        /// The controller must exist before Init runs, because Init uses the widgets cached by the
        /// constructor.
        /// </summary>
        public static StoryChapterUnlockController Create(int chapterId)
        {
            GameObject storyUIPanel = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            StoryChapterUnlockController blackAndWriteController = BaseBehavior.GetControllerObj<StoryChapterUnlockController>(storyUIPanel);
            blackAndWriteController.Init(chapterId);
            return blackAndWriteController;
        }
        private void Init(int chapterId)
        {
            // The music path is built from the id, e.g. chapter 3 loads
            // "Audio/story_chapter/chapter3".
            AudioSource audio = AudioManager.GetInstance().PlayEidolonMusic("Audio/story_chapter/chapter" + chapterId, true, false, null);
            if (audio != null)
            {
                audioTime = audio.clip.length;
                AudioManager.GetInstance().SetSoundIsPlayInChapter(true);
                upTime = audioTime - 0.5f;
            }
            // The background collider is enabled only while the description scrolls, from the end
            // of the intro clip until DescEnd.
            bgSprite.GetComponent<Collider>().enabled = false;
            descLabel1.gameObject.SetActive(true);

            int chapterId1 = chapterId;
            string chapterName = string.Format(CHAPTER_NAME, chapterId1);
            // The texture name comes from the id, e.g. "story_chapter_3". If that texture is
            // missing, the background object is hidden instead.
            if (AssetBundleLoad.Instance.LoadObject<Texture>(chapterName, ".png") != null)
            {
                bgSprite.GetComponent<UITexture>().mainTexture = AssetBundleLoad.Instance.LoadObject<Texture>(chapterName,
                    ".png");
            }
            else
            {
                bgSprite.SetActive(false);
            }
            StoryUIChapterConfig config = StoryUIManager.GetInstance().GetStoryChapterConfig(chapterId);
            titleLabel.text = config.GetChapterName();

            // Both labels get the same localized text: descLabel is the one that scrolls, and
            // descLabel1 types it out.
            descLabel.text = LanguageManager.GetInstance().GetText(config.GetChapterDesc());
            descLabel1.text = LanguageManager.GetInstance().GetText(config.GetChapterDesc());
            TypewriterEffect effect = descLabel1.GetComponent<TypewriterEffect>();

            // The intro clip length feeds the typing speed and is also how long RefreshDesc waits
            // before scrolling.
            clipLength = mBehaviour.gameObject.GetComponent<Animation>().GetClip("storyChapterUnlock").length;
            // The typing speed spreads the text over the intro clip, the scroll, and 0.5 s. For
            // example, 120 chars / (3 + 1.5 + 0.5) = 24 per second. Short text still types at
            // least 1 per second.
            effect.charsPerSecond = Mathf.Max(1, (int)(descLabel1.text.Length / (upTime + clipLength + 0.5f)));

            mBehaviour.StartCoroutine(RefreshDesc());
        }

        IEnumerator RefreshDesc()
        {
            #region Desctexte
            yield return new WaitForSeconds(clipLength);
            // Only DescObj is ever assigned to boxType in this class.
            boxType = BoxType.DescObj;
            bgSprite.GetComponent<Collider>().enabled = true;

            Vector3 initPos = descLabel.gameObject.transform.localPosition;
            // Tweens localPosition up by needVal over upTime seconds, then calls DescEnd.
            HOTween.To(descLabel.gameObject.transform, upTime,
                new TweenParms().Prop("localPosition",
                    new Vector3(initPos.x, initPos.y + needVal, initPos.z)).OnComplete(DescEnd)).Play();
            #endregion
        }

        void DescEnd()
        {
            // The end sprite is tilted 8 degrees about Z and shrunk by 1 on each axis in 0.2 s,
            // e.g. from scale 2 to 1; the tween then calls EndObjEnd.
            endObj.SetActive(true);
            endObj.transform.rotation = Quaternion.Euler(0, 0, 8);
            bgSprite.GetComponent<Collider>().enabled = false;
            Vector3 initPos = endObj.gameObject.transform.localScale;
            HOTween.To(endObj.gameObject.transform, 0.2f,
                new TweenParms().Prop("localScale",
                    new Vector3(initPos.x - 1, initPos.y - 1, initPos.z - 1)).OnComplete(EndObjEnd)).Play();
        }

        void EndObjEnd()
        {
            mBehaviour.StartCoroutine(Exit());
        }

        IEnumerator Exit()
        {
            // mIsFinish becomes true only after this 1.5 s pause.
            yield return new WaitForSeconds(1.5f);
            HeroManager.GetInstance().SetIsDelayUpgrade(false);
            mIsFinish = true;
            // The panel is not closed here; StoryUIManager receives mRoot.End to call when it
            // closes.
            StoryUIManager.GetInstance().SetCloseBlackAndWrite(mRoot.End);
        }

        public bool IsFinish()
        {
            return mIsFinish;
        }


        public enum BoxType
        {
            DescObj,
            EndObj,
            ExitObj,

        }
    }
}
