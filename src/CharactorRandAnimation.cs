/*
 * On click, fires a random animator trigger on the character, falling back to stand when the
 * config forbids the chosen one for that model.
 */
using UnityEngine;

public class CharactorRandAnimation : MonoBehaviour
{
    Animator mAnimator = null;
    CharactorAnimationConfig mCharactorAnimationConfig = null;

    void Start()
    {
        mAnimator = GetComponent<Animator>();
        if (mAnimator != null)
        {
            mCharactorAnimationConfig = CharactorAnimationConfig.GetConfig();
        }
    }

    public void OnModelClick(GameObject go)
    {
        if (mAnimator == null) { return; }

        int modelId = 0;
        // Model id is the object name after "player", e.g. "player1203" gives 1203; non-numeric
        // text leaves 0.
        int.TryParse(go.name.Substring("player".Length), out modelId);

        System.Array triggers = System.Enum.GetValues(typeof(TBBattleAnimTrigger));
        // Random.Range with ints excludes the upper bound, so every trigger can be picked.
        string stateName = triggers.GetValue(Random.Range(0, triggers.Length)).ToString();
        if (!mCharactorAnimationConfig.CanPlay(modelId, stateName))
        {
            stateName = TBBattleAnimTrigger.stand.ToString();
        }
        mAnimator.SetTrigger(stateName);
    }

    public static void AddComponentIf(GameObject go)
    {
        if (go == null) { return; }

        if (go.GetComponent<CharactorRandAnimation>() != null) { return; }

        go.AddComponent<CharactorRandAnimation>();
    }
}
