/*
 * Plays the guide intro video with timed captions. The constructor binds the video player, the
 * skip button and the caption label, hides the label and button, and hooks up the skip click. Init
 * then builds a GuideStoryInfo whose finishDel loads the guide battle, pauses music, and starts
 * PlayMovie. PlayMovie starts the video and a language-specific audio track, fades in the skip
 * button, and steps through seven captions on fixed delays. It then waits for the video to finish
 * and calls OnEnd, which the skip click also calls.
 */
using UnityEngine;
using System.Collections;
using RenderHeads.Media.AVProVideo;
using Holoville.HOTween;

/// <summary>
/// Settings for one story screen: the text to show, the delegate to run when the screen ends, and a
/// skippable flag.
/// </summary>
public class GuideStoryInfo
{
    public string content = string.Empty;
    
    public SystemDelegate.VoidDelegate finishDel = null;
    public bool isCanSkip = true;
    public GuideStoryInfo()
    { }
}

public class GuideStoryBlackControl
{
	public const string GUI_PATH = "GuideStoryBlackPanel";
	public MediaPlayer _media;
	protected LSharpBehavior mBehavior;
	private UISprite mSkipBtn;
    private UILabel mContentLabel;
    private GuideStoryInfo mInfo;
    private float mShowWordDelay = 0.07f;
    /// <summary>
    /// Music volume captured in PlayMovie before the language branch changes it; OnEnd restores it.
    /// </summary>
    private float volum;
    private UIComponent mRoot;
    /// <summary>
    /// Latch set by the first OnEnd call, so skip and natural end together finish the screen only
    /// once.
    /// </summary>
    bool isClick;
    public GuideStoryBlackControl(LSharpBehavior behavior)
    {
        mBehavior = behavior;
        mRoot = mBehavior.GetComponent<UIComponent>();

        _media = mBehavior.GetCtrl("MediaPlayer").GetComponent<MediaPlayer>();
        mSkipBtn = mBehavior.GetCtrl("skipBtn").GetComponent<UISprite>();
        mContentLabel = mBehavior.GetLabel("content_Label");
        mContentLabel.gameObject.SetActive(false);
        mContentLabel.text = string.Empty;
        mSkipBtn.gameObject.SetActive(false);
        mSkipBtn.alpha = 0;
        UIEventListener.Get(mSkipBtn.gameObject).onClick = OnClickSkip;
        Init();
    }

    private void Init()
    {
        GuideStoryInfo data = new GuideStoryInfo();
        data.content = LanguageManager.GetInstance().GetText("guide_story_history_content");
        data.finishDel = LoginManager.GetInstance().LoadGuideBattle;
        data.isCanSkip = true;
        mInfo = data;
        AudioManager.GetInstance().SetMusicPause(true);
        mBehavior.StartCoroutine(PlayMovie());

    }

    IEnumerator PlayMovie()
    {

        TweenAlpha tweenAlpha = mContentLabel.GetComponent<TweenAlpha>();
        // Waits one frame before showing the label and starting playback.
        yield return 0;
        mContentLabel.gameObject.SetActive(true);
        _media.Play();

        mBehavior.GetCtrl("Plane").SetActive(true);
        mBehavior.GetCtrl("Directional_light").SetActive(true);
        // Read before any branch below changes musicVolumn, so OnEnd can put the player's own
        // volume back.
        volum = AudioManager.GetInstance().musicVolumn;

        // The "_tw" and "_zh" suffixes share the zh audio track and leave volume and background
        // music unchanged. "_id" gets its own track at volume 0.2, every other suffix gets volume
        // 0.5, and both of those also switch the music.
        if (LanguageManager.GetInstance().GetLanguageSuffix() == "_tw" || LanguageManager.GetInstance().GetLanguageSuffix() == "_zh")
        {
            AudioManager.GetInstance().PlayEidolonMusic("Audio/story_chapter/cg_audio_zh", false);
        }
        else
        {
            if (LanguageManager.GetInstance().GetLanguageSuffix() == "_id")
            {
                AudioManager.GetInstance().PlayEidolonMusic("Audio/story_chapter/cg_audio_id", false);
                AudioManager.GetInstance().musicVolumn = 0.2f;
            }
            else
            {
                AudioManager.GetInstance().musicVolumn = 0.5f;
            }
            AudioManager.GetInstance().ChangeMusic("yuanguyiji");
        }
        mSkipBtn.gameObject.SetActive(true);
        // The skip button fades to alpha 1 over 1.5 seconds, and only then is its TweenAlpha
        // component enabled.
        HOTween.To(mSkipBtn, 1.5f, new TweenParms().Prop("alpha", 1).OnComplete(delegate ()
        {
            mSkipBtn.GetComponent<TweenAlpha>().enabled = true;
        })).Play();


        // Each caption step replays the label's alpha tween, swaps the text 0.2 seconds later,
        // then holds. Caption 7 therefore appears 7 × 0.2 + (5.3 + 5.3 + 4.8 + 5.8 + 7.8 + 2.8) =
        // 33.2 seconds after this line.
        tweenAlpha.PlayForward();
        yield return new WaitForSeconds(0.2f);
        mContentLabel.text = LanguageManager.GetInstance().GetText("VideoDesc_1");
        yield return new WaitForSeconds(5.3f);



        tweenAlpha.PlayForward();
        yield return new WaitForSeconds(0.2f);
        mContentLabel.text = LanguageManager.GetInstance().GetText("VideoDesc_2");
        yield return new WaitForSeconds(5.3f);


        tweenAlpha.PlayForward();
        yield return new WaitForSeconds(0.2f);
        mContentLabel.text = LanguageManager.GetInstance().GetText("VideoDesc_3");
        yield return new WaitForSeconds(4.8f);

        tweenAlpha.PlayForward();
        yield return new WaitForSeconds(0.2f);
        mContentLabel.text = LanguageManager.GetInstance().GetText("VideoDesc_4");
        yield return new WaitForSeconds(5.8f);

        tweenAlpha.PlayForward();
        yield return new WaitForSeconds(0.2f);
        mContentLabel.text = LanguageManager.GetInstance().GetText("VideoDesc_5");
        yield return new WaitForSeconds(7.8f);

        tweenAlpha.PlayForward();
        yield return new WaitForSeconds(0.2f);
        mContentLabel.text = LanguageManager.GetInstance().GetText("VideoDesc_6");
        yield return new WaitForSeconds(2.8f);

        tweenAlpha.PlayForward();
        yield return new WaitForSeconds(0.2f);
        mContentLabel.text = LanguageManager.GetInstance().GetText("VideoDesc_7");
        // After the last caption, the video's finished state is polled every frame; the screen
        // ends only when playback finishes or skip is clicked.
        while (!_media.Control.IsFinished())
        {
            yield return 0;
        }
        OnEnd();

    }

    #region 事件处理
    private void OnClickSkip(GameObject go)
    {
        OnEnd();
    }
    #endregion

    private void OnEnd()
    {
        // A second call, from skip after the natural end or the reverse, returns here without
        // ending the root or running finishDel again.
        if (isClick)
        {
            return;
        }
        isClick = true;
        mRoot.End();
        AudioManager.GetInstance().musicVolumn = volum;
        if (mInfo.finishDel != null)
        {
            mInfo.finishDel();
        }
    }
}
