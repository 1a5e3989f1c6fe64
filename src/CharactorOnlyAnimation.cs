/*
 * Plays one configured animation trigger, with a voice clip, when the character model it is
 * attached to is clicked. AddComponentIf stores the trigger in a static field before adding the
 * component, so every instance uses the trigger stored most recently. Start hooks the click
 * through UIEventListener, and when the top UI is ProfileCreatePanel it fires the click once by
 * itself.
 */
using UnityEngine;

public class CharactorOnlyAnimation : MonoBehaviour
{
    Animator mAnimator = null;
    CharactorAnimationConfig mCharactorAnimationConfig = null;
    int mClickCount = 0;

    static TBBattleAnimTrigger mAnimType;

    void Start()
    {
        mAnimator = GetComponent<Animator>();
        mClickCount = 0;

        if (mAnimator != null)
        {
            mCharactorAnimationConfig = CharactorAnimationConfig.GetConfig();
            UIEventListener.Get(this.gameObject).onClick = OnModelClick;
        }

        //添加英雄时装展示特殊动作
        if (UIManager.GetInstance() != null && UIManager.GetInstance().GetUICount() > 0 && UIManager.GetInstance().PeakUIComponent().name == "ProfileCreatePanel")
        {
            OnModelClick(this.gameObject);
        }
    }

    void OnModelClick(GameObject go)
    {
        //====音效添加:台词需要添加音效
        string strEidolonSoundName = "Audio/sound_eidolon/" + go.name + "Sound";
        int modelId = 0;
        // The name is expected to be "player" plus a model id, as CharactorFactory names loaded
        // objects; if parsing fails, modelId stays 0. A hero model's voice uses its hero number
        // instead, so a model mapped to 2 plays Audio/sound_eidolon/player2Sound.
        int.TryParse(go.name.Substring("player".Length), out modelId);
        if (CharactorFactory.GetInstance().isHeroModel(modelId))
        {
            strEidolonSoundName = "Audio/sound_eidolon/player" + CharactorFactory.GetInstance().GetHeroId(modelId) + "Sound";
        }
        AudioManager.GetInstance().PlayEidolonMusic(strEidolonSoundName, true, false);

        int count = System.Enum.GetValues(typeof(TBBattleAnimTrigger)).Length;
        AnimatorStateInfo css = mAnimator.GetCurrentAnimatorStateInfo(0);
        string stateName = TBBattleAnimTrigger.stand.ToString();

        // Both branches break on the first pass, so the trigger is mAnimType when the config
        // allows it for this model, otherwise stand.
        for (int i = count; i >= 0; --i )
        {
            stateName = mAnimType.ToString();

            if (mCharactorAnimationConfig.CanPlay(modelId, stateName))
            {
                break;
            }
            else
            {
                stateName = TBBattleAnimTrigger.stand.ToString();
                break;
            }
        }

        mAnimator.SetTrigger(stateName);
    }
   
    public static void AddComponentIf(GameObject go,TBBattleAnimTrigger type)
    {
        if (go == null) { return; }

        CharactorOnlyAnimation caa = go.GetComponent<CharactorOnlyAnimation>();
        if (caa != null) { return; }

        Animator animator = go.GetComponent<Animator>();
        if (animator != null)
        {
            // mAnimType is updated only when go has an Animator.
            mAnimType = type;
        }

        go.AddComponent<CharactorOnlyAnimation>();
    }
}
