/*
 * Plays background music, one-shot sound effects and character voice clips for the whole game
 * through a singleton. Awake builds a name-to-path dictionary from AudioPath pairs and creates one
 * looping music source on a child object. Short sounds each get a temporary AudioSource that a
 * coroutine destroys after the clip ends. The voice player tracks a single source and replaces it
 * on each call. Mute flags come from SessionManager at Start and again whenever
 * "update_audio_mute_state" fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    public string audioClipName;
    AudioSource musicAudioSource;
    AudioSource soundAudioSource;
    /// <summary>
    /// Only the most recent voice source is kept here; PlayEidolonMusic destroys it before starting
    /// another.
    /// </summary>
    AudioSource audioEidolonSource;
    bool isEnd;
    GameObject mMusicObj;
    bool mMusicMuteState;
    bool mSoundMuteState;
    bool mIsRepeat;
    //  是否正在唱的语音名字
    string mName;
    //播放精彩时刻时是否也在播放音效
    bool mSoundIsPlayInChapter;

    /// <summary>
    /// Maps logical names such as "mainScene" to Resources paths; filled once in Awake.
    /// </summary>
    private Dictionary<string, string> mSoundDict = new Dictionary<string, string>();

    [Range(0, 1)]
    public float musicVolumn = 0.5f;
    [Range(0, 1)]
    public float volume = 1;
    static AudioManager mInstance;

    public static AudioManager GetInstance()
    {
        return mInstance;
    }

    void Awake()
    {
        mInstance = this;
        mMusicObj = new GameObject("music_audisource_go");
        mMusicObj.transform.parent = transform;

        musicAudioSource = mMusicObj.AddComponent<AudioSource>();
        soundAudioSource = gameObject.AddComponent<AudioSource>();

        // Reads a name at i and its path at i + 1, so the array must hold an even number of
        // entries.
        for (int i = 0; i < AudioPath.audioPathArray.Length; i += 2)
        {
            mSoundDict[AudioPath.audioPathArray[i]] = AudioPath.audioPathArray[i + 1];
        }
    }

    void Start()
    {
        Init();
        StartCoroutine(DoNextFrame());
    }

    void OnEnable()
    {
    }
    //AudioSource音乐播放卡顿问题 延迟加载在前两个资源之后
    IEnumerator DoNextFrame()
    {
        yield return 1;
        // Calls the parameterless PlayMusic by name half a second after the extra frame.
        Invoke("PlayMusic", 0.5f);
    }

    void Init()
    {
        mMusicMuteState = !SessionManager.GetInstance().GetIsMusicOn();
        mSoundMuteState = !SessionManager.GetInstance().GetIsSoundOn();
        SetMusicMute(mMusicMuteState);
        SetSoundIsMute(mSoundMuteState);
        EventNotificationCenter.GetInstance().AddListener("update_audio_mute_state", UpdateMuteState);
    }

    void SetSoundIsMute(bool isMute)
    {
        soundAudioSource.mute = isMute;
    }

    public void ChangeToMainScenceMusic()
    {
        StopSoundEffect();
        if (mInstance == null)
        {
            return;
        }
        audioClipName = "mainScene";
        PlayMusic();
    }

    public void ChangeMusic(string music)
    {
        // Unknown names are ignored, leaving the current music playing.
        if (mSoundDict != null && !mSoundDict.ContainsKey(music))
        {
            return;
        }
        StopSoundEffect();
        if (mInstance == null)
        {
            return;
        }
        audioClipName = music;
        PlayMusic();
    }

    public AudioSource PlayEidolonMusic(string path, bool isLanguage = true, bool isRepeat = false, string name = null)
    {
        mName = name;
        mIsRepeat = isRepeat;
        if (audioEidolonSource != null)
        {
            Destroy(audioEidolonSource);
        }
        if (isLanguage)
        {
            // Chinese suffixes leave the path as is; any other suffix is appended, e.g.
            // "Audio/sound_eidolon/player" with "_en" loads "Audio/sound_eidolon/player_en".
            if (LanguageManager.GetInstance().GetLanguageSuffix() != "_zh" && LanguageManager.GetInstance().GetLanguageSuffix() != "_tw")
            {
                path += LanguageManager.GetInstance().GetLanguageSuffix();
            }
        }
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        Object audioPrefab = Resources.Load(path);
        // A missing resource becomes a null clip, and PlayEidolonSound then returns null without
        // playing.
        return PlayEidolonSound(audioPrefab as AudioClip);
    }

    public AudioSource PlayMusic(string name, bool isRepeat = false, string nameFormat = ".ogg")
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        // Loads from asset bundles rather than Resources, with nameFormat as the file extension.
        AudioClip audio = AssetBundleLoad.Instance.LoadObject<AudioClip>(name, nameFormat);
        AudioSource audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = audio;
        audioSource.mute = mSoundMuteState;
        audioSource.volume = volume;
        audioSource.loop = isRepeat;
        audioSource.mute = mSoundMuteState;
        audioSource.spatialBlend = 0;
        audioSource.Play();
        // Looping sources are never destroyed here; the caller owns the returned source and must
        // remove it.
        if (!isRepeat)
        {
            StartCoroutine(DelayDestroySound(audioSource));
        }
        return audioSource;
    }

    public void PlaySoundByName(string soundName)
    {
        if (mSoundDict != null && !mSoundDict.ContainsKey(soundName))
        {
            return;
        }
        if (mInstance == null)
        {
            return;
        }
        PlaySoundEffect(mSoundDict[soundName]);
    }

    public AudioSource PlayEidolonSound(AudioClip clip)
    {
        if (clip == null)
        {
            return null;
        }
        audioEidolonSource = gameObject.AddComponent<AudioSource>();
        audioEidolonSource.clip = clip;
        audioEidolonSource.mute = mSoundMuteState;
        audioEidolonSource.volume = volume;
        audioEidolonSource.loop = false;
        audioEidolonSource.mute = mSoundMuteState;
        audioEidolonSource.spatialBlend = 0;
        audioEidolonSource.Play();
        // After the clip ends, the coroutine also clears mSoundIsPlayInChapter and mIsRepeat.
        StartCoroutine(DelayDestroyEidolonSound(audioEidolonSource));
        return audioEidolonSource;
    }

    private IEnumerator DelayDestroyEidolonSound(AudioSource audioSource)
    {
        float audioTime = audioSource.clip.length;
        // Waits the clip length plus 0.5s in real time.
        yield return new WaitForSecondsRealtime(audioTime + 0.5f);
        Destroy(audioSource);
        mSoundIsPlayInChapter = false;
        // This runs for the source passed in, so an older source destroyed early by
        // PlayEidolonMusic still resets these flags when its wait ends.
        mIsRepeat = false;
    }

    public bool GetIsRepeat()
    {
        return mIsRepeat;
    }

    public string GetName()
    {
        return mName;
    }

    public void SetSoundIsPlayInChapter(bool isPlay)
    {
        mSoundIsPlayInChapter = isPlay;
    }

    public bool GetSoundIsPlayInChapter()
    {
        return mSoundIsPlayInChapter;
    }

    void PlayMusic()
    {
        musicAudioSource.Stop();
        AudioClip audio = null;
        // Falls back to the "mainScene" clip when the name is null, unknown, or its resource fails
        // to load.
        if (audioClipName != null && mSoundDict.ContainsKey(audioClipName))
        {
            audio = Resources.Load(mSoundDict[audioClipName]) as AudioClip;
        }
        if (audio == null)
        {
            audio = Resources.Load(mSoundDict["mainScene"]) as AudioClip;
        }
        musicAudioSource.clip = audio;
        musicAudioSource.volume = musicVolumn;
        musicAudioSource.loop = true;
        musicAudioSource.Play();
    }

    public AudioClip GetDefaultClip()
    {
        return Resources.Load(AudioPath.defaultS) as AudioClip;
    }

    public AudioSource PlaySoundEffect(string path)
    {
        Object audioPrefab = Resources.Load(path);
        return PlaySound(audioPrefab as AudioClip);
    }

    public AudioSource PlaySound(AudioClip clip)
    {
        if (clip == null)
        {
            return null;
        }
        AudioSource audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = clip;
        audioSource.mute = mSoundMuteState;
        audioSource.volume = volume;
        audioSource.loop = false;
        audioSource.mute = mSoundMuteState;
        audioSource.spatialBlend = 0;
        audioSource.Play();
        StartCoroutine(DelayDestroySound(audioSource));
        return audioSource;
    }

    IEnumerator DelayDestroySound(AudioSource audioSource)
    {
        float audioTime = audioSource.clip.length;
        // Realtime waiting ignores Time.timeScale, so paused gameplay does not keep finished
        // sources alive.
        yield return new WaitForSecondsRealtime(audioTime + 0.5f);
        Destroy(audioSource);
    }

    void SetMusicMute(bool isMute)
    {
        musicAudioSource.mute = isMute;
    }

    public void SetMusicPause(bool isPause)
    {
        if (isPause)
        {
            musicAudioSource.Pause();
        }
        else
        {
            musicAudioSource.UnPause();
        }
    }

    void StopSoundEffect()
    {
        soundAudioSource.Stop();
    }

    public void SetSoundMute(bool isMute)
    {
        musicAudioSource.mute = isMute;
    }

    /// <summary>
    /// Only the music source and soundAudioSource are updated; temporary sources already playing
    /// keep the mute value they were given.
    /// </summary>
    public void UpdateMuteState()
    {
        mMusicMuteState = !SessionManager.GetInstance().GetIsMusicOn();
        mSoundMuteState = !SessionManager.GetInstance().GetIsSoundOn();
        SetSoundIsMute(mSoundMuteState);
        SetMusicMute(mMusicMuteState);
    }

    void OnDestroy()
    {
        // Removes the listener so the event center no longer calls into a destroyed component.
        EventNotificationCenter.GetInstance().RemoveListener("update_audio_mute_state", UpdateMuteState);
    }

}
