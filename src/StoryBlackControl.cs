/*
 * Story intro screen. ShowContent fades the skip button in and fades mask1 to alpha 0 over 2
 * seconds. When that fade completes, it starts ShowText and scales ditu to one over 8 seconds.
 * ShowText plays a language-specific chapter track and types two localized texts character by
 * character, treating '_' as a line break. It waits for the track to stop, then fades out the
 * label and the skip button, and OnEnd runs when the label's fade completes. OnEnd ends the root
 * component, stops the track, switches the music, and runs the empty finishDel.
 */
using UnityEngine;
using System;
using System.Collections;
using Holoville.HOTween;
/// <summary>
/// 剧情尘幕
/// </summary>
public class StoryBlackControl
{
	public const string GUI_PATH = "GuideStoryBlackPanel1";
	protected LSharpBehavior mBehavior;
    private UISprite mSkipBtn;
    private UILabel mContentLabel;
    private GuideStoryInfo mInfo;
    /// <summary>
    /// Per-character delay in seconds; ShowText changes it by language and between the two texts.
    /// </summary>
    private float mShowWordDelay = 0.23f;
    private UIComponent mRoot;
    private AudioSource starChapterMusic;


	private UITexture mask1;
	private UILabel mSkipLabel;
	public GameObject ditu;
    public StoryBlackControl(LSharpBehavior behavior)
    {
        mBehavior = behavior;
        mRoot = mBehavior.GetComponent<UIComponent>();
		ditu = mBehavior.GetCtrl("ditu");

		mask1 = mBehavior.GetTexture ("mask1");
        mSkipBtn = mBehavior.GetCtrl("skipBtn").GetComponent<UISprite>();
		mSkipLabel = mBehavior.GetLabel ("skip_Label");
		mSkipLabel.alpha = 0;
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
        data.content = LanguageManager.GetInstance().GetText("guide_story_history_content1");
        data.finishDel = delegate()
		{};
        data.isCanSkip = true;
        mInfo = data;
		mBehavior.StartCoroutine(ShowContent());
       
    }


    private IEnumerator ShowText()
    {
	

        string audioName = "Audio/story_chapter/star_chapter_zh";
        // Suffixes other than "_zh" and "_tw" build the track name from the suffix, for example
        // "_en" gives "Audio/story_chapter/star_chapter_en", and type faster at 0.04 seconds per
        // character.
        if (LanguageManager.GetInstance().GetLanguageSuffix() != "_zh" && LanguageManager.GetInstance().GetLanguageSuffix() != "_tw")
        {
            audioName ="Audio/story_chapter/star_chapter" + LanguageManager.GetInstance().GetLanguageSuffix();
            mShowWordDelay = 0.04f;
        }
        AudioManager.GetInstance().SetMusicPause(true);
        starChapterMusic = AudioManager.GetInstance().PlayEidolonMusic(audioName, false);

        string context = LanguageManager.GetInstance().GetText("guide_story_history_content1");
        string[] list = context.Split('_');
        string showStr = string.Empty;
        mContentLabel.gameObject.SetActive(true);
        // Each character waits one delay, and each '_' segment ends with a newline and a wait of
        // five delays. For example, "ab_c" at 0.23 takes 0.46 + 1.15 + 0.23 + 1.15 = 2.99 seconds.
        for (int i = 0; i < list.Length; i++)
        {
            for (int j = 0; j < list[i].Length; j++)
            {
                yield return new WaitForSeconds(mShowWordDelay);
                showStr += list[i][j];
                mContentLabel.text = showStr;
            }
            showStr += "\n";
                    yield return new WaitForSeconds(mShowWordDelay*5);
        }

        yield return new WaitForSeconds(mShowWordDelay*5);
		// The second text types at 0.11 seconds per character for zh/tw and 0.04 for other
		// languages. Because showStr is reset, it replaces the first text as soon as its first
		// character appears.
		mShowWordDelay = 0.11f;
		if (LanguageManager.GetInstance().GetLanguageSuffix () != "_zh" && LanguageManager.GetInstance().GetLanguageSuffix() != "_tw") {
		mShowWordDelay = 0.04f;
		}

		context = LanguageManager.GetInstance().GetText("guide_story_history_content");
		list = context.Split('_');
        showStr = string.Empty;
        for (int i = 0; i < list.Length; i++)
        {
			for (int j = 0; j < list[i].Length; j++)
			{
				yield return new WaitForSeconds(mShowWordDelay);
				showStr += list[i][j];
				mContentLabel.text = showStr;
			}
            showStr += "\n";
                    yield return new WaitForSeconds(mShowWordDelay*5);
        }

        


        yield return new WaitForSeconds(1);
        
        // Waits frame by frame while the AudioSource exists and is playing. The implicit bool
        // conversion is Unity's null-or-destroyed check, so a missing or destroyed source ends the
        // wait.
        while (true)
        {
            if (!starChapterMusic)
            {
                break;
            }
            if (starChapterMusic.isPlaying)
            {
                yield return 0;
            }
            else
            {
                break;
            }
        }
        // Turns off the TweenAlpha that ShowContent enabled and sets alpha to 1, so the HOTween
        // fade below starts from full opacity.
        mSkipBtn.GetComponent<TweenAlpha>().enabled = false;
        mSkipBtn.alpha = 1;
		HOTween.To (mContentLabel, 1.5f, new TweenParms ().Prop ("alpha", 0).OnComplete (delegate() {
			OnEnd ();
		})).Play ();
		HOTween.To (mSkipBtn, 1.5f, new TweenParms ().Prop ("alpha", 0)).Play ();
    }

	private IEnumerator ShowContent()
    {
		TweenParms parms1 = new TweenParms().Prop("localScale",Vector3.one);
		TweenParms parms = new TweenParms().Prop("alpha", 0);
		mSkipBtn.gameObject.SetActive(true);
		HOTween.To(mSkipBtn,1.5f,new TweenParms().Prop("alpha", 1).OnComplete(delegate() {
		mSkipBtn.GetComponent<TweenAlpha>().enabled = true;
	})).Play();
		// The completion handler is attached before parms is passed to the mask tween, so typing
		// and the map zoom begin only after the 2-second fade.
		parms.OnComplete(delegate()
			{
				
				mBehavior.StartCoroutine(ShowText());
				HOTween.To(ditu.transform,8,parms1);
		});
		HOTween.To(mask1,2,parms);
		yield return 0;
    }

    #region 事件处理
    private void OnClickSkip(GameObject go)
    {
        OnEnd();
    }
    #endregion

    /// <summary>
    /// There is no latch here, so each call, whether from skip or from the label fade, ends the
    /// root, stops the track and changes the music.
    /// </summary>
    private void OnEnd()
    {
        mRoot.End();
        if (starChapterMusic)
        {
            starChapterMusic.Stop();
        }
        AudioManager.GetInstance().ChangeMusic("pvp");
        if (mInfo.finishDel != null)
        {
            mInfo.finishDel();
        }
    }
}
